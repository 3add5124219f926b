// Stand-in for the Unity engine: plain physics. Bodies move by velocity, gravity and drag and turn by angular
// velocity, then sleep; colliders are boxes, spheres and capsules by their world bounds; overlaps send the
// trigger and collision messages; ray, line and sphere queries test those bounds with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		/// <summary>The project's layer names by index; the start sets the game's own from 8 on.</summary>
		public static readonly string[] Names = new string[32];
		static LayerMask() { Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI"; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class PhysicMaterial : Object
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>Radians per second, about the world axes.</summary>
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;
		public float maxAngularVelocity = 7f;
		internal bool m_Sleeping;
		internal int m_StillSteps;
		internal Vector3 m_Force;
		internal Vector3 m_Torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>A kinematic body ignores forces, as in Unity.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			WakeUp();
			switch (mode)
			{
				case ForceMode.Force: m_Force += force / mass; break;
				case ForceMode.Acceleration: m_Force += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			WakeUp();
			switch (mode)
			{
				// Torque is divided by mass alone in this stub, whereas Unity divides it by the
				// body's inertia tensor, so bodies of equal mass but different shape turn alike
				// here.
				case ForceMode.Force: m_Torque += torque / mass; break;
				case ForceMode.Acceleration: m_Torque += torque; break;
				case ForceMode.Impulse: angularVelocity += torque / mass; break;
				default: angularVelocity += torque; break;
			}
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}
		/// <summary>
		/// MovePosition and MoveRotation set the transform at once in this stub; Unity applies the
		/// move during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { m_Sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; m_StillSteps = 0; }
		public bool IsSleeping() { return m_Sleeping; }

		internal void Integrate(float dt)
		{
			ConstantForce cf = GetComponent<ConstantForce>();
			if (cf != null && cf.enabled)
			{
				m_Force += (cf.force + transform.TransformDirection(cf.relativeForce)) / mass;
				m_Torque += (cf.torque + transform.TransformDirection(cf.relativeTorque)) / mass;
			}
			if (m_Sleeping && m_Force.sqrMagnitude == 0f && m_Torque.sqrMagnitude == 0f) return;
			if (m_Force.sqrMagnitude > 0f || m_Torque.sqrMagnitude > 0f) m_Sleeping = false;
			Vector3 accel = m_Force + (useGravity ? Physics.gravity : Vector3.zero);
			velocity = (velocity + accel * dt) * Mathf.Clamp01(1f - drag * dt);
			angularVelocity = (angularVelocity + m_Torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			m_Force = m_Torque = Vector3.zero;
			Constrain();
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
		}

		/// <summary>After the contacts are resolved, so a body resting on another can sleep.</summary>
		internal void Settle()
		{
			bool still = velocity.magnitude < sleepVelocity && angularVelocity.magnitude < sleepAngularVelocity;
			m_StillSteps = still ? m_StillSteps + 1 : 0;
			if (m_StillSteps > 10) Sleep();
		}

		internal void Constrain()
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
		public Vector3 relativeForce;
		public Vector3 torque;
		public Vector3 relativeTorque;
	}

	public class Joint : Component
	{
	}
	public class CharacterJoint : Joint { }

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		/// <summary>The collider's shape in local space, as centre and half extents.</summary>
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		/// <summary>The world axis-aligned box around the shape.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 c = transform.TransformPoint(local.center);
				Vector3 e = local.extents, s = transform.lossyScale;
				e = new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z));
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
				Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(c, ext * 2f);
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Bounds LocalBounds()
		{
			Vector3 size = Vector3.one * radius * 2f;
			float h = Math.Max(height, radius * 2f);
			if (direction == 0) size.x = h; else if (direction == 1) size.y = h; else size.z = h;
			return new Bounds(center, size);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>
		/// Nothing in this class ever writes s_Ignore, so GetIgnoreLayerCollision always returns
		/// false and Step never skips a layer pair; Unity takes this matrix from the project
		/// settings and Physics.IgnoreLayerCollision.
		/// </summary>
		static readonly bool[,] s_Ignore = new bool[32, 32];
		static Dictionary<(Collider, Collider), bool> s_Contacts = new Dictionary<(Collider, Collider), bool>();

		internal static void Reset() { s_Contacts.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignore[layer1, layer2]; }

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) list.Add(c);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		/// <summary>
		/// This stub tests each collider's world axis-aligned box, not its shape, so a ray can hit
		/// the empty corners of a sphere, capsule or rotated box, and the normal is that of a box
		/// face; Unity tests the shape itself.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d < 0f || d > maxDistance) continue;
				if (found && d >= hitInfo.distance) continue;
				found = true;
				hitInfo.distance = d;
				hitInfo.point = ray.GetPoint(d);
				hitInfo.collider = c;
				hitInfo.normal = FaceNormal(b, hitInfo.point);
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			if (d.sqrMagnitude == 0f) { hitInfo = new RaycastHit(); return false; }
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}
		/// <summary>
		/// Distance is measured to each collider's world box in this stub, so a collider whose real
		/// shape lies outside the sphere can still be returned, unlike Unity.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius)
					list.Add(c);
			return list.ToArray();
		}

		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 local = p - b.center, e = b.extents;
			float dx = Math.Abs(Math.Abs(local.x) - e.x), dy = Math.Abs(Math.Abs(local.y) - e.y), dz = Math.Abs(Math.Abs(local.z) - e.z);
			if (dx <= dy && dx <= dz) return new Vector3(Math.Sign(local.x), 0f, 0f);
			if (dy <= dz) return new Vector3(0f, Math.Sign(local.y), 0f);
			return new Vector3(0f, 0f, Math.Sign(local.z));
		}

		/// <summary>One fixed step: integrate the bodies, then find the overlaps, push solid ones apart and send the messages.</summary>
		internal static void Step(float dt)
		{
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody rb in bodies)
				if (!rb.isKinematic) rb.Integrate(dt);

			List<Collider> colliders = Colliders();
			// Each collider's body is looked up once a step, not once for every pair it is tested in.
			Rigidbody[] attached = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = attached[i], rb = attached[j];
					if (ra == null && rb == null) continue;
					if (ra != null && ra == rb) continue;
					if (s_Ignore[a.gameObject.layer, b.gameObject.layer]) continue;
					// Contacts are found and resolved between world boxes in this stub, with one
					// contact point, no friction or material, and no spin from the hit; Unity's
					// solver uses the real shapes and their physic materials.
					Bounds ba = a.bounds, bb = b.bounds;
					if (!ba.Intersects(bb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// Solid contacts need a body that physics moves; kinematic and static ones pass through each other.
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					now[(a, b)] = trigger;
					if (!trigger) Separate(a, ra, ba, b, rb, bb);
				}
			foreach (Rigidbody rb in bodies)
				if (!rb.isKinematic) rb.Settle();

			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
				Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, s_Contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<(Collider, Collider), bool> pair in s_Contacts)
				if (!now.ContainsKey(pair.Key))
				{
					// A body whose solid contact has gone (its support moved away) wakes, as in Unity.
					foreach (Collider c in new[] { pair.Key.Item1, pair.Key.Item2 })
						if (!pair.Value && c && c.attachedRigidbody != null) c.attachedRigidbody.WakeUp();
					// As in Unity, a collider that was disabled, deactivated or destroyed inside another hears no exit.
					if (Live(pair.Key.Item1) && Live(pair.Key.Item2)) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
				}
			s_Contacts = now;
		}

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		/// <summary>Moves the dynamic body out along the axis of least overlap and stops it moving inwards.</summary>
		static void Separate(Collider a, Rigidbody ra, Bounds ba, Collider b, Rigidbody rb, Bounds bb)
		{
			bool movesA = ra != null && !ra.isKinematic && (ra.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition;
			bool movesB = rb != null && !rb.isKinematic && (rb.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition;
			if (!movesA && !movesB) return;
			Vector3 delta = bb.center - ba.center;
			Vector3 overlap = ba.extents + bb.extents - new Vector3(Math.Abs(delta.x), Math.Abs(delta.y), Math.Abs(delta.z));
			Vector3 axis;
			float depth;
			if (overlap.x <= overlap.y && overlap.x <= overlap.z) { axis = new Vector3(Math.Sign(delta.x), 0f, 0f); depth = overlap.x; }
			else if (overlap.y <= overlap.z) { axis = new Vector3(0f, Math.Sign(delta.y), 0f); depth = overlap.y; }
			else { axis = new Vector3(0f, 0f, Math.Sign(delta.z)); depth = overlap.z; }
			if (axis.sqrMagnitude == 0f) axis = Vector3.up;
			float share = movesA && movesB ? 0.5f : 1f;
			if (movesA)
			{
				ra.transform.position -= axis * depth * share;
				float into = Vector3.Dot(ra.velocity, axis);
				if (into > 0f) ra.velocity -= axis * into;
			}
			if (movesB)
			{
				rb.transform.position += axis * depth * share;
				float into = Vector3.Dot(rb.velocity, -axis);
				if (into > 0f) rb.velocity += axis * into;
			}
		}

		static void Notify(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger)
			{
				Send(a, "OnTrigger" + phase, b);
				Send(b, "OnTrigger" + phase, a);
				return;
			}
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			Vector3 rel = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
			Vector3 point = a.ClosestPointOnBounds(b.bounds.center);
			Send(a, "OnCollision" + phase, new Collision { collider = b, rigidbody = rb, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point, normal = (a.bounds.center - point).normalized } } });
			Send(b, "OnCollision" + phase, new Collision { collider = a, rigidbody = ra, relativeVelocity = -rel, contacts = new[] { new ContactPoint { point = point, normal = (b.bounds.center - point).normalized } } });
		}

		/// <summary>To the collider's own object and, when it differs, to the object of its body, as Unity does.</summary>
		static void Send(Collider self, string message, object arg)
		{
			if (!self || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}

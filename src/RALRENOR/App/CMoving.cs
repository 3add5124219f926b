/*
 * Moves m_Subject along the Waypoint path on the same object using a normalized position from 0 to
 * 1. Each FixedUpdate, AdvanceSubject advances that position and UpdateSubject applies it.
 * Reaching a new node can pause the platform for the number of seconds stored as that node's data.
 * Rigidbodies touching the subject are recorded as cargo and, if kinematic, shifted by the
 * subject's own offset. An optional switch either stops movement while off or, with
 * m_SwitchChangesDirection, reverses it on each state change.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	[RequireComponent(typeof(Waypoint))]
	public class CMoving : CSavedBehaviour
	{
		/// <summary>
		/// Pause and speed math assume a fixed step of 1/60 s rather than reading the physics
		/// timestep.
		/// </summary>
		private const float FRAME = 1f / 60f;
		
		[Range(0f, 1f)]
		[Header("CUSTOMIZABLE PROPERTIES:")]
		[Space(10f)]
		public float m_StartPos;
		[Range(0f, 10f)]
		public float m_Speed;
		public bool m_Reversed;
		[Tooltip("An object that will be moved along with the platform.")]
		public Transform m_Cargo;
		[Tooltip("A CSwitch or CSequencer in the scene to allow the player to turn movement on/off.")]
		public CSwitcher m_Switch;
		[Tooltip("If ticked, the switch will reverse the direction of movement instead of turning it off.")]
		public bool m_SwitchChangesDirection;
		
		//=============================================================================================
        // PUBLIC PREFAB VARIABLES
        //=============================================================================================
		[Tooltip("The object that will be moved.  Should be a child of this GameObject.")]
		[Space(10f)]
		[Header("PREFAB PROPERTIES:")]
		public Transform m_Subject;

		[HideInInspector]
		public bool m_ForceOff = false;
		
		//=============================================================================================
		// PRIVATE VARIABLES
		//=============================================================================================
		int _currentNode = -1;
		CGameManager _gameManager;
		Waypoint _waypoint;
		float _currentPos;
		bool _movingBack;
		float _pauseTime;
		CCollisionDelegate _collisionDelegate;
		/// <summary>
		/// Carried objects mapped to the parent they had when added; entries come from collisions
		/// and from AddCargo.
		/// </summary>
		Dictionary<Transform,Transform> _cargo = new Dictionary<Transform, Transform>();
		
		void Start()
		{
			// A reversed platform mirrors its start, so m_StartPos 0.3 begins at 0.7 and moves
			// backwards.
			_currentPos = m_Reversed ? (1f - m_StartPos) : m_StartPos;
			_movingBack = m_Reversed;
			_pauseTime = 0f;
			_waypoint = GetComponent<Waypoint>();
			AddCargo();
			
			UpdateSubject(true,false);

			if (Application.isPlaying && _collisionDelegate == null)
			{
				_collisionDelegate = m_Subject.gameObject.AddComponent<CCollisionDelegate>();
				_collisionDelegate.onCollisionEnter += OnCollisionEnter;
				_collisionDelegate.onCollisionExit += OnCollisionExit;
			}
		}

		void AddCargo()
		{
			// Only in play mode is m_Cargo moved into _cargo and cleared; in the editor it stays
			// set, so UpdateSubject parents it to the subject while it moves.
			if (m_Cargo != null && Application.isPlaying)
			{
				_cargo.Add(m_Cargo, m_Cargo.parent);
				m_Cargo = null;
				Debug.Log("Cargo Added");
			}
		}

		void OnDestroy()
		{
			if (_collisionDelegate != null)
			{
				_collisionDelegate.onCollisionEnter -= OnCollisionEnter;
				_collisionDelegate.onCollisionExit -= OnCollisionExit;
			}

			if (m_Switch != null)
			{
				m_Switch.OnStateChange -= ChangeDirection;
			}
		}
		
		void FixedUpdate()
		{
			if (_gameManager == null)
			{
				_gameManager = CRequired.Lookup<CGameManager>();
			}
			
			if (_gameManager.IsPaused || m_ForceOff)
			{
				return;
			}
			
			if (m_Subject == null)
			{
				Destroy(gameObject);
			}
			
			if (_pauseTime > 0)
			{
				_pauseTime -= FRAME;
				return;
			}
			
			// With m_SwitchChangesDirection the switch never stops motion; ChangeDirection,
			// subscribed in SetSwitch, flips the direction instead.
			if (m_Switch != null && !m_Switch.CurrentState && !m_SwitchChangesDirection)
			{
				return;
			}
			
			AdvanceSubject();
			UpdateSubject();
		}
		
		void ChangeDirection(CSwitcher switcher)
		{
			_movingBack = !_movingBack;
		}

		void AdvanceSubject()
		{
			// Each step covers m_Speed/60 × 0.05 of the path; at speed 10 that is about 0.0083, so
			// 60 steps per second cross the whole path in 2 s.
			_currentPos += ( m_Speed * FRAME ) * ( _movingBack ? -0.05f : 0.05f);
			
			int node = _waypoint.GetNode(_currentPos, _movingBack);
			if (_waypoint.m_IsLooped)
			{
				if (_currentPos < 0)
				{
					_currentPos++;
				}
				if (_currentPos > 1)
				{
					_currentPos--;
				}
			}
			else
			{
				// A path that is not looped clamps at its ends and turns around there.
				if (_currentPos < 0 || _currentPos > 1)
				{
					_currentPos = Mathf.Clamp01(_currentPos);
					_movingBack = !_movingBack;
				}
			}
			
			if (_currentNode != node)
			{
				// When node data is not a number, TryParse sets _pauseTime to 0, so there is no
				// pause.
				float.TryParse(_waypoint.GetNodeData(node), NumberStyles.Float, CultureInfo.InvariantCulture, out _pauseTime);
			}
			_currentNode = node;
		}
		
		public void UpdateSubject(bool startPos = false, bool updateCargo = true)
		{
			// m_Cargo is parented to the subject only for the move and then restored to its old
			// parent.
			Transform parentFix = null;
			if (m_Cargo != null)
			{
				if (updateCargo)
				{
					parentFix = m_Cargo.parent;
					m_Cargo.SetParent(m_Subject);
				}
			}
			
			Vector3 delta = Vector3.zero;
			if (_waypoint == null)
			{
				_waypoint = GetComponent<Waypoint>();
			}

			if (_waypoint.m_Nodes != null && _waypoint.SegmentCount > 0 && m_Subject != null)
			{
				float movePos = startPos ? (m_Reversed ? (1f - m_StartPos) : m_StartPos) : _currentPos;
				Vector3 next = _waypoint.GetPosition(movePos);
				// delta is measured before the move and reused to shift each kinematic cargo body
				// by the same amount.
				delta = next - m_Subject.position;

				// A subject without a rigidbody returns here, before any cargo is moved.
				if (m_Subject.rigidbody == null)
				{
					return;
				}
				
				if (Application.isPlaying)
				{
					m_Subject.rigidbody.MovePosition(next);
				}
				else
				{
					m_Subject.position = next;
				}
			}
			if (updateCargo)
			{
				if (m_Cargo != null)
				{
					m_Cargo.SetParent(parentFix);
				}
				if (_cargo != null)
				{
					foreach(KeyValuePair<Transform,Transform> cargo in _cargo)
					{
						// Only kinematic cargo is shifted; non-kinematic bodies are left to
						// physics.
						if (cargo.Key != null && cargo.Key.rigidbody != null)
						{
							bool wasKinematic = cargo.Key.rigidbody.isKinematic;
							if (cargo.Key.rigidbody.isKinematic)
							{
								cargo.Key.rigidbody.MovePosition(cargo.Key.position + delta);
							}
							cargo.Key.rigidbody.isKinematic = wasKinematic;
						}
					}
				}
			}
		}
		
		void OnCollisionEnter(Collision col)
		{
			Transform prefab = col.collider.transform;
			
			// Climbs from the hit collider to its ancestor at the same depth as this object under
			// its grandparent, or to the top of the hierarchy, and records that transform once.
			Transform root = transform.parent.parent;
			while(prefab.parent != null && prefab.parent.parent != root)
			{
				prefab = prefab.parent;
			}
			
			if (prefab == null || prefab.rigidbody == null)
			{
				return;
			}
			
			if (_cargo.ContainsKey(prefab))
			{
				return;
			}
			
			_cargo.Add (prefab, prefab.parent);
		}
		
		void OnCollisionExit(Collision col)
		{
			// Uses the same climb as OnCollisionEnter, so the transform recorded there is the one
			// removed.
			Transform prefab = col.collider.transform;
			
			Transform root = transform.parent.parent;
			while(prefab.parent != null && prefab.parent.parent != root)
			{
				prefab = prefab.parent;
			}
			
			if (prefab == null) 
			{
				return;
			}
			
			if (!_cargo.ContainsKey(prefab))
			{
				return;
			}
			
			_cargo.Remove (prefab);
		}

		void SetSwitch(Transform xform)
		{
			// With no path, the switch is looked for on this object itself.
			if (xform == null)
			{
				m_Switch = GetComponent<CSwitcher>();
			}
			else
			{
				m_Switch = xform.GetComponent<CSwitcher>();
			}

			if (m_Switch != null && m_SwitchChangesDirection)
			{
				m_Switch.OnStateChange += ChangeDirection;
			}
		}
		
		//=============================================================================================
		// SAVABLE PROPERTIES COMPILED/GENERATED
		//=============================================================================================
		
		public override string GetComponentName()
		{
			return "CMoving";
		}
		
		public override string[] GetValues()
		{
			// The array order is the save format; index 3 holds the subject's local z rotation and
			// index 5 uses "-" for no switch.
			return new string[] { 
				m_StartPos.ToString(CultureInfo.InvariantCulture),
				m_Speed.ToString(CultureInfo.InvariantCulture),
				BoolToString(m_Reversed),
				m_Subject.transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture),
				TransformToPath(m_Cargo),
				m_Switch == null ? "-" : TransformToPath(m_Switch.transform),
				BoolToString(m_SwitchChangesDirection)
			};
		}
		
		public override void SetValues(string[] values)
		{
			m_StartPos = float.Parse(values[0], CultureInfo.InvariantCulture);
			m_Speed = float.Parse(values[1], CultureInfo.InvariantCulture);
			m_Reversed = StringToBool(values[2]);
			Vector3 localEulerAngles = m_Subject.transform.localEulerAngles;
			localEulerAngles.z = float.Parse(values[3], CultureInfo.InvariantCulture);
			m_Subject.transform.localEulerAngles = localEulerAngles;

			// Shorter arrays are accepted: without index 4 the cargo is unchanged, without index 5
			// this object's own switch is used, and without index 6 the flag keeps its value.
			if (values.Length >= 5)
			{
				PathToTransform(values[4], xform =>
				{
					m_Cargo = xform;
					AddCargo();
				});
			}

			if (values.Length >= 6)
			{
				PathToTransform(values[5], SetSwitch);
			}
			else
			{
				SetSwitch(null);
			}

			if (values.Length >= 7)
			{
				m_SwitchChangesDirection = StringToBool(values[6]);
			}
			
			// Moves the subject to _currentPos so the loaded values take effect at once.
			UpdateSubject(false, true);
		}
	}
}

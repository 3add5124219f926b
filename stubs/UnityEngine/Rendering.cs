// Stand-in for the Unity engine: cameras, screen, rendering, audio and animation as plain holders with no output.
// Camera does real projection maths; Animator keeps its parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Both are settable and start at 800 by 480 here, whereas Unity's Screen.width and height
		/// are read-only and report the real display.
		/// </summary>
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always false here, whereas Unity reports what the device supports.
		/// </summary>
		public static bool supportsRenderTextures { get { return false; } }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public bool isOrthoGraphic;
		public bool orthographic { get { return isOrthoGraphic; } set { isOrthoGraphic = value; } }
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		Matrix4x4? m_Projection;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in FindObjectsOfType<GameObject>())
					if (go.tag == "MainCamera" && go.GetComponent<Camera>() != null && go.GetComponent<Camera>().enabled) return go.GetComponent<Camera>();
				return null;
			}
		}
		public static int allCamerasCount { get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled).Length; } }

		/// <summary>
		/// Aspect and pixel size come from the whole screen here and ignore rect, while Unity's
		/// come from the camera's viewport.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				if (isOrthoGraphic) return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; }
		}

		/// <summary>World to camera space, looking down -z as OpenGL's view matrix (Unity's convention).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * transform.worldToLocalMatrix;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint(position);
			Vector3 clip = projectionMatrix.MultiplyPoint(view);
			return new Vector3((clip.x + 1f) * 0.5f * pixelWidth, (clip.y + 1f) * 0.5f * pixelHeight, -view.z);
		}

		/// <summary>The point at the screen position, at z world units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = position.x / pixelWidth * 2f - 1f, ny = position.y / pixelHeight * 2f - 1f;
			Matrix4x4 inverse = projectionMatrix.inverse;
			Vector3 near = inverse.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 far = inverse.MultiplyPoint(new Vector3(nx, ny, 1f));
			float t = Math.Abs(far.z - near.z) < 1e-6f ? 0f : (-position.z - near.z) / (far.z - near.z);
			Vector3 view = near + (far - near) * t;
			return worldToCameraMatrix.inverse.MultiplyPoint(view);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
		/// <summary>
		/// Render draws nothing and SetReplacementShader ignores its arguments, unlike Unity.
		/// </summary>
		public void Render() { }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never null here: an unknown name also gets a new Shader, where Unity returns null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalMatrix(string name, Matrix4x4 mat) { }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public void Release() { }
		public static RenderTexture active;
	}
	public class Sprite : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only shader, color and mainTexture; values set through SetFloat or SetTexture are
		/// not carried over, unlike Unity's copy.
		/// </summary>
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
		public void SetFloat(string name, float value) { m_Values[name] = value; }
		public void SetTexture(string name, Texture value) { m_Values[name] = value; }
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 v in vertices)
				{
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
		/// <summary>
		/// Leaves colors as they are, which Unity's Clear also empties.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
		public void Optimize() { }

		/// <summary>Appends each instance's vertices, moved by its transform, and its triangles.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// mergeSubMeshes and useMatrices are ignored, so each transform is always applied, and
			// normals and colors keep their old arrays; Unity skips the matrices when useMatrices
			// is false.
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			List<Vector2> uvs = new List<Vector2>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = verts.Count;
				foreach (Vector3 v in ci.mesh.vertices) verts.Add(ci.transform.MultiplyPoint3x4(v));
				foreach (int t in ci.mesh.triangles) tris.Add(t + offset);
				for (int i = 0; i < ci.mesh.vertices.Length; i++) uvs.Add(i < ci.mesh.uv.Length ? ci.mesh.uv[i] : Vector2.zero);
			}
			vertices = verts.ToArray();
			triangles = tris.ToArray();
			uv = uvs.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				// Centred on the transform's position and sized by mesh size times lossyScale,
				// ignoring rotation and the mesh's own centre, with size one when there is no
				// mesh; Unity's are the world box of the actual mesh.
				Vector3 size = filter != null && filter.mesh != null ? filter.mesh.bounds.size : Vector3.one;
				return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Light : Behaviour { }

	public class ParticleSystem : Component
	{
		/// <summary>Plays nothing: no live particles and none still to emit.</summary>
		public bool IsAlive(bool withChildren = true) { return false; }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void TexCoord(Vector3 v) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void LoadIdentity() { }
		public static void InvalidateState() { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	/// <summary>Keeps its parameters and current state; plays no animation, but its placeholder clips send their events.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		readonly HashSet<int> m_Triggers = new HashSet<int>();
		[SerializeField] List<Clip> m_Clips = new List<Clip>();
		public float speed = 1f;

		[Serializable]
		class Clip
		{
			public string When;
			public float Length;
			public string Event;
			public string Argument;
			public float Left = -1f;
		}

		static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		/// <summary>
		/// The start's placeholder for a state's clip: entered when `when` holds (a state name that is played, or
		/// "Parameter=value"), it sends `animationEvent` (with its string argument, if any) to this object after
		/// `length` seconds, as the clip's event would.
		/// </summary>
		public void AddClip(string when, float length, string animationEvent, string argument = null)
		{
			m_Clips.Add(new Clip { When = when, Length = length, Event = animationEvent, Argument = argument });
		}

		void Enter(string when)
		{
			foreach (Clip clip in m_Clips)
				if (clip.When == when && clip.Left < 0f) clip.Left = clip.Length;
		}

		internal void Tick(float dt)
		{
			foreach (Clip clip in m_Clips.ToArray())
			{
				if (clip.Left < 0f) continue;
				clip.Left -= dt * speed;
				if (clip.Left > 0f) continue;
				clip.Left = -1f;
				if (clip.Event != null) gameObject.SendMessage(clip.Event, clip.Argument, SendMessageOptions.DontRequireReceiver);
			}
		}

		void Set(string name, object value)
		{
			object old;
			bool changed = !m_Params.TryGetValue(StringToHash(name), out old) || !value.Equals(old);
			m_Params[StringToHash(name)] = value;
			if (changed) Enter(name + "=" + value.ToString().ToLowerInvariant());
		}

		public void SetBool(string name, bool value) { Set(name, value); }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(StringToHash(name), out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetTrigger(string name) { m_Triggers.Add(StringToHash(name)); Enter(name); }
		public void ResetTrigger(string name) { m_Triggers.Remove(StringToHash(name)); }
		public void Play(string stateName) { Enter(stateName); }
		public void StopPlayback() { }
		/// <summary>
		/// Sets the value at once, ignoring dampTime and deltaTime, whereas Unity moves it there
		/// gradually.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetLookAtPosition(Vector3 position) { }
		public void SetLookAtWeight(float weight) { }
	}

	public class Animation : Behaviour { }
}

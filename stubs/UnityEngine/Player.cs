// Stand-in for the Unity engine: the player's frame loop, scenes, coroutines, Invoke, Time, Application,
// Resources, PlayerPrefs and Debug. The start (play/) drives it through the Player class, as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Messages.Call(this, methodName, value));
		}
		public void StopCoroutine(IEnumerator routine) { Player.StopCoroutines(this, c => c.m_Routine == routine); }
		public void StopCoroutine(Coroutine routine) { Player.StopCoroutines(this, c => c == routine); }
		/// <summary>
		/// This stops every coroutine of the owner whose m_Method equals the name, however it was
		/// started; Unity's string overload stops only coroutines that were started by name.
		/// </summary>
		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, c => c.m_Method == methodName); }
		public void StopAllCoroutines() { Player.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Player.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Player.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Player.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Player.IsInvoking(this, methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Until }
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_Frame;
		internal float m_ResumeAt;
		internal Func<bool> m_Until;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Returns the raw deltaTime with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = Player.Step;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isPlaying { get; set; } = true;
		public static bool isEditor { get; set; }
		/// <summary>
		/// A folder under the system temporary path in this stub; Unity's path depends on the
		/// platform and on the company and product names.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		/// <summary>Where the start's data files stand; Resources.Load reads text assets under its Resources folder.</summary>
		public static string dataPath { get; set; } = AppContext.BaseDirectory;
		/// <summary>
		/// A fixed value in this stub unless something sets it; Unity reports the device's actual
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Player.QueueLoad(name, false); }
		public static void LoadLevel(int index) { Player.QueueLoad(Player.s_Scenes[index].Key, false); }
		public static void LoadLevelAdditive(string name) { Player.QueueLoad(name, true); }
		/// <summary>
		/// Only logs and sets the flag read through Player.QuitRequested, so frames keep running
		/// while the start calls them; Unity's player exits, and the editor ignores Quit.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Player.s_Quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Output("" + message); }
		/// <summary>
		/// These context overloads ignore the object; Unity's console uses it to select the object
		/// that logged.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Player.Output("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Player.Output("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Player.Output("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset() { text = ""; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>What the start registered under that path, or a text asset from the data files.</summary>
		public static Object Load(string path, Type type)
		{
			Object found;
			if (Player.s_Resources.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
			// Besides assets the start registered, only text files are found in this stub; Unity
			// loads any asset type from Resources folders in the build.
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes", ".xml", "" })
				{
					string file = Path.Combine(Application.dataPath, "Resources", path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null || s_LoadedFrom != FilePath)
				{
					s_LoadedFrom = FilePath;
					s_Values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return s_Values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once in this stub; Unity keeps changes in memory
		/// until Save or until the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	/// <summary>
	/// Unity's player: the start registers scenes and resources, loads scene 0 and ticks frames.
	/// </summary>
	public static class Player
	{
		public const float Step = 0.02f;
		/// <summary>Where Debug output goes; standard output unless the start or a test says otherwise.</summary>
		public static Action<string> Log = Console.WriteLine;
		public static readonly List<string> History = new List<string>();

		internal static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		internal static readonly List<KeyValuePair<string, bool>> s_PendingLoads = new List<KeyValuePair<string, bool>>();
		internal static bool s_Quit;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> s_Animators = new List<Animator>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static int s_Suspended;
		static readonly List<GameObject> s_Pending = new List<GameObject>();
		static float s_FixedAccumulator;

		class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public Action Action;
			public float At;
		}

		public static bool QuitRequested { get { return s_Quit; } }

		internal static void Output(string line)
		{
			History.Add(line);
			if (Log != null) Log(line);
		}

		public static void RegisterScene(string name, Action build) { s_Scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }

		/// <summary>An asset as Unity loads one: its fields are filled before Awake and OnEnable run.</summary>
		public static T CreateAsset<T>(Action<T> fill) where T : ScriptableObject
		{
			T asset = (T)Activator.CreateInstance(typeof(T), true);
			if (fill != null) fill(asset);
			Messages.Call(asset, "Awake");
			Messages.Call(asset, "OnEnable");
			return asset;
		}

		/// <summary>Marks a built hierarchy as an asset (a prefab): no lifecycle, not in the scene.</summary>
		public static T Asset<T>(T asset) where T : Object
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				go.m_Asset = true;
				s_Objects.Remove(go);
				foreach (Transform child in go.transform.m_Children) Asset(child.gameObject);
			}
			return asset;
		}

		/// <summary>Builds objects without waking them, as a scene or prefab under construction; they wake when it ends.</summary>
		public static IDisposable Suspend() { s_Suspended++; return new Resume(); }
		sealed class Resume : IDisposable
		{
			public void Dispose()
			{
				if (--s_Suspended > 0) return;
				GameObject[] batch = s_Pending.ToArray();
				s_Pending.Clear();
				foreach (GameObject go in batch)
					foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			}
		}

		/// <summary>Destroys everything and rewinds time, so a test starts from nothing.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Animators.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_PendingLoads.Clear();
			s_Scenes.Clear();
			s_Resources.Clear();
			History.Clear();
			s_Suspended = 0;
			s_Pending.Clear();
			s_Quit = false;
			s_FixedAccumulator = 0f;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = Step;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			Physics.Reset();
			Random.Reset();
		}

		/// <summary>Loads build index 0 (or the named scene, as the editor plays the open one) at once, as the player does at launch.</summary>
		public static void Launch(string scene = null)
		{
			QueueLoad(scene ?? s_Scenes[0].Key, false);
			ProcessLoads();
		}

		public static void Seconds(float seconds) { for (int i = Mathf.CeilToInt(seconds / Step - 0.001f); i > 0; i--) Frame(); }

		public static void Frame()
		{
			Time.frameCount++;
			// Every frame is exactly Step seconds of game time whatever the wall clock does; in
			// Unity deltaTime measures the real length of the frame.
			Time.unscaledDeltaTime = Step;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Live && !mb.m_Started) CallStart(mb);

			s_FixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				// As in Unity, deltaTime reads the fixed step inside FixedUpdate.
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				RunCoroutines(Coroutine.Wait.Fixed);
			}
			Time.deltaTime = frameDelta;

			Broadcast("Update");
			foreach (Animator animator in s_Animators.ToArray())
				if (animator.m_Live) animator.Tick(Time.deltaTime);
			RunInvokes();
			RunCoroutines(Coroutine.Wait.Frame);
			Broadcast("LateUpdate");
			// OnGUI is sent once a frame with no event in this stub; Unity calls it for each GUI
			// event, a layout and a repaint every frame at least.
			Broadcast("OnGUI");
			RunCoroutines(Coroutine.Wait.EndOfFrame);
			Input.EndFrame();

			foreach (Object o in s_DestroyQueue.ToArray()) o.DestroyNow();
			s_DestroyQueue.Clear();
			ProcessLoads();
		}

		static void CallStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			object result = Messages.Call(mb, "Start");
			if (result is IEnumerator && mb.Alive) StartCoroutine(mb, (IEnumerator)result);
		}

		/// <summary>Sends the message to the behaviours live and started when it begins; one made active meanwhile gets it next time.</summary>
		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.FindAll(b => b.m_Live && b.m_Started))
				if (mb.m_Live && !mb.m_Destroyed && Messages.Has(mb, message)) Messages.Call(mb, message);
		}

		internal static void QueueLoad(string name, bool additive)
		{
			if (!s_Scenes.Exists(s => s.Key == name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered."); return; }
			s_PendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		static void ProcessLoads()
		{
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				int index = s_Scenes.FindIndex(s => s.Key == load.Key);
				if (!load.Value)
				{
					foreach (GameObject go in s_Objects.ToArray())
						if (go.transform.parent == null && !go.m_DontDestroy && !go.m_Destroyed) go.DestroyNow();
					Application.loadedLevelName = load.Key;
				}
				using (Suspend()) s_Scenes[index].Value();
				if (!load.Value)
					foreach (MonoBehaviour mb in s_Behaviours.ToArray())
						if (mb.m_Live && !mb.m_Destroyed) Messages.Call(mb, "OnLevelWasLoaded", index);
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.ToArray(); }
		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
			if (s_Suspended > 0) s_Pending.Add(go);
		}
		internal static void Unregister(GameObject go) { s_Objects.Remove(go); }
		internal static void Track(Component c)
		{
			if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
			else if (c is Animator) s_Animators.Add((Animator)c);
		}
		internal static void Added(Component c)
		{
			if (s_Suspended > 0 && !s_Pending.Contains(c.m_GameObject)) s_Pending.Add(c.m_GameObject);
			Refresh(c);
		}
		internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }
		internal static void Schedule(float at, Action action) { s_Invokes.Add(new Invocation { Action = action, At = at }); }

		/// <summary>Calls Awake, OnEnable and OnDisable as the component's object and its own flag change.</summary>
		internal static void Refresh(Component c)
		{
			GameObject go = c.m_GameObject;
			// Outside play, as in the editor, only [ExecuteInEditMode] behaviours come alive.
			if (s_Suspended > 0 || go.m_Asset || c.m_Destroyed || (!Application.isPlaying && c is MonoBehaviour && !c.GetType().IsDefined(typeof(ExecuteInEditMode), true))) return;
			bool active = go.activeInHierarchy;
			if (active && !c.m_Awoken)
			{
				c.m_Awoken = true;
				Messages.Call(c, "Awake");
				if (c.m_Destroyed || !go.activeInHierarchy) return;
			}
			bool want = active && (!(c is Behaviour) || ((Behaviour)c).m_Enabled);
			if (want && !c.m_Live)
			{
				c.m_Live = true;
				Messages.Call(c, "OnEnable");
			}
			else if (!want && c.m_Live)
			{
				c.m_Live = false;
				Messages.Call(c, "OnDisable");
			}
			if (!active && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (s_Suspended > 0 || go.m_Asset) return;
			foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) ActiveChanged(child.gameObject);
		}

		internal static void Retire(Component c)
		{
			if (c.m_Live)
			{
				c.m_Live = false;
				Messages.Call(c, "OnDisable");
			}
			if (c.m_Awoken) Messages.Call(c, "OnDestroy");
			if (c is Animator) s_Animators.Remove((Animator)c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Remove(mb);
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			if (routine == null) { co.m_Done = true; return co; }
			string typeName = routine.GetType().Name;
			int lt = typeName.IndexOf('<'), gt = typeName.IndexOf('>');
			co.m_Method = lt >= 0 && gt > lt ? typeName.Substring(lt + 1, gt - lt - 1) : typeName;
			co.m_Stack.Push(routine);
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Owner.m_Destroyed) { co.m_Done = true; break; }
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					break;
				}
				if (co.m_Done) break;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) co.m_Done = true;
					continue;
				}
				object current = top.Current;
				co.m_Frame = Time.frameCount;
				if (current is IEnumerator) { co.m_Stack.Push((IEnumerator)current); continue; }
				// Any yielded value not matched here, an AsyncOperation included, resumes after
				// one frame; Unity waits until an AsyncOperation is done.
				if (current is WaitForSeconds) { co.m_Wait = Coroutine.Wait.Seconds; co.m_ResumeAt = Time.time + ((WaitForSeconds)current).m_Seconds; }
				else if (current is WaitForEndOfFrame) co.m_Wait = Coroutine.Wait.EndOfFrame;
				else if (current is WaitForFixedUpdate) co.m_Wait = Coroutine.Wait.Fixed;
				else if (current is Coroutine) { Coroutine inner = (Coroutine)current; co.m_Wait = Coroutine.Wait.Until; co.m_Until = () => inner.m_Done; }
				else co.m_Wait = Coroutine.Wait.Frame;
				return;
			}
			s_Coroutines.Remove(co);
		}

		static void RunCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				bool due;
				switch (co.m_Wait)
				{
					case Coroutine.Wait.Frame: due = phase == Coroutine.Wait.Frame && co.m_Frame < Time.frameCount; break;
					case Coroutine.Wait.Seconds: due = phase == Coroutine.Wait.Frame && co.m_Frame < Time.frameCount && Time.time >= co.m_ResumeAt - 1e-5f; break;
					case Coroutine.Wait.Until: due = phase == Coroutine.Wait.Frame && co.m_Until(); break;
					default: due = phase == co.m_Wait; break;
				}
				if (due) Advance(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_Invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(i => i.Owner == (object)owner && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (Time.time < inv.At - 1e-5f || !s_Invokes.Contains(inv)) continue;
				s_Invokes.Remove(inv);
				if (inv.Action != null) inv.Action();
				else if (!inv.Owner.m_Destroyed) Messages.Call(inv.Owner, inv.Method);
			}
		}
	}
}

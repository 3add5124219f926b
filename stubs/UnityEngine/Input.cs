// Stand-in for the Unity engine: input from the start's device (mouse presses and keys), and the OnGUI pass
// whose buttons report a click that the start names by label.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_Held, s_Down, s_Up;
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		public static bool simulateMouseWithTouches = true;

		internal static void EndFrame() { s_Down = s_Up = false; s_KeysDown.Clear(); }

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		/// <summary>The start's device: each call holds for the next frame.</summary>
		public static void Press(Vector2 screen) { s_MousePosition = screen; s_Held = s_Down = true; }
		public static void Move(Vector2 screen) { s_MousePosition = screen; }
		public static void Release(Vector2 screen) { s_MousePosition = screen; s_Held = false; s_Up = true; }
		public static void Key(KeyCode key) { s_KeysDown.Add(key); }
	}

	public static class GUI
	{
		/// <summary>The label that the start's `click` names; a GUI.Button with that label reports a press once.</summary>
		public static string PendingClick;

		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text)
		{
			if (PendingClick == null || PendingClick != text) return false;
			PendingClick = null;
			Debug.Log("GUI.Button pressed: " + text);
			return true;
		}
		public static string TextField(Rect position, string text, int maxLength) { return text; }
	}
}

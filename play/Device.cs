// The start's device: one command a line, as a player's touches and keys would come, with the frames that pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	public static class Device
	{
		/// <summary>Game time that passes after each command, so its effects show before the next.</summary>
		public const float Settle = 0.2f;
		/// <summary>Game time given to the boot before the first command is read.</summary>
		public const float Boot = 2f;

		public static void Run(TextReader input)
		{
			Player.Seconds(Boot);
			string line;
			while (!Player.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (!Execute(line)) break;
			}
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Runs one command; false on quit.</summary>
		public static bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			switch (parts[0])
			{
				case "quit":
					return false;
				case "wait":
					Player.Seconds(F(parts[1]));
					return true;
				case "call":
					Call(parts[1], parts[2], parts[3..]);
					break;
				case "show":
					Show(line.Trim().Substring(4).Trim());
					return true;
				case "tap":
					Drag(new Vector2(F(parts[1]), F(parts[2])), new Vector2(F(parts[1]), F(parts[2])));
					break;
				case "drag":
					Drag(new Vector2(F(parts[1]), F(parts[2])), new Vector2(F(parts[3]), F(parts[4])));
					break;
				case "key":
					Input.Key((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
					Player.Frame();
					break;
				case "click":
					Click(line.Trim().Substring(5).Trim());
					break;
				case "slide":
					Slide(string.Join(" ", parts, 1, parts.Length - 2), F(parts[parts.Length - 1]));
					break;
				default:
					Debug.Log("Unknown command: " + line);
					return true;
			}
			Player.Seconds(Settle);
			return true;
		}

		static void Drag(Vector2 from, Vector2 to)
		{
			Input.Press(from);
			Player.Frame();
			const int steps = 10;
			for (int i = 1; i <= steps; i++)
			{
				Input.Move(from + (to - from) * ((float)i / steps));
				Player.Frame();
			}
			Input.Release(to);
			Player.Frame();
		}

		/// <summary>The active object at the path; "#N" at its end picks the N-th of objects that share the path.</summary>
		public static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out n)) return GameObject.Find(path);
			path = path.Substring(0, hash);
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.gameObject.GetPath() == path && --n == 0) return t.gameObject;
			return null;
		}

		/// <summary>Sets a UI Slider's value as a drag on it would, which fires its onValueChanged.</summary>
		static void Slide(string path, float value)
		{
			GameObject go = Find(path);
			Slider slider = go != null ? go.GetComponent<Slider>() : null;
			if (slider == null || !slider.interactable) { Debug.Log("Nothing to slide at " + path); return; }
			Debug.Log("slide " + path + " " + value);
			slider.value = value;
		}

		/// <summary>A public method of a component on the object at the path, called as an inspector button does; its return is logged.</summary>
		static void Call(string path, string member, string[] args)
		{
			GameObject go = Find(path);
			int dot = member.LastIndexOf('.');
			Component component = go == null ? null : Array.Find(go.GetComponents<Component>(), c => c.GetType().Name == member.Substring(0, dot));
			MethodInfo method = component == null ? null : Array.Find(component.GetType().GetMethods(), m => m.Name == member.Substring(dot + 1) && m.GetParameters().Length == args.Length);
			if (method == null) { Debug.Log("Nothing to call at " + path + " " + member); return; }
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++) values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
			Debug.Log("call " + path + " " + member);
			try { object result = method.Invoke(component, values); if (method.ReturnType != typeof(void)) Debug.Log(member + " returned " + result); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>The object at the path as the hierarchy and inspector show it: active and where, each component's public fields, its children.</summary>
		static void Show(string path)
		{
			GameObject go = Find(path);
			if (go == null) { Debug.Log("Nothing to show at " + path); return; }
			Debug.Log(path + ": active " + go.activeInHierarchy + ", position " + go.transform.position);
			foreach (Component c in go.GetComponents<Component>())
			{
				List<string> fields = new List<string>();
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) fields.Add(f.Name + " " + Value(f.GetValue(c)));
				Debug.Log("  " + c.GetType().Name + ": " + string.Join(", ", fields));
			}
			List<string> children = new List<string>();
			foreach (Transform child in go.transform) children.Add(child.name + (child.gameObject.activeSelf ? "" : " (inactive)"));
			Debug.Log("  children: " + string.Join(", ", children.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
		}

		static string Value(object value)
		{
			if (value is UnityEngine.Object) return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
			if (value is string) return "\"" + value + "\"";
			if (value is ICollection) return "[" + ((ICollection)value).Count + "]";
			return value == null ? "null" : value.ToString();
		}

		/// <summary>An open alert's button by its caption, else a UI Button or Toggle by object path, else an OnGUI button by its label.</summary>
		public static void Click(string path)
		{
			if (Prime31.EtceteraAndroid.PressAlertButton(path)) return;
			GameObject go = Find(path);
			if (go != null)
			{
				EventSystem events = EventSystem.current;
				if (events != null) events.SetSelectedGameObject(go);
				Button button = go.GetComponent<Button>();
				Toggle toggle = go.GetComponent<Toggle>();
				// The event system logs an exception from a click's handler and goes on, as Unity's ExecuteEvents does.
				if (button != null && button.interactable) { Debug.Log("click " + path); try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); } return; }
				if (toggle != null && toggle.interactable) { Debug.Log("click " + path); toggle.isOn = !toggle.isOn; return; }
			}
			GUI.PendingClick = path;
			Player.Frame();
			if (GUI.PendingClick != null) Debug.Log("Nothing to click at " + path);
			GUI.PendingClick = null;
		}
	}
}

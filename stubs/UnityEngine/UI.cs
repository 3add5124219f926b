// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): holders
// that keep their values and fire their events, with no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<UnityAction> m_Persistent = new List<UnityAction>();
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		/// <summary>A call wired in the inspector (by the start): RemoveAllListeners leaves it, as in Unity.</summary>
		public void AddPersistentListener(UnityAction call) { m_Persistent.Add(call); }
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction call in m_Persistent.ToArray()) call();
			foreach (UnityAction call in m_Calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[SerializeField] List<UnityAction<T0>> m_Persistent = new List<UnityAction<T0>>();
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddPersistentListener(UnityAction<T0> call) { m_Persistent.Add(call); }
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Persistent.ToArray()) call(arg0);
			foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
		/// <summary>The control that the start's last `click` went to.</summary>
		public GameObject currentSelectedGameObject;
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color disabledColor;
		public Color highlightedColor;
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1f;
		float m_Value;
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		public RectTransform content;
		public Vector2 velocity;
		/// <summary>
		/// Setting these only stores the values; Unity's ScrollRect also moves the content to
		/// match.
		/// </summary>
		public Vector2 normalizedPosition;
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
	}

	public class GridLayoutGroup : EventSystems.UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;
	}
}

// Stand-in for the Unity engine: UnityEngine.UI components as plain data and UnityEngine.Events.
// A host tap on a UI Button invokes its onClick.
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
		[NonSerialized] List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_calls.ToArray()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_calls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic
	{
		public string text = "";
		public TextAnchor alignment;
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic { public Texture texture; }

	public class Selectable : UIBehaviour { public bool interactable = true; }

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool m_isOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return m_isOn; } set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float m_value;
		public float minValue, maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == m_value) return;
				m_value = v; onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue { get { return maxValue == minValue ? 0 : (m_value - minValue) / (maxValue - minValue); } }
	}

	public class ScrollRect : UIBehaviour
	{
		/// <summary>
		/// These are plain fields here. Setting them does not move content, where Unity's
		/// ScrollRect would.
		/// </summary>
		public float verticalNormalizedPosition = 1f, horizontalNormalizedPosition;
		public RectTransform content;
		public bool vertical = true, horizontal;
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// Setting text here keeps the whole string, while Unity's InputField cuts it to
		/// characterLimit when that is above zero.
		/// </summary>
		public string text = "";
		public int characterLimit;
	}
}

// Stand-in for the engine's interactive UI (Selectable, Button, Toggle, Slider, Scrollbar, InputField): state kept, events fired as the engine fires them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor, pressedColor;
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = new Color(1f, 1f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f) };
	}

	public class Selectable : UIBehaviour
	{
		Image m_Image;
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		/// The image that shows the state; on a placeholder it is the object's own Image, as the editor sets it.
		public Image image
		{
			get { if (m_Image == null && gameObject != null && gameObject.m_placeholder) m_Image = GetComponent<Image>(); return m_Image; }
			set { m_Image = value; }
		}

		/// Interactable, and no CanvasGroup above it forbids interaction.
		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		bool m_IsOn;
		/// Of the toggles of one group, one at most is on.
		public ToggleGroup group;

		public Toggle() { }

		/// Setting it fires onValueChanged when the value changes; turned on, the others of its group go off first.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && group != null)
					foreach (Toggle t in new System.Collections.Generic.List<Object>(EngineLoop.AllObjects(typeof(Toggle)))) if (t != this && t.group == group) t.isOn = false;
				onValueChanged.Invoke(value);
			}
		}

		/// A tap switches it, except that one on in a group stays on unless the group lets all be off.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable() && !(isOn && group != null && !group.allowSwitchOff)) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		float m_Value;
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;

		/// Clamped to min..max; a change fires onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		float m_Value;
		/// Clamped to 0..1; a change fires onValueChanged.
		public float value { get { return m_Value; } set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		string m_Text = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public ContentType contentType { get; set; }
		/// Shows the text (masked for passwords).
		public Text textComponent;
		public bool isFocused { get; private set; }

		/// Setting it updates the shown text and fires onValueChanged when it changes.
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', v.Length) : v;
				onValueChanged.Invoke(m_Text);
			}
		}

		/// Focuses the field (the device keyboard would open); typing ends with onEndEdit.
		public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
	}
}

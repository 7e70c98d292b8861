// Stand-in for UnityEngine.UI Toggle, Slider, Scrollbar, ScrollRect and InputField: values with their change events, keyboard stepping, scrolling and text entry.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>
		/// Setting isOn here fires onValueChanged, but it updates no checkmark graphic and consults
		/// no ToggleGroup, as Unity's Toggle does.
		/// </summary>
		public bool isOn { get { return on; } set { if (on != value) { on = value; onValueChanged.Invoke(value); } } }

		void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Flip(); }
		public virtual void OnSubmit(BaseEventData eventData) { Flip(); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float min, max = 1f;
		[SerializeField] bool whole;
		[SerializeField] protected float current;
		[SerializeField] SliderEvent changed = new SliderEvent();

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
		public virtual float value { get { return whole ? Mathf.Round(current) : current; } set { Set(value); } }
		public SliderEvent onValueChanged { get { return changed; } set { changed = value; } }

		// Clamped to the range (rounded for whole numbers); listeners hear only real changes.
		protected virtual void Set(float input)
		{
			float v = Mathf.Clamp(input, min, max);
			if (whole) v = Mathf.Round(v);
			if (current == v) return;
			current = v;
			changed.Invoke(v);
		}

		float step { get { return whole ? 1 : (max - min) * 0.1f; } }

		// Left/right step the value unless navigation leads elsewhere on that side.
		public override void OnMove(AxisEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				// This slider has no direction setting, so Left always lowers the value, Right
				// raises it and Up/Down never step it, whereas Unity's Slider follows its
				// direction and steps vertical sliders with Up/Down.
				if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null) { Set(value - step); return; }
				if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null) { Set(value + step); return; }
			}
			base.OnMove(eventData);
		}

		public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft(); }
		public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight(); }
	}

	public class Scrollbar : Selectable
	{
		/// <summary>
		/// Only size is kept, whereas Unity's Scrollbar also has value, direction, number of steps
		/// and onValueChanged.
		/// </summary>
		[SerializeField] float m_Size = 0.2f;

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
	}

	/// <summary>
	/// The content moves only when a normalized position is set, and the horizontal flag is stored
	/// but not read. Unity's ScrollRect also offers dragging, wheel scrolling, inertia, elastic
	/// movement and a vertical flag.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content, m_Viewport;
		[SerializeField] bool m_Horizontal = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

		// View and content extents along one axis, in the view's local space.
		void Extents(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			var v = viewRect;
			Rect r = v.rect, c = m_Content.rect;
			Vector3 a = v.InverseTransformPoint(m_Content.TransformPoint(c.min)), b = v.InverseTransformPoint(m_Content.TransformPoint(c.max));
			viewMin = axis == 0 ? r.xMin : r.yMin;
			viewSize = axis == 0 ? r.width : r.height;
			contentMin = axis == 0 ? Mathf.Min(a.x, b.x) : Mathf.Min(a.y, b.y);
			contentSize = axis == 0 ? Mathf.Abs(b.x - a.x) : Mathf.Abs(b.y - a.y);
		}

		// 0 = content's left/bottom edge at the view's, 1 = its right/top edge at the view's.
		float GetNormalized(int axis)
		{
			float vm, vs, cm, cs;
			Extents(axis, out vm, out vs, out cm, out cs);
			if (cs <= vs) return vm > cm ? 1 : 0;
			return (vm - cm) / (cs - vs);
		}

		void SetNormalized(float value, int axis)
		{
			float vm, vs, cm, cs;
			Extents(axis, out vm, out vs, out cm, out cs);
			float hidden = cs - vs, d = vm - value * hidden - cm;
			if (hidden <= 0 || Mathf.Abs(d) < 0.01f) return;
			var v = viewRect;
			var shift = v.TransformPoint(axis == 0 ? new Vector3(d, 0, 0) : new Vector3(0, d, 0)) - v.TransformPoint(Vector3.zero);
			m_Content.position = m_Content.position + shift;
		}
	}

	public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChange = new OnChangeEvent();
		[SerializeField] SubmitEvent m_EndEdit = new SubmitEvent();
		bool m_Focused, m_AllSelected;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public OnChangeEvent onValueChange { get { return m_OnValueChange; } set { m_OnValueChange = value; } }
		public SubmitEvent onEndEdit { get { return m_EndEdit; } set { m_EndEdit = value; } }

		// Every change shows in the text component and fires onValueChange.
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				UpdateLabel();
				m_OnValueChange.Invoke(m_Text);
			}
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
		}

		// Focus selects all the text, so the first key typed replaces it.
		public void ActivateInputField() { if (IsActive() && IsInteractable() && !m_Focused) m_Focused = m_AllSelected = true; }

		// Ends the edit: onEndEdit hears the text.
		public void DeactivateInputField()
		{
			if (!m_Focused) return;
			m_Focused = false;
			m_EndEdit.Invoke(m_Text);
		}

		protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }

		// While focused, takes this frame's typed characters ('\b' deletes, '\n'/'\r' ends the edit) and the Backspace and
		// Return keys; the event is used, so no navigation runs.
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!m_Focused) return;
			string s = Input.inputString;
			if (Input.GetKeyDown(KeyCode.Backspace) && s.IndexOf('\b') < 0) s += "\b";
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) s += "\n";
			// Text is only appended to or trimmed at its end. Unlike Unity's InputField, there is
			// no caret, no character limit and no content type check.
			foreach (char c in s)
			{
				if (c == '\n' || c == '\r') { DeactivateInputField(); break; }
				if (c == '\b') { if (m_Text.Length > 0) text = m_AllSelected ? "" : m_Text.Substring(0, m_Text.Length - 1); }
				else if (!char.IsControl(c)) text = (m_AllSelected ? "" : m_Text) + c;
				m_AllSelected = false;
			}
			eventData.Use();
		}
	}
}

// Stand-in for UnityEngine.UI Selectable, Navigation and Button: interactability (CanvasGroups included), selection states, keyboard navigation, clicks and submit.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		// Every enabled Selectable: the candidates of automatic navigation.
		internal static readonly List<Selectable> s_List = new List<Selectable>();
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] bool m_Interactable = true;
		bool m_PointerInside, m_PointerDown, m_HasSelection;
		SelectionState? m_Shown;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		// Turning interaction off drops the selection from this object.
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				var es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
				Evaluate();
			}
		}

		// Own flag, and every enabled CanvasGroup above up to one that ignores its parents.
		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.AllAllow(transform, g => g.interactable);
		}

		protected override void Awake() { base.Awake(); if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
			var es = EventSystem.current;
			m_HasSelection = es != null && es.currentSelectedGameObject == gameObject;
			m_Shown = null;
			Evaluate();
		}

		protected override void OnDisable()
		{
			s_List.Remove(this);
			m_PointerInside = m_PointerDown = m_HasSelection = false;
			base.OnDisable();
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (m_PointerDown) return SelectionState.Pressed;
				return m_HasSelection || m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		void Evaluate() { if (IsActive()) DoStateTransition(currentSelectionState); }

		// Only the Animation transition has an effect here (there is no renderer to tint or swap sprites on).
		protected virtual void DoStateTransition(SelectionState state)
		{
			if (m_Shown == state) return;
			m_Shown = state;
			var a = animator;
			if (m_Transition == Transition.Animation && a != null) a.SetTrigger(state.ToString());
		}

		public virtual void Select()
		{
			var es = EventSystem.current;
			if (es == null || es.alreadySelecting) return;
			es.SetSelectedGameObject(gameObject);
		}

		static Vector3 Center(Selectable s)
		{
			var rt = s.transform as RectTransform;
			return rt != null ? rt.TransformPoint(rt.rect.center) : s.transform.position;
		}

		// Best interactable Selectable in that direction: largest projection over squared distance.
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 pos = Center(this);
			Selectable best = null;
			float bestScore = 0;
			foreach (var s in s_List)
			{
				if (s == this || s == null || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				Vector3 v = Center(s) - pos;
				float dot = Vector3.Dot(dir, v);
				if (dot <= 0) continue;
				float score = dot / v.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = s; }
			}
			return best;
		}

		Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			return (m_Navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
		}

		public virtual Selectable FindSelectableOnLeft() { return Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down); }

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable s = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Left: s = FindSelectableOnLeft(); break;
				case MoveDirection.Right: s = FindSelectableOnRight(); break;
				case MoveDirection.Up: s = FindSelectableOnUp(); break;
				case MoveDirection.Down: s = FindSelectableOnDown(); break;
			}
			if (s != null && s.IsActive()) eventData.selectedObject = s.gameObject;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			var es = EventSystem.current;
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && es != null) es.SetSelectedGameObject(gameObject, eventData);
			m_PointerDown = true;
			Evaluate();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
			Evaluate();
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; Evaluate(); }
		public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; Evaluate(); }
		public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; Evaluate(); }
		public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; Evaluate(); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }

		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}
}

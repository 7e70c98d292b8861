// Stand-in for UnityEngine.UI Selectable, Navigation and Button: interactability (CanvasGroups included), keyboard navigation, clicks and submit.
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
		// Every enabled Selectable: the candidates of automatic navigation.
		static readonly List<Selectable> candidates = new List<Selectable>();
		[SerializeField] Navigation nav = Navigation.defaultNavigation;
		[SerializeField] Graphic targetGraphic;
		[SerializeField] bool canInteract = true;

		public Navigation navigation { get { return nav; } set { nav = value; } }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		// Turning interaction off drops the selection from this object.
		public bool interactable
		{
			get { return canInteract; }
			set
			{
				if (canInteract == value) return;
				canInteract = value;
				var es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
			}
		}

		// Own flag, and every enabled CanvasGroup above up to one that ignores its parents.
		public virtual bool IsInteractable()
		{
			return canInteract && CanvasGroup.AllAllow(transform, g => g.interactable);
		}

		protected override void Awake() { base.Awake(); if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }

		protected override void OnEnable()
		{
			base.OnEnable();
			candidates.Add(this);
		}

		protected override void OnDisable()
		{
			candidates.Remove(this);
			base.OnDisable();
		}

		static Vector3 Center(Selectable s)
		{
			var rt = s.transform as RectTransform;
			return rt != null ? rt.TransformPoint(rt.rect.center) : s.transform.position;
		}

		// Best interactable Selectable in that direction: largest projection over squared distance.
		public Selectable FindSelectable(Vector3 dir)
		{
			// The search starts from this object's rect centre and uses dir as given. Unity starts
			// from the point on its rect edge that faces dir, so close neighbours can rank
			// differently.
			dir = dir.normalized;
			Vector3 pos = Center(this);
			Selectable best = null;
			float bestScore = 0;
			foreach (var s in candidates)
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
			if (nav.mode == Navigation.Mode.Explicit) return explicitTarget;
			return (nav.mode & axis) != 0 ? FindSelectable(dir) : null;
		}

		/// <summary>
		/// The directions are world axes in this stub. Unity first turns them by the object's own
		/// rotation.
		/// </summary>
		public virtual Selectable FindSelectableOnLeft() { return Find(Navigation.Mode.Horizontal, nav.selectOnLeft, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return Find(Navigation.Mode.Horizontal, nav.selectOnRight, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return Find(Navigation.Mode.Vertical, nav.selectOnUp, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return Find(Navigation.Mode.Vertical, nav.selectOnDown, Vector3.down); }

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
			if (IsInteractable() && nav.mode != Navigation.Mode.None && es != null) es.SetSelectedGameObject(gameObject, eventData);
		}

		// Pointer and selection changes only matter to subclasses here: there is no transition to show them.
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }

		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
		/// <summary>
		/// Submit here only invokes onClick. Unity's Button also shows its pressed state briefly
		/// after a submit.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}
}

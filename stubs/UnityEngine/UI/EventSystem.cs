// Stand-in for UnityEngine.EventSystems: UIBehaviour, event data, handler interfaces, ExecuteEvents and the EventSystem (selection, module ticking).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class BaseEventData
	{
		protected EventSystem m_EventSystem;
		bool m_Used;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public virtual bool used { get { return m_Used; } }
		public virtual void Use() { m_Used = true; }
		public virtual void Reset() { m_Used = false; }
		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// Only the left button exists here, whereas Unity's InputButton also has Right and Middle.
		/// Unity's PointerEventData also carries positions, deltas and raycast results.
		/// </summary>
		public enum InputButton { Left }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public bool eligibleForClick { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public MoveDirection moveDir { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static T Data<T>(BaseEventData d) where T : class
		{
			var t = d as T;
			if (t == null) throw new ArgumentException("Invalid type: " + (d == null ? "null" : d.GetType().Name) + " passed to event expecting " + typeof(T).Name);
			return t;
		}

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(Data<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(Data<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(Data<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(Data<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(Data<PointerEventData>(d));
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
		public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(Data<AxisEventData>(d));
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);

		// The receivers: every component of an active object implementing T; behaviours only while active and enabled.
		static List<T> Handlers<T>(GameObject go)
		{
			var r = new List<T>();
			if (go == null || !go.activeInHierarchy) return r;
			foreach (var c in go.GetComponents<Component>())
				if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) r.Add((T)(object)c);
			return r;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var hs = Handlers<T>(target);
			foreach (var h in hs)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return hs.Count > 0;
		}

		// Sends to the first object, from root up through its parents, that handles T; returns it.
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		GameObject m_CurrentSelected;
		BaseInputModule m_CurrentInputModule;
		bool m_Selecting;
		BaseEventData m_DummyData;

		// The most recently enabled event system.
		public static EventSystem current
		{
			// In Unity, current is the first enabled system, and assigning a system that is not
			// enabled only logs an error. Here the most recently enabled or assigned system is
			// current, and assigning a system adds it to the list.
			get { return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null; }
			set { s_Systems.Remove(value); if (value != null) s_Systems.Add(value); }
		}

		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_Selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			if (selected == m_CurrentSelected) return;
			m_Selecting = true;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_Selecting = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (m_DummyData == null) m_DummyData = new BaseEventData(this);
			m_DummyData.Reset();
			SetSelectedGameObject(selected, m_DummyData);
		}

		protected override void OnEnable() { base.OnEnable(); current = this; }
		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null) { m_CurrentInputModule.DeactivateModule(); m_CurrentInputModule = null; }
			s_Systems.Remove(this);
			base.OnDisable();
		}

		// Only the current event system runs: it picks the first active module that wants to run and lets it Process.
		protected virtual void Update()
		{
			if (current != this) return;
			BaseInputModule pick = null;
			foreach (var m in GetComponents<BaseInputModule>())
			{
				if (!m.IsActive() || !m.IsModuleSupported()) continue;
				if (m.ShouldActivateModule()) { pick = m; break; }
				// When no module asks to activate, this takes the first active module even over
				// the current one, whereas Unity keeps its current module and falls back to the
				// first supported one only when it has none.
				if (pick == null) pick = m;
			}
			if (pick != m_CurrentInputModule)
			{
				if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = pick;
				if (pick != null) pick.ActivateModule();
			}
			// Unity skips Process on a frame where it switched modules and ticks every module's
			// UpdateModule first; here the chosen module processes at once, and this Update calls
			// no UpdateModule.
			if (pick != null) pick.Process();
		}
	}
}

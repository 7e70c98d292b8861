// Stand-in for UnityEngine.EventSystems input modules: the host's queued clicks, the keyboard and the pad reach the UI through StandaloneInputModule.Process.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		EventSystem m_EventSystem;
		BaseEventData m_BaseEventData;

		protected EventSystem eventSystem { get { return m_EventSystem ? m_EventSystem : (m_EventSystem = GetComponent<EventSystem>()); } }
		public abstract void Process();
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual bool IsModuleSupported() { return true; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		// Clicks queued by EngineHost.Click; they wait here until a Process() delivers them.
		internal static readonly Queue<GameObject> s_Clicks = new Queue<GameObject>();
		PointerEventData m_Pointer;
		GameObject m_LastPress;

		// What a raycast at the target would hit: the target (or, if it is a graphic that is no raycast target, the parent
		// under it), if active and no CanvasGroup above it blocks raycasts.
		static GameObject Hit(GameObject go)
		{
			for (UI.Graphic g; go != null && (g = go.GetComponent<UI.Graphic>()) != null && !g.raycastTarget; )
				go = go.transform.parent != null ? go.transform.parent.gameObject : null;
			if (go == null || !go.activeInHierarchy) return null;
			return CanvasGroup.AllAllow(go.transform, g => g.blocksRaycasts) ? go : null;
		}

		// Moves the hover to over (exit for objects left, enter for objects newly under the pointer, parents included).
		void Hover(PointerEventData p, GameObject over)
		{
			var chain = new List<GameObject>();
			for (var t = over == null ? null : over.transform; t != null; t = t.parent) chain.Add(t.gameObject);
			foreach (var g in p.hovered.ToArray())
				if (!chain.Contains(g)) { ExecuteEvents.Execute(g, p, ExecuteEvents.pointerExitHandler); p.hovered.Remove(g); }
			for (int i = chain.Count - 1; i >= 0; i--)
				if (!p.hovered.Contains(chain[i])) { ExecuteEvents.Execute(chain[i], p, ExecuteEvents.pointerEnterHandler); p.hovered.Add(chain[i]); }
		}

		// One left click at the target: enter, down (a Selectable selects itself), deselect if the selection lies elsewhere, up, click.
		protected void ProcessClick(GameObject target)
		{
			if (m_Pointer == null) m_Pointer = new PointerEventData(eventSystem);
			var p = m_Pointer;
			p.Reset();
			var over = Hit(target);
			Hover(p, over);
			p.eligibleForClick = true;
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != eventSystem.currentSelectedGameObject) eventSystem.SetSelectedGameObject(null, p);
			var pressed = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler);
			if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			float now = Time.unscaledTime;
			p.clickCount = pressed != null && pressed == m_LastPress && now - p.clickTime < 0.3f ? p.clickCount + 1 : 1;
			p.clickTime = now;
			p.pointerPress = pressed;
			ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
			if (p.pointerPress != null && p.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over) && p.eligibleForClick)
				ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
			p.eligibleForClick = false;
			m_LastPress = pressed;
			p.pointerPress = null;
		}

		protected void ProcessQueuedClicks()
		{
			while (s_Clicks.Count > 0) ProcessClick(s_Clicks.Dequeue());
		}
	}

	public class StandaloneInputModule : PointerInputModule
	{
		AxisEventData m_Axis;

		public override void ActivateModule()
		{
			base.ActivateModule();
			var go = eventSystem.currentSelectedGameObject;
			eventSystem.SetSelectedGameObject(go != null ? go : eventSystem.firstSelectedGameObject, GetBaseEventData());
		}

		// Update-selected first (an input field being edited uses it and swallows navigation), then move/submit/cancel, then clicks.
		public override void Process()
		{
			bool used = SendUpdateEventToSelectedObject();
			if (eventSystem.sendNavigationEvents)
			{
				if (!used) used = SendMoveEventToSelectedObject();
				if (!used) SendSubmitEventToSelectedObject();
			}
			ProcessQueuedClicks();
		}

		protected bool SendUpdateEventToSelectedObject()
		{
			var go = eventSystem.currentSelectedGameObject;
			if (go == null) return false;
			var d = GetBaseEventData();
			ExecuteEvents.Execute(go, d, ExecuteEvents.updateSelectedHandler);
			return d.used;
		}

		protected bool SendMoveEventToSelectedObject()
		{
			MoveDirection dir = MoveDirection.None;
			if (Input.GetKeyDown(KeyCode.LeftArrow)) dir = MoveDirection.Left;
			else if (Input.GetKeyDown(KeyCode.RightArrow)) dir = MoveDirection.Right;
			else if (Input.GetKeyDown(KeyCode.UpArrow)) dir = MoveDirection.Up;
			else if (Input.GetKeyDown(KeyCode.DownArrow)) dir = MoveDirection.Down;
			if (dir == MoveDirection.None) return false;
			if (m_Axis == null) m_Axis = new AxisEventData(eventSystem);
			m_Axis.Reset();
			m_Axis.moveDir = dir;
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, m_Axis, ExecuteEvents.moveHandler);
			return m_Axis.used;
		}

		protected bool SendSubmitEventToSelectedObject()
		{
			var go = eventSystem.currentSelectedGameObject;
			if (go == null) return false;
			var d = GetBaseEventData();
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || JoystickButtonDown(0)) ExecuteEvents.Execute(go, d, ExecuteEvents.submitHandler);
			if (Input.GetKeyDown(KeyCode.Escape) || JoystickButtonDown(1)) ExecuteEvents.Execute(go, d, ExecuteEvents.cancelHandler);
			return d.used;
		}

		// The button of any joystick, as Submit and Cancel also answer joystick buttons 0 and 1.
		static bool JoystickButtonDown(int button)
		{
			for (KeyCode k = KeyCode.JoystickButton0 + button; k <= KeyCode.Joystick8Button19; k += 20) if (Input.GetKeyDown(k)) return true;
			return false;
		}
	}
}

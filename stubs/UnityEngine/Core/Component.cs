// Stand-in for UnityEngine.Component and Behaviour: ownership, forwarding to the GameObject, enabled state and the life-cycle messages.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] static GameObject creating;
		internal GameObject go;

		public Component() { go = creating; }
		internal static Component Create(Type t, GameObject owner)
		{
			var prev = creating;
			creating = owner;
			try { var c = (Component)Activator.CreateInstance(t, true); c.go = owner; return c; }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { creating = prev; }
		}

		internal override string GetName() { return go.name; }
		internal override void SetName(string value) { go.name = value; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		/// <summary>
		/// In this stub this is a plain string comparison; Unity reports an error for a tag that is
		/// not defined in the project.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			var b = this as Behaviour;
			if (b != null) b.Destroyed();
			// This stub removes the component without checking RequireComponent on the others;
			// Unity refuses, with an error, to destroy a component that another one requires.
			go.comps.Remove(this);
			m_Destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken, started, live;
		internal int addedFrame;
		internal Messages msgs;
		internal Action update, lateUpdate, fixedUpdate, onGUI;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!awoken) return;
				if (value) { if (!live && go.activeInHierarchy) Enable(); }
				else if (live) Disable();
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }

		// Entering an active hierarchy: Awake once (even if disabled), then OnEnable if enabled.
		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				addedFrame = Time.frameCount;
				msgs = Messages.For(GetType());
				update = msgs.Bind(msgs.Update, this); lateUpdate = msgs.Bind(msgs.LateUpdate, this);
				fixedUpdate = msgs.Bind(msgs.FixedUpdate, this); onGUI = msgs.Bind(msgs.OnGUI, this);
				EngineHost.behaviours.Add(this);
				Call(msgs.Awake);
				if (m_Destroyed || !go.activeInHierarchy) return;
			}
			if (m_Enabled && !live) Enable();
		}
		void Enable() { live = true; Call(msgs.OnEnable); }
		internal void Disable() { live = false; Call(msgs.OnDisable); }
		internal void Destroyed()
		{
			if (live) Disable();
			if (awoken) Call(msgs.OnDestroy);
			Halt(true);
			m_Destroyed = true;
		}
		internal virtual void Halt(bool destroying) { }

		internal object Call(MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Activate(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && !b.m_Destroyed && g.activeInHierarchy) b.Wake();
			}
			// A rect with a size tells its behaviours as it becomes active, as Unity's layout does.
			var rt = g.tr as RectTransform;
			if (rt != null && rt.rect.size != Vector2.zero && g.activeInHierarchy) rt.SendDimensionsChange();
			foreach (var k in g.tr.kids.ToArray()) if (k.go.activeSelf && g.activeInHierarchy) Activate(k.go);
		}
		// Leaving the active hierarchy: OnDisable, and coroutines stop. The children that were active go
		// too, even if an OnDisable switches them off on the way.
		internal static void Deactivate(GameObject g)
		{
			var kids = g.tr.kids.FindAll(k => k.go.activeSelf);
			foreach (var c in g.comps.ToArray())
			{
				var b = c as Behaviour;
				if (b == null) continue;
				if (b.live) b.Disable();
				b.Halt(false);
			}
			foreach (var k in kids) Deactivate(k.go);
		}
	}
}

// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (inspector) and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Persistent listeners are serialized (Instantiate copies and re-binds them); runtime ones are not.
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<Delegate> m_PersistentCalls = new List<Delegate>();
		[NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

		protected void AddCall(Delegate d) { m_Calls.Add(d); }
		protected void AddPersistent(Delegate d) { m_PersistentCalls.Add(d); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		// Persistent then runtime listeners, over a snapshot so listeners may add or remove listeners.
		protected Delegate[] Calls()
		{
			var a = new Delegate[m_PersistentCalls.Count + m_Calls.Count];
			m_PersistentCalls.CopyTo(a, 0);
			m_Calls.CopyTo(a, m_PersistentCalls.Count);
			return a;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
		public void Invoke() { foreach (UnityAction a in Calls()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
	}
}

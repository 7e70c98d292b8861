// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke timers and print (life cycle in Behaviour, frame loop in EngineHost).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			foreach (var m in Messages.For(GetType()).Named(methodName))
				if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && (m.GetParameters().Length == 1) == (value != null))
					return Begin((IEnumerator)Call(m, value), methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		Coroutine Begin(IEnumerator routine, string method)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return routine == null ? null : Coroutine.Start(this, routine, method);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(string methodName) { foreach (var c in routines.ToArray()) if (c.method == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			var m = Messages.For(GetType()).Named(methodName);
			if (m.Length == 0 || m[0].GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			EngineHost.invokes.Add(new EngineHost.Timer { owner = this, method = methodName, call = m[0], time = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(t => t.owner == this); }
		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(t => t.owner == this && t.method == methodName); }

		public static void print(object message) { Debug.Log(message); }

		// Deactivation stops coroutines; destruction also cancels Invoke timers.
		internal override void Halt(bool destroying)
		{
			StopAllCoroutines();
			if (destroying) CancelInvoke();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Child, Custom }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal Wait wait;
		internal float until;
		internal int frame, tick;
		internal CustomYieldInstruction custom;
		internal List<Coroutine> waiters;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			owner.routines.Add(c);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		// Runs to the next yield and records what it waits for.
		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (System.Exception e) { Debug.LogException(e); Finish(); return; }
			if (done) return;
			if (!more) { Finish(); return; }
			object y = routine.Current;
			frame = Time.frameCount;
			tick = EngineHost.tick;
			wait = Wait.Frame;
			if (y is WaitForSeconds) { wait = Wait.Seconds; until = Time.time + ((WaitForSeconds)y).seconds; }
			else if (y is WaitForFixedUpdate) wait = Wait.Fixed;
			else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
			else if (y is CustomYieldInstruction) { wait = Wait.Custom; custom = (CustomYieldInstruction)y; }
			else if (y is Coroutine) WaitFor((Coroutine)y);
			else if (y is IEnumerator) WaitFor(Start(owner, (IEnumerator)y, null));
		}
		void WaitFor(Coroutine child)
		{
			if (child.done) return;
			wait = Wait.Child;
			if (child.waiters == null) child.waiters = new List<Coroutine>();
			child.waiters.Add(this);
		}

		// Whether the current phase may resume it (phase: Frame = the coroutine phase, Fixed, EndOfFrame).
		internal bool Ready(Wait phase, int phaseTick)
		{
			if (done || tick >= phaseTick) return false;
			switch (wait)
			{
				case Wait.Frame: return phase == Wait.Frame && frame < Time.frameCount;
				case Wait.Seconds: return phase == Wait.Frame && frame < Time.frameCount && Time.time >= until;
				case Wait.Custom: return phase == Wait.Frame && !custom.keepWaiting;
				case Wait.Child: return false;
				default: return phase == wait;
			}
		}

		void Finish()
		{
			Stop();
			if (waiters != null) foreach (var w in waiters) if (!w.done && w.wait == Wait.Child) w.Step();
		}
		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}
	}
}

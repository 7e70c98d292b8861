// Stand-in for the Unity player loop: the host's API to load scenes, make prefabs, step frames, feed input and echo logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal sealed class Timer { internal MonoBehaviour owner; internal string method; internal MethodInfo call; internal float time, repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<Type, List<Component>> components = new Dictionary<Type, List<Component>>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static int tick;
		static bool quitSent;

		static readonly List<string> logs = new List<string>(), errors = new List<string>();

		public static IReadOnlyList<string> Logs { get { return logs; } }
		public static IReadOnlyList<string> Errors { get { return errors; } }
		public static bool EchoLogs { get; set; }
		public static bool QuitRequested { get; set; }

		public static void SetPaths(string dataPath, string persistentDataPath)
		{
			Application.data = dataPath.Replace('\\', '/').TrimEnd('/');
			Application.persistent = persistentDataPath.Replace('\\', '/').TrimEnd('/');
			Directory.CreateDirectory(Application.persistent);
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadScene(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) throw new ArgumentException("Scene '" + name + "' is not registered.");
			foreach (var g in objects.ToArray()) if (g.tr.par == null && !g.m_Destroyed && !g.assetRoot && !g.dontDestroy) g.DestroyNow();
			Application.loadedLevelName = name;
			scenes[index].Value();
			foreach (var b in behaviours.ToArray())
				if (!b.m_Destroyed && b.go.activeInHierarchy) b.Call(b.msgs.OnLevelWasLoaded, index);
		}

		// A prefab asset: outside the scene, no life cycle, not found by Find; Instantiate makes scene copies.
		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60f - 0.001f)); }

		public static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			RectTransform.CheckScreen();
			behaviours.RemoveAll(b => b.m_Destroyed);
			coroutines.RemoveAll(c => c.done);
			var all = behaviours.ToArray();
			while (Time.sFixedTime + Time.fixedDeltaTime <= Time.sTime)
			{
				Time.sFixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				foreach (var b in all) if (b.live && b.started && b.fixedUpdate != null) Behaviour.Run(b.fixedUpdate);
				Resume(Coroutine.Wait.Fixed);
				Time.inFixed = false;
			}
			foreach (var b in all)
				if (b.live && !b.started && b.addedFrame < Time.frameCount)
				{
					b.started = true;
					var r = b.Call(b.msgs.Start) as IEnumerator;
					if (r != null && b is MonoBehaviour && b.live) Coroutine.Start((MonoBehaviour)b, r, null);
				}
			foreach (var b in all) if (b.live && b.started && b.update != null) Behaviour.Run(b.update);
			foreach (var t in invokes.ToArray())
			{
				if (t.time > Time.time || !invokes.Contains(t)) continue;
				if (t.repeat > 0f) t.time += t.repeat; else invokes.Remove(t);
				if (!t.owner.m_Destroyed) t.owner.Call(t.call);
			}
			Resume(Coroutine.Wait.Frame);
			foreach (var b in all) if (b.live && b.started && b.lateUpdate != null) Behaviour.Run(b.lateUpdate);
			Render(all);
			// This stub calls OnGUI once per frame; Unity calls it several times a frame, once for
			// each GUI event such as layout and repaint.
			foreach (var b in all) if (b.live && b.onGUI != null) Behaviour.Run(b.onGUI);
			Resume(Coroutine.Wait.EndOfFrame);
			DestroyDue();
			// This stub only sends the message, and later Steps keep running; Unity stops the
			// player after Quit.
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				foreach (var b in behaviours.ToArray()) if (b.live) b.Call(b.msgs.OnApplicationQuit);
			}
			Input.EndFrame();
		}

		static void Resume(Coroutine.Wait phase)
		{
			int t = ++tick;
			foreach (var c in coroutines.ToArray()) if (c.Ready(phase, t)) c.Step();
		}

		// Every active enabled camera "renders" every enabled renderer: visible, and OnWillRenderObject on its object.
		static void Render(Behaviour[] all)
		{
			var cams = new List<Camera>();
			foreach (Camera c in ComponentsOf(typeof(Camera))) if (c.enabled && c.go.activeInHierarchy) cams.Add(c);
			// In this stub a renderer is visible whenever any camera is on, with no view or
			// culling test; in Unity, a renderer outside every camera's view is not visible.
			foreach (Renderer r in ComponentsOf(typeof(Renderer))) r.isVisible = cams.Count > 0 && r.enabled && r.go.activeInHierarchy;
			foreach (var cam in cams)
			{
				Camera.current = cam;
				foreach (var b in all)
				{
					if (!b.live || b.msgs.OnWillRenderObject == null) continue;
					var r = b.go.GetComponent<Renderer>();
					if (r != null && r.isVisible) b.Call(b.msgs.OnWillRenderObject);
				}
			}
			Camera.current = null;
		}

		static void DestroyDue()
		{
			for (int n = 0; n < 10 && doomed.Count > 0; n++)
			{
				float now = Time.time;
				var due = doomed.FindAll(p => p.Value <= now);
				if (due.Count == 0) return;
				doomed.RemoveAll(p => p.Value <= now);
				foreach (var p in due) if (p.Key) p.Key.DestroyNow();
				objects.RemoveAll(g => g.m_Destroyed);
				foreach (var l in components.Values) l.RemoveAll(c => c.m_Destroyed);
			}
		}

		internal static void ScheduleDestroy(Object o, float delay) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Register(Component c)
		{
			List<Component> l;
			if (!components.TryGetValue(c.GetType(), out l)) components[c.GetType()] = l = new List<Component>();
			l.Add(c);
		}
		internal static List<GameObject> Objects() { objects.RemoveAll(g => g.m_Destroyed); return objects; }
		internal static List<Component> ComponentsOf(Type t)
		{
			var r = new List<Component>();
			foreach (var p in components)
				if (t.IsAssignableFrom(p.Key)) foreach (var c in p.Value) if (!c.m_Destroyed) r.Add(c);
			return r;
		}

		public static void SetKey(KeyCode key, bool held) { if (held) Input.pending.Add(key); else Input.pending.Remove(key); }
		public static void PressKey(KeyCode key) { Input.pending.Add(key); Input.pressed.Add(key); }
		public static void TypeText(string text) { Input.typed += text; }
		public static void SetJoystickNames(params string[] names) { Input.joysticks = names; }
		// The display's resolution list (Screen.resolutions); the current resolution is left as it is.
		public static void SetResolutions(params Resolution[] r) { Screen.all = (Resolution[])r.Clone(); }

		internal static void AddLog(LogType type, string text, string stackTrace)
		{
			var line = type + ": " + text;
			lock (logs)
			{
				logs.Add(line);
				if (type == LogType.Error || type == LogType.Exception) errors.Add(line);
				if (EchoLogs) Console.Error.WriteLine(stackTrace.Length > 0 ? line + "\n" + stackTrace : line);
			}
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}

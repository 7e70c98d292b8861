// Stand-in for Unity's message dispatch: finds message methods by name (any visibility, most derived first) and caches them per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		readonly Type type;
		readonly Dictionary<string, MethodInfo[]> named = new Dictionary<string, MethodInfo[]>();
		internal MethodInfo Awake, Start, OnEnable, OnDisable, OnDestroy, Update, LateUpdate, FixedUpdate, OnGUI, OnLevelWasLoaded,
			OnApplicationQuit, OnWillRenderObject, OnRectTransformDimensionsChange;

		Messages(Type t)
		{
			type = t;
			Awake = Find("Awake", 0); Start = Find("Start", 0); OnEnable = Find("OnEnable", 0); OnDisable = Find("OnDisable", 0);
			OnDestroy = Find("OnDestroy", 0); Update = Find("Update", 0); LateUpdate = Find("LateUpdate", 0);
			FixedUpdate = Find("FixedUpdate", 0); OnGUI = Find("OnGUI", 0); OnLevelWasLoaded = Find("OnLevelWasLoaded", 1);
			OnApplicationQuit = Find("OnApplicationQuit", 0); OnWillRenderObject = Find("OnWillRenderObject", 0);
			OnRectTransformDimensionsChange = Find("OnRectTransformDimensionsChange", 0);
		}

		internal static Messages For(Type t)
		{
			Messages m;
			if (!cache.TryGetValue(t, out m)) cache[t] = m = new Messages(t);
			return m;
		}

		MethodInfo Find(string name, int argc)
		{
			foreach (var m in Named(name)) if (m.GetParameters().Length == argc) return m;
			return null;
		}

		// The methods of that name with at most one parameter, from the most derived script class that declares any.
		internal MethodInfo[] Named(string name)
		{
			MethodInfo[] r;
			if (named.TryGetValue(name, out r)) return r;
			var l = new List<MethodInfo>();
			for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && l.Count == 0; t = t.BaseType)
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
			return named[name] = l.ToArray();
		}

		internal Action Bind(MethodInfo m, object target)
		{
			if (m == null) return null;
			if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), target);
			// A method that returns a value, such as an IEnumerator Start, is called here by
			// reflection and its result is dropped. That call runs none of an iterator's body,
			// whereas Unity starts such a Start as a coroutine.
			return () => m.Invoke(target, null);
		}

		// SendMessage to one component: a method taking the value (or nothing) is called; exceptions are logged.
		internal static bool Send(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo zero = null, one = null;
			foreach (var m in For(c.GetType()).Named(name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; }
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			var pick = value != null ? one ?? zero : zero ?? one;
			if (pick == null) return false;
			var args = pick.GetParameters();
			object[] a = null;
			if (args.Length == 1) a = new[] { value ?? (args[0].ParameterType.IsValueType ? Activator.CreateInstance(args[0].ParameterType) : null) };
			try { pick.Invoke(c, a); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
	}
}

// Stand-in for UnityEngine.Input: keys, mouse, axes and typed text, all fed by the host through EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// held = this frame's keys, prev = last frame's, pending = what the host set for the next frame.
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static string typed = "";
		internal static string[] joysticks = new string[0];
		static Dictionary<string, KeyCode> names;

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; internal set; } = "";

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && prev.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Named(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Named(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Named(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { foreach (var k in held) if (!prev.Contains(k)) return true; return false; } }
		public static float GetAxis(string axisName) { float v; axes.TryGetValue(axisName, out v); return v; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		// Unity's key names: "a", "1", "[1]", "left shift", "up", "mouse 0", "joystick 1 button 3", ...
		static KeyCode Named(string name)
		{
			if (names == null)
			{
				var d = new Dictionary<string, KeyCode>();
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (!d.ContainsValue(k)) d[KeyName(k)] = k;
				names = d;
			}
			KeyCode c;
			if (!names.TryGetValue(name, out c)) throw new ArgumentException("Input Key named: " + name + " is unknown");
			return c;
		}

		internal static string KeyName(KeyCode k)
		{
			int v = (int)k;
			if (v > 32 && v < 127) return ((char)v).ToString();
			if (k >= KeyCode.Keypad0 && k <= KeyCode.KeypadPlus) return "[" + "0123456789./*-+"[v - 256] + "]";
			if (k >= KeyCode.F1 && k <= KeyCode.F15) return k.ToString().ToLowerInvariant();
			if (k >= KeyCode.UpArrow && k <= KeyCode.LeftArrow) return k.ToString().Replace("Arrow", "").ToLowerInvariant();
			var s = k.ToString().Replace("Keypad", "").Replace("Control", "Ctrl").Replace("Command", "Cmd");
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (i > 0 && (char.IsUpper(c) || char.IsDigit(c) && !char.IsDigit(s[i - 1]))) b.Append(' ');
				b.Append(char.ToLowerInvariant(c));
			}
			return b.ToString();
		}

		internal static void Reset()
		{
			held.Clear(); prev.Clear(); pending.Clear(); pressed.Clear(); axes.Clear();
			typed = ""; inputString = ""; joysticks = new string[0]; mousePosition = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			var t = prev; prev = held; held = t;
			held.Clear(); held.UnionWith(pending);
			inputString = typed; typed = "";
		}

		internal static void EndFrame()
		{
			pending.ExceptWith(pressed); pressed.Clear();
		}
	}
}

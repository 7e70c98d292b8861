// Stand-in for UnityEngine.Input: keys (mouse buttons among them) and typed text, fed by the host through
// EngineHost. The mouse stays at the origin, axes read 0 and no joystick is attached.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// held = this frame's keys, prev = last frame's, pending = what the host set for the next frame.
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static string typed = "";

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static string inputString { get; internal set; } = "";

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && prev.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { foreach (var k in held) if (!prev.Contains(k)) return true; return false; } }
		public static float GetAxis(string axisName) { return 0f; }
		internal static string[] joysticks = new string[0];
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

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

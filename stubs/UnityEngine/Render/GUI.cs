// Stand-in for the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin), Gizmos and Animator: calls are accepted and draw or animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { normal = new GUIStyleState { background = other.normal.background }; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// Keeps the triggers and bools it is given; there is no controller, so a trigger stays set until reset.
	public class Animator : Behaviour
	{
		readonly HashSet<string> set = new HashSet<string>();
		public void SetTrigger(string name) { set.Add(name); }
		public void ResetTrigger(string name) { set.Remove(name); }
		public void SetBool(string name, bool value) { if (value) set.Add(name); else set.Remove(name); }
		public bool GetBool(string name) { return set.Contains(name); }
	}
}

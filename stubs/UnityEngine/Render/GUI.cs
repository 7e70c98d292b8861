// Stand-in for the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin), Gizmos and Animator: calls are accepted and draw or animate nothing.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		/// <summary>
		/// Copies only the normal background, while Unity's copy constructor copies every setting
		/// of the style.
		/// </summary>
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
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		/// <summary>
		/// Unity's option carries the width to the layout; this one records nothing.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// There is no controller: a trigger set changes nothing.
	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}
}

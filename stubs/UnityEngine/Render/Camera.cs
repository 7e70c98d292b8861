// Stand-in for UnityEngine.Camera, Screen, Resolution, QualitySettings and Cursor: projection maths and display settings (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Set by the frame loop while it renders this camera (and by Render()).
		public static Camera current { get; internal set; }
		public static Camera main
		{
			get { foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c; return null; }
		}
		// A perspective camera with Unity's default vertical field of view.
		const float FieldOfView = 60;
		[SerializeField] RenderTexture m_Target;
		public RenderTexture targetTexture { get { return m_Target; } set { m_Target = value; } }
		public int pixelWidth { get { return m_Target != null ? m_Target.width : Screen.width; } }
		public int pixelHeight { get { return m_Target != null ? m_Target.height : Screen.height; } }
		public float aspect { get { return pixelWidth / (float)pixelHeight; } }

		// Camera space: x right, y up, z forward (depth in world units); NDC in -1..1.
		Vector3 ToViewport(Vector3 world)
		{
			var t = transform;
			var v = Quaternion.Inverse(t.rotation) * (world - t.position);
			float hy = v.z * Mathf.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad), hx = hy * aspect;
			return new Vector3((v.x / hx + 1) * 0.5f, (v.y / hy + 1) * 0.5f, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) { return ToViewport(position); }
		public Vector3 WorldToScreenPoint(Vector3 position) { var v = ToViewport(position); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		// Draws nothing: the target texture keeps its (blank) pixels.
		public void Render() { }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		internal static Resolution[] all;
		internal static Resolution cur;
		internal static bool full;
		static Screen() { Reset(); }
		internal static Resolution Res(int w, int h, int r = 60) { return new Resolution { width = w, height = h, refreshRate = r }; }
		internal static void Reset() { all = new[] { Res(1280, 720), Res(1600, 900), Res(1920, 1080) }; cur = Res(1920, 1080); full = true; }
		public static int width { get { return cur.width; } }
		public static int height { get { return cur.height; } }
		public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }
		public static Resolution currentResolution { get { return cur; } }
		public static bool fullScreen { get { return full; } set { full = value; } }
		// A refresh rate of 0 keeps the current one; one the display does not list for that size gives the highest it lists.
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			int rate = preferredRefreshRate > 0 ? preferredRefreshRate : cur.refreshRate, best = 0;
			foreach (var r in all) if (r.width == width && r.height == height) best = r.refreshRate == rate || best == rate ? rate : Math.Max(best, r.refreshRate);
			cur = Res(width, height, best > 0 ? best : rate);
			full = fullscreen;
		}
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		static int aa;
		public static int shadowCascades { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int vSyncCount { get; set; }
		// Multisample count: 0, 2, 4 or 8, as Unity rounds it.
		public static int antiAliasing { get { return aa; } set { aa = value < 2 ? 0 : value < 4 ? 2 : value < 8 ? 4 : 8; } }
		internal static void Reset() { shadowCascades = 4; anisotropicFiltering = AnisotropicFiltering.Enable; vSyncCount = 1; aa = 0; }
		static QualitySettings() { Reset(); }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}

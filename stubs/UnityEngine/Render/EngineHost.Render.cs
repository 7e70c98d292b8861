// Stand-in engine host, render part: screen resolutions the host offers and the reset of the render/screen/resources state.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		// The display's resolution list (Screen.resolutions); the current resolution is left as it is.
		public static void SetResolutions(params Resolution[] r) { Screen.all = (Resolution[])r.Clone(); }

		static partial void ResetRender()
		{
			Screen.Reset();
			QualitySettings.Reset();
			Cursor.visible = true;
			Camera.current = null;
			RenderTexture.active = null;
			Resources.Reset();
			GUI.color = Color.white;
			GUI.skin = new GUISkin();
			Gizmos.color = Color.white;
		}
	}
}

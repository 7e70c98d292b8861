// Stand-in for UnityEngine.Canvas, CanvasGroup and UnityEngine.UI.CanvasScaler: canvas scale, group alpha/interaction/raycast flags.
using UnityEngine.UI;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] float m_ScaleFactor = 1f;

		public float scaleFactor { get { return m_ScaleFactor; } set { if (value != m_ScaleFactor) { m_ScaleFactor = value; Graphic.DirtyUnder(this); } } }

		// Brings every pending graphic rebuild (text layout, meshes) up to date now.
		public static void ForceUpdateCanvases() { Graphic.RebuildDirty(); }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		// Whether every enabled group from t upwards (up to one that ignores its parents) allows what is asked.
		internal static bool AllAllow(Transform t, System.Func<CanvasGroup, bool> allows)
		{
			for (; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!allows(g)) return false;
					stop |= g.ignoreParentGroups;
				}
				if (stop) break;
			}
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

		// The reference layout is 800 x 600, matched on its width.
		const float ReferenceWidth = 800, ReferenceHeight = 600, MatchWidthOrHeight = 0;
		[SerializeField] ScaleMode m_UiScaleMode;
		Canvas m_Canvas;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }

		protected override void OnEnable() { base.OnEnable(); m_Canvas = GetComponent<Canvas>(); Handle(); }
		protected override void OnDisable() { if (m_Canvas) m_Canvas.scaleFactor = 1f; base.OnDisable(); }
		protected virtual void Update() { Handle(); }

		// ScaleWithScreenSize: the screen/reference ratios of width and height blended in log space by MatchWidthOrHeight.
		protected virtual void Handle()
		{
			if (!m_Canvas) return;
			float s = 1f;
			if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
			{
				float lw = Mathf.Log(Screen.width / ReferenceWidth, 2), lh = Mathf.Log(Screen.height / ReferenceHeight, 2);
				s = Mathf.Pow(2, Mathf.Lerp(lw, lh, MatchWidthOrHeight));
			}
			m_Canvas.scaleFactor = s;
		}
	}
}

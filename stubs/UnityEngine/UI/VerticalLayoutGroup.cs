// Stand-in for UnityEngine.UI.VerticalLayoutGroup: after each frame's updates, the active child rects one under another, from the top.
namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : EventSystems.UIBehaviour
	{
		void LateUpdate()
		{
			float y = 0;
			foreach (Transform child in transform)
			{
				RectTransform rect = child as RectTransform;
				if (rect == null || !child.gameObject.activeSelf) continue;
				rect.anchoredPosition = new Vector2(0, -y);
				y += rect.rect.height;
			}
		}
	}
}

// Stand-in for Unity's own pointer input: the host's clicks (queued for the input module) and the UI's share of EngineHost.Reset.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// A left click on the target, delivered by the current EventSystem's input module at its next Process().
		public static void Click(GameObject target) { PointerInputModule.s_Clicks.Enqueue(target); }

		static partial void ResetUI()
		{
			PointerInputModule.s_Clicks.Clear();
			EventSystem.ResetAll();
			Selectable.s_List.Clear();
			Graphic.ResetAll();
		}
	}
}

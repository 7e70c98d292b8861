// Stand-in for Unity's own pointer input: the host's clicks, queued for the input module.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// A left click on the target, delivered by the current EventSystem's input module at its next Process().
		public static void Click(GameObject target) { PointerInputModule.s_Clicks.Enqueue(target); }
	}
}

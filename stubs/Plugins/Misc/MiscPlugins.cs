// Stand-ins for small plug-ins: the CC_PhotoFilter camera effect (its colour only; nothing is drawn), the 2D
// light component named by the game's Light2DEvent, the Oculus OVRManager with a plain display (recentring
// does nothing), and the InControl namespace the scripts import.
using UnityEngine;

public class CC_PhotoFilter : MonoBehaviour
{
	public Color color = Color.white;
}

public class Light2D : MonoBehaviour
{
}

public class OVRManager : MonoBehaviour
{
	public static readonly OVRDisplay display = new OVRDisplay();
}

public class OVRDisplay
{
	public void RecenterPose() { }
}

namespace InControl
{
}

// Stand-in for the standard water assets' WaterBase and PlanarReflection: plain components that take the
// water tiles' notice of each draw (no reflection or shader work is done).
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}

public class PlanarReflection : MonoBehaviour
{
	// A reflection would be rendered for this camera this frame.
	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}

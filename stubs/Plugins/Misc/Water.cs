// Stand-in for the standard water assets' WaterBase and PlanarReflection: plain components that record which
// tile each camera is drawing (no reflection or shader work is done).
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;
	public WaterQuality waterQuality = WaterQuality.High;
	public Transform renderedTile;
	public Camera renderingCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { renderedTile = tr; renderingCamera = currentCam; }
}

public class PlanarReflection : MonoBehaviour
{
	public Camera reflectedCamera;
	public int reflectionsRendered;

	// A reflection would be rendered for this camera this frame.
	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { reflectedCamera = currentCam; reflectionsRendered++; }
}

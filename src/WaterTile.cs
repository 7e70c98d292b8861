/*
 * Lists the water quality levels and a per-tile component. When a camera is about to draw the
 * tile, the component tells the reflection and water components on its parent, or on itself if it
 * has no parent.
 */
using UnityEngine;

public enum WaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0,
}

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;

	public void Start ()
	{ 
		AcquireComponents(); 
	}
	
	private void AcquireComponents () 
	{
		// References already set in the Inspector are kept, and only the missing ones are looked
		// up.
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();	
			} else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase)	{
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();	
			} else {
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}

	// Called when visible
	public void OnWillRenderObject()
	{
		// Camera.current is the camera now drawing this tile, so each camera that draws it sends
		// its own notification.
		if (reflection) {
			reflection.WaterTileBeingRendered(transform, Camera.current);
		}
		if (waterBase) {
			waterBase.WaterTileBeingRendered(transform, Camera.current); 
		}
	}	
}

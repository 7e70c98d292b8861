/*
 * Each frame, in the editor as well as in play, copies the assigned light's forward direction into
 * the water material's _WorldLightDir shader vector.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(WaterBase))]
public class SpecularLighting : MonoBehaviour {
	public Transform specularLight;
	private WaterBase waterBase;
	
	 
	public void  Start ()
	{
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
	}
	

	public void  Update (){
		// The lookup is repeated here so a missing reference is filled in again, because Update
		// also runs in edit mode.
		if(!waterBase) {
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		}
		
		if (specularLight && waterBase.sharedMaterial) {
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
}

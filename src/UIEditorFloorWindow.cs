/*
 * Edits the level floor colour through hue, saturation and brightness sliders. Each change goes to
 * the floor material and to the shared material of every object tagged FloorPiece.
 */
using UnityEngine;

public class UIEditorFloorWindow : UIEditorWindow
{
	private HSBColor hsbColor;
	public Color color;
	public Material floorMaterial;

	public UICanvasVariableSlider hSlider;
	public UICanvasVariableSlider sSlider;
	public UICanvasVariableSlider bSlider;

	public void OnSliderChangeB(float fValue)
	{
		// Saturation and brightness sliders use 0–100 and the hue slider uses 0–360; dividing maps
		// them to 0–1, so a hue of 180 becomes 0.5.
		hsbColor.b = fValue / 100;
		UpdateColor();
	}
	
	public void OnSliderChangeH(float fValue)
	{
		hsbColor.h = fValue / 360;
		UpdateColor();
	}
	
	public void OnSliderChangeS(float fValue)
	{
		hsbColor.s = fValue / 100;
		UpdateColor();
	}

	public void SetInitialValues(MapObject mapData) {
		Debug.Log("Set Floor");
		hsbColor = HSBColor.FromColor(mapData.LevelFloorColour);
		
		hSlider.SetInitalValue(hsbColor.h * 360);
		sSlider.SetInitalValue(hsbColor.s * 100);
		bSlider.SetInitalValue(hsbColor.b * 100);
	}
	
	
	void UpdateColor() {
		floorMaterial.color = color = hsbColor.ToColor();

		// Update existing
		GameObject[] floors = GameObject.FindGameObjectsWithTag("FloorPiece");

		foreach (GameObject floor in floors) {
			if (floor != null) {
				floor.GetComponent<Renderer>().sharedMaterial.color = floorMaterial.color;
			}
		}
	}
}

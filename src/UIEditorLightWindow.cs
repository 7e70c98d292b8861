/*
 * Edits the level light's colour and its X and Y rotation from five sliders. Every change
 * recomputes the colour and calls UpdatedValues, which has the GameController apply the light
 * before the base window handling runs.
 */
using UnityEngine;

public class UIEditorLightWindow : UIEditorWindow
{
	private HSBColor hsbColor;
	public Color lightColor;
	public Vector2 lightRotation;

	public UICanvasVariableSlider xSlider;
	public UICanvasVariableSlider ySlider;
	public UICanvasVariableSlider hSlider;
	public UICanvasVariableSlider sSlider;
	public UICanvasVariableSlider bSlider;
	
	public GameController controller;

	public void OnSliderChangeB(float fValue)
	{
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

	/// <summary>
	/// Rotation slider values are stored as they are, without scaling.
	/// </summary>
	public void OnSliderChangeX(float fValue)
	{
		lightRotation.x = fValue;
		UpdateColor();
	}

	public void OnSliderChangeY(float fValue)
	{
		lightRotation.y = fValue;
		UpdateColor();
	}

	void UpdateColor() {
		lightColor = hsbColor.ToColor();

		UpdatedValues();
	}

	public void SetInitialValues(MapObject mapData) {
		hsbColor = HSBColor.FromColor(mapData.LevelLightColour);

		lightRotation.x = mapData.LevelLightRotation.x;
		lightRotation.y =  mapData.LevelLightRotation.y;

		hSlider.SetInitalValue(hsbColor.h * 360);
		sSlider.SetInitalValue(hsbColor.s * 100);
		bSlider.SetInitalValue(hsbColor.b * 100);
		xSlider.SetInitalValue(lightRotation.x);
		ySlider.SetInitalValue(lightRotation.y);

		// The sliders are seeded first, then a single UpdatedValues call applies the loaded light.
		UpdatedValues();
	}

	/// <summary>
	/// Updates only the stored colour; the sliders and the controller are not notified.
	/// </summary>
	public void SetColor(Color c) {
		hsbColor = HSBColor.FromColor(c);
		lightColor = c;
	}

	protected override void UpdatedValues() {
		controller.HandleLightUpdate();
		base.UpdatedValues();
	}
}

/*
 * Converts the spawn-rotation slider position to an angle and back, keeping the angle in val.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditorPlayerWindow : UIEditorWindow 
{
    public float val;

	public UICanvasVariableSlider rotSlider;

	public void OnSliderChange(float fValue)
	{
		if (fValue == 0)
		{
			val = 0;
		}
		else
		{
            // With 8 steps and a ratchet value of 360, position 3 gives round(3 / 8 × 360) = 135.
            val = Mathf.Round((fValue / rotSlider.iNumberOfSteps) * rotSlider.fRatchetValue);
		}
	}

	public void SetInitialValues(MapObject mapData)
	{
        float fVal = 0;
		if (mapData.LevelPlayerSpawnRotation > 0)
		{
            // Inverse of OnSliderChange: 135 / 360 × 8 = 3; rotations of 0 or less leave the
            // slider at 0.
            fVal = ((mapData.LevelPlayerSpawnRotation / rotSlider.fRatchetValue) * rotSlider.iNumberOfSteps);
		}

        val = mapData.LevelPlayerSpawnRotation;

        rotSlider.SetInitalValue(fVal);
    }
}

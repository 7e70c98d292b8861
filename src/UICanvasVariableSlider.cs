/*
 * Keeps an InputField and a Slider in sync in both directions. In ratchet mode the slider moves in
 * whole steps from 0 to iNumberOfSteps, and the text shows the scaled value ceil(step /
 * iNumberOfSteps × fRatchetValue); otherwise the text shows the slider value directly.
 * SetInitalValue must run first, since it wires up the listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasVariableSlider : MonoBehaviour
{
	public InputField txtValue;
	public Slider sldValue;
	public bool bRatchet;
	public float fRatchetValue;
	public int iNumberOfSteps;
	private bool m_bShowRealValue;

	public bool bShowRealValue
	{
		get {
			return m_bShowRealValue;
		}
		set {
			m_bShowRealValue = value;

			if (bRatchet && !bShowRealValue) {
				float fValue = Mathf.Ceil((sldValue.value/iNumberOfSteps) * fRatchetValue);
				string txt = string.Format("{0:0}", fValue);
							
  				if (txt != txtValue.text) {
					txtValue.text = txt;
				}
			} else {
				txtValue.text = string.Format("{0:0}", sldValue.value);
			}
		}
	}


	/// <summary>
	/// Listeners are cleared before being added, so repeated calls do not stack handlers; typed
	/// text only takes effect when editing ends.
	/// </summary>
	public virtual void SetInitalValue(float fValue) {
		// Setup Events
		txtValue.onValueChange.RemoveAllListeners();
		txtValue.onEndEdit.RemoveAllListeners();
		txtValue.onEndEdit.AddListener(OnValueChange);
		sldValue.onValueChanged.RemoveAllListeners();
		sldValue.onValueChanged.AddListener(OnSliderUpdated);

		// Set ratchet values
		if (bRatchet) {
			sldValue.maxValue = iNumberOfSteps;
			sldValue.minValue = 0;
			sldValue.wholeNumbers = true;
		}

		// Feed initial values
		sldValue.value = fValue;

		if (bRatchet && !bShowRealValue) {
			// Example with 4 steps and a ratchet value of 100: a start value of 3 shows as
			// ceil(0.75 × 100) = 75.
			float fValueToUpdate = Mathf.Ceil((fValue/iNumberOfSteps) * fRatchetValue);
			string txt = string.Format("{0:0}", fValueToUpdate);
			
			if (txt != txtValue.text) {
				txtValue.text = txt;
			}
		} else {
			txtValue.text = string.Format("{0:0}", fValue);
		}
	}

	public virtual void OnSliderUpdated(float fValue) {
		if (bRatchet && !bShowRealValue) {
			float fValueToUpdate = Mathf.Ceil((fValue/iNumberOfSteps) * fRatchetValue);
			string txt = string.Format("{0:0}", fValueToUpdate);
			
			if (txt != txtValue.text) {
				txtValue.text = txt;
			}
		} else {
			txtValue.text = string.Format("{0:0}", fValue);
		}
	}

	public virtual void OnValueChange(string sValue) {
		float fVal = 0;
		// An entry that cannot be parsed leaves fVal at 0.
		float.TryParse(sValue, out fVal);
		
		if (bRatchet && !bShowRealValue) {
			txtValue.text = string.Format("{0:0}", fVal);
			
			// Converts typed text back to the nearest step. With 4 steps and a ratchet value of
			// 100, typing 60 gives round(60 / 25) = 2, and the text below is rewritten to 50. A
			// zero step size makes a nonzero entry infinite, which resets the slider to step 0.
			float fValue = Mathf.Round(fVal / (fRatchetValue/iNumberOfSteps));
			
			if (float.IsInfinity(fValue)) {
				fValue = 0;
			}
			
			if (sldValue.value != fValue) {
				sldValue.value = fValue;
			}
			
			txtValue.text = string.Format("{0:0}", (sldValue.value * (fRatchetValue/iNumberOfSteps)));
		} else {
			// Out-of-range entries are clamped to 0..maxValue, and the text is rewritten to match.
			if (fVal < 0 || fVal > sldValue.maxValue) {
				fVal = Mathf.Clamp(fVal, 0, sldValue.maxValue);
				txtValue.text = string.Format("{0:0}", fVal);
			}

			sldValue.value = fVal;
		}
	}
}

/*
 * Cycles a label through options. OnEnable resets to the first entry. SetSliderToName jumps to a
 * matching entry and keeps the current one when none matches.
 */
using UnityEngine;

public class UITargetWindow : MonoBehaviour {
    public string[] options;
    public UILabel label;

    public int iOffset;

    void OnEnable() {
        Reset();
    }

    public void Reset() {
        iOffset = 0;
        OnSliderChange();
    }

    public void SetSliderToName(string sName) {
        for(int i = 0; i < options.Length; i ++) {
            if(options[i] == sName) {
                iOffset = i;
                break;
            }
        }
        OnSliderChange();
    }

    /// <summary>
    /// With four options, stepping +1 from 3 gives 0 and stepping -1 from 0 gives 3. Any overshoot
    /// past the end lands on 0.
    /// </summary>
    public void IncrementValue(int iAmount) {
        iOffset += iAmount;
        if(iOffset > options.Length-1) {
            iOffset = 0;
        }
        if(iOffset < 0) {
            iOffset = options.Length-1;
        }
        OnSliderChange();
    }

    void OnSliderChange() {
        label.text = options[iOffset];
    }
}

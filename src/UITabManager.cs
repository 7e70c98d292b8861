/*
 * Awake hands each tab this manager. SelectedTab marks only the given tab as selected and records
 * it, and SetupDefaults selects the first tab.
 */
using UnityEngine;

public class UITabManager : MonoBehaviour {
    public UITabButton[] buttons;
    public UITabButton selectedBtn;

    void Awake() {
        foreach(UITabButton btn in buttons) {
            btn.Setup(this);
        }
    }

    public void SetupDefaults() {
        SelectedTab(buttons[0]);
    }

    public void SelectedTab(UITabButton btn) {
        foreach(UITabButton b in buttons) {
            b.SetSelectedState(b == btn);
        }
        selectedBtn = btn;
    }
}

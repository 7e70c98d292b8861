/*
 * A tab button that captures its inspector colors in Setup. When the tab is selected, its default
 * and pressed colors are swapped, so it shows the pressed look at rest. UITabManager must call
 * Setup before any click or SetSelectedState.
 */
using UnityEngine;

public class UITabButton : UIButtonTextColor {
    Color cDefaultColor;
    Color cSelectedColor;

    Color cDefaultTextColor;
    Color cSelectedTextColor;

    UITabManager m_TabMgr;

    //Funciton to send to the Message Sender.
    public string sMessageToSendOnSelected;

    //Target for the OnSelected message.
    public GameObject gMessageToSendTarget;

    public void Setup(UITabManager mgr) {
        cDefaultColor = mColor;
        cSelectedColor = pressed;

        cDefaultTextColor = txtDefaultColor;
        cSelectedTextColor = txtPressed;

        m_TabMgr = mgr;
    }

    /// <summary>
    /// For a selected tab, the resting colors take the captured pressed values and the pressed
    /// colors take the captured defaults. Deselecting restores the original pairing.
    /// </summary>
    public void SetSelectedState(bool bIsSelected) {
        if(bIsSelected) {
            txtDefaultColor = cSelectedTextColor;
            txtPressed = cDefaultTextColor;
            defaultColor = cSelectedColor;
            pressed = cDefaultColor;
        }
        else {
            txtDefaultColor = cDefaultTextColor;
            txtPressed = cSelectedTextColor;
            defaultColor = cDefaultColor;
            pressed = cSelectedColor;
        }
        UpdateColor(true, true);
    }

	void OnClick() {
		// The manager records this tab before the message is sent, so a handler that reads
		// selectedBtn sees the new tab.
		m_TabMgr.SelectedTab(this);
        gMessageToSendTarget.SendMessage(sMessageToSendOnSelected);
	}
}

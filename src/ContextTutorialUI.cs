/*
 * Shows a tutorial hint by activating its parent object and setting the label text; hiding
 * deactivates that parent.
 */
using UnityEngine;

public class ContextTutorialUI : MonoBehaviour {

    public GameObject UITutorialParent;
    public UILabel UITutorialLabel;

    public void SetTutorialDisplay(string message)
    {
        UITutorialParent.SetActive(true);
        UITutorialLabel.text = message;
    }

    public void HideTutorialMessage()
    {
        UITutorialParent.SetActive(false);
    }

}

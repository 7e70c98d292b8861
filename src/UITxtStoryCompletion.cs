/*
 * Displays TotalMapsCompleted, clamped to 0–100, with a percent sign each time the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITxtStoryCompletion : MonoBehaviour
{
    public Text txt;

    void OnEnable()
    {
        txt.text = string.Format("{0}%", Mathf.Clamp(ProgressionManager.TotalMapsCompleted, 0, 100));
    }
}

/*
 * Button variant whose SetActive shows or hides only its direct children, never the button's own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelectionTypeBtn : Button
{
    public void SetActive(bool bActive)
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(bActive);
        }

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
    }
}

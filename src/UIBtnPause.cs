/*
 * A Button whose only change is logging each pointer release after normal Button handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBtnPause : Button
{
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        Debug.Log("On Pointer Up");
    }
}

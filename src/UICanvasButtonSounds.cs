/*
 * Plays UI sounds for its button: the select sound on pointer click or submit, and the hover sound
 * on pointer enter or selection. Nothing plays while the object itself is set inactive.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasButtonSounds : MonoBehaviour, ISelectHandler, ISubmitHandler, IPointerClickHandler, IPointerEnterHandler
{
	public void OnPointerClick(PointerEventData eventData)
    {
		PlaySound("sfx_hud_select");
    }

	public void OnPointerEnter(PointerEventData eventData)
    {
		PlaySound("sfx_hud_hover");
    }

    public void OnSelect(BaseEventData eventData)
    {
        PlaySound("sfx_hud_hover");
    }

    public void OnSubmit(BaseEventData eventData)
    {
        PlaySound("sfx_hud_select");
    }

    void PlaySound(string sSound)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        AudioController.Play(sSound);
    }
}

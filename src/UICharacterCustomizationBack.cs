/*
 * A back click broadcasts a save request and then hides the customization panel.
 */
using UnityEngine; 

public class UICharacterCustomizationBack : MonoBehaviour
{
	void OnClick()
	{
		Messenger.Broadcast(UIEvents.CHARACTER_CUSTOMIZATION_SAVE); 
		Messenger.Broadcast(UIEvents.HIDE_CHARACTER_CUSTOMIZATION);
	}
}

/*
 * Click handler that discards customisation changes, then hides the customisation panel.
 */
using UnityEngine;

public class UICharacterCustomizationDiscard : MonoBehaviour {

	void OnClick() {
		Messenger.Broadcast(UIEvents.CHARACTER_CUSTOMIZATION_DISCARD);
		Messenger.Broadcast(UIEvents.HIDE_CHARACTER_CUSTOMIZATION);
	}

}

/*
 * The bar of common options under every screen: a left and a right button with their labels and
 * actions, and two hints with their icons, as each screen sets them up. Labels given as language
 * keys are shown translated. While bBlockInteration is set, the buttons ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UICommonOptions : MonoBehaviour
{
	public static bool bBlockInteration;

	public UIBtnCommonOption btnLeft, btnRight;
	public Text txtLeft, txtRight;
	public Text txtLeftHint, txtRightHint;
	public Image imgLeftHint, imgRightHint;

	void OnEnable()
	{
		Messenger<UnityAction, string, bool>.AddListener(UIEvents.SETUP_COMMON_LEFT, SetupLeft);
		Messenger<UnityAction, string, bool>.AddListener(UIEvents.SETUP_COMMON_RIGHT, SetupRight);
		Messenger<string, string>.AddListener(UIEvents.SETUP_COMMON_HINTS, SetupHints);
		Messenger<Sprite, Sprite>.AddListener(UIEvents.SETUP_COMMON_HINTS_ICONS, SetupHintIcons);
	}

	void OnDisable()
	{
		Messenger<UnityAction, string, bool>.RemoveListener(UIEvents.SETUP_COMMON_LEFT, SetupLeft);
		Messenger<UnityAction, string, bool>.RemoveListener(UIEvents.SETUP_COMMON_RIGHT, SetupRight);
		Messenger<string, string>.RemoveListener(UIEvents.SETUP_COMMON_HINTS, SetupHints);
		Messenger<Sprite, Sprite>.RemoveListener(UIEvents.SETUP_COMMON_HINTS_ICONS, SetupHintIcons);
	}

	void SetupLeft(UnityAction action, string sText, bool bIsActive)
	{
		SetupButton(btnLeft, txtLeft, action, sText, bIsActive);
	}

	void SetupRight(UnityAction action, string sText, bool bIsActive)
	{
		SetupButton(btnRight, txtRight, action, sText, bIsActive);
	}

	// The button is switched on before its listener is added, because switching it off clears
	// its listeners.
	void SetupButton(UIBtnCommonOption option, Text label, UnityAction action, string sText, bool bIsActive)
	{
		option.gameObject.SetActive(bIsActive);
		if(!bIsActive)
			return;

		option.btn.onClick.RemoveAllListeners();
		if(action != null)
			option.SetButtonAction(() => { if(!bBlockInteration) action(); });

		label.text = sText != null && sText.StartsWith("UI_") ? LanguagesDatabase.GetLanguageValue(sText) : sText;
	}

	void SetupHints(string sLeftHint, string sRightHint)
	{
		txtLeftHint.text = sLeftHint;
		txtRightHint.text = sRightHint;
	}

	void SetupHintIcons(Sprite leftIcon, Sprite rightIcon)
	{
		imgLeftHint.sprite = leftIcon;
		imgLeftHint.enabled = leftIcon != null;
		imgRightHint.sprite = rightIcon;
		imgRightHint.enabled = rightIcon != null;
	}
}

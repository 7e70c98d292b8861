/*
 * Credits screen that resets to the top on enable, scrolls itself downward, and offers only a Back
 * button to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasCreditsScreen : UICanvasScreen
{
	public ScrollRect rect;

	void OnEnable(){
		rect.verticalNormalizedPosition=1.0f;
	}

	void Update(){
		// The position drops by 0.02 per second, so a full pass takes 50 seconds whatever the
		// content height.
		rect.verticalNormalizedPosition=Mathf.Clamp01(rect.verticalNormalizedPosition - (Time.deltaTime*0.02f));
	}

    protected override void SetupCommonButtons()
    {
        base.SetupCommonButtons();

        SetupLeftButton(GoToMainMenu, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_BACK"), true);
        SetupRightButton(false);
        SetupHints(string.Empty, string.Empty, null, null);
    }

    private void GoToMainMenu()
    {
       Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.MainMenu);
    }
}

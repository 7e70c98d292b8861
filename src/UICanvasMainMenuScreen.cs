/*
 * Main menu screen. It shows the exit button, binds the shared left button to returning to the
 * logo screen, and hides the right one. Exit quits the application.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasMainMenuScreen : UICanvasScreen
{
	public GameObject gExitButton;
	
	protected override void SetupCommonButtons ()
	{
		gExitButton.SetActive(true);
		base.SetupCommonButtons ();
		
		SetupLeftButton(BackToLogoScreen, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_BACK"), true);
		SetupRightButton(null, null, false);
	}
	
	private void BackToLogoScreen()
	{		
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.LogoScreen);
	}
	
	public void Exit()
	{
		Application.Quit();
	}
}

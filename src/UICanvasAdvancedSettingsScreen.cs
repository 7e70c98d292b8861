/*
 * Edits resolution, fullscreen, shadows, shadow cascades, anti-aliasing and frame cap through
 * option sliders whose iOffset is the selected index. Setup snapshots the current settings and
 * turns each stored value into a slider index. ApplySettings maps the indices back, saves and
 * reloads settings, blocks input and starts the countdown. KeepSettings ends with the applied
 * values, while RevertScreen and DiscardYes put the snapshot back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasAdvancedSettingsScreen : UICanvasScreen
{
	/// <summary>
	/// Snapshot taken in Setup; DiscardYes and RevertScreen make it the live settings again.
	/// </summary>
	private SettingsManager.SettingsData SettingCopy;
	public GameObject gDiscardScreen;
    public GameObject gApplyScreen;
    public Text revertText;
	public UIEditorSlider screenResolution;
	public UIEditorSlider shadowMode;
	public UIEditorSlider shadowCascades;
	public UIEditorSlider antiAlising;
	public Toggle fullScreen;
    /// <summary>
    /// The running countdown, kept so every exit path can stop it before it reverts on its own.
    /// </summary>
    private Coroutine revertRoutine;
    public UIEditorSlider fpsMode;

    protected override void SetupCommonButtons()
    {
        // Setup runs before the base setup, then the left and right buttons are rebound to discard
        // and apply.
        Setup();
        base.SetupCommonButtons();
        SetupLeftButton(BackToSettingsScreen, LanguagesDatabase.GetLanguageValue("UI_DISCARD_CHANGES"), true);
        SetupRightButton(ApplySettings, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_APPLY"), true);
    }

	private void Setup()
    {
        gApplyScreen.SetActive(false);
        gDiscardScreen.SetActive(false);
		// Taken before the controls are filled, so it holds the settings as they were on entry.
		SettingCopy = SettingsManager.Settings.Clone();

		screenResolution.options = new string[Screen.resolutions.Length];
        fpsMode.options = new string[]{LanguagesDatabase.GetLanguageValue("UI_FPS_CAP_NONE"),
        LanguagesDatabase.GetLanguageValue("UI_FPS_CAP_30"),
        LanguagesDatabase.GetLanguageValue("UI_FPS_CAP_60")};

		// One entry per available resolution; iOffset ends on the last entry whose width, height
		// and refresh rate all match the current resolution, and is left as it was when none
		// match.
		for (int i = 0; i < screenResolution.options.Length; i++)
		{
			Resolution res = Screen.resolutions [i];
			screenResolution.options[i] = string.Format("{0} x {1} @ {2}HZ", res.width, res.height, res.refreshRate);
			if (Screen.currentResolution.width == res.width)
			{
				if (Screen.currentResolution.height == res.height)
				{
					if(Screen.currentResolution.refreshRate == res.refreshRate)
						screenResolution.iOffset = i;
				}
			}
		}

		shadowMode.options = new string[]{
			LanguagesDatabase.GetLanguageValue("UI_OPTION_NONE"), 
			LanguagesDatabase.GetLanguageValue("UI_OPTION_HARD"), 
			LanguagesDatabase.GetLanguageValue("UI_OPTION_SOFT")
		};
		shadowCascades.options = new string[]{
			LanguagesDatabase.GetLanguageValue("UI_OPTION_NONE"), 
			LanguagesDatabase.GetLanguageValue("UI_OPTION_TWO"), 
			LanguagesDatabase.GetLanguageValue("UI_OPTION_FOUR")
		};
		antiAlising.options = new string[] {
			LanguagesDatabase.GetLanguageValue("UI_OPTION_NONE"), 
			"2X", "4X", "8X"
		};

		fullScreen.isOn = Screen.fullScreen;
		
		// Shadows None, Hard, Soft, cascades 0, 2, 4 and AA 0, 2, 4, 8 become indices 0, 1, 2 (and
		// 3 for AA); a value not listed leaves that slider's iOffset unchanged.
		switch (SettingsManager.Settings.Shadows)
		{
		case LightShadows.None:
			shadowMode.iOffset = 0;
			break;
		case LightShadows.Hard:
			shadowMode.iOffset = 1;
			break;
		case LightShadows.Soft:
			shadowMode.iOffset = 2;
			break;
		}

        switch (SettingsManager.Settings.FpsMode)
        {
            case 0:
            fpsMode.iOffset = 0;
            break;
            case 1:
            fpsMode.iOffset = 1;
            break;
            case 2:
            fpsMode.iOffset = 2;
                break;
        }

        switch (SettingsManager.Settings.ShadowCascades)
		{
		case 0:
			shadowCascades.iOffset = 0;
			break;
		case 2:
			shadowCascades.iOffset = 1;
			break;
		case 4:
			shadowCascades.iOffset = 2;
			break;
		}

		switch (SettingsManager.Settings.AA)
		{
		case 0:
			antiAlising.iOffset = 0;
			break;
		case 2:
			antiAlising.iOffset = 1;
			break;
		case 4:
			antiAlising.iOffset = 2;
			break;
		case 8:
			antiAlising.iOffset = 3;
			break;
		}

        screenResolution.Setup();
        shadowMode.Setup();
        shadowCascades.Setup();
        antiAlising.Setup();
		fpsMode.Setup();
    }

	private void ApplySettings()
    {
		SettingsManager.Settings.ScreenHeight = Screen.height;
		SettingsManager.Settings.ScreenWidth = Screen.width;
		
		// Throws if no object is tagged MainLight or it has no Light, since the result is used
		// without a check.
		Light light = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
		SettingsManager.Settings.Shadows = light.shadows;
		
		// The chosen index picks the resolution; e.g. iOffset 3 reads width, height and refresh
		// rate from Screen.resolutions[3].
		SettingsManager.Settings.ScreenWidth = Screen.resolutions[screenResolution.iOffset].width;
		SettingsManager.Settings.ScreenHeight = Screen.resolutions[screenResolution.iOffset].height;
		SettingsManager.Settings.Fullscreen = fullScreen.isOn;
		SettingsManager.Settings.TargetRefreshRate = Screen.resolutions[screenResolution.iOffset].refreshRate;
		SettingsManager.Settings.FpsMode = fpsMode.iOffset;
		
		// These index-to-value switches are the inverse of Setup's, so reopening the screen shows
		// the same choices.
		switch (shadowMode.iOffset)
		{
		case 0:
			SettingsManager.Settings.Shadows = LightShadows.None;
			break;
		case 1:
			SettingsManager.Settings.Shadows = LightShadows.Hard;
			break;
		case 2:
			SettingsManager.Settings.Shadows = LightShadows.Soft;
			break;
		}
		
        switch (shadowCascades.iOffset)
        {
            case 0: 
                SettingsManager.Settings.ShadowCascades = 0;
                break;
            case 1: 
                SettingsManager.Settings.ShadowCascades = 2;
                break;
            case 2: 
                SettingsManager.Settings.ShadowCascades = 4;
                break;
		}
		
		switch (antiAlising.iOffset)
		{
            case 0: 
                SettingsManager.Settings.AA = 0;
                break;
            case 1: 
                SettingsManager.Settings.AA = 2;
                break;
            case 2: 
                SettingsManager.Settings.AA = 4;
                break;
            case 3: 
                SettingsManager.Settings.AA = 8;
                break;
		}
		
		// Saved, then read back through SettingsManager before the confirmation dialog appears.
		SettingsManager.SaveSettings();
		SettingsManager.LoadSettings();
		gApplyScreen.SetActive(true);
		// Input stays blocked until KeepSettings, RevertScreen or DiscardYes broadcasts
		// UNBLOCK_INPUT.
		Messenger.Broadcast(GameEvent.BLOCK_INPUT);
		revertRoutine = StartCoroutine(ShowRevertScreen());
	}

	private void BackToSettingsScreen()
    {
        // Asks for confirmation; input stays blocked until DiscardNo or DiscardYes answers.
        Messenger.Broadcast(GameEvent.BLOCK_INPUT);
        gDiscardScreen.SetActive(true);
    }

	public void DiscardNo()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
		EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        gDiscardScreen.SetActive(false);
    }

	public void DiscardYes()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        // Stops a countdown still running from an earlier apply so it cannot revert after leaving.
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }
        gDiscardScreen.SetActive(false);
		SettingsManager.Settings = SettingCopy;
        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
	}

	/// <summary>
	/// Runs when the countdown ends or when called directly; restores and saves the snapshot, then
	/// Setup rebuilds the sliders from it and takes a fresh snapshot.
	/// </summary>
	public void RevertScreen()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }
		SettingsManager.Settings = SettingCopy;
        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();
        gApplyScreen.SetActive(false);
        Setup();
    }

	public void KeepSettings()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }
        // Setup runs first so the kept values become the new snapshot for any later discard.
        Setup();
        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();
        gApplyScreen.SetActive(false);
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
    }

    /// <summary>
    /// fSecondsLeft is decremented before display, so the text shows 9 down to 0, one second each, and
    /// RevertScreen runs ten seconds after apply.
    /// </summary>
    IEnumerator ShowRevertScreen()
    {
        float fSecondsLeft = 10;
        while (fSecondsLeft > 0)
        {
            fSecondsLeft--;
            revertText.text = string.Format(LanguagesDatabase.GetLanguageValue("UI_REVERT") + " {0:0}", fSecondsLeft);
            yield return new WaitForSeconds(1);
        }
        RevertScreen();
    }
}

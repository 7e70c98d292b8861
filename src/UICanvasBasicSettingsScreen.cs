/*
 * Edits audio volumes, language, subtitles, checkpoint mode, brightness, contrast and gamma. Setup
 * snapshots the settings and the active language, then fills each control from the stored values.
 * Volume sliders preview at once through AudioController, and picture sliders write straight into
 * the live settings. ApplySettings copies the remaining controls in, saves, reloads, blocks input
 * and starts the countdown. KeepSettings re-snapshots and returns to the settings screen, while
 * RevertScreen and DiscardYes put the snapshot back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasBasicSettingsScreen : UICanvasScreen
{
	private SettingsManager.SettingsData SettingCopy;
	public GameObject gDiscardScreen;
    public GameObject gResetScreen;
    public GameObject gApplyScreen;
    public UICanvasVariableSlider vo;
	public UICanvasVariableSlider fx;
	public UICanvasVariableSlider music;
	public UIEditorSlider languageSlider;
    
    public Text revertText;
    private Coroutine revertRoutine;
	/// <summary>
	/// The language that was active when Setup last ran; RevertScreen reactivates it.
	/// </summary>
	private string sPreviousLanguage;

    public UICanvasVariableSlider brightness;
    public UICanvasVariableSlider contrast;
    public UICanvasVariableSlider gamma;
    
    public UIEditorSlider checkpointSlider;
	public Toggle tShowSubtitles;

    /// <summary>
    /// While enabled, a language change relabels the hints, the bottom buttons and the checkpoint options.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener(UIEvents.LANGUAGE_CHANGED, LanguageChanged);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(UIEvents.LANGUAGE_CHANGED, LanguageChanged);
    }

    void LanguageChanged()
    {
        SetupHints(LanguagesDatabase.GetLanguageValue("UI_HINT_SCROLL"), 
	    LanguagesDatabase.GetLanguageValue("UI_INTERACT"), 
	    UICanvasIcons.Instance.GetSprite("Vertical"), 
	    UICanvasIcons.Instance.GetSprite("contextAction"));
        SetupLeftButton(BackToSettingsScreen, LanguagesDatabase.GetLanguageValue("UI_DISCARD_CHANGES"), true);
        SetupRightButton(ApplySettings, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_APPLY"), true);
        checkpointSlider.options = new string[]{
            LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_NORMAL") + " " + LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_NORMAL_DESC"),
            LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_LIMITED") + " " + LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_LIMITED_DESC"),
            LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_NONE") + " " + LanguagesDatabase.GetLanguageValue("UI_OPTION_CHECKPOINT_NONE_DESC")};        
        checkpointSlider.Setup();
    }

    /// <summary>
    /// The base version is not called here; LanguageChanged sets the hints and both buttons, then
    /// Setup fills the controls.
    /// </summary>
    protected override void SetupCommonButtons()
    {
        LanguageChanged();
        Setup();
    }

	private void Setup()
    {
		SettingCopy = SettingsManager.Settings.Clone();
        
        sPreviousLanguage = LanguagesDatabase.GetActiveLanguage();
        languageSlider.options = LanguagesDatabase.GetLanguages();
        languageSlider.SetIndexFromName(LanguagesDatabase.GetActiveLanguage());

        // CheckpointMode is used directly as the index, so modes 0, 1 and 2 match the normal,
        // limited and none options in that order.
        checkpointSlider.iOffset = SettingsManager.Settings.CheckpointMode;
        checkpointSlider.Setup();

	    // The round trip through 0..100 clamps the stored value to that range; e.g. brightness 130
	    // shows as 100.
	    float fLerped = Mathf.InverseLerp(0, 100, SettingCopy.Brightness);
		float fLerpedValue = Mathf.Lerp(0, 100, fLerped);			
        brightness.SetInitalValue(fLerpedValue);

	    fLerped = Mathf.InverseLerp(0, 100, SettingCopy.Contrast);
		fLerpedValue = Mathf.Lerp(0, 100, fLerped);	
        contrast.SetInitalValue(fLerpedValue);

	    // Gamma is stored on 1..3 and shown on 0..100; e.g. gamma 2 gives 0.5 and so 50.
	    fLerped = Mathf.InverseLerp(1, 3, SettingCopy.Gamma);
		fLerpedValue = Mathf.Lerp(0, 100, fLerped);			
        gamma.SetInitalValue(fLerpedValue);

        gDiscardScreen.SetActive(false);
        gApplyScreen.SetActive(false);
        gResetScreen.SetActive(false);
	    music.SetInitalValue(SettingsManager.Settings.MusicVolume);
	    fx.SetInitalValue(SettingsManager.Settings.SFXVolume);
	    vo.SetInitalValue(SettingsManager.Settings.VOVolume);

		tShowSubtitles.isOn = SettingsManager.Settings.ShowSubtitles;
    }

	private void ApplySettings()
    {
        // Input stays blocked from here until the countdown ends or the player keeps or discards.
        Messenger.Broadcast(GameEvent.BLOCK_INPUT);

		SettingsManager.Settings.MusicVolume = music.sldValue.value;
		SettingsManager.Settings.VOVolume = vo.sldValue.value;
		SettingsManager.Settings.SFXVolume = fx.sldValue.value;
        // The language is stored by name, taken from the option list at the selected index.
        SettingsManager.Settings.ActiveLanguage = languageSlider.options[languageSlider.iOffset];
        SettingsManager.Settings.ShowSubtitles = tShowSubtitles.isOn;
        SettingsManager.Settings.CheckpointMode = checkpointSlider.iOffset;

        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();

        gApplyScreen.SetActive(true);
        revertRoutine = StartCoroutine(ShowRevertScreen());
    }

    /// <summary>
    /// Maps the slider back onto 1..3, the inverse of Setup; e.g. 25 gives 0.25 and so 1.5. It
    /// writes to the live settings while dragging, before Apply.
    /// </summary>
    public void OnGammaUpdate(float fValue)
    {
	    float fLerped = Mathf.InverseLerp(0, 100, fValue);
		float fLerpedValue = Mathf.Lerp(1, 3, fLerped);			
        SettingsManager.Settings.Gamma = fLerpedValue;
    }

    /// <summary>
    /// Contrast and brightness store the raw 0..100 slider value, the range Setup reads them back
    /// on.
    /// </summary>
    public void OnContrastUpdate(float fValue)
    {
        SettingsManager.Settings.Contrast = fValue;
    }

    public void OnBrightnessUpdate(float fValue)
    {
        SettingsManager.Settings.Brightness = fValue;
    }

	/// <summary>
	/// Previews volume at once by scaling 0..100 to 0..1 for the Music category; e.g. 75 becomes
	/// 0.75. The stored value is taken from the slider only on Apply.
	/// </summary>
	public void OnMusicVolumeSliderChange(float fVal)
    {
		AudioController.SetCategoryVolume("Music", fVal / 100f);
	}

    /// <summary>
    /// Opens the story-reset confirmation; input stays blocked until ResetStoryNo or ResetStoryYes.
    /// </summary>
    public void ConfirmResetStory()
    {
        Messenger.Broadcast(GameEvent.BLOCK_INPUT);
        gResetScreen.SetActive(true);
    }

    public void UnlockAllE3()
    {
    }

    public void ResetStoryNo()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        gResetScreen.SetActive(false);
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
    }

    public void ResetStoryYes()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        gResetScreen.SetActive(false);
        ResetStory();
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
    }

	/// <summary>
	/// Reached only after the player confirms in ResetStoryYes.
	/// </summary>
	void ResetStory()
    {
		ProgressionManager.Instance.Reset(true);
	}

	public void OnSFXVolumeSliderChange(float fVal)
    {
		AudioController.SetCategoryVolume("Sound Effects", fVal / 100f);
	}

    public void OnVOVolumeSliderChange(float fVal)
    {
        AudioController.SetCategoryVolume("Voiceover", fVal / 100f);
    }

	private void BackToSettingsScreen()
    {
        gDiscardScreen.SetActive(false);
        Messenger.Broadcast(GameEvent.BLOCK_INPUT);
        // Move and menu actions are ignored while the discard prompt is shown; DiscardNo and
        // DiscardYes clear both flags.
        ProgressionManager.IgnoreMoveAction = true;
        ProgressionManager.IgnoreMenuAction = true;
        gDiscardScreen.SetActive(true);
    }

	/// <summary>
	/// Runs when the countdown ends or when called directly: reactivates the previous language,
	/// restores and saves the snapshot, unblocks input, and Setup refills the controls and
	/// re-snapshots.
	/// </summary>
	public void RevertScreen()
    {
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }

        // The language is restored through LanguagesDatabase as well as in the settings data.
        LanguagesDatabase.SetActiveLanguage(sPreviousLanguage);
		SettingsManager.Settings = SettingCopy;
        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);

        gApplyScreen.SetActive(false);
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        Setup();
	}

	public void DiscardNo()
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        gDiscardScreen.SetActive(false);
        ProgressionManager.IgnoreMoveAction = false;
        ProgressionManager.IgnoreMenuAction = false;
    }

	public void DiscardYes()
    {
        gDiscardScreen.SetActive(false);
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }

		// Restores the snapshot and reloads it without saving, then returns to the settings
		// screen.
		SettingsManager.Settings = SettingCopy;
		SettingsManager.LoadSettings();
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
        ProgressionManager.IgnoreMoveAction = false;
        ProgressionManager.IgnoreMenuAction = false;
	}

	public void KeepSettings()
    {
        if(revertRoutine != null)
        {
            StopCoroutine(revertRoutine);
            revertRoutine = null;
        }

        // Setup runs first so the kept values and language become the new snapshot.
        Setup();
        SettingsManager.SaveSettings();
        SettingsManager.LoadSettings();
        gApplyScreen.SetActive(false);
        gDiscardScreen.SetActive(false);
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
	}

    /// <summary>
    /// fSecondsLeft is decremented before display, so the text shows 9 down to 0, one second each, and
    /// RevertScreen runs ten seconds after Apply.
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

/*
 * Character customization screen. On show, it snapshots the settings for discard and points every
 * body-part colouring control at the material set of the current player prefab. It also enables
 * character buttons according to unlocks. The click handlers switch the selected character,
 * announce it through CHANGE_CHARACTER and retarget the controls. Discard restores the snapshot,
 * the controls and all four material sets, while Apply saves the controls. Both then save settings
 * and return to the settings screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasCustomizationScreen : UICanvasScreen
{
	public UIBodyPartColouring[] bodyParts;
	public Material[] locksleyMaterials;
	public Material[] alanMaterials;
	public Material[] midgeMaterials;
	public Material[] gisbornMaterials;

	public Button alanButton;
	public Button midgeButton;

	public GameController controller;

	/// <summary>
	/// Settings clone taken in ShowScreen; Discard installs it as the live settings.
	/// </summary>
	private SettingsManager.SettingsData discardData;

	public override void ShowScreen ()
	{
		discardData = SettingsManager.Settings.Clone();
		Messenger.Broadcast(UIEvents.SHOW_CHARACTER_CUSTOMIZATION);
		// A prefab name outside these four cases leaves the material targets and panels as they
		// were. The colour panels are shown for every case except rob.
		switch(controller.playerPrefab.name)
		{
		case "alan":
		{
			SetMaterials(alanMaterials);
			ToggleColourPanels(true);
			break;
		}
		case "gisborne":
		{
			SetMaterials(gisbornMaterials);
			ToggleColourPanels(true);
			break;
		}
		case "midge":
		{
			SetMaterials(midgeMaterials);
			ToggleColourPanels(true);
			break;
		}
		case "rob":
		{
			SetMaterials(locksleyMaterials);
			ToggleColourPanels(false);
			break;
		}
		}

		// Only these two buttons depend on progression.
		alanButton.interactable = ProgressionManager.CharacterUnlocked(ECharacter.Alan);
		midgeButton.interactable = ProgressionManager.CharacterUnlocked(ECharacter.Midge);

		base.ShowScreen();
	}

	protected override void SetupCommonButtons()
	{
		base.SetupCommonButtons();

		SetupLeftButton(Discard, LanguagesDatabase.GetLanguageValue("UI_DISCARD_CHANGES"), true);
		SetupRightButton(Apply, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_APPLY"), true);
	}

	public void AlanClicked()
	{
		// Each click handler runs the same four steps with its own name and material set: store
		// the selection, broadcast it, retarget the controls and refresh the panels.
		SettingsManager.Settings.SelectedCharacter = "alan";
		Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "alan");
		SetMaterials(alanMaterials);
		ToggleColourPanels(true);
	}

	public void GisborneClicked()
	{
		SettingsManager.Settings.SelectedCharacter = "gisborne";
		Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "gisborne");
		SetMaterials(gisbornMaterials);
		ToggleColourPanels(true);
	}

	public void MidgeClicked()
	{
		SettingsManager.Settings.SelectedCharacter = "midge";
		Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "midge");
		SetMaterials(midgeMaterials);
		ToggleColourPanels(true);
	}

	public void RobClicked()
	{
		SettingsManager.Settings.SelectedCharacter = "locksley";
		Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "locksley");
		SetMaterials(locksleyMaterials);
		ToggleColourPanels(false);
	}

	void SetMaterials(Material[] mat)
	{
		foreach(UIBodyPartColouring bodyPart in bodyParts)
		{
			// Every body part is given the same array reference.
			bodyPart.targetMaterials = mat;
		}
	}

	void ToggleColourPanels(bool bShow)
	{
		foreach(UIBodyPartColouring bodyPart in bodyParts)
		{
			// Hides or shows each control's parent object, the panel containing it, rather than
			// the control itself.
			bodyPart.transform.parent.gameObject.SetActive(bShow);
		}
		if(bShow)
		{//Need to know the new state of the customization, show it!
			for(int i = 0; i < bodyParts.Length; i++)
			{
				bodyParts[i].SetInitial();
			}
		}
	}

	void Discard()
	{
		Messenger.Broadcast(UIEvents.HIDE_CHARACTER_CUSTOMIZATION);
		for(int i = 0; i < bodyParts.Length; i++)
		{
			// The controls discard first; then the whole settings object is replaced by the
			// snapshot.
			bodyParts[i].Discard();
		}
		SettingsManager.Settings = discardData;
		// Re-announces the character stored in the snapshot, so listeners switch back to it.
		Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, SettingsManager.Settings.SelectedCharacter);
        // Each material set receives the four colour properties from its character's restored
        // customization, so the materials agree with the settings about to be saved.
        SettingsManager.SettingsData.CharacterCustomization _cust = SettingsManager.Settings.GetCharacterCustomization("rob");
        for (int i = 0; i < locksleyMaterials.Length; i++)
        {
            locksleyMaterials[i].SetColor("_ColorOne", _cust.GetColor("_ColorOne"));
            locksleyMaterials[i].SetColor("_ColorTwo", _cust.GetColor("_ColorTwo"));
            locksleyMaterials[i].SetColor("_ColorThree", _cust.GetColor("_ColorThree"));
            locksleyMaterials[i].SetColor("_ColorFour", _cust.GetColor("_ColorFour"));
        }
        _cust = SettingsManager.Settings.GetCharacterCustomization("alan");
        for (int i = 0; i < alanMaterials.Length; i++)
        {
            alanMaterials[i].SetColor("_ColorOne", _cust.GetColor("_ColorOne"));
            alanMaterials[i].SetColor("_ColorTwo", _cust.GetColor("_ColorTwo"));
            alanMaterials[i].SetColor("_ColorThree", _cust.GetColor("_ColorThree"));
            alanMaterials[i].SetColor("_ColorFour", _cust.GetColor("_ColorFour"));
        }
        _cust = SettingsManager.Settings.GetCharacterCustomization("midge");
        for (int i = 0; i < midgeMaterials.Length; i++)
        {
            midgeMaterials[i].SetColor("_ColorOne", _cust.GetColor("_ColorOne"));
            midgeMaterials[i].SetColor("_ColorTwo", _cust.GetColor("_ColorTwo"));
            midgeMaterials[i].SetColor("_ColorThree", _cust.GetColor("_ColorThree"));
            midgeMaterials[i].SetColor("_ColorFour", _cust.GetColor("_ColorFour"));
        }
        _cust = SettingsManager.Settings.GetCharacterCustomization("gisborne");
        for (int i = 0; i < gisbornMaterials.Length; i++)
        {
            gisbornMaterials[i].SetColor("_ColorOne", _cust.GetColor("_ColorOne"));
            gisbornMaterials[i].SetColor("_ColorTwo", _cust.GetColor("_ColorTwo"));
            gisbornMaterials[i].SetColor("_ColorThree", _cust.GetColor("_ColorThree"));
            gisbornMaterials[i].SetColor("_ColorFour", _cust.GetColor("_ColorFour"));
        }
		// Saving here writes the restored snapshot back out.
		SettingsManager.SaveSettings();
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
	}

	void Apply()
	{
		Messenger.Broadcast(UIEvents.HIDE_CHARACTER_CUSTOMIZATION);
		for(int i = 0; i < bodyParts.Length; i++)
		{
			// Each control saves before the settings are written.
			bodyParts[i].Save();
		}
		SettingsManager.SaveSettings();
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
	}
}

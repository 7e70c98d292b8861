/*
 * Runs the character customisation screen. Clicking a character target broadcasts the change,
 * points every body-part colouring at that character's materials, and shows or hides the colour
 * panels. Character buttons are shown only for unlocked characters. The static Save and Discard
 * methods broadcast messages; enabled instances answer by saving or discarding each colouring, and
 * a save also writes the settings.
 */
using UnityEngine;

public class UICharacterCustomizationController : MonoBehaviour {

	public GameObject	alanButton;
	public GameObject	midgeButton;
	public GameObject	gisborneButton;

	public Material[] 	locksleyMaterials;
	public Material[] 	alanMaterials;
	public Material[] 	midgeMaterials;
	public Material[] 	gisbornMaterials;

	public UIBodyPartColouring[] Coloring;
	public UIEventListener[] Targets;

	public GameObject[] colouringPanels;

	// Static functions
	public static void Save() {
		Messenger.Broadcast(UIEvents.CHARACTER_CUSTOMIZATION_SAVE);
	}

	public static void Discard() {
		Messenger.Broadcast(UIEvents.CHARACTER_CUSTOMIZATION_DISCARD);
	}

	// Lifecycle functions
	void OnEnable() {
		// Setup messages
		Messenger.AddListener(UIEvents.CHARACTER_CUSTOMIZATION_SAVE, DoSave);
		Messenger.AddListener(UIEvents.CHARACTER_CUSTOMIZATION_DISCARD, DoDiscard);

		// Setup objectclicking 
		foreach (UIEventListener l in Targets) {
			l.onClick += HandleTargetClicked;
		}

		// Show/hide objects based on unlocks
		if (alanButton == null) alanButton = GameObject.Find("1 - Alan_Your_Buddy");
		if (midgeButton == null) midgeButton = GameObject.Find("2 - Midge");
		if (gisborneButton == null) gisborneButton = GameObject.Find("3 - Gisborn");

		// Each button's visibility follows the unlock state; the lookups above use the same names
		// that HandleTargetClicked matches on.
		alanButton.SetActive( ProgressionManager.CharacterUnlocked(ECharacter.Alan) );
		midgeButton.SetActive( ProgressionManager.CharacterUnlocked(ECharacter.Midge) );
		gisborneButton.SetActive( ProgressionManager.CharacterUnlocked(ECharacter.Gisborne) );
	}

	void OnDisable() {
		Messenger.RemoveListener(UIEvents.CHARACTER_CUSTOMIZATION_SAVE, DoSave);
		Messenger.RemoveListener(UIEvents.CHARACTER_CUSTOMIZATION_DISCARD, DoDiscard);

		foreach (UIEventListener l in Targets) {
			l.onClick -= HandleTargetClicked;
		}
	}

	void HandleTargetClicked(GameObject gObj) {
		// The target's name selects the character. The first character has no unlock check and
		// hides the colour panels, while clicks on locked characters are ignored.
		switch (gObj.name) {
		case "0 - RobLocksley":
			Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "locksley");
			SetMaterials(locksleyMaterials);
			ToggleColourPanels(false);
			break;
		case "1 - Alan_Your_Buddy":
			if (ProgressionManager.CharacterUnlocked(ECharacter.Alan)) {
				Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "alan");
				SetMaterials(alanMaterials);
				ToggleColourPanels(true);
			}
			break;
		case "2 - Midge":
			if (ProgressionManager.CharacterUnlocked(ECharacter.Midge)) {
				Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "midge");
				SetMaterials(midgeMaterials);
				ToggleColourPanels(true);
			}
			break;
		case "3 - Gisborn":
			if (ProgressionManager.CharacterUnlocked(ECharacter.Gisborne)) {
				Messenger<string>.Broadcast(UIEvents.CHANGE_CHARACTER, "gisborne");
				SetMaterials(gisbornMaterials);
				ToggleColourPanels(true);
			}
			break;
		}
	}

	/// <summary>
	/// Panels are hidden or shown together; only showing them resets each colouring through
	/// SetInitial.
	/// </summary>
	void ToggleColourPanels(bool bShow) {
		foreach (GameObject g in colouringPanels) {
			g.SetActive(bShow);
		}
		if (bShow) {
			foreach (UIBodyPartColouring c in Coloring) {
				c.SetInitial();
			}
		}
	}

	/// <summary>
	/// HandleTargetClicked calls this before ToggleColourPanels, so SetInitial runs after the new
	/// materials are in place.
	/// </summary>
	void SetMaterials(Material[] mat) {
		foreach (UIBodyPartColouring c in Coloring) {
			c.targetMaterials = mat;
		}
	}

	void DoSave() {
		foreach (UIBodyPartColouring c in Coloring) {
			c.Save();
		}
		// Settings are written once, after every colouring has saved.
		SettingsManager.SaveSettings();
	}

	void DoDiscard() {
		foreach (UIBodyPartColouring c in Coloring) {
			c.Discard();
		}
	}

}

// The settings part of the main scene: the settings hub, basic and advanced settings, the controls
// list, character customisation (and the older NGUI panel) and the language switch.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static readonly string[] colourProps = { "_ColorOne", "_ColorTwo", "_ColorThree", "_ColorFour" };
	static readonly string[] swatchNames = { "Grey", "Red", "Green", "Blue", "Black" };
	static readonly Color[] swatchColours = { new Color(211 / 255f, 210 / 255f, 226 / 255f), Color.red, Color.green, Color.blue, Color.black };
	static float settingsRow;

	/// <summary>
	/// NguiCustomization takes the screen that Customization returns, so the canvas screen and its
	/// material arrays must exist before the NGUI panel is built. Both panels then paint the same
	/// Material objects.
	/// </summary>
	static partial void BuildSettings()
	{
		SettingsHub();
		BasicSettings();
		AdvancedSettings();
		ControlSettings();
		// Customization runs first as the argument, and its returned screen supplies the four
		// material arrays.
		NguiCustomization(Customization());
	}

	// The hub has no class of its own: a plain screen of buttons that open the settings screens.
	static void SettingsHub()
	{
		UICanvasScreen hub = Screen<UICanvasScreen>("SettingsScreen", UIScreens.SettingsScreen);
		// Placed subtracts 50 before it positions a control, so after this reset the first button
		// sits at y = -50 and the Back button at -250.
		settingsRow = 0;
		// OpenButton returns the button's GameObject, so Basic settings is the control that gets
		// focus when the hub opens.
		hub.InitialSelectedButton = OpenButton(hub, "btnBasicSettings", "Basic settings", UIScreens.BasicSettings);
		OpenButton(hub, "btnAdvancedSettings", "Advanced settings", UIScreens.AdvancedSettings);
		OpenButton(hub, "btnControls", "Controls", UIScreens.Controls);
		OpenButton(hub, "btnCustomization", "Character", UIScreens.CharacterCustomization);
		// Back opens MainMenu. The same button is also handed to PadButton with the menuBack
		// action name, like the No buttons of the dialogs.
		PadButton(OpenButton(hub, "btnSettingsBack", "Back", UIScreens.MainMenu).GetComponent<Button>(), "menuBack");
	}

	static void BasicSettings()
	{
		UICanvasBasicSettingsScreen s = Screen<UICanvasBasicSettingsScreen>("BasicSettings", UIScreens.BasicSettings);
		Transform t = s.transform;
		// The rows land at -50 (music) down to -450 (gamma), and the Reset story button lands at
		// -500.
		settingsRow = 0;
		// Each slider's change event is wired to the screen's own handler for that value.
		s.music = Variable(t, "MusicVolume", "Music volume", s.OnMusicVolumeSliderChange);
		s.fx = Variable(t, "EffectsVolume", "Effects volume", s.OnSFXVolumeSliderChange);
		s.vo = Variable(t, "VoiceVolume", "Voice volume", s.OnVOVolumeSliderChange);
		// This picker is a UIEditorLanguageSlider. The checkpoint picker below uses the base
		// UIEditorSlider.
		s.languageSlider = Picker<UIEditorLanguageSlider>(t, "Language", "Language");
		s.tShowSubtitles = Check(t, "Subtitles", "Subtitles");
		s.checkpointSlider = Picker<UIEditorSlider>(t, "Checkpoints", "Checkpoints");
		s.brightness = Variable(t, "Brightness", "Brightness", s.OnBrightnessUpdate);
		s.contrast = Variable(t, "Contrast", "Contrast", s.OnContrastUpdate);
		s.gamma = Variable(t, "Gamma", "Gamma", s.OnGammaUpdate);
		// Placed returns the Button, so the button goes straight into the next row with no
		// variable kept for it.
		Placed(Ui.Button(t, "btnResetStory", "Reset story", s.ConfirmResetStory));
		// Focus starts on the Slider inside the music row, not on the row object itself.
		s.InitialSelectedButton = s.music.sldValue.gameObject;
		// Dialog never calls Placed, so the three questions take no rows and do not move
		// settingsRow.
		s.gResetScreen = Dialog(t, "ResetStoryDialog", "Reset the story? All progress is lost.", "Yes", s.ResetStoryYes, "No", s.ResetStoryNo);
		s.gDiscardScreen = Dialog(t, "DiscardDialog", "Discard the changes?", "Yes", s.DiscardYes, "No", s.DiscardNo);
		s.gApplyScreen = Dialog(t, "ApplyDialog", "Keep these settings?", "Keep", s.KeepSettings, "Revert", s.RevertScreen);
		// The countdown label is a child of the Apply dialog, so it shows and hides with that
		// dialog.
		s.revertText = Ui.Label(s.gApplyScreen.transform, "RevertCountdown");
	}

	static void AdvancedSettings()
	{
		UICanvasAdvancedSettingsScreen s = Screen<UICanvasAdvancedSettingsScreen>("AdvancedSettings", UIScreens.AdvancedSettings);
		Transform t = s.transform;
		// There are six rows here, from -50 (resolution) down to -300 (frame rate cap).
		settingsRow = 0;
		s.screenResolution = Picker<UIEditorSlider>(t, "Resolution", "Resolution");
		s.fullScreen = Check(t, "Fullscreen", "Full screen");
		s.shadowMode = Picker<UIEditorSlider>(t, "Shadows", "Shadows");
		s.shadowCascades = Picker<UIEditorSlider>(t, "ShadowCascades", "Shadow cascades");
		s.antiAlising = Picker<UIEditorSlider>(t, "AntiAliasing", "Anti-aliasing");
		s.fpsMode = Picker<UIEditorSlider>(t, "FpsCap", "Frame rate cap");
		// Focus starts on the resolution picker.
		s.InitialSelectedButton = s.screenResolution.gameObject;
		s.gDiscardScreen = Dialog(t, "DiscardDialog", "Discard the changes?", "Yes", s.DiscardYes, "No", s.DiscardNo);
		s.gApplyScreen = Dialog(t, "ApplyDialog", "Keep these settings?", "Keep", s.KeepSettings, "Revert", s.RevertScreen);
		s.revertText = Ui.Label(s.gApplyScreen.transform, "RevertCountdown");
	}

	static void ControlSettings()
	{
		// Nothing here goes through Placed, so settingsRow is neither reset nor moved. The binding
		// rows are stacked by the layout group below instead.
		UICanvasControlSettingsScreen s = Screen<UICanvasControlSettingsScreen>("Controls", UIScreens.Controls);
		s.m_scroll = Scroll(s.transform, "Bindings");
		// The mask is the 600 by 400 scroll rect itself, and the rows scroll inside it.
		s.m_MaskTransform = (RectTransform)s.m_scroll.transform;
		// The scroll content is both the parent of the binding rows and the transform that
		// scrolls.
		s.parentTransform = s.m_scrollTransform = s.m_scroll.content;
		s.parentTransform.gameObject.AddComponent<VerticalLayoutGroup>(); // the rows one under another, as the arrow keys move
		// The row is built once as a prefab. The screen holds it in gBindingPrefab.
		s.gBindingPrefab = BindingRow();
		// Every cInput action the rows have no name for (the binding's language map knows 14).
		s.FilterNames = new[] { "dPadDown", "dPadUp", "dPadLeft", "dPadRight", "back", "editSectionScrollLeft", "editSectionScrollRight", "debugCam",
			"menuDown", "menuUp", "menuLeft", "menuRight", "menuXButton", "mDown", "mUp", "mLeft", "mRight", "menuAction", "menuBack", "menuStart" };
		// The discard and conflict questions are children of the screen and start hidden.
		s.gDiscardScreen = Dialog(s.transform, "DiscardDialog", "Discard the changes?", "Yes", s.DiscardYes, "No", s.DiscardNo);
		s.gConflictScreen = Dialog(s.transform, "ConflictDialog", "That input is already used. Keep it?", "Yes", s.ConflictYes, "No", s.ConflictNo);
	}

	// One row of the controls list: the action's name, then its pad (primary) and key (secondary) buttons.
	static GameObject BindingRow()
	{
		// Prefab adds each listed component in order, so the GetComponent call below finds the
		// binding component added here.
		GameObject row = Ui.Prefab("ControlBinding", typeof(RectTransform), typeof(UICanvasControlScreenBinding));
		((RectTransform)row.transform).sizeDelta = new Vector2(600, 50);
		UICanvasControlScreenBinding binding = row.GetComponent<UICanvasControlScreenBinding>();
		// The action name label stays at x = 0. The two buttons sit to its right at x = 200 and x
		// = 400 in the 600-wide row.
		binding.txtBindingName = Ui.Label(row.transform, "Action");
		// The out parameter writes the button's key label straight into binding.txtPrimary.
		binding.left = BindingButton(row.transform, "btnPrimary", 200, binding.ChangeBindingPrimary, out binding.txtPrimary);
		binding.right = BindingButton(row.transform, "btnSecondary", 400, binding.ChangeBindingSecondary, out binding.txtSecondary);
		return row;
	}

	static UICanvasControlScreenButton BindingButton(Transform row, string name, float x, UnityAction onClick, out Text key)
	{
		// The object starts inactive, so the component, listener and label are all in place before
		// it wakes up.
		GameObject go = Ui.Inactive(name, row);
		go.AddComponent<Image>();
		UICanvasControlScreenButton button = go.AddComponent<UICanvasControlScreenButton>();
		// The click goes to the row's binding method, which is different for the primary and
		// secondary buttons.
		button.onClick.AddPersistentListener(onClick);
		((RectTransform)go.transform).anchoredPosition = new Vector2(x, 0);
		// The key label is a child of the button and is handed back through the out parameter.
		key = Ui.Label(go.transform, "Key");
		go.SetActive(true);
		return button;
	}

	static UICanvasCustomizationScreen Customization()
	{
		UICanvasCustomizationScreen s = Screen<UICanvasCustomizationScreen>("CharacterCustomization", UIScreens.CharacterCustomization);
		Transform t = s.transform;
		// The screen shares the scene's Controller, and the colour rows below receive the same
		// controller.
		s.controller = Controller;
		// Locksley and Gisborne get two new materials each.
		s.locksleyMaterials = Materials(Controller.locksley, null);
		// Alan and Midge keep the controller's first material. The new array is stored back on the
		// Controller, so the controller and the screen hold the same array.
		s.alanMaterials = Controller.alanMaterials = Materials(Controller.alan, Controller.alanMaterials);
		s.midgeMaterials = Controller.midgeMaterials = Materials(Controller.midge, Controller.midgeMaterials);
		s.gisbornMaterials = Materials(Controller.gisborne, null);
		// The character buttons land at -50 to -200. The four colour part rows then continue at
		// -250 to -400.
		settingsRow = 0;
		// Placed returns the Button, and its GameObject gets the first focus.
		s.InitialSelectedButton = Placed(Ui.Button(t, "btnRob", "Locksley", s.RobClicked)).gameObject;
		s.alanButton = Placed(Ui.Button(t, "btnAlan", "Alan", s.AlanClicked));
		s.midgeButton = Placed(Ui.Button(t, "btnMidge", "Midge", s.MidgeClicked));
		// Only the Gisborne button is not kept in a field on the screen.
		Placed(Ui.Button(t, "btnGisborne", "Gisborne", s.GisborneClicked));
		// An empty prefix gives the objects the names "Colours", "Part1" and "Colour1".
		s.bodyParts = Colourings(t, "");
		return s;
	}

	// Two materials (body and trim) a character wears; the colour rows paint both. The controller's
	// own material stays the first.
	static Material[] Materials(GameObject character, Material[] own)
	{
		// When own is null, both materials are new and use the "Character" shader. Otherwise
		// own[0] is kept, so own needs at least one element, and only the trim material is new.
		Material[] materials = { own != null ? own[0] : new Material(Shader.Find("Character")), new Material(Shader.Find("Character")) };
		// Naming happens after the reuse, so this line also renames the controller's own first
		// material object.
		materials[0].name = character.name + "Body";
		materials[1].name = character.name + "Trim";
		// The renderer is given these exact Material objects, so colour changes made to them show
		// on the character.
		character.GetComponent<MeshRenderer>().sharedMaterials = materials;
		return materials;
	}

	// The four colour rows (one shader colour each); the screens switch a row by its parent.
	static UIBodyPartColouring[] Colourings(Transform parent, string prefix)
	{
		// The scroll's name carries the prefix, so the canvas and NGUI sets stay apart. For
		// example, "Colours" and "NguiColours".
		ScrollRect scroll = Scroll(parent, prefix + "Colours");
		// The array has one row per shader property, and parts[i] paints colourProps[i].
		UIBodyPartColouring[] parts = new UIBodyPartColouring[colourProps.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			// Placed moves the Part node, not the colouring object. With the "Ngui" prefix and i =
			// 0, the node "NguiPart1" holds the inactive "NguiColour1".
			GameObject go = Ui.Inactive(prefix + "Colour" + (i + 1), Placed(Ui.Node(prefix + "Part" + (i + 1), scroll.content).transform));
			// The title sits on the Part node. For example, the first row reads "Colour1: Grey Red
			// Green Blue Black".
			Ui.Label(go.transform.parent, "Title", go.name + ": " + string.Join(" ", swatchNames));
			// The component is added while its object is still inactive, so all of its fields
			// below are set before it wakes.
			UIBodyPartColouring part = parts[i] = go.AddComponent<UIBodyPartColouring>();
			part.controller = Controller;
			part.targetShaderProp = colourProps[i];
			// Each call creates a separate 1 by 1 sprite, named so the three states can be told
			// apart.
			part.normalSprite = Ui.Sprite("swatch");
			part.highlightedSprite = Ui.Sprite("swatch_highlighted");
			part.selectedSprite = Ui.Sprite("swatch_selected");
			// Select pairs each name with the colour at the same index j. swatchNames must not be
			// longer than swatchColours, or the lookup throws. ToArray runs the lazy Select right
			// away, so all five swatches exist before activation.
			part.Colors = swatchNames.Select((name, j) => Swatch(go.transform, name, swatchColours[j], part, scroll)).ToArray();
			// The row is activated only after Colors is filled in.
			go.SetActive(true);
		}
		return parts;
	}

	static UICanvasCustomizationButton Swatch(Transform parent, string name, Color colour, UIBodyPartColouring part, ScrollRect scroll)
	{
		GameObject go = Ui.Inactive(name, parent);
		UICanvasCustomizationButton swatch = go.AddComponent<UICanvasCustomizationButton>();
		// The swatch's own Image is its status background. The tinted colour is a separate child
		// Image.
		swatch.StatusPanel = go.AddComponent<Image>();
		swatch.ColorPanel = Ui.Picture(go.transform, "Colour");
		swatch.ColorPanel.color = colour;
		// Each swatch points back to its row, and every swatch of every row shares one scroll.
		swatch.colouringPanel = part;
		swatch.m_scroll = scroll;
		swatch.m_scrollTransform = scroll.content;
		// The mask and content follow the same pattern as the controls list: the scroll rect
		// itself and its content.
		swatch.m_MaskTransform = (RectTransform)scroll.transform;
		go.SetActive(true);
		return swatch;
	}

	// The older NGUI panel: a start button, the characters to click, the colour rows, Back and Discard.
	static void NguiCustomization(UICanvasCustomizationScreen screen)
	{
		// The panel hangs under the NGUI root, not under a canvas screen.
		GameObject root = Ui.Node("CharacterCustomizationPanel", Ngui.transform);
		UICharacterCustomizationPanel panel = root.AddComponent<UICharacterCustomizationPanel>();
		panel.gBasicPanel = Ui.Node("BasicPanel", root.transform);
		// The node "btnCustomize" gets the start component, and its child "Label" shows
		// "Customise".
		Ui.Add<UILabel>(Ui.Add<UIBtnStartCustomization>(panel.gBasicPanel.transform, "btnCustomize").transform, "Label").text = "Customise";
		// The character panel starts inactive, so the controller is set up before it wakes.
		panel.gPanel = Ui.Inactive("CharacterPanel", root.transform);
		UICharacterCustomizationController c = panel.gPanel.AddComponent<UICharacterCustomizationController>();
		Transform t = panel.gPanel.transform;
		// The panel reuses the canvas screen's arrays, so both panels paint the same materials.
		c.locksleyMaterials = screen.locksleyMaterials;
		c.alanMaterials = screen.alanMaterials;
		c.midgeMaterials = screen.midgeMaterials;
		c.gisbornMaterials = screen.gisbornMaterials;
		// The prefixes 0 to 3 follow the order of ECharacter: Locksley, Alan, Midge, Gisborne.
		// Only Locksley has no button field on the controller.
		GameObject[] targets = {
			NguiButton(t, "0 - RobLocksley", "UI_CHARACTER_NAME_LOCKSLEY", "Locksley"),
			c.alanButton = NguiButton(t, "1 - Alan_Your_Buddy", "UI_CHARACTER_NAME_ALAN", "Alan"),
			c.midgeButton = NguiButton(t, "2 - Midge", "UI_CHARACTER_NAME_MIDGE", "Midge"),
			c.gisborneButton = NguiButton(t, "3 - Gisborn", "UI_CHARACTER_NAME_GISBORNE", "Gisborne") };
		// There is one NGUI event listener per target, in the same order as the targets.
		c.Targets = targets.Select(UIEventListener.Get).ToArray();
		// settingsRow is not reset here, so these Part nodes continue below wherever the last
		// Placed call left it.
		c.Coloring = Colourings(t, "Ngui");
		// The panels are the Part nodes, the parents of the colouring objects. That way each panel
		// hides its title together with its swatches.
		c.colouringPanels = c.Coloring.Select(part => part.transform.parent.gameObject).ToArray();
		// All four colour rows start hidden.
		foreach (GameObject row in c.colouringPanels) row.SetActive(false);
		UILanguageLabelParent buttons = Ui.Add<UILanguageLabelParent>(t, "Buttons");
		buttons.ResizeStyle = UILanguageLabelParent.EResizeStyle.Horizontal;
		GameObject back = NguiButton(buttons.transform, "btnCustomizationBack", "UI_OPTIONS_BACK", "Back");
		GameObject discard = NguiButton(buttons.transform, "btnCustomizationDiscard", "UI_DISCARD_CHANGES", "Discard");
		back.AddComponent<UICharacterCustomizationBack>();
		discard.AddComponent<UICharacterCustomizationDiscard>();
		// The group holds the resizer components that NguiButton added to Back and Discard.
		buttons.LabelsInGroup = new[] { back.GetComponent<UILanguageAndResizer>(), discard.GetComponent<UILanguageAndResizer>() };
	}

	// An NGUI button whose label follows the language (background and border sized to the text).
	static GameObject NguiButton(Transform parent, string name, string key, string text)
	{
		// The node takes the button's name, and the resizer is its root component.
		UILanguageAndResizer label = Ui.Add<UILanguageAndResizer>(parent, name);
		label.LanguageKey = key;
		label.backgroundSprite = Ui.Add<UISprite>(label.transform, "Background");
		label.borderSprite = Ui.Add<UISprite>(label.transform, "border");
		label.labelText = Ui.Add<UILabel>(label.transform, "Label");
		// This is the label's initial text. LanguageKey names its translation.
		label.labelText.text = text;
		return label.gameObject;
	}

	// The next row down, so the up and down keys move between a screen's controls.
	static T Placed<T>(T c) where T : Component
	{
		((RectTransform)c.transform).anchoredPosition = new Vector2(0, settingsRow -= 50);
		// Returning the same component lets calls nest, as in Placed(Ui.Button(...)). The cast
		// above needs a RectTransform, which every Ui object has.
		return c;
	}

	static GameObject OpenButton(UICanvasScreen screen, string name, string label, UIScreens target)
	{
		Button b = Ui.Button(screen.transform, name, label);
		// The Animator is added without a controller.
		b.gameObject.AddComponent<Animator>();
		// The button's handler is left null. Opening the target screen is set through
		// UIBtnOpenScreen's field.
		b.gameObject.AddComponent<UIBtnOpenScreen>().screenToOpen = target;
		return Placed(b).gameObject;
	}

	// A slider with its value field (UICanvasVariableSlider); the slider calls the inspector's handler.
	static UICanvasVariableSlider Variable(Transform parent, string name, string title, UnityAction<float> onChange)
	{
		// The row starts inactive, so the slider and field are wired before the variable component
		// wakes.
		GameObject row = Ui.Inactive(name + "Row", parent);
		Ui.Label(row.transform, "Title", title);
		UICanvasVariableSlider variable = row.AddComponent<UICanvasVariableSlider>();
		variable.sldValue = Ui.Add<Slider>(row.transform, name);
		// minValue keeps its default of 0, so volumes and picture values range from 0 to 100.
		variable.sldValue.maxValue = 100;
		// The handler passed in receives every slider change.
		variable.sldValue.onValueChanged.AddPersistentListener(onChange);
		variable.txtValue = Ui.Add<InputField>(row.transform, name + "Value");
		// The input field draws its text through this label.
		variable.txtValue.textComponent = Ui.Label(variable.txtValue.transform, "Text");
		// The row is activated only after the slider and text field are assigned.
		row.SetActive(true);
		return Placed(variable);
	}

	// An option picker: while it is selected, the left and right keys change the option. The screens
	// give it options already translated.
	static T Picker<T>(Transform parent, string name, string title) where T : UIEditorSlider
	{
		GameObject go = Ui.Inactive(name, parent);
		go.AddComponent<Image>();
		Ui.Label(go.transform, "Title", title);
		T picker = go.AddComponent<T>();
		picker.txtTitle = Ui.Label(go.transform, "Option");
		// Turning translation off stops the picker from translating text that the screens already
		// translated.
		picker.bTranslate = false;
		// Vertical navigation lets only up and down move focus, which leaves left and right to the
		// picker.
		picker.navigation = new Navigation { mode = Navigation.Mode.Vertical };
		go.SetActive(true);
		// The picker, not its title, is the placed and selectable control.
		return Placed(picker);
	}

	static Toggle Check(Transform parent, string name, string title)
	{
		GameObject go = Ui.Inactive(name, parent);
		go.AddComponent<Image>();
		// The toggle is added before the title label, which becomes the object's first child.
		Toggle toggle = go.AddComponent<Toggle>();
		Ui.Label(go.transform, "Title", title);
		go.SetActive(true);
		// Placed positions the toggle's object, taking the next row down.
		return Placed(toggle);
	}

	static ScrollRect Scroll(Transform parent, string name)
	{
		ScrollRect scroll = Ui.Add<ScrollRect>(parent, name);
		((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 400);
		// The content is a plain node that becomes the scroll's content.
		scroll.content = (RectTransform)Ui.Node("Content", scroll.transform).transform;
		// The content is 1000 high inside the 400-high view, so there is room to scroll.
		scroll.content.sizeDelta = new Vector2(600, 1000);
		return scroll;
	}

	// A question of a settings screen, hidden until the screen asks it.
	static GameObject Dialog(Transform parent, string name, string message, string yes, UnityAction onYes, string no, UnityAction onNo)
	{
		// The dialog stays inactive until its screen shows it.
		GameObject go = Ui.Inactive(name, parent);
		Ui.Label(go.transform, "Message", message);
		// The first answer goes to menuAction, the pad's confirm action.
		DialogButton(go.transform, yes, onYes, "menuAction");
		// The second answer goes to menuBack, so the back action picks it.
		DialogButton(go.transform, no, onNo, "menuBack");
		// The caller stores the dialog object in the screen's matching field.
		return go;
	}

	// The pad answers a question too, though the screen blocks input and menu actions while it asks.
	static void DialogButton(Transform parent, string label, UnityAction onClick, string action)
	{
		// The button is named after its label, for example "btnYes" or "btnKeep". The same names
		// repeat across dialogs, each under its own dialog.
		UICanvasButtonController pad = PadButton(Ui.Button(parent, "btn" + label, label, onClick), action).GetComponent<UICanvasButtonController>();
		// One chained assignment sets both flags to true.
		pad.IgnoreGlobalOverride = pad.bPreventBlock = true;
	}
}

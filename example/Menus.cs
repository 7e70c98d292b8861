// The menus part of the main scene: the logo's start button, the main menu, the credits, the common
// bar's sounds and glyph, the text input dialog, the buffering overlay, the unlock toasts, the HUD
// helpers (context panel, markers) and the NGUI dialog box, tutorial hint and target chooser.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// BuildMain calls this after CommonOptions, LogoScreen and the Ngui root exist, and all three
	/// are needed here: the logo screen is looked up in the screens list, the bottom bar is found
	/// by name, and the NGUI parts are parented under Ngui.
	/// </summary>
	static partial void BuildMenus()
	{
		// List.Find returns null when no screen has the LogoScreen type, and the next line would
		// then throw, so LogoScreen must already have registered itself through Screen<T>.
		UICanvasScreen logo = screens.Find(s => s.ScreenType == UIScreens.LogoScreen);
		// The start button sits 300 below the logo's centre and also answers the "menuAction" pad
		// action through PadButton.
		PadButton(OpenButton(logo.transform, "btnStart", "Start", UIScreens.MainMenu, -300), "menuAction");
		MainMenu();
		Credits();
		CommonBar();
		InputTextDialog();
		BufferingScreen();
		UnlockWindow();
		HudHelpers();
		NguiParts();
		// A developer's guide to the title-safe area, switched on by hand.
		Controller.cameraObject.AddComponent<TitleSafeAreaDisplay>().enabled = false;
	}

	static void MainMenu()
	{
		// Screen<T> registers the menu in the screens list, which the canvas controller later
		// receives as its Screens array.
		UICanvasMainMenuScreen menu = Screen<UICanvasMainMenuScreen>("MainMenu", UIScreens.MainMenu);
		Stretch(menu.transform, 0);
		Ui.Label(menu.transform, "MenuTitle", "Main Menu");
		// The buttons are 50 high and spaced 60 apart, from 120 down to -120, which leaves a gap
		// of 10 between them; Play is selected first when the menu opens.
		menu.InitialSelectedButton = OpenButton(menu.transform, "btnLevelSelect", "Play", UIScreens.LevelSelection, 120).gameObject;
		// ChangeModeEditor is bound as a delegate on Controller, so Controller must already be
		// set, which BuildMain does before it calls BuildMenus.
		MenuButton(menu.transform, "btnEditor", "Level Editor", Controller.ChangeModeEditor, 60);
		OpenButton(menu.transform, "btnSettings", "Settings", UIScreens.SettingsScreen, 0);
		OpenButton(menu.transform, "btnCredits", "Credits", UIScreens.Credits, -60);
		// The menu keeps the Exit button's object in gExitButton, apart from the other buttons.
		menu.gExitButton = MenuButton(menu.transform, "btnExit", "Exit", menu.Exit, -120).gameObject;
	}

	static void Credits()
	{
		UICanvasCreditsScreen credits = Screen<UICanvasCreditsScreen>("CreditsScreen", UIScreens.Credits);
		Stretch(credits.transform, 0);
		Text title = Ui.Label(credits.transform, "CreditsTitle", "Credits");
		title.fontSize = 40;
		title.alignment = TextAnchor.MiddleCenter;
		((RectTransform)title.transform).anchoredPosition = new Vector2(0, 480);
		// The title is raised 480 and given a LetterSpacing component with a spacing of 25.
		title.gameObject.AddComponent<LetterSpacing>().spacing = 25;

		GameObject scroll = Ui.Node("CreditsScroll", credits.transform);
		// The viewport fills the screen's width and is 240 shorter than it; under a screen 1080
		// high it would be 840 high.
		RectTransform view = Stretch(scroll.transform, 240);
		RectTransform content = Ui.Node("CreditsContent", scroll.transform).transform as RectTransform;
		// Anchoring to the top edge with a top pivot and a height of 1200 keeps the content's top
		// fixed, so the ScrollRect moves it down from there while its width follows the viewport.
		content.anchorMin = new Vector2(0, 1);
		content.anchorMax = Vector2.one;
		content.pivot = new Vector2(0.5f, 1);
		content.sizeDelta = new Vector2(0, 1200);
		Image logo = Ui.Picture(content, "CreditsLogo");
		// ForceHeightFromAspect is handed both the logo's RectTransform and a new LayoutElement on
		// the same object.
		ForceHeightFromAspect aspect = logo.gameObject.AddComponent<ForceHeightFromAspect>();
		aspect.rect = logo.rectTransform;
		aspect.elm = logo.gameObject.AddComponent<LayoutElement>();
		string[] lines = { "Game Design", "Programming", "Art and Animation", "Music and Sound", "Voice Cast", "Thank you for playing" };
		// Each line is placed 150 below the one before: Credit1 at 400, then 250, 100, -50, -200,
		// and Credit6 at -350.
		for (int i = 0; i < lines.Length; i++)
			((RectTransform)Ui.Label(content, "Credit" + (i + 1), lines[i]).transform).anchoredPosition = new Vector2(0, 400 - i * 150);

		ScrollRect rect = scroll.AddComponent<ScrollRect>();
		// With horizontal scrolling off, the long content only scrolls vertically.
		rect.horizontal = false;
		rect.viewport = view;
		rect.content = content;
		credits.rect = rect;
		Scrollbar bar = Ui.Add<Scrollbar>(scroll.transform, "CreditsScrollbar");
		ScrollbarEnabler enabler = scroll.AddComponent<ScrollbarEnabler>();
		// The enabler's scrollbar, container and content fields are private, so Set writes them by
		// reflection using the exact field names.
		Set(enabler, "scrollbar", bar);
		Set(enabler, "container", view);
		Set(enabler, "content", content);
	}

	// The bottom bar: sounds on its buttons and the back button's glyph.
	static void CommonBar()
	{
		// The cast depends on CommonOptions, built earlier in BuildMain, having made a child of
		// the canvas named "CommonOptions"; without it the cast yields null and the next line
		// throws.
		RectTransform bar = (RectTransform)Canvas.Find("CommonOptions");
		// The bar spans the full width along the bottom edge, pivots on its bottom, and is 80
		// high.
		bar.anchorMin = Vector2.zero;
		bar.anchorMax = new Vector2(1, 0);
		bar.pivot = new Vector2(0.5f, 0);
		bar.sizeDelta = new Vector2(0, 80);
		// The two buttons are found by the names CommonOptions gave them and are moved 300 to
		// either side of the centre.
		Transform left = bar.Find("btnLeft"), right = bar.Find("btnRight");
		((RectTransform)left).anchoredPosition = new Vector2(-300, 0);
		((RectTransform)right).anchoredPosition = new Vector2(300, 0);
		left.gameObject.AddComponent<UICanvasButtonSounds>();
		right.gameObject.AddComponent<UICanvasButtonSounds>();
		GameObject glyph = Ui.Inactive("BackGlyph", left);
		glyph.AddComponent<Image>();
		// The help icon's sButtonListner is set to "menuBack", the same action CommonOptions bound
		// to the left button, and only afterwards is the glyph activated.
		glyph.AddComponent<UICanvasHelpIcon>().sButtonListner = "menuBack";
		glyph.SetActive(true);
	}

	static void InputTextDialog()
	{
		GameObject go = Ui.Inactive("InputTextDialog", Canvas);
		UICanvasInputTextDialog dialog = go.AddComponent<UICanvasInputTextDialog>();
		dialog.group = Ui.Group(go, 0);
		// While the dialog is hidden, its group neither takes input nor catches clicks meant for
		// what lies beneath it.
		dialog.group.interactable = dialog.group.blocksRaycasts = false;
		dialog.gPanel = Ui.Inactive("InputPanel", go.transform);
		GameObject field = Ui.Inactive("InputField", dialog.gPanel.transform);
		field.AddComponent<Image>();
		dialog.input = field.AddComponent<VolumeInputField>();
		// The input field shows its text through a label placed as its own child.
		dialog.input.textComponent = Ui.Label(field.transform, "InputText");
		// Typing must not reach the game's controls.
		field.AddComponent<UICanvasBlockOnSelect>();
		field.SetActive(true);
		Button done = Ui.Button(dialog.gPanel.transform, "btnInputDone", "Done", dialog.Done);
		((RectTransform)done.transform).anchoredPosition = new Vector2(0, -120);
		// The Done button is both the initially selected button and gBtnDone, so both fields refer
		// to one object.
		dialog.gInitialSelectedButton = dialog.gBtnDone = done.gameObject;
		go.SetActive(true);
	}

	static void BufferingScreen()
	{
		GameObject go = Ui.Inactive("BufferingScreen", Canvas);
		UICanvasBufferingScreen buffering = go.AddComponent<UICanvasBufferingScreen>();
		buffering.group = Ui.Group(go, 0);
		buffering.bufferingImage = Ui.Picture(go.transform, "BufferingSpinner");
		// A Filled image with Radial360 is drawn as a sweep around its centre in proportion to
		// fillAmount, from 0 to 1.
		buffering.bufferingImage.type = Image.Type.Filled;
		buffering.bufferingImage.fillMethod = Image.FillMethod.Radial360;
		Ui.Label(go.transform, "BufferingText", "Please wait");
		go.SetActive(true);
	}

	// Each unlock shows a copy of the panel, which fades in and out and then removes itself.
	static void UnlockWindow()
	{
		GameObject go = Ui.Inactive("UnlockWindow", Canvas);
		// The panel is built by Ui.Prefab rather than under the window, and the window only keeps
		// it in gUnlockPanel to copy it.
		GameObject panel = Ui.Prefab("UnlockPanel", typeof(RectTransform), typeof(CanvasGroup));
		UICanvasUnlock unlock = panel.AddComponent<UICanvasUnlock>();
		unlock.group = panel.GetComponent<CanvasGroup>();
		unlock.title = Ui.Label(panel.transform, "UnlockTitle");
		unlock.description = Ui.Label(panel.transform, "UnlockDescription");
		((RectTransform)unlock.description.transform).anchoredPosition = new Vector2(0, -40);
		go.AddComponent<UICanvasUnlockWindow>().gUnlockPanel = panel;
		go.SetActive(true);
	}

	// HUD pieces that player and guard code drive: the context prompt, a guard marker and a marker.
	static void HudHelpers()
	{
		GameObject go = Ui.Inactive("ContextPanel", Canvas);
		UICanvasContextPanel context = go.AddComponent<UICanvasContextPanel>();
		context.group = Ui.Group(go, 0);
		context.contextTitle = Ui.Label(go.transform, "ContextTitle");
		context.icon = Ui.Picture(go.transform, "ContextIcon");
		// The three sprites are kept in this order: interact, hide, gadget.
		context.icons = new[] { Ui.Sprite("Context_Interact"), Ui.Sprite("Context_Hide"), Ui.Sprite("Context_Gadget") };
		context.progressBar = Ui.Picture(go.transform, "ContextProgress");
		context.progressBar.type = Image.Type.Filled;
		context.gObjTutorial = Ui.Node("ContextTutorial", go.transform);
		context.tTutorialText = Ui.Label(context.gObjTutorial.transform, "ContextTutorialText");
		((RectTransform)context.tTutorialText.transform).sizeDelta = new Vector2(300, 120);
		context.rectTransform = (RectTransform)go.transform;
		// The panel gets its own RectTransform and the canvas's RectTransform, and the two are
		// both set here.
		context.canvasRect = (RectTransform)Canvas;
		context.controller = Controller;
		go.SetActive(true);

		GameObject guard = Ui.Inactive("GuardMarker", Canvas);
		UICanvasGuardMarker marker = guard.AddComponent<UICanvasGuardMarker>();
		// The guard marker's group is made with 1 where the other groups in this file use 0.
		marker.group = Ui.Group(guard, 1);
		marker.backgroundIcon = Ui.Picture(guard.transform, "GuardMarkerIcon");
		marker.timerIcon = Ui.Picture(guard.transform, "GuardMarkerTimer");
		marker.timerIcon.type = Image.Type.Filled;
		marker.normalSprite = Ui.Sprite("Guard_Normal");
		marker.filledSprite = Ui.Sprite("Guard_Filled");
		// Each guard state has its own colour: white for normal, yellow for alert, red for
		// attacking and grey for unconscious.
		marker.normalColor = Color.white;
		marker.alertColor = Color.yellow;
		marker.attackingColor = Color.red;
		marker.unconciousColor = Color.grey;
		guard.SetActive(true);

		GameObject point = Ui.Inactive("Marker", Canvas);
		point.AddComponent<Image>();
		point.AddComponent<UICanvasMarker>();
		point.SetActive(true);
	}

	static void NguiParts()
	{
		// Ngui was created inactive in BuildMain, so none of the NGUI components added here wake
		// up until SwitchNgui turns the root on.
		GameObject box = NguiNode("DialogBox", Ngui.transform);
		UIDialogBox dialog = box.AddComponent<UIDialogBox>();
		dialog.gPanel = NguiNode("DialogPanel", box.transform);
		// The dialog panel starts with its alpha at 0.
		dialog.gPanel.AddComponent<UIPanel>().alpha = 0;
		dialog.uiMessage = NguiNode("DialogMessage", dialog.gPanel.transform).AddComponent<UILabel>();

		ContextTutorialUI tutorial = NguiNode("TutorialHint", Ngui.transform).AddComponent<ContextTutorialUI>();
		tutorial.UITutorialParent = NguiNode("TutorialHintPanel", tutorial.transform);
		tutorial.UITutorialLabel = NguiNode("TutorialHintText", tutorial.UITutorialParent.transform).AddComponent<UILabel>();
		// The hint's panel starts inactive while its parent object stays active.
		tutorial.UITutorialParent.SetActive(false);

		GameObject chooser = NguiNode("TargetWindow", Ngui.transform);
		chooser.SetActive(false);
		UITargetWindow target = chooser.AddComponent<UITargetWindow>();
		// There are four choices, and the arrow buttons below share this window, differing only in
		// iOffset, which is -1 for left and 1 for right.
		target.options = new[] { "The Soldier", "The Banker", "The Assassin", "The Deposed Queen" };
		target.label = NguiNode("TargetName", chooser.transform).AddComponent<UILabel>();
		UIArrowButton left = NguiNode("TargetLeft", chooser.transform).AddComponent<UIArrowButton>();
		left.window = target;
		left.iOffset = -1;
		UIArrowButton right = NguiNode("TargetRight", chooser.transform).AddComponent<UIArrowButton>();
		right.window = target;
		right.iOffset = 1;
		chooser.SetActive(true);
	}

	static GameObject NguiNode(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Passing false to SetParent keeps the new object's local position, rotation and scale
		// unchanged under its parent.
		go.transform.SetParent(parent, false);
		return go;
	}

	// A menu button with its sounds, sized for the menu's layout.
	static Button MenuButton(Transform parent, string name, string label, UnityAction onClick, float y)
	{
		Button b = Ui.Button(parent, name, label, onClick);
		RectTransform rt = (RectTransform)b.transform;
		// Every menu button is 320 by 50 and centred horizontally, so only y places it.
		rt.sizeDelta = new Vector2(320, 50);
		rt.anchoredPosition = new Vector2(0, y);
		b.gameObject.AddComponent<UICanvasButtonSounds>();
		b.gameObject.AddComponent<ForceUISize>();
		return b;
	}

	static Button OpenButton(Transform parent, string name, string label, UIScreens screen, float y)
	{
		// A null onClick is passed because the button's action comes from UIBtnOpenScreen, which
		// opens screenToOpen.
		Button b = MenuButton(parent, name, label, null, y);
		b.gameObject.AddComponent<Animator>();
		b.gameObject.AddComponent<UIBtnOpenScreen>().screenToOpen = screen;
		return b;
	}

	static RectTransform Stretch(Transform t, float inset)
	{
		// The cast throws InvalidCastException when t has a plain Transform rather than a
		// RectTransform.
		RectTransform rt = (RectTransform)t;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		// With full-stretch anchors, a sizeDelta of (0, -inset) makes the object as wide as its
		// parent and inset shorter; an inset of 0 fills the parent exactly. The pivot is left as
		// it was.
		rt.sizeDelta = new Vector2(0, -inset);
		return rt;
	}

	// A private serialized field, as the inspector sets it.
	static void Set(object target, string field, object value)
	{
		// GetField with NonPublic|Instance only finds fields declared on the runtime type itself;
		// a misspelled name returns null and SetValue then throws NullReferenceException, while a
		// value of the wrong type throws ArgumentException.
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}

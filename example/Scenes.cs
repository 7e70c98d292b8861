// The game's scenes, built in code with the objects, components and values the scripts read:
// "loadGame" holds the persistent managers, "main" the world and the interface.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Controller, CanvasController and Canvas are all set by BuildMain, and the part builders read
	/// them from there.
	/// </summary>
	public static GameController Controller;
	public static UICanvasController CanvasController;
	public static Transform Canvas;
	// The older NGUI interface: off until the player switches to it, and the uGUI dialog screen is
	// off while it is on, as its dialog box answers the same dialog events.
	public static GameObject Ngui;
	// The report screen, built with the level selection and also opened from the pause menu.
	public static GameObject ReportScreen;
	/// <summary>
	/// The list is cleared when BuildMain starts, filled by Screen&lt;T&gt;, and copied into
	/// CanvasController.Screens at the end, so a screen made outside BuildMain is never in that
	/// array.
	/// </summary>
	static readonly List<UICanvasScreen> screens = new List<UICanvasScreen>();

	// Each part of the game adds its screens and objects to the main scene, in this order.
	static partial void BuildMenus();
	/// <summary>
	/// These are partial methods: if a part of the class has no body for one, the compiler removes
	/// the call to it.
	/// </summary>
	static partial void BuildSettings();
	static partial void BuildLevelSelection();
	static partial void BuildPlay();
	static partial void BuildEditor();
	static partial void BuildExtras();

	public static void Register()
	{
		// Each scene name is mapped to the method that builds its contents.
		EngineHost.RegisterScene("loadGame", BuildLoadGame);
		EngineHost.RegisterScene("main", BuildMain);
	}

	static void BuildLoadGame()
	{
		GameObject audio = new GameObject("AudioController");
		// The audio object stays inactive until every category is in place, so AudioController
		// wakes up with them.
		audio.SetActive(false);
		audio.AddComponent<AudioController>().AudioCategories = new[]
		{
			Category("Music", "mus_menu"),
			Category("Sound Effects", "sfx_hud_select", "sfx_hud_hover", "sfx_folly_recharge", "sfx_amb_room", "sfx_amb_game", "sfx_env_exit_lp"),
			voiceOvers = Category("Voiceover", VoiceOvers()),
		};
		audio.SetActive(true);

		GameObject managers = new GameObject("ProgressionManager");
		managers.SetActive(false);
		ProgressionManager progression = managers.AddComponent<ProgressionManager>();
		managers.AddComponent<CommunityManager>();
		managers.AddComponent<ParseInit>();
		GameObject steam = new GameObject("SteamObject");
		steam.SetActive(false);
		steam.transform.SetParent(managers.transform);
		// The Steam object stays inactive, as a child of the progression manager, which keeps a
		// reference to it.
		steam.AddComponent<SteamIntegration>();
		progression.SteamObject = steam;
		managers.SetActive(true);
	}

	static AudioCategory voiceOvers;

	// Each voice-over clip runs until its dialogue's last subtitle ends; the subtitles are made once
	// the game has started.
	public static void TimeVoiceOvers()
	{
		// voiceOvers is null until BuildLoadGame has run, and this loop then throws.
		foreach (AudioItem item in voiceOvers.AudioItems)
		{
			// Max on floats throws InvalidOperationException when a dialogue has no subtitles; if
			// the last subtitle ends at 12.5, the clip below gets 600,000 mono samples.
			float seconds = SubtitleManager.Instance.GetSubtitlesForDialogue(item.Name).Max(s => s.EndTime);
			// Only the first sub-item's clip is replaced, swapping out the one-second clip that
			// Category gave it.
			item.subItems[0].Clip = AudioClip.Create(item.Name, (int)(seconds * 48000), 1, 48000, false);
		}
	}

	static string[] VoiceOvers()
	{
		string[] ids = new string[22];
		// This produces 22 ids, VO_FULL_STORYDIALOGUE1 to VO_FULL_STORYDIALOGUE22.
		for (int i = 0; i < ids.Length; i++) ids[i] = "VO_FULL_STORYDIALOGUE" + (i + 1);
		return ids;
	}

	static AudioCategory Category(string name, params string[] items)
	{
		AudioCategory category = new AudioCategory { Name = name, AudioItems = new AudioItem[items.Length] };
		for (int i = 0; i < items.Length; i++)
		{
			// Each item starts with a one-second mono clip, 48000 samples at 48000 Hz.
			AudioClip clip = AudioClip.Create(items[i], 48000, 1, 48000, false);
			// Loop is set for names containing "_amb_" or ending in "_lp", so sfx_amb_room,
			// sfx_amb_game and sfx_env_exit_lp loop and the other sound effects do not.
			category.AudioItems[i] = new AudioItem { Name = items[i], Loop = items[i].Contains("_amb_") || items[i].EndsWith("_lp"), subItems = new[] { new AudioSubItem { Clip = clip } } };
		}
		return category;
	}

	static void BuildMain()
	{
		// Clearing the list keeps screens from an earlier build of the main scene out of the new
		// array.
		screens.Clear();

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CC_PhotoFilter>();

		GameObject light = new GameObject("MainLight");
		light.tag = "MainLight";
		light.AddComponent<Light>();

		new GameObject("musicHandler");
		new GameObject("debugMarker", typeof(RectTransform));

		GameObject gc = new GameObject("gameController");
		gc.SetActive(false);
		Controller = gc.AddComponent<GameController>();
		Controller.cameraObject = camera;
		Controller.locksley = Character("rob");
		Controller.alan = Character("alan");
		Controller.midge = Character("midge");
		Controller.gisborne = Character("gisborne");
		Controller.alanMaterials = new[] { new Material(Shader.Find("Character")) };
		Controller.midgeMaterials = new[] { new Material(Shader.Find("Character")) };
		Controller.floorCursor = new GameObject("floorCursor");

		GameObject events = new GameObject("EventSystem");
		events.SetActive(false);
		events.AddComponent<EventSystem>();
		VolumeInputHandler handler = events.AddComponent<VolumeInputHandler>();
		events.SetActive(true);

		GameObject canvas = Ui.Inactive("Canvas");
		Canvas = canvas.transform;
		canvas.AddComponent<Canvas>();
		CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
		UICanvasIcons icons = canvas.AddComponent<UICanvasIcons>();
		// The keyboard and controller each get a set of icons with the same seven action names.
		icons.Definitions = new[] { Icons("Keyboard"), Icons("Controller") };
		CanvasController = canvas.AddComponent<UICanvasController>();
		CanvasController.handler = handler;
		CanvasController.scaler = scaler;
		CanvasController.camFeedText = Ui.Label(Canvas, "CamFeed");
		CanvasController.gFilledBackground = new[] { Ui.Node("FilledBackground", Canvas), Ui.Node("FilledBackgroundFrame", Canvas) };
		CanvasController.gNonFilledBackground = new[] { Ui.Node("Background", Canvas) };

		Controller.subtitleDisplay = Subtitles("GameplaySubtitle");
		Controller.cutsceneDisplay = Subtitles("CutsceneSubtitle");
		gc.SetActive(true);

		// These three come before the part builders, because BuildMenus looks up CommonOptions by
		// name and the logo screen in the screens list.
		CommonOptions();
		DialogScreen();
		LogoScreen();

		Ngui = new GameObject("NGUI");
		// The NGUI root is inactive before BuildMenus runs, so the NGUI parts are built beneath it
		// while it is off.
		Ngui.SetActive(false);
		Ngui.AddComponent<UICamera>();

		BuildMenus();
		BuildSettings();
		BuildLevelSelection();
		BuildPlay();
		BuildEditor();
		BuildExtras();

		CanvasController.Screens = screens.ToArray();
		canvas.SetActive(true);
	}

	public static void SwitchNgui()
	{
		// Each call flips the NGUI root on or off, and the uGUI dialog screen takes the opposite
		// state.
		Ngui.SetActive(!Ngui.activeSelf);
		// The dialog screen hides itself as it wakes, and its "unblock" may find no listener on this screen.
		Callback none = () => { };
		// The no-op listener is added only for the duration of the dialog screen's activation and
		// is removed right after it with the same delegate.
		Messenger.AddListener("UNBLOCK_INPUT", none);
		Canvas.Find("DialogScreen").gameObject.SetActive(!Ngui.activeSelf);
		Messenger.RemoveListener("UNBLOCK_INPUT", none);
		EngineHost.Step();
	}

	// A button that the game presses when its cInput action is pressed.
	static GameObject PadButton(Button button, string action)
	{
		// The button is returned as its GameObject, which lets callers such as DialogScreen store
		// it directly.
		button.gameObject.AddComponent<UICanvasButtonController>().sButton = action;
		return button.gameObject;
	}

	static GameObject Character(string name)
	{
		GameObject prefab = Ui.Prefab(name, typeof(Rigidbody), typeof(MeshRenderer));
		return prefab;
	}

	static SystemIconDefintion Icons(string controller)
	{
		string[] names = { "Vertical", "Horizontal", "contextAction", "back", "pause", "whistle", "menuBack" };
		SystemIconDefintion definition = new SystemIconDefintion { ControllerName = controller, Definitions = new IconDefinition[names.Length] };
		for (int i = 0; i < names.Length; i++)
			definition.Definitions[i] = new IconDefinition { Name = names[i], Sprite = Ui.Sprite(controller + "_" + names[i]) };
		return definition;
	}

	static UISubtitleDisplay Subtitles(string name)
	{
		GameObject go = Ui.Inactive(name, Canvas);
		UISubtitleDisplay display = go.AddComponent<UISubtitleDisplay>();
		display._headerLabel = Ui.Label(go.transform, "Speaker");
		display._contentLabel = Ui.Label(go.transform, "Line");
		display._subtitleSprite = Ui.Picture(go.transform, "Portrait");
		display._backGround = Ui.Picture(go.transform, "Backing");
		go.SetActive(true);
		return display;
	}

	static void CommonOptions()
	{
		GameObject bar = Ui.Inactive("CommonOptions", Canvas);
		UICommonOptions options = bar.AddComponent<UICommonOptions>();
		Button left = Ui.Button(bar.transform, "btnLeft", "");
		Button right = Ui.Button(bar.transform, "btnRight", "");
		// Both buttons also get a label, a hint text and a hint icon, kept in separate fields for
		// the left and right side.
		options.btnLeft = left.gameObject.AddComponent<UIBtnCommonOption>();
		options.btnRight = right.gameObject.AddComponent<UIBtnCommonOption>();
		PadButton(left, "menuBack");
		// The left button answers "menuBack" and the right one "menuXButton".
		PadButton(right, "menuXButton");
		// Passing true makes GetComponentInChildren search inactive children as well.
		options.txtLeft = left.GetComponentInChildren<Text>(true);
		options.txtRight = right.GetComponentInChildren<Text>(true);
		options.txtLeftHint = Ui.Label(bar.transform, "LeftHint");
		options.txtRightHint = Ui.Label(bar.transform, "RightHint");
		options.imgLeftHint = Ui.Picture(bar.transform, "LeftHintIcon");
		options.imgRightHint = Ui.Picture(bar.transform, "RightHintIcon");
		bar.SetActive(true);
	}

	static void DialogScreen()
	{
		GameObject go = Ui.Inactive("DialogScreen", Canvas);
		UICanvasDialogScreen dialog = go.AddComponent<UICanvasDialogScreen>();
		dialog.group = Ui.Group(go, 0);
		dialog.txtTitle = Ui.Label(go.transform, "DialogTitle");
		dialog.txtMessage = Ui.Label(go.transform, "DialogMessage");
		// Pressing OK or the pad's "menuAction" calls HideDialog.
		dialog.gButton = PadButton(Ui.Button(go.transform, "btnDialogOk", "OK", dialog.HideDialog), "menuAction");
		go.SetActive(true);
	}

	// A screen left inactive for the caller to fill; the UICanvasController shows and hides it.
	static T Screen<T>(string name, UIScreens type) where T : UICanvasScreen
	{
		GameObject go = Ui.Inactive(name, Canvas);
		T screen = go.AddComponent<T>();
		// Every screen gets an AnimateOutTime of 0.25 and is added to screens, from which
		// BuildMain fills CanvasController.Screens.
		screen.ScreenType = type;
		screen.AnimateOutTime = 0.25f;
		screens.Add(screen);
		return screen;
	}

	static void LogoScreen()
	{
		UICanvasLogoScreen logo = Screen<UICanvasLogoScreen>("LogoScreen", UIScreens.LogoScreen);
		// The logo screen shows only the "Logo" picture, and the start button is added to it later
		// by BuildMenus.
		Ui.Picture(logo.transform, "Logo");
	}
}

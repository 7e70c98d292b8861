// Playing a level: the level generator and the pieces it builds levels from, the in-game screen with
// its pause menu, the text panel, the loading, level-complete and cutscene screens and the cutscene movies.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void BuildPlay()
	{
		// LevelBuilder sets Controller.levelGenerator, and InGameScreen's returned time label is
		// handed on to the level-complete screen, so the order of these calls matters.
		LevelBuilder();
		UICanvasInGameScreen inGame = InGameScreen();
		TextPanel();
		UICanvasLoadingScreen loading = Screen<UICanvasLoadingScreen>("LoadingScreen", UIScreens.LoadingScreen);
		loading.controller = Controller;
		loading.text = Ui.Label(loading.transform, "txtLevelName");
		LevelCompleteScreen(inGame.tTime);
		// The cutscene screen's object is returned so that every movie below can point its ui at
		// it.
		GameObject cutscene = CutsceneScreen();
		// The story's movies, the opening, the middle and the ending, each as long as its subtitles run.
		CutsceneMovie("Vol_Cutscene01", cutscene, 60);
		// The middle movie runs 155 seconds and the ending 225.
		CutsceneMovie("Vol_Cutscene02", cutscene, 155);
		CutsceneMovie("Vol_Cutscene03", cutscene, 225);
	}

	// Layers of what the level generator builds: the floor the pathfinding grid stands on, the walls
	// that block it and cut a guard's view, and the invisible walls fencing the floor.
	public const int FloorLayer = 8, WallLayer = 9, InvisibleWallLayer = 10;

	static void LevelBuilder()
	{
		GameObject go = new GameObject("LevelGenerator");
		go.SetActive(false);
		LevelGenerator generator = go.AddComponent<LevelGenerator>();
		// The ground is the floor cells' mesh, so only they carry the pathfinding grid.
		generator.generatedFloorMesh = Tagged(Ui.Node("GeneratedFloor", go.transform), "FloorPiece", FloorLayer, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		// The generated walls get a mesh but no collider of their own, while each wallPrefab
		// carries a BoxCollider.
		generator.generatedWallMesh = Tagged(Ui.Node("GeneratedWalls", go.transform), "Wall", WallLayer, typeof(MeshFilter), typeof(MeshRenderer));
		// Low walls use the same "Wall" tag and WallLayer as the full walls.
		generator.generatedLowWallMesh = Tagged(Ui.Node("GeneratedLowWalls", go.transform), "Wall", WallLayer, typeof(MeshFilter), typeof(MeshRenderer));
		generator.floorPrefab = Tagged(EngineHost.CreatePrefab("floor"), "FloorPiece", FloorLayer, typeof(MeshFilter), typeof(MeshRenderer));
		generator.wallPrefab = Tagged(EngineHost.CreatePrefab("wall"), "Wall", WallLayer, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		// Invisible walls have a renderer and a BoxCollider but no MeshFilter, and they take the
		// built-in "Untagged" tag with their own layer.
		generator.invisibleWallPrefab = Tagged(EngineHost.CreatePrefab("invisibleWall"), "Untagged", InvisibleWallLayer, typeof(MeshRenderer), typeof(BoxCollider));
		generator.textPrefab = Ui.Prefab("levelText");
		// Enemies by their id in the map; props by name: the target and what the tutorials tell of.
		generator.enemyPrefabs = Array.ConvertAll(new[] { "AI_Archer", "AI_Knight", "AI_Pawn", "AI_Rogue" }, n => Ui.Prefab(n, typeof(MeshRenderer), typeof(BoxCollider)));
		string[] props = { "levelTarget", "bugle", "figment", "masquerade", "oud", "blackjack", "veil", "folly", "oddity", "mute", "Locker", "hideFloor",
			"alarm", "alarmCentralComputer", "clamberUnderWall", "forcefield", "keyDoor1", "keyDoor2", "keyDoor3", "Sink", "teleporter", "Toilet" };
		// Array.ConvertAll keeps the order of the 22 names, so every prop prefab has the same
		// index as its name in props.
		generator.propPrefabs = Array.ConvertAll(props, n => Ui.Prefab(n, typeof(MeshRenderer), typeof(BoxCollider)));
		go.SetActive(true);
		// The level generator is handed to the controller only once it has been activated.
		Controller.levelGenerator = generator;
	}

	static GameObject Tagged(GameObject go, string tag, int layer, params Type[] components)
	{
		go.tag = tag;
		go.layer = layer;
		// Components are added in the order they are given, and the same object is returned so
		// that the call can be used directly in an assignment.
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static UICanvasInGameScreen InGameScreen()
	{
		UICanvasInGameScreen screen = Screen<UICanvasInGameScreen>("InGameScreen", UIScreens.InGameScreen);
		Transform t = screen.transform;
		screen.controller = Controller;
		screen.tTime = Ui.Label(t, "txtTime");
		screen.animCoins = Ui.Picture(t, "CoinIcon").gameObject.AddComponent<Animator>();
		screen.sCoinBar = Bar(t, "CoinBar", out screen.animCoinBar);
		screen.sActionBar = Bar(t, "ActionBar", out screen.animActionBar);
		screen.imgAction = Ui.Picture(t, "ItemIcon");
		screen.animActions = screen.imgAction.gameObject.AddComponent<Animator>();
		// There are ten sprites, looked up as "Item_" plus each name, with Item_NONE last.
		screen.actionSprites = Array.ConvertAll(new[] { "BUGLE", "VEIL", "MUTE", "BLACKJACK", "FIGMENT", "FOLLY", "MASQUERADE", "ODDITY", "OUD", "NONE" }, n => Ui.Sprite("Item_" + n));
		screen.gKeyButtons = Ui.Node("Keys", t);
		screen.animKeys = screen.gKeyButtons.AddComponent<Animator>();
		screen.gKeys = new Image[3];
		// Three key images, Key1 to Key3, are children of the Keys node, and the filled and empty
		// diamond sprites below are their two states.
		for (int i = 0; i < 3; i++) screen.gKeys[i] = Ui.Picture(screen.gKeyButtons.transform, "Key" + (i + 1));
		screen.filledDiamond = Ui.Sprite("KeyFilled");
		screen.emptyDiamond = Ui.Sprite("KeyEmpty");
		GameObject reset = Ui.Node("ResetBar", t);
		screen.resetGroup = Ui.Group(reset, 0);
		Ui.Label(reset.transform, "txtReset", "Restarting");
		screen.imgResetAmount = Ui.Picture(reset.transform, "ResetAmount");
		// The reset bar's fill shows how far a restart has progressed, as fillAmount from 0 to 1.
		screen.imgResetAmount.type = Image.Type.Filled;
		// Play-testing from the editor shows the way back to it.
		screen.gEditButtons = Ui.Node("EditButtons", t);
		Ui.Button(screen.gEditButtons.transform, "btnBackToEditor", "Back to editor", Controller.ChangeModeEditor);

		GameObject pause = Ui.Node("PauseMenu", t);
		screen.pauseGroup = Ui.Group(pause, 0);
		// The pause group starts hidden and neither takes input nor catches clicks until the pause
		// menu turns it on.
		screen.pauseGroup.interactable = screen.pauseGroup.blocksRaycasts = false;
		UIBtnPauseScreen menu = pause.AddComponent<UIBtnPauseScreen>();
		menu.screen = screen;
		menu.controller = Controller;
		// ReportScreen is read at this point, which comes after BuildLevelSelection in BuildMain's
		// order; a value assigned to it later would not reach this menu.
		menu.gReportScreen = ReportScreen;
		screen.pauseScreen = menu;
		Ui.Label(pause.transform, "txtPaused", "Paused");
		// Resume is kept as the button selected when the pause menu opens.
		screen.gPauseSelectionButton = Ui.Button(pause.transform, "btnResume", "Resume", menu.Resume).gameObject;
		Ui.Button(pause.transform, "btnRestart", "Restart", menu.Restart);
		Ui.Button(pause.transform, "btnRestartCheckpoint", "Restart checkpoint", menu.RestartCheckpoint);
		Ui.Button(pause.transform, "btnExitLevel", "Exit to level selection", menu.Exit);
		menu.gBtnReport = Ui.Button(pause.transform, "btnReportLevel", "Report level", menu.ReportLevel).gameObject;
		Ui.Label(pause.transform, "txtStory", "Story complete");
		Text story = Ui.Label(pause.transform, "txtStoryCompletion");
		// The completion component is handed the Text on its own object.
		story.gameObject.AddComponent<UITxtStoryCompletion>().txt = story;
		return screen;
	}

	static Scrollbar Bar(Transform parent, string name, out Animator animator)
	{
		GameObject go = Ui.Inactive(name, parent);
		Scrollbar bar = go.AddComponent<Scrollbar>();
		// The scrollbar's own Image becomes its image, and the animator is handed back through the
		// out parameter.
		bar.image = go.AddComponent<Image>();
		animator = go.AddComponent<Animator>();
		go.SetActive(true);
		return bar;
	}

	static void TextPanel()
	{
		GameObject go = Ui.Inactive("TextPanel", Canvas);
		UICanvasTextPanel panel = go.AddComponent<UICanvasTextPanel>();
		panel.controller = Controller;
		panel.group = Ui.Group(go, 0);
		panel.gPanel = Ui.Node("Panel", go.transform);
		panel.textArea = Ui.Label(panel.gPanel.transform, "txtPanel");
		((RectTransform)panel.textArea.transform).sizeDelta = new Vector2(600, 200);
		panel.gBtn = Ui.Button(panel.gPanel.transform, "btnCloseText", "OK", panel.HideTextPanel).gameObject;
		go.SetActive(true);
	}

	static void LevelCompleteScreen(Text inGameTime)
	{
		UICanvasLevelCompleteScreen screen = Screen<UICanvasLevelCompleteScreen>("LevelCompleteScreen", UIScreens.LevelCompleted);
		screen.controller = Controller;
		// This is the in-game screen's txtTime label itself, so both screens refer to one Text
		// object.
		screen.txtInGameScreen = inGameTime;
		GameObject results = Ui.Node("Results", screen.transform);
		Transform t = results.transform;
		screen.fade = Ui.Group(results, 0);
		Ui.Label(t, "txtLevelComplete", "Level complete");
		screen.txtCompletionTime = Row(t, "txtCompletionTime", "Time");
		screen.txtParTime = Row(t, "txtParTime", "Par time");
		screen.txtBestTime = Row(t, "txtBestTime", "Best time");
		screen.txtStoryCompletionAmount = Row(t, "txtStoryCompletionAmount", "Story complete");
		screen.txtRatingHeader = Ui.Label(t, "txtRatingHeader", "Rate this level");
		screen.Filled = Ui.Sprite("Star");
		screen.RateButtons = new Button[5];
		// The five star buttons, btnRate1 to btnRate5, get empty labels and no click handlers
		// here.
		for (int i = 0; i < 5; i++) screen.RateButtons[i] = Ui.Button(t, "btnRate" + (i + 1), "");
		screen.rate = Ui.Button(t, "btnContinue", "Continue", screen.OnButtonClick);
		// Through PadButton, the pad's "contextAction" presses Continue.
		PadButton(screen.rate, "contextAction");
	}

	// A caption and the text beside it that the screen fills.
	static Text Row(Transform parent, string name, string caption)
	{
		Ui.Label(parent, name + "Caption", caption);
		// The caption is a separate label named after the value with "Caption" appended, and only
		// the value label is returned for the screen to fill.
		return Ui.Label(parent, name);
	}

	static GameObject CutsceneScreen()
	{
		UICanvasCutscene screen = Screen<UICanvasCutscene>("CutsceneScreen", UIScreens.Cutscene);
		GameObject skip = Ui.Node("SkipBar", screen.transform);
		screen.skipGroup = Ui.Group(skip, 0);
		Ui.Label(skip.transform, "txtHoldToSkip", "Hold to skip");
		screen.skipImage = Ui.Picture(skip.transform, "SkipAmount");
		screen.skipImage.type = Image.Type.Filled;
		// The hold-to-skip fill starts empty.
		screen.skipImage.fillAmount = 0;
		return screen.gameObject;
	}

	// A movie of the given length whose screen is ui; active from the start so that the story finds it.
	static void CutsceneMovie(string name, GameObject ui, float seconds)
	{
		GameObject go = Ui.Inactive(name, Canvas);
		CutsceneController movie = go.AddComponent<CutsceneController>();
		RawImage image = go.GetComponent<RawImage>();
		// A clip of seconds × 48000 samples at 48000 Hz lasts the given number of seconds; 60
		// gives 2,880,000 samples. The cast truncates any fraction of a sample.
		image.texture = new MovieTexture(AudioClip.Create(name, (int)(seconds * 48000), 2, 48000, false));
		// The movie's image is disabled, so nothing is drawn until something turns it on.
		image.enabled = false;
		movie.ui = ui;
		go.SetActive(true);
	}
}

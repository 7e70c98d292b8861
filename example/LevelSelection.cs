// The level selection: the uGUI screen with its tabs, level list, info panel, leaderboard, rate
// and delete parts; the report screen (also opened by the pause menu) with its camera;
// and the older NGUI level select under the NGUI root.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// TargetPortraits is built from this array in order, so portrait i belongs to targets[i]. The
	/// NGUI info panel gets the same names as validNames.
	/// </summary>
	static readonly string[] targets = { "target_The_Soldier", "target_The_Banker", "target_The_Assassin", "target_The_Deposed_Queen" };

	/// <summary>
	/// Builds, in this order: the tabs, the level list, the info panel, the leaderboard, and the
	/// rate and delete prompts. Then it builds the report screen, parented to Canvas rather than
	/// this screen, and the NGUI select.
	/// </summary>
	static partial void BuildLevelSelection()
	{
		UICanvasLevelSelectionScreen s = Screen<UICanvasLevelSelectionScreen>("LevelSelectionScreen", UIScreens.LevelSelection);
		Transform t = s.transform;
		// Tab x positions come from -300 + 150 * i, which gives -300, -150, 0 and 150 at y 250.
		// Staff picks gets no field of its own beyond Buttons[3].
		s.Buttons = new[] { Tab(t, 0, "btnCore", "Core", s.ShowCore), Tab(t, 1, "btnLocal", "Local", s.ShowLocal), Tab(t, 2, "btnCommunity", "Community", s.ShowCommunity), Tab(t, 3, "btnStaffPicks", "Staff picks", s.ShowStaffPicks) };
		s.btnCore = s.Buttons[0];
		s.btnLocal = s.Buttons[1];
		s.btnCommunity = s.Buttons[2];
		// At returns its argument, so placement can be chained onto creation.
		s.txtCompletionAmount = At(Ui.Label(t, "CompletionAmount"), 500, 250);

		// The list: a scroll view whose content holds one button a level, stacked downwards.
		GameObject scroll = Ui.Inactive("LevelScroll", t);
		At(scroll.transform, 0, -60);
		s.scrollRect = scroll.AddComponent<ScrollRect>();
		s.levelRect = (RectTransform)scroll.transform;
		RectTransform viewport = s.scrollRect.viewport = Ui.Add<RectTransform>(s.levelRect, "LevelViewport");
		RectTransform content = s.scrollRect.content = Ui.Add<RectTransform>(viewport, "LevelList");
		// The scroll rect and viewport are 400 by 300, and the content is 400 by 800, so the list
		// can scroll through 500 units.
		s.levelRect.sizeDelta = viewport.sizeDelta = new Vector2(400, 300);
		content.sizeDelta = new Vector2(400, 800);
		content.gameObject.AddComponent<VerticalLayoutGroup>(); // entries one under another, as the arrow keys move
		// Level entries go into the content, not the viewport.
		s.levelSelectTransform = content;
		scroll.SetActive(true);
		// The scrollbar is a bare RectTransform on the screen, outside the scroll view.
		s.scrollbarRect = Ui.Add<RectTransform>(t, "LevelScrollbar");
		s.gBtnLevelSelect = LevelButton();
		// Previous and Next sit at x -150 and 150, at y -300.
		s.gPrevious = At(Ui.Button(t, "btnPrevious", "Previous", s.PreviousTwenty), -150, -300).gameObject;
		s.gNext = At(Ui.Button(t, "btnNext", "Next", s.NextTwenty), 150, -300).gameObject;
		// gSearch and gSearchButton refer to the same object.
		s.gSearch = s.gSearchButton = At(Ui.Button(t, "btnSearch", "Search", s.ShowSearchBox), 0, 200).gameObject;
		s.gNoLevels = Ui.Label(t, "NoLevels", "No levels").gameObject;

		// The info panel: name, description, par time and creator, the map icon and the target.
		s.gInfo = At(Ui.Node("LevelInfo", t).transform, 500, 150).gameObject;
		s.txtTitle = Ui.Label(s.gInfo.transform, "LevelTitle");
		s.txtDescription = Ui.Label(s.gInfo.transform, "LevelDescription");
		s.txtParTime = Ui.Label(s.gInfo.transform, "LevelParTime");
		s.MapLayoutImage = Ui.Picture(s.gInfo.transform, "MapLayout");
		s.gTargetImage = At(Ui.Node("Target", t).transform, 500, 0).gameObject;
		s.TargetName = Ui.Label(s.gTargetImage.transform, "TargetName");
		s.TargetImage = Ui.Picture(s.gTargetImage.transform, "TargetPortrait");
		// ConvertAll looks up one sprite per target name, keeping the order.
		s.TargetPortraits = System.Array.ConvertAll(targets, Ui.Sprite);
		s.gBottomRightButtons = At(Ui.Node("LevelButtons", t).transform, 500, -100).gameObject;
		// Play is also tied to the "menuAction" name through PadButton.
		PadButton(Ui.Button(s.gBottomRightButtons.transform, "btnPlay", "Play", s.PlayCurrentlySelectedLevel), "menuAction");
		// The Times button sits 150 to the right of the LevelButtons node.
		At(Ui.Button(s.gBottomRightButtons.transform, "btnLeaderboardFilter", "Times", s.SwitchLBFilter), 150, 0);

		// The best times: a filter name, a loading line and five rows.
		s.LeaderboardHolder = At(Ui.Node("Leaderboard", t).transform, 500, -200).gameObject;
		Transform board = s.LeaderboardHolder.transform;
		s.txtLeaderboardFilter = Ui.Label(board, "LeaderboardFilter");
		s.LeaderboardLoadingText = Ui.Label(board, "LeaderboardLoading", "Loading").gameObject;
		// The five rows are named Time1 to Time5. Each is left inactive here and holds rank,
		// player and seconds labels.
		s.LeaderboardSlots = new UILeaderboardValue[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject row = Ui.Inactive("Time" + (i + 1), board);
			UILeaderboardValue value = s.LeaderboardSlots[i] = row.AddComponent<UILeaderboardValue>();
			value.txtRank = Ui.Label(row.transform, "Rank");
			value.txtName = Ui.Label(row.transform, "Player");
			value.txtTime = Ui.Label(row.transform, "Seconds");
		}

		// The rate screen is parented to the level selection screen and starts inactive.
		s.gRateScreen = RateScreen(s);
		// The delete prompt mirrors the editor's load window: Yes goes to DoDeleteLocalLevel and
		// No to HideLocalLevel.
		s.gDeleteScreen = Ui.Inactive("DeleteScreen", t);
		Ui.Label(s.gDeleteScreen.transform, "DeleteQuestion", "Delete this level?");
		Ui.Button(s.gDeleteScreen.transform, "btnDeleteYes", "Yes", s.DoDeleteLocalLevel);
		Ui.Button(s.gDeleteScreen.transform, "btnDeleteNo", "No", s.HideLocalLevel);

		ReportScreen = BuildReportScreen();
		NguiLevelSelect();

	}

	// A tab button with its "Selection" highlight, shown while the tab is open.
	static Transform Tab(Transform parent, int i, string name, string label, UnityEngine.Events.UnityAction open)
	{
		Button tab = At(Ui.Button(parent, name, label, open), -300 + 150 * i, 250);
		// Each tab's highlight picture starts hidden.
		Ui.Picture(tab.transform, "Selection").gameObject.SetActive(false);
		return tab.transform;
	}

	/// <summary>
	/// The cast throws InvalidCastException if the component's transform is a plain Transform, so
	/// the component must sit on a UI object.
	/// </summary>
	static T At<T>(T c, float x, float y) where T : Component
	{
		((RectTransform)c.transform).anchoredPosition = new Vector2(x, y);
		return c;
	}

	// The list entry prefab; the UICanvasButtonController of btnPlay answers Return while one is selected.
	static GameObject LevelButton()
	{
		// Each entry is 400 by 40, as wide as the list, so 20 entries fill the 800-unit-high
		// content.
		GameObject prefab = Ui.Prefab("btnLevelInfo", typeof(RectTransform), typeof(Image));
		((RectTransform)prefab.transform).sizeDelta = new Vector2(400, 40);
		UIBtnLevelSelection button = prefab.AddComponent<UIBtnLevelSelection>();
		button.mapName = Ui.Label(prefab.transform, "LevelName");
		button.gCompleted = Ui.Label(prefab.transform, "Completed", "completed").gameObject;
		button.filledBox = Ui.Sprite("StarFilled");
		button.emptyBox = Ui.Sprite("StarEmpty");
		button.stars = new Image[5];
		// The five images are named Star1 to Star5, and the prefab holds both the filled and empty
		// sprites for them.
		for (int i = 0; i < 5; i++) button.stars[i] = Ui.Picture(prefab.transform, "Star" + (i + 1));
		return prefab;
	}

	static GameObject RateScreen(UICanvasLevelSelectionScreen levelSelect)
	{
		GameObject go = Ui.Inactive("RateScreen", levelSelect.transform);
		UICanvasRateScreen rate = go.AddComponent<UICanvasRateScreen>();
		rate.levelSelect = levelSelect;
		rate.Filled = Ui.Sprite("RateFilled");
		rate.RateButtons = new Button[5];
		// The five star buttons are labelled 1 to 5 and get no click handler here. Only the Rate
		// button is wired, to OnRate.
		for (int i = 0; i < 5; i++) rate.RateButtons[i] = Ui.Button(go.transform, "btnStar" + (i + 1), (i + 1).ToString());
		rate.rate = Ui.Button(go.transform, "btnRate", "Rate", rate.OnRate);
		return go;
	}

	// The report screen: the kind of fault (slider), a comment typed in the text dialog, send and cancel.
	static GameObject BuildReportScreen()
	{
		GameObject camera = new GameObject("ReportCamera");
		// The camera renders into a 256 by 256 texture with a 24-bit depth buffer, and it starts
		// disabled.
		camera.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 24);
		camera.GetComponent<Camera>().enabled = false;

		// Parented to Canvas, the report screen sits outside the level selection screen.
		GameObject go = Ui.Inactive("ReportScreen", Canvas);
		UICanvasReportScreen report = go.AddComponent<UICanvasReportScreen>();
		report.controller = Controller;
		GameObject slider = Ui.Inactive("ReportType", go.transform);
		report.typeSlider = slider.AddComponent<UIEditorSlider>();
		report.typeSlider.txtTitle = Ui.Label(slider.transform, "ReportTypeName");
		report.typeSlider.navigation = new Navigation { mode = Navigation.Mode.Vertical }; // left and right change the kind
		report.typeSlider.options = new[] { "MATURE_VIOLENCE", "MATURE_LANGUAGE", "MATURE_SEXUAL", "OFFENSIVE_NAME", "OFFENSIVE_TEXT", "HATE_SPEECH", "HARASSMENT",
			"PERSONAL_INFO", "IMPERSONATION", "ADVERTISING", "SPAM", "COPYRIGHT", "CHEATING", "EXPLOIT", "BROKEN_LEVEL", "IMPOSSIBLE_LEVEL", "OTHER" };
		// The loop prefixes all 17 kinds in place, so "SPAM" becomes "UI_REPORT_TYPE_SPAM".
		for (int i = 0; i < report.typeSlider.options.Length; i++) report.typeSlider.options[i] = "UI_REPORT_TYPE_" + report.typeSlider.options[i];
		slider.SetActive(true);
		// The kind slider is the report screen's first selection.
		report.gInitialSelection = slider;
		// txtReport is the comment button's own Text. The button opens the comment through
		// OnReportButtonPressed.
		report.txtReport = Ui.Button(go.transform, "btnReportComment", "", report.OnReportButtonPressed).GetComponentInChildren<Text>(true);
		Ui.Button(go.transform, "btnSendReport", "Send", report.SendReport);
		PadButton(Ui.Button(go.transform, "btnCancelReport", "Cancel", report.HideReport), "menuBack");
		return go;
	}

	// The older NGUI level select: tabs that message the screen, a list panel, the info panel, Play
	// and the download overlay.
	static void NguiLevelSelect()
	{
		GameObject go = Ui.Inactive("LevelSelect", Ngui.transform);
		UILevelSelectScreen screen = go.AddComponent<UILevelSelectScreen>();
		UITabManager tabs = go.AddComponent<UITabManager>();
		// Each tab sends its message to the screen's object: ShowCoreLevels, ShowDownloadedLevels
		// or ShowCommunityLevels.
		tabs.buttons = new[] { NguiTab(go, "tabCore", "ShowCoreLevels"), NguiTab(go, "tabLocal", "ShowDownloadedLevels"), NguiTab(go, "tabCommunity", "ShowCommunityLevels") };
		// The panel stays inactive while UIPanel and UIDraggablePanel are added, then it is
		// activated.
		GameObject panel = Ui.Inactive("LevelPanel", go.transform);
		screen.levelSelection = panel.AddComponent<UIPanel>();
		screen.levelSelectionPanel = panel.AddComponent<UIDraggablePanel>();
		panel.SetActive(true);
		screen.tLevelSelectionView = Ui.Node("LevelView", panel.transform).transform;
		screen.scrollAmount = 35;
		screen.scrollbarBackground = Ui.Node("ScrollbarBackground", go.transform).transform;
		screen.scrollbarForeground = Ui.Node("ScrollbarForeground", go.transform).transform;
		screen.searchPanel = Ui.Node("SearchPanel", go.transform);
		screen.searchPanel.AddComponent<UIButtonKeys>();

		GameObject prefab = Ui.Prefab("NguiLevelButton", typeof(UIButtonKeys));
		prefab.AddComponent<UILevelSelectButton>().labelObj = NguiLabel(prefab.transform, "NguiLevelName", "");
		screen.gLevelSelectPrefab = prefab;

		GameObject play = Ui.Inactive("btnPlay", go.transform);
		play.AddComponent<UIButtonKeys>();
		// The Play button's load component gets the controller object and the NGUI root's
		// UICamera.
		UILevelLoadButton load = play.AddComponent<UILevelLoadButton>();
		load.Controller = Controller.gameObject;
		load.cameraObject = Ngui.GetComponent<UICamera>();
		screen.playButton = play.AddComponent<UIButton>();
		NguiLabel(play.transform, "NguiPlay", "Play");
		play.SetActive(true);

		GameObject info = Ui.Inactive("NguiLevelInfo", go.transform);
		UILevelInfo levelInfo = screen.infoScreen = info.AddComponent<UILevelInfo>();
		// The info panel shares the same UILevelLoadButton as Play.
		levelInfo.loadBtn = load;
		levelInfo.validNames = targets;
		levelInfo.infoPanel = Ui.Node("InfoPanel", info.transform);
		// The info panel and image panel both start at alpha 0.
		levelInfo.infoPanel.AddComponent<UIPanel>().alpha = 0;
		levelInfo.uiTitle = NguiLabel(levelInfo.infoPanel.transform, "InfoTitle", "");
		levelInfo.uiCreatorName = NguiLabel(levelInfo.infoPanel.transform, "InfoCreator", "");
		levelInfo.uiParTime = NguiLabel(levelInfo.infoPanel.transform, "InfoParTime", "");
		levelInfo.uiDescription = NguiLabel(levelInfo.infoPanel.transform, "InfoDescription", "");
		levelInfo.imagePanel = Ui.Node("ImagePanel", info.transform);
		levelInfo.imagePanel.AddComponent<UIPanel>().alpha = 0;
		levelInfo.image = Ui.Add<UISprite>(levelInfo.imagePanel.transform, "InfoImage");
		info.SetActive(true);

		GameObject download = Ui.Inactive("DownloadOverlay", go.transform);
		UILevelSelectDownload overlay = download.AddComponent<UILevelSelectDownload>();
		// The download overlay's group is given 0 by Ui.Group.
		overlay.group = Ui.Group(download, 0);
		overlay.statusText = Ui.Label(download.transform, "DownloadStatus");
		download.SetActive(true);
		go.SetActive(true);
	}

	static UITabButton NguiTab(GameObject screen, string name, string message)
	{
		GameObject go = Ui.Inactive(name, screen.transform);
		go.AddComponent<UIButtonKeys>();
		UITabButton tab = go.AddComponent<UITabButton>();
		// Substring(3) drops the first three characters of the name, so "tabCore" shows "Core". A
		// name shorter than three characters would throw.
		tab.txtTarget = NguiLabel(go.transform, name + "Label", name.Substring(3)).gameObject;
		// Text is white normally and on hover, and yellow when pressed or disabled.
		tab.txtDefaultColor = tab.txtHover = Color.white;
		tab.txtPressed = tab.txtDisabledColor = Color.yellow;
		tab.sMessageToSendOnSelected = message;
		tab.gMessageToSendTarget = screen;
		go.SetActive(true);
		return tab;
	}

	static UILabel NguiLabel(Transform parent, string name, string text)
	{
		UILabel label = Ui.Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}
}

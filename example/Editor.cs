// The level editor's part of the main scene: the editor screen with its tool bar, tool windows,
// load window and discard prompt; the pathfinding graph; and the older NGUI level list.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{

	/// <summary>
	/// Builds the pathfinding graph before any window, so Controller.pathfinding and both layer
	/// masks are set by the time the NPC window adds its Seeker. The load window is built inside
	/// the argument to EditorMetaWindow, so it exists before the meta window links to it. The NGUI
	/// list comes last.
	/// </summary>
	static partial void BuildEditor()
	{
		EditorPathfindingGraph();

		UICanvasEditorScreen screen = Screen<UICanvasEditorScreen>("EditorScreen", UIScreens.LevelEditor);
		Transform t = screen.transform;
		screen.controller = Controller;
		Ui.Label(t, "EditorTitle", "Level editor");
		EditorTools(t);
		// Exit leaves nothing by itself: it opens the discard prompt. The "menuBack" name goes to
		// PadButton, and the UICanvasButtonController on the object PadButton returns is what the
		// screen keeps as btnExit.
		screen.btnExit = PadButton(Ui.Button(t, "btnEditorExit", "Exit", screen.ShowDiscardScreen), "menuBack").GetComponent<UICanvasButtonController>();
		// The prompt starts inactive and is kept in gDiscardScreen. Its two buttons go to
		// DoSwitchToMainMenu to leave, or HideDiscardScreen to stay.
		GameObject discard = Ui.Inactive("DiscardScreen", t);
		Ui.Label(discard.transform, "DiscardTitle", "Leave the editor without saving?");
		Ui.Button(discard.transform, "btnDiscardYes", "Discard", screen.DoSwitchToMainMenu);
		Ui.Button(discard.transform, "btnDiscardNo", "Keep editing", screen.HideDiscardScreen);
		screen.gDiscardScreen = discard;

		// Every tool window hangs under this one node. The load window is the exception: it sits
		// directly on the screen.
		Transform windows = Ui.Node("EditorWindows", t).transform;
		EditorFloorWindow(windows);
		EditorWallsWindow(windows);
		// The prop and camera windows need no fields beyond the base UIEditorWindow, so they are
		// activated as soon as they are built. Every other window is activated only after its
		// fields are filled.
		EditorWindow<UIEditorWindow>(windows, "PropWindow", "SHOW_PROP", "Place props").gameObject.SetActive(true);
		EditorNpcWindow(windows);
		UICanvasTextEditor text = EditorWindow<UICanvasTextEditor>(windows, "TextWindow", "SHOW_TEXT", "Texts");
		// The Edit text button goes on child 0, the panel EditorWindow creates. It is also the
		// control the text window selects first.
		text.InitialSelectedButton = Ui.Button(text.transform.GetChild(0), "btnEditText", "Edit text", text.TriggerText).gameObject;
		text.gameObject.SetActive(true);
		EditorPlayerWindow(windows);
		EditorLightWindow(windows);
		EditorWindow<UIEditorWindow>(windows, "CameraWindow", "SHOW_CAMERA", "Camera view").gameObject.SetActive(true);
		EditorMetaWindow(windows, EditorLoadWindow(t));
		NguiEditorLevelList();
	}

	// A 31 x 31 grid over the map's cells: nodes stand on the generator's floor and walls block them.
	static void EditorPathfindingGraph()
	{
		// The chained assignment gives the editor and in-game masks the same single-bit mask,
		// which holds just the floor layer.
		Controller.editorLayerMask = Controller.inGameLayermask = 1 << FloorLayer;
		GameObject go = new GameObject("AstarPath");
		// The object stays inactive while AstarPath is added and its graph list is replaced. The
		// component is woken only at the SetActive(true) below, when the grid is already in place.
		go.SetActive(false);
		AstarPath astar = go.AddComponent<AstarPath>();
		// 31 nodes of size 1 span 31 units, centred on the origin, so the grid runs from -15.5 to
		// 15.5 on x and on z.
		GridGraph grid = new GridGraph { width = 31, depth = 31, nodeSize = 1, center = Vector3.zero };
		grid.collision.mask = (1 << WallLayer) | (1 << InvisibleWallLayer);
		// Nodes touching walls or invisible walls are blocked. With nodeSize 1, a check diameter
		// of 0.8 is under one node's width.
		grid.collision.diameter = 0.8f;
		astar.astarData.graphs = new NavGraph[] { grid };
		go.SetActive(true);
		Controller.pathfinding = astar;
	}

	// The tool buttons, in the controller's tool order; the current tool shows arrows to the previous and next.
	static void EditorTools(Transform screen)
	{
		// The three arrays are parallel, matched by index: i = 3 pairs "Guards" with "SHOW_NPC"
		// and editorState.NPCs. The loop runs to names.Length, so events and states need at least
		// as many entries, in the same order.
		string[] names = { "Floor", "Walls", "Props", "Guards", "Texts", "Player", "Light", "Camera", "Level" };
		string[] events = { "SHOW_FLOORS", "SHOW_WALLS", "SHOW_PROP", "SHOW_NPC", "SHOW_TEXT", "SHOW_PLAYER", "SHOW_LIGHT", "SHOW_CAMERA", "SHOW_METADATA" };
		editorState[] states = { editorState.floor, editorState.walls, editorState.prop, editorState.NPCs, editorState.textObjects, editorState.player, editorState.light, editorState.camera, editorState.metaData };
		Transform bar = Ui.Node("EditorTools", screen).transform;
		for (int i = 0; i < names.Length; i++)
		{
			// The button stays inactive until its components and arrow children are all added.
			GameObject tool = Ui.Inactive("btnTool" + names[i], bar);
			tool.AddComponent<Text>().text = names[i];
			UIBtnTriggerEvent trigger = tool.AddComponent<UIBtnTriggerEvent>();
			trigger.EventToFire = events[i];
			trigger.stateToOpen = states[i];
			trigger.controller = Controller;
			// A click goes to the trigger's OnClick, which has the event name, the state to open
			// and the controller set just above.
			tool.AddComponent<Button>().onClick.AddPersistentListener(trigger.OnClick);
			tool.AddComponent<UIEditorButtonArrows>();
			// Each tool gets its own pair of arrows, but all pairs call the same controller
			// method: false for the previous tool, true for the next. Both arrows start hidden.
			Ui.Button(tool.transform, "ArrowLeft", "<", () => Controller.MoveEditorState(false)).gameObject.SetActive(false);
			Ui.Button(tool.transform, "ArrowRight", ">", () => Controller.MoveEditorState(true)).gameObject.SetActive(false);
			tool.SetActive(true);
		}
	}

	// An editor window, left inactive for its fields; its first child is the panel it shows and hides.
	static T EditorWindow<T>(Transform parent, string name, string uiEvent, string title) where T : UIEditorWindow
	{
		// The window is left inactive so its component does not wake before the caller fills its
		// fields. The caller must call SetActive(true) itself.
		GameObject go = Ui.Inactive(name, parent);
		T window = go.AddComponent<T>();
		// These strings match the EventToFire values the tool bar sets, e.g. "SHOW_FLOORS".
		window.UIEventToListenFor = uiEvent;
		// The panel is the first child added, which is why callers reach it with GetChild(0).
		// Adding another child before it would change what GetChild(0) returns.
		GameObject panel = Ui.Inactive(name + "Panel", go.transform);
		Ui.Label(panel.transform, name + "Title", title);
		return window;
	}

	// A value slider with its number field; onChange is the window's handler the inspector holds.
	static UICanvasVariableSlider EditorValue(Transform parent, string name, float min, float max, UnityAction<float> onChange)
	{
		GameObject go = Ui.Inactive(name, parent);
		UICanvasVariableSlider value = go.AddComponent<UICanvasVariableSlider>();
		value.sldValue = Ui.Add<Slider>(go.transform, name + "Slider");
		value.sldValue.minValue = min;
		value.sldValue.maxValue = max;
		// The window's handler gets the slider's value within min and max. For example, a hue
		// slider built with 0 and 360 passes values in that range.
		value.sldValue.onValueChanged.AddPersistentListener(onChange);
		value.txtValue = Ui.Add<InputField>(go.transform, name + "Value");
		// The input field shows its number through a label created as its own child.
		value.txtValue.textComponent = Ui.Label(value.txtValue.transform, name + "Text");
		go.SetActive(true);
		return value;
	}

	static void EditorFloorWindow(Transform windows)
	{
		// The floor window owns a new Standard-shader material. Its hue runs 0 to 360, and its
		// saturation and brightness run 0 to 100.
		UIEditorFloorWindow floor = EditorWindow<UIEditorFloorWindow>(windows, "FloorWindow", "SHOW_FLOORS", "Floor colour");
		Transform panel = floor.transform.GetChild(0);
		floor.floorMaterial = new Material(Shader.Find("Standard"));
		floor.hSlider = EditorValue(panel, "FloorHue", 0, 360, floor.OnSliderChangeH);
		floor.sSlider = EditorValue(panel, "FloorSaturation", 0, 100, floor.OnSliderChangeS);
		floor.bSlider = EditorValue(panel, "FloorBrightness", 0, 100, floor.OnSliderChangeB);
		// The hue slider, not the EditorValue wrapper, is what gets the first selection.
		floor.InitialSelectedButton = floor.hSlider.sldValue.gameObject;
		floor.gameObject.SetActive(true);
		// The controller keeps a reference to this window.
		Controller.floorWindow = floor;
	}

	static void EditorWallsWindow(Transform windows)
	{
		// The walls window follows the same pattern as the floor window, with its own separate
		// Standard material and the same slider ranges.
		UIEditorWallsWindow walls = EditorWindow<UIEditorWallsWindow>(windows, "WallsWindow", "SHOW_WALLS", "Wall colour");
		Transform panel = walls.transform.GetChild(0);
		walls.wallMaterial = new Material(Shader.Find("Standard"));
		walls.hSlider = EditorValue(panel, "WallHue", 0, 360, walls.OnSliderChangeH);
		walls.sSlider = EditorValue(panel, "WallSaturation", 0, 100, walls.OnSliderChangeS);
		walls.bSlider = EditorValue(panel, "WallBrightness", 0, 100, walls.OnSliderChangeB);
		walls.InitialSelectedButton = walls.hSlider.sldValue.gameObject;
		walls.gameObject.SetActive(true);
		Controller.wallsWindow = walls;
	}

	static void EditorNpcWindow(Transform windows)
	{
		UICanvasNPCEditor npc = EditorWindow<UICanvasNPCEditor>(windows, "NpcWindow", "SHOW_NPC", "Guard patrol");
		// The Seeker is added to the window's own object, beside the NPC editor component.
		npc.seeker = npc.gameObject.AddComponent<Seeker>();
		npc.controllerReference = Controller;
		npc.lineMaterial = new Material(Shader.Find("Line"));
		// The patrol's waypoints as the inspector holds them.
		npc.path = new List<Vector3> { new Vector3(-3, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 0, 2) };
		// Draw patrol calls UpdatePath over the three waypoints set just above: from (-3,0,0) to
		// (3,0,0) is 6 units along x, then 2 units along z to (3,0,2).
		npc.InitialSelectedButton = Ui.Button(npc.transform.GetChild(0), "btnDrawPatrol", "Draw patrol", npc.UpdatePath).gameObject;
		npc.gameObject.SetActive(true);
	}

	static void EditorPlayerWindow(Transform windows)
	{
		UIEditorPlayerWindow player = EditorWindow<UIEditorPlayerWindow>(windows, "PlayerWindow", "SHOW_PLAYER", "Player start");
		// The slider runs from 0 to 8, the same count as iNumberOfSteps, with the ratchet turned
		// on and fRatchetValue set to 360.
		player.rotSlider = EditorValue(player.transform.GetChild(0), "PlayerRotation", 0, 8, player.OnSliderChange);
		player.rotSlider.bRatchet = true;
		player.rotSlider.fRatchetValue = 360;
		player.rotSlider.iNumberOfSteps = 8;
		player.InitialSelectedButton = player.rotSlider.sldValue.gameObject;
		player.gameObject.SetActive(true);
		Controller.playerWindow = player;
	}

	static void EditorLightWindow(Transform windows)
	{
		UIEditorLightWindow light = EditorWindow<UIEditorLightWindow>(windows, "LightWindow", "SHOW_LIGHT", "Light");
		Transform panel = light.transform.GetChild(0);
		light.controller = Controller;
		// Both position sliders run from -360 to 360. The colour sliders use the same ranges as
		// the floor window, and the X slider is selected first.
		light.xSlider = EditorValue(panel, "LightX", -360, 360, light.OnSliderChangeX);
		light.ySlider = EditorValue(panel, "LightY", -360, 360, light.OnSliderChangeY);
		light.hSlider = EditorValue(panel, "LightHue", 0, 360, light.OnSliderChangeH);
		light.sSlider = EditorValue(panel, "LightSaturation", 0, 100, light.OnSliderChangeS);
		light.bSlider = EditorValue(panel, "LightBrightness", 0, 100, light.OnSliderChangeB);
		light.InitialSelectedButton = light.xSlider.sldValue.gameObject;
		light.gameObject.SetActive(true);
		Controller.lightWindow = light;
	}

	static void EditorMetaWindow(Transform windows, UIEditorLoadWindow load)
	{
		UIEditorMetaWindow meta = EditorWindow<UIEditorMetaWindow>(windows, "MetaWindow", "SHOW_METADATA", "Level");
		Transform panel = meta.transform.GetChild(0);
		meta.controller = Controller;
		// The name and description labels each have a button that starts editing that field.
		meta.uiMapTextName = Ui.Label(panel, "MapName");
		Ui.Button(panel, "btnEditName", "Name", meta.EditMapName);
		meta.uiMapTextDescription = Ui.Label(panel, "MapDescription");
		Ui.Button(panel, "btnEditDescription", "Description", meta.EditMapDescription);
		meta.uiTarget = Ui.Label(panel, "TargetLabel", "Target");
		meta.slider = Ui.Add<UIEditorSlider>(panel, "TargetSlider");
		meta.slider.txtTitle = Ui.Label(meta.slider.transform, "TargetName");
		// These are the same four strings as the level selection's targets array.
		meta.slider.options = new[] { "target_The_Soldier", "target_The_Banker", "target_The_Assassin", "target_The_Deposed_Queen" };
		// Save is the first selection. Share online goes to SaveMapServer instead.
		meta.InitialSelectedButton = Ui.Button(panel, "btnSaveLocal", "Save", meta.SaveMapLocal).gameObject;
		Ui.Button(panel, "btnSaveOnline", "Share online", meta.SaveMapServer);
		// The lambda reads meta.metaLoad when the button is clicked, so it sees the load window
		// assigned further down.
		Ui.Button(panel, "btnLoadLevel", "Load", () => meta.metaLoad.Show(false));
		Ui.Button(panel, "btnClearLevel", "New level", meta.ClearLevel);
		Ui.Button(panel, "btnPlayTest", "Play test", Controller.StartPlayEditMode);

		// The overwrite prompt starts inactive. Its confirm button goes to DoSaveMapLocal and its
		// cancel button to HideOverwritePanel, and the confirm button's object is kept as
		// gOverwritePanelButton.
		meta.gOverwritePanel = Ui.Inactive("OverwritePanel", panel);
		meta.uiMapFileNameOverwrite = Ui.Label(meta.gOverwritePanel.transform, "OverwriteMessage");
		meta.btnOverwriteYes = Ui.Button(meta.gOverwritePanel.transform, "btnOverwriteYes", "Overwrite", meta.DoSaveMapLocal);
		meta.btnOverwriteNo = Ui.Button(meta.gOverwritePanel.transform, "btnOverwriteNo", "Cancel", meta.HideOverwritePanel);
		meta.gOverwritePanelButton = meta.btnOverwriteYes.gameObject;
		meta.metaLoad = load;
		// The load window gets the meta window in both of its fields, completing the two-way link
		// with metaLoad above.
		load.metaWindow = load.meta = meta;
		meta.gameObject.SetActive(true);
		Controller.metaWindow = meta;
	}

	// The list of the user's levels: load one, delete one, or pick one to overwrite.
	static UIEditorLoadWindow EditorLoadWindow(Transform screen)
	{
		// Ui.Group is given 0 for this window, and nothing here activates the window, so it stays
		// inactive until shown.
		GameObject go = Ui.Inactive("LoadWindow", screen);
		UIEditorLoadWindow load = go.AddComponent<UIEditorLoadWindow>();
		load.group = Ui.Group(go, 0);
		load.gameController = Controller;
		load.tTitle = Ui.Label(go.transform, "LoadTitle");
		load.tParent = Ui.Node("LevelList", go.transform).transform;
		load.btnLoad = PadButton(Ui.Button(go.transform, "btnLoadClose", "Close", load.Hide), "menuBack").GetComponent<UICanvasButtonController>();
		load.btnLoad.bPreventBlock = true; // the window blocks the other pad buttons, not its own
		// The delete prompt starts inactive. Yes goes to DoDeleteLocalLevel and No goes to
		// HideLocalLevel.
		load.gDeleteScreen = Ui.Inactive("DeleteLevelScreen", go.transform);
		Ui.Label(load.gDeleteScreen.transform, "DeleteLevelTitle", "Delete this level?");
		Ui.Button(load.gDeleteScreen.transform, "btnDeleteYes", "Yes", load.DoDeleteLocalLevel);
		Ui.Button(load.gDeleteScreen.transform, "btnDeleteNo", "No", load.HideLocalLevel);

		GameObject row = Ui.Prefab("LevelLoadButton");
		UIEditorLevelLoadButton button = row.AddComponent<UIEditorLevelLoadButton>();
		// Both row buttons are created with empty text. Each row's left button goes to its own
		// OnClick and its right button to its own Delete.
		button.leftButton = Ui.Button(row.transform, "btnLevel", "", button.OnClick);
		// Passing true includes inactive children when looking up the button's Text.
		button.label = button.leftButton.GetComponentInChildren<Text>(true);
		button.rightButton = Ui.Button(row.transform, "btnLevelDelete", "", button.Delete);
		button.txtOverwrite = button.rightButton.GetComponentInChildren<Text>(true);
		load.gLevelSelectPrefab = row;
		return load;
	}

	// The older NGUI list of the user's levels, opened by its button; a row loads its level into the editor.
	static void NguiEditorLevelList()
	{
		GameObject open = EditorNguiButton(Ngui.transform, "btnEditorLoadLevel", "Load level");
		// Assigning onClick replaces any earlier handler. The handler calls the static
		// ShowLevelLoadScreen, not a method on the list built below.
		UIEventListener.Get(open).onClick = _ => UIEditorLevelLoad.ShowLevelLoadScreen();
		GameObject go = new GameObject("EditorLevelLoad");
		// The list object stays inactive while its panel, draggable content and back button are
		// attached.
		go.SetActive(false);
		go.transform.SetParent(Ngui.transform);
		UIEditorLevelLoad list = go.AddComponent<UIEditorLevelLoad>();
		list.panel = go.AddComponent<UIPanel>();
		list.content = go.AddComponent<UIDraggablePanel>();
		list.backButton = EditorNguiButton(go.transform, "btnEditorLoadBack", "Back").GetComponent<UIButtonKeys>();
		// With the label's alpha at 0, Host.Find cannot match this button by the text "Back" and
		// VisibleTexts leaves it out. The button is still found by its name, btnEditorLoadBack.
		list.backButton.GetComponentInChildren<UILabel>(true).alpha = 0;
		// Back sends the "Hide" message to the list's own object.
		UIEventListener.Get(list.backButton.gameObject).onClick = _ => go.SendMessage("Hide");
		list.tParentObject = new GameObject("EditorLevelRows").transform;
		list.tParentObject.SetParent(go.transform);
		// Each row prefab gets a UIButtonKeys component and a child label for the level name.
		list.gLevelSelectPrefab = Ui.Prefab("EditorLevelRow", typeof(UIButtonKeys));
		Ui.Add<UILabel>(list.gLevelSelectPrefab.transform, "EditorLevelRowName");
		list.gameController = Controller.gameObject;
		list.loadLevelButton = open;
		go.SetActive(true);
	}

	// An NGUI button with its label on a child, as a player clicks it by its text.
	static GameObject EditorNguiButton(Transform parent, string name, string text)
	{
		// The label is a child named after the button, so Host.Find's NGUI-label branch returns
		// its parent, which is this button.
		GameObject go = new GameObject(name, typeof(UIButtonKeys));
		go.transform.SetParent(parent);
		Ui.Add<UILabel>(go.transform, name + "Label").text = text;
		return go;
	}
}

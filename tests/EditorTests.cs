// J15 the level editor, J16 map files and J17 pathfinding; and the rules they rest on: the overwrite
// prompt and the 20-level limit, legacy conversion, voxel spans, and paths around walls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test that needs the game passes a static lambda to Game.Run and writes its level files with
/// Game.Put before the game starts, either through Game.Start or through EditLevel; the last test
/// works on a VoxelCell alone.
/// </summary>
public class EditorTests
{
	// A user level: floor over cells 10..20 x 12..18 with a tall wall across x = 15 up to z = 16 (world x 0, z -3..1).
	static string Yard(string name)
	{
		// Worked count: x 10..20 by z 12..18 gives 11 * 7 = 77 cells. The five with x 15 and z
		// 12..16 get 18 and the other 72 get 2, the same 72 that the volume graph test expects to
		// be walkable.
		StringBuilder cells = new StringBuilder();
		for (int x = 10; x <= 20; x++)
			for (int z = 12; z <= 18; z++)
				cells.Append(x + "," + z + "," + (x == 15 && z <= 16 ? 18 : 2) + "#");
		// AMapFileReadsBackWhatItWrote expects these values back: floor colour 40,40,48, spawn
		// (-3, 0, 0) with rotation 0, light rotation (50, -30, 0), one guard with waypoints (-4,
		// 0, -2) and (4, 0, -2), and a text that returns as "Mind, the #gap" at (0, 0, -1).
		return string.Join("\n", "[meta]", "maker-7", name, "Maker", "A yard", "30", "1", "[structure]", "-3,0,0",
			"90,90,110", "40,40,48", "255,255,255", "200,180,120", "255,240,220#50,-30,0", cells, "levelTarget,3,0,0,0#",
			"0,-4,-2,-4:-2:4:-2:,0:90:,1:2:#", "0,0,-1,Mind, the #gap[@#@]", "target_The_Banker") + "\n";
	}

	static string UserLevel(string name)
	{
		// Spaces become underscores, so "My Level" is My_Level.txt and "Level 3" is Level_3.txt,
		// the file name that the overwrite prompt is checked for.
		return Game.Data("StreamingAssets/Maps/UserCreated/" + name.Replace(" ", "_") + ".txt");
	}

	// The editor from the main menu, with the level loaded through the load window.
	static void EditLevel(string name)
	{
		Game.Start();
		Host.Press("Return");
		Host.Click("btnEditor");
		Host.Click("btnToolLevel");
		Host.Click("btnLoadLevel");
		Host.Click(name);
	}

	// Text typed into the text dialog that the button opens.
	static void TypeAt(string button, string text)
	{
		Host.Click(button);
		Host.Type(text);
		Host.Click("btnInputDone");
	}

	// The Delete button on the load window's row of that level.
	static void DeleteRow(string name)
	{
		// Goes up from the object found by the level name to its UIEditorLevelLoadButton and
		// clicks that row's rightButton. EngineHost.Click only queues the click until an
		// input-module Process delivers it, which is why a Wait comes before the confirm button.
		EngineHost.Click(Host.Find(name).GetComponentInParent<UIEditorLevelLoadButton>().rightButton.gameObject);
		Host.Wait(1);
		Host.Click("btnDeleteYes");
	}

	[Fact]
	public void TheEditorEditsSavesLoadsSharesAndClearsALevel()
	{
		Game.Run(static () =>
		{
			Game.Put("StreamingAssets/Maps/UserCreated/Yard.txt", Yard("Yard"));
			Game.Start();
			GameController controller = Scenes.Controller;
			Host.Press("Return");
			Host.Click("btnEditor");
			Assert.Equal(UIScreens.LevelEditor, Host.ActiveScreen);
			Assert.Contains("Floor colour", Host.VisibleTexts());
			Host.Press("E");
			Host.Click("ArrowRight");
			Assert.Contains("Place props", Host.VisibleTexts());
			Host.Press("Q");
			Assert.Contains("Wall colour", Host.VisibleTexts());
			Assert.DoesNotContain("Place props", Host.VisibleTexts());
			Host.Press("Escape");
			Assert.Contains("Leave the editor without saving?", Host.VisibleTexts());
			Host.Click("btnDiscardNo");
			Assert.DoesNotContain("Leave the editor without saving?", Host.VisibleTexts());

			Host.Click("btnToolLevel");
			Host.Click("btnLoadLevel");
			Host.Click("Yard");
			Assert.Equal("Yard", controller.mapData.MapName);
			Host.Click("btnToolWalls");
			Host.Click("WallBrightnessSlider");
			Host.Press("RightArrow");
			// localScale.y > 2 picks a wall from the height-18 column at x 15. One RightArrow on
			// the brightness slider is expected to lift its colour 0.05 above wallsWindow.color on
			// all four channels.
			Renderer tall = GameObject.FindGameObjectsWithTag("Wall").First(w => w.transform.localScale.y > 2).GetComponent<Renderer>();
			Assert.Equal(controller.wallsWindow.color + new Color(0.05f, 0.05f, 0.05f, 0.05f), tall.material.color);
			Host.Click("btnToolFloor");
			Host.Click("FloorHueSlider");
			Host.Press("RightArrow");
			Assert.Equal(controller.floorWindow.color, GameObject.Find("GeneratedFloor").GetComponent<Renderer>().sharedMaterial.color);
			Host.Click("btnToolLight");
			Host.Click("LightXSlider");
			Host.Press("LeftArrow");
			// Starting from the Yard's light rotation of (50, -30, 0), one LeftArrow on the X
			// slider is expected to give -22, and the main light must face the same way within
			// 0.001.
			Assert.Equal(new Vector3(-22, -30, 0), controller.mapData.LevelLightRotation);
			Assert.True((Quaternion.Euler(-22, -30, 0) * Vector3.forward - GameObject.Find("MainLight").transform.forward).magnitude < 0.001f);
			Host.Click("btnToolPlayer");
			Host.Click("PlayerRotationSlider");
			// Two steps of 45 take the spawn rotation from 0 to 90, the value asserted after
			// saving and again after reloading.
			Host.Press("RightArrow");
			Host.Press("RightArrow");
			Host.Click("btnToolGuards");
			Host.Click("btnDrawPatrol");
			// The patrol from (-3, 0, 0) through (3, 0, 0) to (3, 0, 2) goes round the wall's end, a step at a time.
			List<Vector3> patrol = ((WaypointPath)typeof(UICanvasNPCEditor).GetField("paths", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<UICanvasNPCEditor>())).vectorPath;
			// The path must run from (-3, 0, 0) to (3, 0, 2) and hold the middle point (3, 0, 0)
			// exactly once.
			Assert.Equal((new Vector3(-3, 0, 0), new Vector3(3, 0, 2)), (patrol[0], patrol[^1]));
			Assert.Single(patrol, new Vector3(3, 0, 0));
			// The wall occupies world x 0 for z -3..1, so the path may cross x 0 only at z 2 or
			// beyond.
			Assert.Contains(patrol, p => p.x == 0 && p.z >= 2);
			Assert.DoesNotContain(patrol, p => p.x == 0 && p.z <= 1);
			// Skip(1).Zip pairs each point with the one before it. The 1.5 bound lets a diagonal
			// step of about 1.41 through but no jump of 2 or more.
			Assert.All(patrol.Skip(1).Zip(patrol), s => Assert.True((s.First - s.Second).magnitude < 1.5f));
			Host.Click("btnToolTexts");
			TypeAt("btnEditText", "Mind the gap");
			Host.Click("btnToolLevel");
			TypeAt("btnEditName", "My Level");
			TypeAt("btnEditDescription", "A small yard");
			// One step on TargetSlider is expected to change the target from the file's
			// target_The_Banker to target_The_Assassin, as the saved file shows below.
			Host.Click("TargetSlider");
			Host.Press("RightArrow");
			Host.Click("btnSaveLocal");
			Assert.Contains("Level saved.", Host.VisibleTexts());
			Host.Click("btnDialogOk");
			Host.Execute("ngui");
			Host.Click("Load level");
			// Between the two ngui commands, the labels under UIEditorLevelLoad.tParentObject must
			// list the level just saved.
			Assert.Contains("My Level", Object.FindObjectOfType<UIEditorLevelLoad>().tParentObject.GetComponentsInChildren<UILabel>().Select(l => l.text));
			Host.Execute("ngui");

			// The saved file is read back on its own. Its creator becomes the community user
			// instead of the Yard file's maker-7.
			MapObject saved = new MapObject(UserLevel("My Level"), ELevelType.UserCreated);
			Assert.Equal((90f, "target_The_Assassin", "A small yard"), (saved.LevelPlayerSpawnRotation, saved.MapTargetName, saved.MapDescription));
			Assert.Equal(new Vector3(-22, -30, 0), saved.LevelLightRotation);
			// Colours are compared as rounded 0..255 integers, the form the file writes them in,
			// so rounding in the round trip does not fail the test.
			Assert.Equal(Mathf.RoundToInt(controller.floorWindow.color.r * 255), Mathf.RoundToInt(saved.LevelFloorColour.r * 255));
			Assert.Contains(saved.LevelTextObjects, t => t.sText == "Mind the gap" && t.vTextPosition == Vector3.zero);
			Assert.Equal(CommunityManager.Instance.CommunityUserID, saved.MapCreatorID);

			Host.Click("btnLoadLevel");
			Host.Click("My Level");
			Assert.Equal(90, controller.playerWindow.val);
			Assert.Contains("My Level", Host.VisibleTexts());
			// Saving the reloaded level over itself with no changes must write the same text.
			string file = File.ReadAllText(UserLevel("My Level"));
			Host.Click("btnSaveLocal");
			Host.Click("btnOverwriteYes");
			Host.Click("btnDialogOk");
			Assert.Equal(file, File.ReadAllText(UserLevel("My Level")));
			Host.Click("btnSaveOnline");
			Host.Click("btnOverwriteYes");
			Host.Wait(2);
			Assert.Contains("Upload complete.", Host.VisibleTexts());
			Host.Click("btnDialogOk");
			Assert.Contains("\"My Level\"", File.ReadAllText(Path.Combine(Game.Work, "persistent/ParseServer/mapObject.json")));
			// Two files remain, Yard.txt and My_Level.txt, so the online save added no local file.
			Assert.Equal(2, Directory.GetFiles(Game.Data("StreamingAssets/Maps/UserCreated")).Length);

			// A play-test keeps the unsaved edits.
			Host.Click("btnToolPlayer");
			Host.Click("PlayerRotationSlider");
			Host.Press("RightArrow");
			Host.Click("btnToolLevel");
			Host.Click("btnPlayTest");
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Host.Click("btnBackToEditor");
			Assert.Equal(UIScreens.LevelEditor, Host.ActiveScreen);
			Assert.Equal("My Level", controller.mapData.MapName);
			// 90 from the saved file plus one more 45 step taken before the play-test.
			Assert.Equal(135, controller.playerWindow.val);

			Host.Execute("ngui");
			Host.Click("Load level");
			Host.Click("Yard");
			Assert.Equal("Yard", controller.mapData.MapName);
			Host.Execute("ngui");
			// Leaving a play-test for level selection leaves the map: the editor starts a new one.
			Host.Click("btnToolLevel");
			Host.Click("btnPlayTest");
			Host.Press("Escape");
			Host.Click("btnExitLevel");
			Host.Press("Escape");
			Host.Click("btnEditor");
			Assert.Equal("Unnamed Map", controller.mapData.MapName);

			Host.Click("btnToolLevel");
			Host.Click("btnLoadLevel");
			DeleteRow("Yard");
			Assert.False(File.Exists(UserLevel("Yard")));
			// After Yard is deleted, one user level remains of the 20 allowed.
			Assert.Contains("Load- 1/20", Host.VisibleTexts());
			Host.Click("My Level");
			Host.Click("btnClearLevel");
			Assert.Equal("Unnamed Map", controller.mapData.MapName);
			// Cell (15, 15) held a height-18 wall in the level loaded here. After clearing, it
			// holds plain floor, 2.
			Assert.Equal(2, controller.mapData.GetDataAtMapPosition(15, 15));
			Assert.Empty(controller.mapData.LevelProps);
			TypeAt("btnEditName", "Yard Draft");
			Host.Click("btnEditorExit");
			Host.Click("btnDiscardYes");
			Assert.Equal(UIScreens.MainMenu, Host.ActiveScreen);
			Host.Click("btnEditor");
			Assert.Equal("Unnamed Map", controller.mapData.MapName);
		});
	}

	[Fact]
	public void AMapFileReadsBackWhatItWrote()
	{
		Game.Run(static () =>
		{
			Game.Put("StreamingAssets/Maps/UserCreated/Yard.txt", Yard("Yard"));
			Game.Start();
			MapObject map = CommunityManager.Instance.UserCreatedLevels.Single();
			// Adding 2 and then 8 to the same cell reads back 10, and setting 2 then removing 2
			// leaves 0. The x of 40 lies past the 31-cell width that the icon and graph checks
			// use, and the test only needs that call to return.
			map.AddDataAtMapPosition(3, 4, 2);
			map.AddDataAtMapPosition(3, 4, 8);
			map.SetDataAtMapPosition(3, 5, 2);
			map.RemoveDataAtMapPosition(3, 5, 2);
			map.SetDataAtMapPosition(40, 0, 2);
			Assert.Equal(10, map.GetDataAtMapPosition(3, 4));
			Assert.Equal(0, map.GetDataAtMapPosition(3, 5));

			// The file is written, loaded and written again before the final load, so the writer
			// and the reader must agree over two passes.
			map.LocalFilePath = UserLevel("Copy");
			map.SaveFile();
			new MapObject(UserLevel("Copy"), ELevelType.UserCreated).SaveFile();
			MapObject copy = new MapObject(UserLevel("Copy"), ELevelType.UserCreated);
			// Cast flattens the layout grid, so the two layouts are compared cell by cell.
			Assert.Equal(map.LevelLayout.Cast<EnumLevelObject>(), copy.LevelLayout.Cast<EnumLevelObject>());
			Assert.Equal(("maker-7", "Maker", "Yard", "target_The_Banker"), (copy.MapCreatorID, copy.MapCreator, copy.MapName, copy.MapTargetName));
			Assert.Equal(new[] { map.LevelWallColour, map.LevelFloorColour, map.LevelFilterColour, map.LevelPropColour, map.LevelLightColour },
				new[] { copy.LevelWallColour, copy.LevelFloorColour, copy.LevelFilterColour, copy.LevelPropColour, copy.LevelLightColour });
			Assert.Equal(new Color(40 / 255f, 40 / 255f, 48 / 255f), copy.LevelFloorColour);
			Assert.Equal((new Vector3(50, -30, 0), new Vector3(-3, 0, 0), 0f), (copy.LevelLightRotation, copy.LevelPlayerSpawnLocation, copy.LevelPlayerSpawnRotation));
			EnemyData guard = copy.LevelEnemies.Single();
			Assert.Equal(new[] { new Vector3(-4, 0, -2), new Vector3(4, 0, -2) }, guard.vWayPointData);
			Assert.Equal(new[] { 0f, 90f }, guard.fRotationData);
			Assert.Equal(new[] { 1f, 2f }, guard.fPauseData);
			Assert.Equal("levelTarget,3,0,0,0", copy.LevelProps.Single().ToString());
			Assert.Equal(new Vector3(0, 0, -1), copy.LevelTextObjects.Single().vTextPosition);
			Assert.Equal("Mind, the #gap", copy.LevelTextObjects.Single().sText);

			Texture2D icon = new MapIconGenerator().GenerateMapIcon(copy);
			// One pixel per cell: (10, 12) is floor and (15, 12) is wall. (3, 4), the cell holding
			// 10, is the wall colour scaled by 0.8, and the empty (0, 0) is clear.
			Assert.Equal((31, 31), (icon.width, icon.height));
			Assert.True(icon.GetPixel(10, 12) == copy.LevelFloorColour);
			Assert.True(icon.GetPixel(15, 12) == copy.LevelWallColour);
			Assert.True(icon.GetPixel(3, 4) == new Color(copy.LevelWallColour.r * 0.8f, copy.LevelWallColour.g * 0.8f, copy.LevelWallColour.b * 0.8f));
			Assert.True(icon.GetPixel(0, 0) == Color.clear);
			string code = new MapIconGenerator().GenerateCommunityMapCode(copy);
			// 961 = 31 * 31 characters, one per cell, indexed x * 31 + z here. The wall at (15,
			// 12) gives '9', floor at (10, 12) gives '1', the 10-valued cell (3, 4) gives '5', and
			// the empty (0, 0) gives '0'.
			Assert.Equal(961, code.Length);
			Assert.Equal(('9', '1', '5', '0'), (code[15 * 31 + 12], code[10 * 31 + 12], code[3 * 31 + 4], code[0]));

			// A new editor level is written with no guards.
			MapObject fresh = new MapObject();
			fresh.SetupEditorLevel();
			fresh.LocalFilePath = UserLevel("Fresh");
			fresh.SaveFile();
			Assert.Empty(new MapObject(UserLevel("Fresh"), ELevelType.UserCreated).LevelEnemies);
		});
	}

	[Fact]
	public void ThePathfindingGraphFollowsTheMapsFloorAndWalls()
	{
		Game.Run(static () =>
		{
			Game.Put("StreamingAssets/Maps/UserCreated/Yard.txt", Yard("Yard"));
			EditLevel("Yard");
			GameController controller = Scenes.Controller;
			Host.Click("btnToolGuards");
			Pathfinding.GridGraph grid = (Pathfinding.GridGraph)controller.pathfinding.graphs[0];
			Assert.Equal((int)controller.editorLayerMask, (int)grid.collision.heightMask);
			// GridGraph nodes are indexed z * width + x with width 31. At z 14, x 12 is Yard
			// floor, x 15 is its wall and x 9 lies just west of the floor that starts at x 10.
			Assert.True(grid.nodes[14 * 31 + 12].walkable);
			Assert.False(grid.nodes[14 * 31 + 15].walkable);
			Assert.False(grid.nodes[14 * 31 + 9].walkable);
			Assert.False(grid.nodes[0].walkable); // no floor there
			// With the in-game mask set to 0, a rescan uses a height mask of 0 and finds no
			// walkable node.
			controller.inGameLayermask = 0;
			controller.ScanPathfinding();
			Assert.Equal(0, (int)grid.collision.heightMask);
			Assert.DoesNotContain(grid.nodes, n => n.walkable);

			Pathfinding.AstarSerializer settings = new Pathfinding.AstarSerializer();
			// Serializing and then deserializing the settings must carry the controller reference
			// across to a fresh VolumeGenerator.
			new VolumeGenerator { controller = controller }.SerializeSettings(settings);
			VolumeGenerator volume = new VolumeGenerator();
			volume.DeSerializeSettings(settings);
			volume.Scan();
			Assert.Equal(controller, volume.controller);
			// Cell x 12, z 14 sits at world (-3, -1): world = cell - 15 on both axes, which
			// matches the Yard wall at world x 0.
			Assert.Equal(new Vector3(-3, 0, -1), (Vector3)volume.nodes[14 * 31 + 12].position);
			Assert.Equal(11 * 7 - 5, volume.nodes.Count(n => n.walkable));
			// The node at x 14, z 14 lies against the wall column at x 15 and must have three
			// connections.
			Assert.Equal(3, volume.nodes[14 * 31 + 14].connections.Length);
		});
	}

	[Fact]
	public void SavingOverALevelAsksFirstAndAtTwentyLevelsAsksWhichToReplace()
	{
		Game.Run(static () =>
		{
			// Level_0 to Level_18 make 19 files, one short of the 20-level limit.
			for (int i = 0; i < 19; i++) Game.Put("StreamingAssets/Maps/UserCreated/Level_" + i + ".txt", Yard("Level " + i));
			EditLevel("Level 0");
			TypeAt("btnEditName", "Level 3");
			Host.Click("btnSaveLocal");
			// The prompt names the file that would be replaced. Answering No leaves that file with
			// its old creator maker-7, and answering Yes rewrites it without that creator.
			Assert.Contains(Host.VisibleTexts(), t => t.StartsWith("A level named") && t.Contains("Level_3.txt"));
			Host.Click("btnOverwriteNo");
			Assert.Contains("maker-7", File.ReadAllText(UserLevel("Level 3")));
			Host.Click("btnSaveLocal");
			Host.Click("btnOverwriteYes");
			Host.Click("btnDialogOk");
			Assert.DoesNotContain("maker-7", File.ReadAllText(UserLevel("Level 3")));

			TypeAt("btnEditName", "Fresh");
			Host.Click("btnSaveLocal");
			Host.Click("btnDialogOk");
			Assert.True(File.Exists(UserLevel("Fresh")));
			TypeAt("btnEditName", "Fresher");
			Host.Click("btnSaveLocal");
			// At 20 files a new name asks which level to replace, and nothing is written until one
			// is chosen. Replacing Level 5 keeps the count at 20.
			Assert.Contains("Choose a level to overwrite", Host.VisibleTexts());
			Assert.False(File.Exists(UserLevel("Fresher")));
			Host.Click("Level 5");
			Host.Click("btnDeleteYes");
			Assert.Contains("Level saved.", Host.VisibleTexts());
			Assert.True(File.Exists(UserLevel("Fresher")));
			Assert.False(File.Exists(UserLevel("Level 5")));
			Assert.Equal(20, Directory.GetFiles(Game.Data("StreamingAssets/Maps/UserCreated")).Length);
		});
	}

	[Fact]
	public void ALegacyLevelIsConvertedOnLoadAndRewritten()
	{
		Game.Run(static () =>
		{
			// Legacy slash-separated lines. After start, the file is expected to be rewritten in
			// the [meta] format.
			Game.Put("StreamingAssets/Maps/UserCreated/Old.txt", string.Join("\n", "metaData/3/Old Yard/From before/1/45/0.5",
				"w_colour/0.2/0.4/0.6", "f_colour/1/0.5/0", "player/-2/1/180", "wall/0/0/2.4", "floorPiece/0/0", "floorPiece/1/0",
				"prop/levelTarget/1/0/0/90", "camera/0/0/1/1/1", "light/45/-20/1/1/0.8", "enemy/0/2/-2/0/1/2/0/1/0/90/1/3", "text/1/0/Hello"));
			Game.Start();
			MapObject map = CommunityManager.Instance.UserCreatedLevels.Single();
			string file = File.ReadAllText(UserLevel("Old"));
			Assert.StartsWith("[meta]", file);
			MapObject copy = new MapObject(UserLevel("Old"), ELevelType.UserCreated);
			// The level converted in memory and the one read back from the rewritten file must
			// agree on every value.
			foreach (MapObject m in new[] { map, copy })
			{
				Assert.Equal(("Old Yard", "From before", 45f, CommunityManager.Instance.CommunityUserID), (m.MapName, m.MapDescription, m.MapParCompletionTime, m.MapCreatorID));
				// World (0, 0) is cell (15, 15): the wall and floor piece there read 10, the floor
				// piece at world x 1 reads 2, and the cell west of them reads 0.
				Assert.Equal((10, 2, 0), (m.GetDataAtMapPosition(15, 15), m.GetDataAtMapPosition(16, 15), m.GetDataAtMapPosition(14, 15)));
				// The player line's second number becomes z, with y set to 0.
				Assert.Equal((new Vector3(-2, 0, 1), 180f, new Vector3(45, -20, 0)), (m.LevelPlayerSpawnLocation, m.LevelPlayerSpawnRotation, m.LevelLightRotation));
				Assert.Equal((1f, 0f), (m.LevelFloorColour.r, m.LevelFloorColour.b));
				// The legacy 0.5 green may come back exactly or as 128/255 after 127.5 is rounded
				// to a byte, so both ends are accepted.
				Assert.InRange(m.LevelFloorColour.g, 0.5f, 128 / 255f);
				Assert.Equal("target_The_Soldier", m.MapTargetName);
				Assert.Equal(new[] { new Vector3(-2, 0, 1), new Vector3(2, 0, 1) }, m.LevelEnemies.Single().vWayPointData);
				Assert.Equal(new[] { 1f, 3f }, m.LevelEnemies.Single().fPauseData);
				Assert.True(m.CanSaveLevel);
				Assert.Equal(("Hello", new Vector3(1, 0, 0)), (m.LevelTextObjects.Single().sText, m.LevelTextObjects.Single().vTextPosition));
			}
		});
	}

	/// <summary>
	/// Walks the cell's span list from firstSpan along next, as (bottom, top, area) triples.
	/// </summary>
	static (uint, uint, int)[] Spans(VoxelCell cell)
	{
		List<(uint, uint, int)> spans = new List<(uint, uint, int)>();
		for (VoxelSpan s = cell.firstSpan; s != null; s = s.next) spans.Add((s.bottom, s.top, s.area));
		return spans.ToArray();
	}

	[Fact]
	public void TouchingSpansMergeAndOnlyWalkableSpansWithHeadroomStay()
	{
		VoxelCell cell = new VoxelCell();
		cell.AddSpan(10, 12, 2, 1);
		cell.AddSpan(0, 4, 2, 1);
		cell.AddSpan(4, 6, 1, 1);
		// (4, 6, 1) touches (0, 4, 2) at 4 and merges with it. The merged span keeps the area of
		// the piece with the higher top, here 1, while (10, 12) stays apart.
		Assert.Equal(new[] { (0u, 6u, 1), (10u, 12u, 2) }, Spans(cell));
		cell.AddSpan(6, 7, 2, 1);
		cell.AddSpan(13, 14, 2, 1);
		// (6, 7, 2) extends the first span and brings area 2. (13, 14) stays apart from (10, 12)
		// because of the gap from 12 to 13.
		Assert.Equal(new[] { (0u, 7u, 2), (10u, 12u, 2), (13u, 14u, 2) }, Spans(cell));
		cell.AddSpan(5, 11, 1, 1);
		// (5, 11, 1) overlaps both lower spans, which become (0, 12). Area 2 comes from (10, 12,
		// 2), whose top is highest.
		Assert.Equal(new[] { (0u, 12u, 2), (13u, 14u, 2) }, Spans(cell));

		cell = new VoxelCell();
		foreach (uint bottom in new uint[] { 0, 4, 20, 30 }) cell.AddSpan(bottom, bottom + 2, bottom == 20 ? 1 : 2, 1);
		// After filtering, a kept span's top is the next span's bottom, or MaxHeight for the last.
		// (0, 2) has only 2 units up to 4, under the headroom of 5, and goes. (4, 6) has 14 units
		// up to 20 and stays. (20, 22) goes for its area 1 even with 8 units above. (30, 32) is
		// the last.
		cell.FilterWalkable(5);
		Assert.Equal(new[] { (4u, 20u, 2), (30u, VoxelArea.MaxHeight, 2) }, Spans(cell));
	}
}

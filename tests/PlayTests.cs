// J11-J14: playing a level, finishing it, the story and the achievements; and the rules they rest on.
// Levels are played as a player plays them: main menu, Play, a level in the list, Play. Reaching the
// target (the win), the HUD calls, the texts read and the statistics come from player code not in
// this code, so they start from their public calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	// Starts the game and opens the level selection from the main menu.
	static void Start()
	{
		// Most tests here begin from this point. The statistics test's second run calls Game.Start
		// alone, because it only reads saved values.
		Game.Start();
		Game.OpenLevelSelection();
	}

	// The unlock toasts on screen.
	static string[] Toasts()
	{
		// Only toasts whose group alpha is above zero count, so faded toasts drop out. Each entry
		// reads as title and description, such as "Level unlocked: The Corridor".
		return Host.Find("UnlockWindow").GetComponentsInChildren<UICanvasUnlock>().Where(u => u.group.alpha > 0).Select(u => u.title.text + ": " + u.description.text).ToArray();
	}

	static JSONNode Saved(string file)
	{
		// Reads a save from the persistent remote folder under the work folder. The bytes go
		// through EncryptionManager.GetString and the result is parsed as base64 JSON. par.vol is
		// read elsewhere as plain base64 text, without that step.
		return JSONNode.LoadFromBase64(EncryptionManager.GetString(File.ReadAllBytes(Path.Combine(Game.Work, "persistent/Steam/remote", file))));
	}

	static T Shown<T>(string name) where T : Component
	{
		return Host.Find(name).GetComponent<T>();
	}

	static float LevelTime()
	{
		// Parses the HUD timer label, so the times compared are the ones the player sees.
		return float.Parse(Shown<Text>("txtTime").text);
	}

	[Fact]
	public void TheFirstStoryLevelPlaysItsCutsceneThenTheLevelWithItsHudAndPauseMenu()
	{
		Game.Run(static () =>
		{
			Start();
			// The first core level is Training Hall; its data supplies the spawn point, light
			// colour and filter colour checked below.
			MapObject map = CommunityManager.Instance.CoreLevels[0];
			Host.Click("1-Training Hall");
			Host.Click("btnPlay");
			Assert.Equal(UIScreens.Cutscene, Host.ActiveScreen);
			// Holding contextAction for 1.2 s skips the cutscene to the loading screen, which
			// names the level. Two seconds later play has begun, and the timer has only just
			// started.
			Host.Hold("contextAction", 1.2f);
			Assert.Equal(UIScreens.LoadingScreen, Host.ActiveScreen);
			Assert.Contains("Training Hall", Host.VisibleTexts());
			Host.Wait(2);
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Assert.InRange(LevelTime(), 0.5f, 2);

			LevelGenerator level = Scenes.Controller.levelGenerator;
			Assert.Equal(462, level.generatedFloorMesh.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
			Assert.NotEmpty(level.generatedWallMesh.GetComponent<MeshFilter>().sharedMesh.triangles);
			foreach (string piece in new[] { "wall(Clone)", "invisibleWall(Clone)", "levelTarget(Clone)", "levelText(Clone)" })
				Assert.NotNull(Host.Find(piece));
			Assert.Equal(map.LevelPlayerSpawnLocation, Scenes.Controller.playerObject.transform.position);
			Assert.Equal(map.LevelLightColour, GameObject.Find("MainLight").GetComponent<Light>().color);
			Assert.Equal(map.LevelFilterColour, Camera.main.GetComponent<CC_PhotoFilter>().color);

			// Key amount 1 of 2 gives one filled and one empty key in child order. The coin and
			// action bars take their sizes directly, and after InGameStartReset the reset bar is
			// fully visible with a fill of 0.75.
			UIEventTriggers.InGameSetKeyAmount(1, 2);
			UIEventTriggers.InGameSetCoinAmount(0.5f);
			UIEventTriggers.InGameSetActionIcon("BUGLE");
			UIEventTriggers.InGameSetActionAmount(0.25f);
			UIEventTriggers.InGameStartReset();
			UIEventTriggers.InGameSetResetValue(0.75f);
			Assert.Equal(new[] { "KeyFilled", "KeyEmpty" }, Shown<Transform>("Keys").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
			Assert.Equal(0.5f, Shown<Scrollbar>("CoinBar").size);
			Assert.Equal("Item_BUGLE", Shown<Image>("ItemIcon").sprite.name);
			Assert.Equal(0.25f, Shown<Scrollbar>("ActionBar").size);
			Assert.Equal(0.75f, Shown<Image>("ResetAmount").fillAmount);
			Assert.Equal(1, Shown<CanvasGroup>("ResetBar").alpha);

			// A text starting with #### is looked up by its language key. A literal text instead
			// has {CONTEXTACTION} replaced by SPACE and {USEACTION} by seven spaces for a glyph.
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Wait(0.5f);
			Assert.Contains("Walk to the target at the far end of the hall and press SPACE to finish.", Host.VisibleTexts());
			Host.Click("btnCloseText");
			Assert.DoesNotContain("OK", Host.VisibleTexts());
			UIEventTriggers.InGameShowText("Press {CONTEXTACTION} or {USEACTION} to finish.");
			Host.Wait(0.5f);
			Assert.Contains("Press SPACE or " + new string(' ', 7) + " to finish.", Host.VisibleTexts());
			Host.Click("btnCloseText");

			Host.Press("pause");
			// A story level's pause menu offers the checkpoint restart but not Report level, which
			// only the community level below offers.
			Assert.Contains("Restart checkpoint", Host.VisibleTexts());
			Assert.DoesNotContain("Report level", Host.VisibleTexts());
			Host.Click("btnResume");
			Assert.DoesNotContain("Paused", Host.VisibleTexts());
			// The player is moved away first. The checkpoint restart puts them back at the spawn
			// point but keeps the timer running; the full restart sets the timer back near zero.
			Scenes.Controller.playerObject.transform.position = new Vector3(5, 0, 5);
			float time = LevelTime();
			Host.Press("pause");
			Host.Click("btnRestartCheckpoint");
			Assert.Equal(map.LevelPlayerSpawnLocation, Scenes.Controller.playerObject.transform.position);
			Assert.True(LevelTime() > time);
			Host.Press("pause");
			Host.Click("btnRestart");
			Assert.InRange(LevelTime(), 0.5f, 1.5f);
			Host.Press("pause");
			// Exiting destroys the generated level pieces and returns to level selection, which
			// shows the par time.
			Host.Click("btnExitLevel");
			Assert.Null(Host.Find("levelTarget(Clone)"));
			Assert.Equal(UIScreens.LevelSelection, Host.ActiveScreen);
			Assert.Contains("Par time - 20.00", Host.VisibleTexts());
		});
	}

	[Fact]
	public void AStoryResetPlaysTheOpeningCutsceneAgain()
	{
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			Host.Press("pause");
			Host.Click("btnExitLevel");
			Host.Press("Escape");
			Host.Click("btnSettings");
			Host.Click("btnBasicSettings");
			// Resetting the story clears the cutscene already seen on the first play, so the next
			// btnPlay shows it again.
			Host.Click("btnResetStory");
			Host.Click("btnYes");
			Host.Press("Escape");
			Host.Press("Return");
			Host.Press("Escape");
			Host.Click("btnLevelSelect");
			Host.Click("btnPlay");
			Assert.Equal(UIScreens.Cutscene, Host.ActiveScreen);
		});
	}

	[Fact]
	public void WinningALevelRecordsItAndOpensTheLevelCompleteScreen()
	{
		Game.Run(static () =>
		{
			// The level file is copied with its line at index 2 set to Castle Keep. The community
			// steps below find the level by that name.
			string[] keep = File.ReadAllLines(Path.Combine(Host.Root, "Assets/Resources/maps/Level1.txt"));
			keep[2] = "Castle Keep";
			Game.Put("StreamingAssets/Maps/UserCreated/Castle Keep.txt", string.Join("\n", keep));
			Start();
			MapObject map = CommunityManager.Instance.CoreLevels[0];
			Game.Play("1-Training Hall");
			// The three-second wait makes the time nonzero. The completion time equals the HUD
			// label read just before the win, so the timer stops at the win.
			Host.Wait(3);
			string time = Shown<Text>("txtTime").text;
			Game.Win();
			Assert.Equal(UIScreens.LevelCompleted, Host.ActiveScreen);
			Assert.Equal(time, Shown<Text>("txtCompletionTime").text);
			// Par is 20.0, and one core map gives 1% story completion. Story levels show no rating
			// stars.
			Assert.Equal("20.0", Shown<Text>("txtParTime").text);
			Assert.Equal(time, Shown<Text>("txtBestTime").text);
			Assert.Equal("1%", Shown<Text>("txtStoryCompletionAmount").text);
			Assert.Null(Host.Find("btnRate1"));
			Assert.True(ProgressionManager.IsMapComplete(map));
			Assert.Equal(1, ProgressionManager.CoreMapsCompleted);
			Assert.Equal(new[] { "Level unlocked: The Corridor" }, Toasts());
			// The progression save lists the map's reference as its first completed map. The best
			// time matches the HUD time to within one decimal.
			Assert.Equal(map.MapReference, Saved("progression.vol")["Progression"]["mapsCompleted"][0].Value);
			Assert.Equal(float.Parse(time), CommunityManager.Instance.GetBestTime(map), 1);

			Host.Click("btnContinue");
			Assert.Equal(UIScreens.LevelSelection, Host.ActiveScreen);
			Assert.Equal(mode.levelSelect, Scenes.Controller.currentMode);
			Assert.Contains("2-The Corridor", Host.VisibleTexts());

			// A community level, shared from the editor, is downloaded and played; its pause menu
			// offers the report screen and its level-complete screen the rating stars.
			UISaveToServer.SaveToServer(new MapObject(Game.Data("StreamingAssets/Maps/UserCreated/Castle Keep.txt"), ELevelType.UserCreated));
			// The upload's confirmation dialog is closed with Ok before the community tab lists
			// the level.
			Host.Wait(1);
			Host.Click("btnDialogOk");
			Host.Click("btnCommunity");
			Game.Play("Castle Keep");
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Host.Press("pause");
			Host.Click("btnReportLevel");
			Assert.Contains("Send", Host.VisibleTexts());
			Host.Click("btnCancelReport");
			Host.Click("btnResume");
			Game.Win();
			Assert.Equal(new[] { "Star", "Star", "Star", "Star", null }, Enumerable.Range(1, 5).Select(i => Shown<Image>("btnRate" + i).sprite?.name));
			Host.Click("btnRate5");
			Host.Click("btnContinue");
			// After Continue, the rating stored on the server is read back by querying the
			// mapObject class by map name.
			Assert.Equal(4, ParseObject.GetQuery("mapObject").WhereEqualTo("mapName", "Castle Keep").FirstAsync().Result.Get<float>("mapStarRating"));
			Assert.Equal(UIScreens.LevelSelection, Host.ActiveScreen);
		});
	}

	[Fact]
	public void TheStoryDialoguePlaysItsVoiceOverWithSubtitlesOnceATextIsRead()
	{
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			// The tutorial text is returned raw, with its {USEACTION} placeholder still in it.
			Assert.Equal("The Bugle makes a noise that draws guards. Press {USEACTION} to sound it.", ProgressionManager.GetTutorialText("bugle(Clone)"));
			EngineHost.SetJoystickNames("Wireless Controller");
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Wait(0.5f);
			// With a pad reported, the text panel's glyph becomes the Icon_A clone under txtPanel.
			Assert.Equal("txtPanel", Host.Find("Icon_A(Clone)").transform.parent.name);
			Host.Press("pause");

			// With the pause menu open, the voice-over started by the read text is the only one in
			// its category, and its speaker and first subtitle are shown.
			AudioObject voice = Assert.Single(AudioController.GetPlayingAudioObjectsInCategory("Voiceover"));
			Assert.Equal("VO_FULL_STORYDIALOGUE1", voice.audioID);
			Assert.Contains("Alan", Host.VisibleTexts());
			Assert.Contains("Can you hear me? Good. Stay low.", Host.VisibleTexts());
			// The subtitles advance on the clip's timeline, from the first line through the later
			// ones. After about 90 s nothing plays, the speaker name is gone and the played flag
			// is in the save.
			Host.Wait(8);
			Assert.Contains("The guards change shift soon.", Host.VisibleTexts());
			Host.Wait(70);
			Assert.Contains("I found a gap in their network.", Host.VisibleTexts());
			Host.Wait(12);
			Assert.Empty(AudioController.GetPlayingAudioObjectsInCategory("Voiceover"));
			Assert.DoesNotContain("Alan", Host.VisibleTexts());
			Assert.True(Saved("progression.vol")["Dialogue"]["d0"]["HasBeenPlayed"].AsBool);
			// The bugle tutorial is still offered until a level is won.
			Assert.True(ProgressionManager.ShowTutorial("bugle(Clone)"));
			Game.Win();
			Assert.False(ProgressionManager.ShowTutorial("bugle(Clone)"));
		});
	}

	[Fact]
	public void StatisticsCountAndUnlockTheirAchievementsThroughSteam()
	{
		// Both runs share this work folder, so the second run loads what the first one saved. It
		// is deleted at the end.
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			List<EAchievementID> unlocked = new List<EAchievementID>();
			AchievementManager.OnAchievementUnlocked += unlocked.Add;
			// Forty-nine uses unlock nothing, and the fiftieth unlocks the bugle achievement.
			for (int i = 0; i < 49; i++) AchievementManager.RegisterGadgetUsage("Bugle");
			Assert.Empty(unlocked);
			AchievementManager.RegisterGadgetUsage("Bugle");
			// 1200 calls of one second each make 20 minutes. Forty figments fire their
			// achievement. Dying twice unlocks the death achievement only once.
			for (int i = 0; i < 1200; i++) AchievementManager.AddTime(1);
			for (int i = 0; i < 40; i++) AchievementManager.RegisterGadgetUsage("Figment");
			AchievementManager.ModifyStatistic("deathCount", 1);
			AchievementManager.ModifyStatistic("deathCount", 1);
			AchievementManager.RegisterTextRead(new Vector3(0, 0, -1));
			// A second read at the same position is not counted, so the saved textRead statistic
			// is 1.
			AchievementManager.RegisterTextRead(new Vector3(0, 0, -1));
			Assert.Equal(new[] { EAchievementID.ACH_Bugle50Times, EAchievementID.ACH_Play20Minutes, EAchievementID.ACH_Fire40Figments, EAchievementID.ACH_DieOnce }, unlocked);
			// The unlocks are written to the achievements file in the order they happened.
			Assert.Equal(unlocked.Select(a => a.ToString()), File.ReadAllLines(Path.Combine(Game.Work, "persistent/Steam/achievements.txt")));
			Host.Wait(1);
			Assert.Equal(unlocked.Select(a => a + ": Achievement Description"), Toasts());
			Game.Win();
		}, work);
		Game.Run(static () =>
		{
			Game.Start();
			Assert.Equal((50, 1, 2), (AchievementManager.GetStatValue("gadgetbugle"), AchievementManager.GetStatValue("textRead"), AchievementManager.GetStatValue("deathCount")));
			Assert.Equal(EAchievementStatus.Unlocked, AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Play20Minutes));
			// This list does not follow the unlock order, so only its members can be compared with
			// the first run.
			Assert.Equal(new[] { EAchievementID.ACH_Play20Minutes, EAchievementID.ACH_DieOnce, EAchievementID.ACH_Bugle50Times, EAchievementID.ACH_Fire40Figments }, AchievementManager.GetUnlockedAchievements());
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void ACompletedLevelIsCountedOnceAndKeepsItsBestTime()
	{
		Game.Run(static () =>
		{
			Start();
			MapObject map = CommunityManager.Instance.CoreLevels[0];
			Game.Play("1-Training Hall");
			Game.Win();
			// The second play waits two extra seconds, so it is slower. The counts must stay at 1,
			// no toast may appear, and the first best time must be kept.
			float best = CommunityManager.Instance.GetBestTime(map);
			Host.Click("btnContinue");
			Game.Play("1-Training Hall");
			Host.Wait(2);
			Game.Win();
			Assert.Equal(1, ProgressionManager.CoreMapsCompleted);
			Assert.Equal(1, ProgressionManager.TotalMapsCompleted);
			Assert.Single(Saved("progression.vol")["Progression"]["mapsCompleted"].Childs);
			Assert.Empty(Toasts());
			Assert.Equal(best, CommunityManager.Instance.GetBestTime(map));
			// par.vol is plain base64 JSON with best times under Core, keyed by MapID. The label
			// shows the same time to one decimal.
			Assert.Equal(best, JSONNode.LoadFromBase64(File.ReadAllText(Path.Combine(Game.Work, "persistent/par.vol")))["Core"][map.MapID].AsFloat);
			Assert.Equal(best.ToString("0.0"), Shown<Text>("txtBestTime").text);
		});
	}

	[Fact]
	public void TheStoryUnlocksItsAchievementsAndCharactersAtTheirThresholdsAndEndsWithTheFinalCutscene()
	{
		Game.Run(static () =>
		{
			Start();
			// Priming the counts makes the first win reach 24 core and 99 total maps, and the
			// second win 25 and 100. The expectations tie the 25% achievement, both character
			// unlocks and the final cutscene to the second win.
			ProgressionManager.CoreMapsCompleted = 23;
			ProgressionManager.TotalMapsCompleted = 98;
			Game.Play("1-Training Hall");
			Game.Win();
			Assert.Equal(EAchievementStatus.Locked, AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story25Percent));
			Assert.False(ProgressionManager.CharacterUnlocked(ECharacter.Alan));
			Host.Click("btnContinue");
			Game.Play("2-The Corridor");
			Game.Win();
			Assert.Equal(EAchievementStatus.Unlocked, AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story25Percent));
			Assert.Equal(EAchievementStatus.Locked, AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story50Percent));
			Assert.True(ProgressionManager.CharacterUnlocked(ECharacter.Alan));
			Assert.Equal(new[] { "Character unlocked: Midge", "Character unlocked: Alan", "ACH_Story25Percent: Achievement Description" }, Toasts());
			Assert.Contains("100%", Host.VisibleTexts());

			Host.Click("btnContinue");
			// Continue then plays the final cutscene. Skipping it returns to level selection, with
			// the cutscene and the final-cutscene flag recorded, and a preset third colour is set
			// for Alan.
			Assert.Equal(UIScreens.Cutscene, Host.ActiveScreen);
			Host.Hold("contextAction", 1.2f);
			Assert.Equal(UIScreens.LevelSelection, Host.ActiveScreen);
			Assert.True(ProgressionManager.HasCutsceneBeenPlayed("Vol_Cutscene03"));
			Assert.True(Saved("progression.vol")["FinalCutscenePlayed"].AsBool);
			Assert.Equal((Color)new Color32(224, 224, 224, 255), SettingsManager.Settings.GetCharacterCustomization("Alan").ColorThree);
		});
	}

	[Fact]
	public void PauseAndTheTextPanelStopTheLevelTimer()
	{
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			Host.Press("pause");
			// While paused the timer label does not change. It is also frozen while the text panel
			// is open, and it moves on once the panel closes.
			float time = LevelTime();
			Host.Wait(3);
			Assert.Equal(time, LevelTime());
			Host.Click("btnResume");
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Wait(0.5f);
			time = LevelTime();
			Host.Wait(3);
			Assert.Equal(time, LevelTime());
			Host.Click("btnCloseText");
			Assert.True(LevelTime() > time);
		});
	}

	[Fact]
	public void ADialogueResumesAfterAnInterruptionAndIsPlayedOnce()
	{
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			// Reading the text starts the dialogue. A second read eight seconds later plays
			// nothing while its panel is open, and closing it resumes at the line reached.
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Click("btnCloseText");
			Host.Wait(8);
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Wait(0.5f);
			Assert.Empty(AudioController.GetPlayingAudioObjectsInCategory("Voiceover"));
			Host.Click("btnCloseText");
			Assert.Contains("The guards change shift soon.", Host.VisibleTexts());
			Host.Wait(80);
			// Once the dialogue has finished, reading the same text again plays no voice-over, so
			// each dialogue plays only once.
			Assert.False(ProgressionManager.IsRatchetActive);
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Click("btnCloseText");
			Assert.Empty(AudioController.GetPlayingAudioObjectsInCategory("Voiceover"));

			// The next dialogue's clip is missing: nothing plays, no dialogue is left playing, and the one after it plays.
			ProgressionManager.TotalMapsCompleted = 2;
			// Map counts of 2 and then 9 are what the expectations tie to the next dialogue and
			// the one after it. Blanking this item's name leaves no clip to play.
			Object.FindObjectOfType<AudioController>().AudioCategories.Single(c => c.Name == "Voiceover").AudioItems[1].Name = "";
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Click("btnCloseText");
			Host.Wait(1);
			Assert.False(ProgressionManager.IsDialoguePlaying);
			ProgressionManager.TotalMapsCompleted = 9;
			UIEventTriggers.InGameShowText("####UI_LVL0_TEXT0");
			Host.Click("btnCloseText");
			Host.Wait(1);
			Assert.Equal("VO_FULL_STORYDIALOGUE3", AudioController.GetPlayingAudioObjectsInCategory("Voiceover").Single().audioItem.Name);
		});
	}

	[Fact]
	public void ProgressionIsSavedAndLoadedAgain()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Start();
			Game.Play("1-Training Hall");
			Game.Win();
		}, work);
		Game.Run(static () =>
		{
			Start();
			// The second run reloads the completion, the count, the best time and the opening
			// cutscene flag. So btnPlay goes straight to the loading screen.
			Assert.True(ProgressionManager.IsMapComplete(CommunityManager.Instance.CoreLevels[0]));
			Assert.Equal(1, ProgressionManager.TotalMapsCompleted);
			Assert.True(CommunityManager.Instance.GetBestTime(CommunityManager.Instance.CoreLevels[0]) > 0);
			Assert.True(ProgressionManager.HasCutsceneBeenPlayed("Vol_Cutscene01"));
			Host.Click("1-Training Hall");
			Host.Click("btnPlay");
			Assert.Equal(UIScreens.LoadingScreen, Host.ActiveScreen);
		}, work);
		Directory.Delete(work, true);
	}
}

// J8 level selection, J9 community levels and J10 best times and leaderboards; and the rules they
// rest on: paging, search, rating, best times and reports.
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class LevelSelectionTests
{
	[Fact]
	public void TheLevelSelectionListsUnlockedAndLocalLevelsAndPlaysTheChosenOne()
	{
		Game.Run(static () =>
		{
			Game.Put("StreamingAssets/Maps/UserCreated/Hideout.txt", MapText("Hideout", "Quiet rooms"));
			Game.Start();
			OtherParts();
			Win(0, 42);
			Open();
			Assert.Equal(new[] { "2-The Corridor", "1-Training Hall" }, Listed());
			Assert.True(Entry("1-Training Hall").gCompleted.activeSelf);
			Assert.False(Entry("2-The Corridor").gCompleted.activeSelf);
			Choose("1-Training Hall");
			Assert.Contains("Par time - 20.00", Host.VisibleTexts());
			Assert.Contains("Learn to move unseen and reach the target.", Host.VisibleTexts());
			Texture2D icon = LevelSelect.MapLayoutImage.sprite.texture;
			Assert.Equal(31, icon.width);
			Assert.Contains(icon.GetPixels(), c => c.a > 0);

			Host.Click("btnLocal");
			Assert.Equal(new[] { "Hideout" }, Listed());
			Assert.Contains("By Marian\n\rPar time - 30.00", Host.VisibleTexts());
			Host.Click("btnRight");
			Host.Click("btnDeleteYes");
			Assert.Empty(Listed());
			Assert.False(File.Exists(Game.Data("StreamingAssets/Maps/UserCreated/Hideout.txt")));

			Host.Click("btnCore");
			Choose("2-The Corridor");
			EngineHost.PressKey(KeyCode.Return);
			Assert.Equal("1-####UI_LVL1_TITLE", Played().MapName);
		});
	}

	[Fact]
	public void CommunityLevelsAreUploadedListedDownloadedAndPlayed()
	{
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			MapObject mill = Upload("Old Mill", "Quiet in the forest");
			Upload("Castle Keep", "Guards at the gate");
			ParseObject keep = Record("Castle Keep");
			Assert.Equal(961, keep.Get<string>("mapIconCode").Length);
			Assert.StartsWith("[meta]", File.ReadAllText(keep.Get<ParseFile>("mapDataFile").Url.LocalPath));
			Assert.Equal("Player", ParseObject.GetQuery("userObject").FirstAsync().Result.Get<string>("username"));

			CommunityManager.Instance.DeleteLevel(mill); // its only caller is the debug CommunityTestScript
			Host.Wait(0.5f);
			Assert.Null(Record("Old Mill"));
			keep["staffPick"] = true; // as the staff mark a level on the server
			keep.SaveAsync();

			Open();
			Host.Click("btnCommunity");
			Assert.Equal(new[] { "Castle Keep" }, Listed());
			Assert.True(buffering > 0);
			Host.Click("btnStaffPicks");
			Assert.Equal(new[] { "Castle Keep" }, Listed());
			int loads = 0;
			Messenger<MapObject>.AddListener(UIEvents.LOAD_LEVEL, map => loads++);
			EngineHost.Click(GameObject.Find("btnPlay"));
			Assert.Equal("Castle Keep", Played().MapName);
			Assert.Equal(1, loads);
			Assert.Equal("Download complete", GameObject.Find("DownloadStatus").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(File.Exists(Game.Data("StreamingAssets/Maps/Community/" + keep.ObjectId + ".txt")));
		});
	}

	[Fact]
	public void ABestTimeIsKeptAndTheLeaderboardShowsTopNearbyAndFriendsTimes()
	{
		Game.Run(static () =>
		{
			string steam = Path.Combine(Game.Work, "persistent/Steam/");
			Directory.CreateDirectory(steam + "leaderboards");
			File.WriteAllText(steam + "friends.txt", "76561190000000002 Marian\n");
			File.WriteAllLines(steam + "leaderboards/lbCore_level0.txt", new[] { "k_ELeaderboardSortMethodAscending" }.Concat(Enumerable.Range(1, 7).Select(i => "7656119000000000" + i + " " + i * 10000)));
			Game.Start();
			OtherParts();
			Win(0, 42.5f);
			Assert.Equal(42.5f, BestTimes()["Core"][CommunityManager.Instance.CoreLevels[0].MapID].AsFloat);
			Open();
			Assert.Equal(new[] { "No times yet" }, Times(s => s.txtName));
			Choose("1-Training Hall");
			Assert.Equal(new[] { "10.0", "20.0", "30.0", "40.0", "42.5" }, Times(s => s.txtTime));
			Host.Click("btnLeaderboardFilter");
			Assert.Equal(new[] { "30.0", "40.0", "42.5", "50.0", "60.0" }, Times(s => s.txtTime));
			Choose("2-The Corridor");
			Assert.Equal(new[] { "No times yet" }, Times(s => s.txtName));
			Choose("1-Training Hall");
			Host.Click("btnLeaderboardFilter");
			Assert.Equal(new[] { "Marian", "Player" }, Times(s => s.txtName));

			// A community level's times are on the community server, beside other players' times.
			Upload("Castle Keep", "");
			ParseObject keep = Record("Castle Keep");
			foreach (int i in new[] { 1, 2, 3, 6 }) OtherPlayersTime(keep, "7656119000000000" + i, i * 10);
			CommunityManager.Instance.SetTime(new MapObject(keep), 42.5f);
			Host.Click("btnCommunity");
			Assert.Equal(new[] { "20.0" }, Times(s => s.txtTime));
			Host.Click("btnLeaderboardFilter");
			Assert.Equal(new[] { "10.0", "20.0", "30.0", "42.5", "60.0" }, Times(s => s.txtTime));
			Host.Click("btnLeaderboardFilter");
			Assert.Equal(new[] { "30.0", "42.5", "60.0" }, Times(s => s.txtTime));
		});
	}

	[Fact]
	public void CommunityPagesHoldTwentyLevelsAndTheLastPageHasNoNext()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			for (int i = 1; i <= 40; i++) Upload("Level " + i.ToString("00"), "");
		}, work);
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			Open();
			Host.Click("btnCommunity");
			Assert.Equal(Enumerable.Range(21, 20).Reverse().Select(i => "Level " + i), Listed());
			Assert.True(LevelSelect.gNext.activeSelf);
			Assert.False(LevelSelect.gPrevious.activeSelf);
			Host.Click("btnNext");
			Assert.Equal(Enumerable.Range(1, 20).Reverse().Select(i => "Level " + i.ToString("00")), Listed());
			Assert.False(LevelSelect.gNext.activeSelf);
			Host.Click("btnPrevious");
			Assert.Equal("Level 40", Listed()[0]);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void SearchFindsLevelsByNameCreatorOrDescription()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Environment.SetEnvironmentVariable("STEAM_USER_NAME", "Marian");
			try { Game.Start(); }
			finally { Environment.SetEnvironmentVariable("STEAM_USER_NAME", null); }
			OtherParts();
			Upload("Sherwood Camp", "Tall trees");
		}, work);
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			Upload("Castle Keep", "Guards at the gate");
			Upload("Old Mill", "Quiet in the forest");
			Open();
			Host.Click("btnCommunity");
			// What the text dialog (issue 3) answers to the Search button.
			foreach (var (query, found) in new[] { ("KEEP", "Castle Keep"), ("Marian", "Sherwood Camp"), ("forest", "Old Mill"), ("nowhere", null) })
			{
				LevelSelect.OnSearch(query);
				Host.Wait(1);
				Assert.Equal(found == null ? new string[0] : new[] { found }, Listed());
			}
			Assert.True(LevelSelect.gNoLevels.activeSelf);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void ARatingChangesTheLevelsAverage()
	{
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			Upload("Castle Keep", "");
			Open();
			Host.Click("btnCommunity");
			foreach (string star in new[] { "btnStar5", "btnStar2" })
			{
				Host.Click("btnRight");
				Host.Click(star);
				Host.Click("btnRate");
			}
			ParseObject keep = Record("Castle Keep");
			Assert.Equal(2.5f, keep.Get<float>("mapStarRating"));
			Assert.Equal(new[] { 0, 1, 0, 0, 1, 0 }, keep.Get<System.Collections.Generic.List<int>>("mapRatingBreakdown"));
			Assert.False(LevelSelect.gRateScreen.activeSelf);
		});
	}

	[Fact]
	public void ASlowerTimeDoesNotReplaceABestTime()
	{
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts();
			Win(0, 40);
			Win(0, 55);
			Assert.Equal(40, BestTimes()["Core"][CommunityManager.Instance.CoreLevels[0].MapID].AsFloat);
			Assert.EndsWith(" 40000", File.ReadAllLines(Path.Combine(Game.Work, "persistent/Steam/leaderboards/lbCore_level0.txt"))[1]);

			Upload("Castle Keep", "");
			MapObject keep = new MapObject(Record("Castle Keep"));
			CommunityManager.Instance.SetTime(keep, 50);
			Host.Wait(0.5f);
			CommunityManager.Instance.SetTime(keep, 70);
			Host.Wait(0.5f);
			Assert.Equal(50, BestTimes()["Downloaded"][keep.MapID].AsFloat);
			Assert.Equal(new[] { 50f }, ParseObject.GetQuery("lbCommunityLeaderboard").FindAsync().Result.Select(r => r.Get<float>("levelTime")));
		});
	}

	[Fact]
	public void AReportIsStoredOncePerLevel()
	{
		Game.Run(static () =>
		{
			Game.Start();
			OtherParts("Wall missing");
			Upload("Castle Keep", "");
			Upload("Old Mill", "");
			Open();
			Host.Click("btnCommunity");
			// The pause menu of the level being played opens the report screen (issue 6).
			Scenes.Controller.currentMapObject = Entry("Castle Keep").m_map;
			Scenes.ReportScreen.SetActive(true);
			Host.Wait(0.5f);
			Host.Press("RightArrow");
			Host.Click("btnReportComment");
			Host.Click("btnSendReport");
			Assert.False(Scenes.ReportScreen.activeSelf);

			ParseObject report = ParseObject.GetQuery("mapReports").FindAsync().Result.Single();
			Assert.Equal(Record("Castle Keep").ObjectId, report.Get<string>("reportMapID"));
			Assert.Equal("Wall missing", report.Get<string>("reportReason"));
			Assert.Equal(2, report.Get<int>("reportCode"));
			byte[] picture = File.ReadAllBytes(report.Get<ParseFile>("reportMapImage").Url.LocalPath);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, picture.Take(4));
			Assert.Equal(1, Record("Castle Keep").Get<int>("mapReportCount"));
			Assert.Equal(0, Record("Old Mill").Get<int>("mapReportCount"));
		});
	}

	[Fact]
	public void TheOlderNguiLevelSelectListsAndLoadsLevels()
	{
		Game.Run(static () =>
		{
			Game.Put("StreamingAssets/Maps/UserCreated/Hideout.txt", MapText("Hideout", "Quiet rooms"));
			Game.Start();
			Host.Execute("ngui");
			Host.Click("tabCore");
			Assert.Equal(new[] { "0-####UI_LVL0_TITLE" }, NguiListed());
			Host.Click("tabLocal");
			Assert.Equal(new[] { "Hideout" }, NguiListed());
			Host.Click("NguiLevelButton(Clone)");
			Assert.Contains("Quiet rooms", Host.VisibleTexts());
			UICamera.Notify(GameObject.Find("btnPlay"), "OnClick", null);
			Assert.Equal("Hideout", Scenes.Controller.currentMapObject.MapName);
		});
	}

	static int buffering;

	// What other parts put in the scene, standing in here: the buffering overlay, which also
	// answers the community manager's rating, report and delete events, the text input dialog
	// (issue 3) typing the given text, and the unlock toast of a completed level.
	static void OtherParts(string typed = "")
	{
		Messenger.AddListener(UIEvents.SHOW_BUFFERING, () => buffering++);
		Messenger<TextInputDelegate, string>.AddListener(UIEvents.UI_INPUT_TEXT, (answer, initial) => answer(typed));
		Messenger<string, string>.AddListener(UIEvents.SHOW_UNLOCK, (title, text) => { });
		CommunityManager.OnLevelRatingComplete += (ok, map, result) => { };
		CommunityManager.OnLevelReported += (ok, map, result) => { };
		CommunityManager.OnLevelDeleted += (ok, map, result) => { };
	}

	static string MapText(string name, string description)
	{
		string[] lines = File.ReadAllLines(Path.Combine(Host.Root, "Assets/Resources/maps/Level1.txt"));
		lines[2] = name;
		lines[3] = "Marian";
		lines[4] = description;
		return string.Join("\n", lines);
	}

	// A level saved in the editor and sent to the community server, as the editor's Save online does.
	static MapObject Upload(string name, string description)
	{
		string path = Game.Data("StreamingAssets/Maps/UserCreated/" + name + ".txt");
		File.WriteAllText(path, MapText(name, description));
		MapObject map = new MapObject(path, ELevelType.UserCreated);
		UISaveToServer.SaveToServer(map);
		Host.Wait(0.2f);
		return map;
	}

	static void OtherPlayersTime(ParseObject level, string id, float time)
	{
		ParseObject row = new ParseObject("lbCommunityLeaderboard");
		row["userID"] = id;
		row["userObjectID"] = "user" + id;
		row["userName"] = "Player " + id;
		row["levelTime"] = time;
		row["lbMapID"] = level.ObjectId;
		row["checkpointMode"] = SettingsManager.Settings.CheckpointMode;
		row.SaveAsync();
	}

	static ParseObject Record(string name)
	{
		return ParseObject.GetQuery("mapObject").WhereEqualTo("mapName", name).FirstOrDefaultAsync().Result;
	}

	// A won level, as GameController.WinMap records it (its level-complete screen is issue 6's).
	static void Win(int level, float time)
	{
		MapObject map = CommunityManager.Instance.CoreLevels[level];
		ProgressionManager.PrepareForNewLevel(map);
		ProgressionManager.CheckMapProgression(map, time);
		Host.Wait(0.5f);
	}

	static SimpleJSON.JSONNode BestTimes()
	{
		return SimpleJSON.JSONNode.LoadFromBase64(File.ReadAllText(Path.Combine(Game.Work, "persistent/par.vol")));
	}

	static void Open()
	{
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.LevelSelection);
		Host.Wait(1);
	}

	static UICanvasLevelSelectionScreen LevelSelect
	{
		get { return UnityEngine.Object.FindObjectOfType<UICanvasLevelSelectionScreen>(); }
	}

	static string[] Listed()
	{
		return GameObject.Find("LevelList").transform.Cast<Transform>().Select(t => t.GetComponent<UIBtnLevelSelection>().mapName.text).ToArray();
	}

	static UIBtnLevelSelection Entry(string name)
	{
		return GameObject.Find("LevelList").GetComponentsInChildren<UIBtnLevelSelection>().Single(b => b.mapName.text == name);
	}

	// A level picked with the mouse: its list entry is clicked.
	static void Choose(string name)
	{
		EngineHost.Click(Entry(name).gameObject);
		Host.Wait(1);
	}

	// The level handed to GameController by Play (its loading screen and level building are issue 6's,
	// so the frames stop there).
	static MapObject Played()
	{
		for (int i = 0; i < 10 && Scenes.Controller.currentMapObject == null; i++) EngineHost.Step();
		return Scenes.Controller.currentMapObject;
	}

	static string[] Times(Func<UILeaderboardValue, UnityEngine.UI.Text> column)
	{
		return LevelSelect.LeaderboardSlots.Where(s => s.gameObject.activeSelf).Select(s => column(s).text).ToArray();
	}

	static string[] NguiListed()
	{
		return GameObject.Find("LevelView").transform.Cast<Transform>().Select(t => t.GetComponent<UILevelSelectButton>().labelObj.text).ToArray();
	}
}

// J8 level selection, J9 community levels and J10 best times and leaderboards, played from the main
// menu; and the rules they rest on: paging, search, rating, best times and reports.
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the level selection and community screens; each fact runs its body through Game.Run in
/// a fresh load of the game, and the static helpers at the bottom drive the screens and read the
/// server's stored records.
/// </summary>
public class LevelSelectionTests
{
	[Fact]
	public void TheLevelSelectionListsUnlockedAndLocalLevelsAndPlaysTheChosenOne()
	{
		Game.Run(static () =>
		{
			// Put before Start, so the local folder already holds Hideout when the game reads its
			// levels.
			Game.Put("StreamingAssets/Maps/UserCreated/Hideout.txt", MapText("Hideout", "Quiet rooms"));
			Game.Start();
			Game.OpenLevelSelection();
			Assert.Equal(new[] { "1-Training Hall" }, Listed());
			Game.Play();
			Win();
			// A win unlocks the second core level, and the list shows it above the first.
			Assert.Equal(new[] { "2-The Corridor", "1-Training Hall" }, Listed());
			Assert.True(Entry("1-Training Hall").gCompleted.activeSelf);
			Assert.False(Entry("2-The Corridor").gCompleted.activeSelf);
			Host.Click("1-Training Hall");
			Assert.Contains("Par time - 20.00", Host.VisibleTexts());
			Assert.Contains("Learn to move unseen and reach the target.", Host.VisibleTexts());
			Texture2D icon = LevelSelect.MapLayoutImage.sprite.texture;
			Assert.Equal(31, icon.width);
			// The layout image is 31 pixels wide and has at least one pixel that is not fully
			// transparent.
			Assert.Contains(icon.GetPixels(), c => c.a > 0);

			Host.Click("btnLocal");
			Assert.Equal(new[] { "Hideout" }, Listed());
			Assert.Contains("By Marian\n\rPar time - 30.00", Host.VisibleTexts());
			Host.Click("Delete");
			Host.Click("btnDeleteYes");
			Assert.Empty(Listed());
			// Intersect keeps the order of the visible texts, so this checks that Local comes
			// before No levels and that neither Hideout nor Play is still shown.
			Assert.Equal(new[] { "Local", "No levels" }, Host.VisibleTexts().Intersect(new[] { "Local", "No levels", "Hideout", "Play" }));
			// Deleting from the list also removes the file from the user's level folder.
			Assert.False(File.Exists(Game.Data("StreamingAssets/Maps/UserCreated/Hideout.txt")));

			Host.Click("btnCore");
			Host.Click("2-The Corridor");
			// Return on a selected entry starts play as btnPlay does.
			Host.Press("Return");
			Host.Wait(1);
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Assert.Equal("1-####UI_LVL1_TITLE", Scenes.Controller.currentMapObject.MapName);
		});
	}

	[Fact]
	public void CommunityLevelsAreUploadedListedDownloadedAndPlayed()
	{
		Game.Run(static () =>
		{
			Game.Start();
			MapObject mill = Upload("Old Mill", "Quiet in the forest");
			Upload("Castle Keep", "Guards at the gate");
			// Record reads what the upload stored on the server, not the local MapObject.
			ParseObject keep = Record("Castle Keep");
			Assert.Equal(961, keep.Get<string>("mapIconCode").Length);
			Assert.Equal("target_The_Soldier", keep.Get<string>("mapTargetName"));
			Assert.StartsWith("[meta]", File.ReadAllText(keep.Get<ParseFile>("mapDataFile").Url.LocalPath));
			Assert.Equal("Player", ParseObject.GetQuery("userObject").FirstAsync().Result.Get<string>("username"));

			CommunityManager.Instance.DeleteLevel(mill); // its only caller is the debug CommunityTestScript
			Host.Wait(0.5f);
			Assert.Null(Record("Old Mill"));
			keep["staffPick"] = true; // as the staff mark a level on the server
			keep.SaveAsync();

			Game.OpenLevelSelection();
			// EngineHost.Click with a single Step lets the wait text be seen before Host.Wait lets
			// the request finish.
			EngineHost.Click(Host.Find("btnCommunity"));
			EngineHost.Step();
			Assert.Contains("Please wait", Host.VisibleTexts());
			Host.Wait(1);
			Assert.Equal(new[] { "Castle Keep" }, Listed());
			Host.Click("btnStaffPicks");
			Assert.Equal(new[] { "Castle Keep" }, Listed());
			Host.Click("btnCore");
			Host.Click("btnStaffPicks");
			// The staff picks filter lists only the marked level, whether it is reached from the
			// community tab or from the core tab.
			Assert.Equal(new[] { "Castle Keep" }, Listed());
			Host.Click("Castle Keep");
			Assert.Contains(LevelSelect.MapLayoutImage.sprite.texture.GetPixels(), c => c.a > 0);
			Game.Play();
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Assert.Equal("Castle Keep", Scenes.Controller.currentMapObject.MapName);
			// Playing a community level leaves a copy of it in the Community folder, named by its
			// server id.
			Assert.True(File.Exists(Game.Data("StreamingAssets/Maps/Community/" + keep.ObjectId + ".txt")));
		});
	}

	[Fact]
	public void AWonLevelsBestTimeIsKeptAndShownWithTheTopNearbyAndFriendsTimes()
	{
		Game.Run(static () =>
		{
			// The Steam files are written before Start: a friends list naming player 2 Marian, and
			// the first core level's board with seven players at i × 600, shown as seconds (1800
			// shows as "1.8").
			string steam = Path.Combine(Game.Work, "persistent/Steam/");
			Directory.CreateDirectory(steam + "leaderboards");
			File.WriteAllText(steam + "friends.txt", "76561190000000002 Marian\n");
			File.WriteAllLines(steam + "leaderboards/lbCore_level0.txt", new[] { "k_ELeaderboardSortMethodAscending" }.Concat(Enumerable.Range(1, 7).Select(i => "7656119000000000" + i + " " + i * 600)));
			Game.Start();
			Game.OpenLevelSelection();
			Game.Play();
			string time = Win();
			// The kept best time is read back from par.vol under Core and the level's MapID,
			// formatted as the screen shows it.
			Assert.Equal(time, BestTimes()["Core"][CommunityManager.Instance.CoreLevels[0].MapID].AsFloat.ToString("0.0"));
			Host.Click("1-Training Hall");
			// The top view shows five slots; the player's time is fifth, so it falls between 2.4
			// and 3.0.
			Assert.Equal(new[] { "0.6", "1.2", "1.8", "2.4", time }, Times(s => s.txtTime));
			Host.Click("btnLeaderboardFilter");
			// The nearby view centres on the player's rank 5: ranks 3 to 7.
			Assert.Equal(new[] { "1.8", "2.4", time, "3.0", "3.6" }, Times(s => s.txtTime));
			Assert.Equal(new[] { "3", "4", "5", "6", "7" }, Times(s => s.txtRank));
			Host.Click("btnLeaderboardFilter");
			// The friends view shows only player 2, Marian, and the player.
			Assert.Equal(new[] { "Marian", "Player" }, Times(s => s.txtName));
			Host.Click("2-The Corridor");
			// A level with no board file shows a single No times yet slot.
			Assert.Equal(new[] { "No times yet" }, Times(s => s.txtName));

			// A community level's times are on the community server, beside other players' times, and its
			// ranks count only its own times; while the server is down, requests come back as failures.
			Upload("Old Mill", "");
			Upload("Castle Keep", "");
			ParseObject keep = Record("Castle Keep");
			// Castle Keep gets other players' times of 1, 2, 3 and 6 seconds; Old Mill gets a
			// single 0.5.
			foreach (int i in new[] { 1, 2, 3, 6 }) OtherPlayersTime(keep, "7656119000000000" + i, i);
			OtherPlayersTime(Record("Old Mill"), "76561190000000008", 0.5f);
			(bool, ELBRequestResult, int) submitted = default;
			(bool, ELevelRequestType, ELBRequestResult) received = default;
			// Each handler keeps only the latest callback's values, which the asserts below read.
			LeaderboardManager.OnLeaderboardTimeSubmitted += (ok, map, result, rank, again) => submitted = (ok, result, rank);
			LeaderboardManager.OnLevelTimesReceived += (ok, map, type, result, times) => received = (ok, type, result);
			string board = Path.Combine(Game.Work, "persistent/ParseServer/lbCommunityLeaderboard.json");
			File.Move(board, board + ".up");
			File.WriteAllText(board, "502 Bad Gateway");
			Host.Click("btnCommunity");
			Host.Click("btnLeaderboardFilter");
			Host.Click("btnLeaderboardFilter");
			Assert.Equal((false, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure), received);
			Game.Play();
			Win();
			// A failed submit reports rank -1.
			Assert.Equal((false, ELBRequestResult.Failure, -1), submitted);
			File.Move(board + ".up", board, true);

			// A first time on the board, then the times around it, one player level with it.
			Host.Click("btnPlay");
			Host.Wait(1.5f);
			time = Win();
			float best = BestTimes()["Downloaded"][new MapObject(keep).MapID].AsFloat;
			Assert.Equal(time, best.ToString("0.0"));
			Assert.Equal((true, ELBRequestResult.Success, 2), submitted);
			Assert.Equal(new[] { "1.0", time, "2.0" }, Times(s => s.txtTime));
			OtherPlayersTime(keep, "76561190000000009", best);
			for (int i = 0; i < 3; i++) Host.Click("btnLeaderboardFilter");
			// Player 9 has exactly the player's best and is listed after the player; three filter
			// clicks return to the view shown before them.
			Assert.Equal(new[] { "Player 76561190000000001", "Player", "Player 76561190000000009" }, Times(s => s.txtName));

			// A faster time kept on the server from another computer stays, and gives the rank.
			ParseObject mine = ParseObject.GetQuery("lbCommunityLeaderboard").WhereEqualTo("userID", CommunityManager.Instance.CommunityUserID).FirstAsync().Result;
			// The player's own server row is given a time faster than any run here.
			mine["levelTime"] = 0.75f;
			mine.SaveAsync();
			Host.Click("btnPlay");
			Host.Wait(1.2f);
			Win();
			// The slower run does not overwrite the 0.75 kept on the server, and that time gives
			// rank 1.
			Assert.Equal((true, ELBRequestResult.Success, 1), submitted);
			Assert.Equal(0.75f, ParseObject.GetQuery("lbCommunityLeaderboard").WhereEqualTo("objectId", mine.ObjectId).FirstAsync().Result.Get<float>("levelTime"));

			// Another community level keeps a best time of its own.
			Game.Play("Old Mill");
			Game.Win();
			// On Old Mill's first win the best time equals the completion time, so Castle Keep's
			// best is not used for it.
			Assert.Equal(Host.Find("txtCompletionTime").GetComponent<Text>().text, Host.Find("txtBestTime").GetComponent<Text>().text);
		});
	}

	[Fact]
	public void CommunityPagesHoldTwentyLevelsAndTheLastPageHasNoNext()
	{
		// Both runs share one folder, so the second run finds the server data that the first run's
		// uploads left there.
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Game.Start();
			// Names are zero-padded, so levels 1 to 9 appear as Level 01 to Level 09.
			for (int i = 1; i <= 40; i++) Upload("Level " + i.ToString("00"), "");
		}, work);
		Game.Run(static () =>
		{
			Game.Start();
			Game.OpenLevelSelection();
			Host.Click("btnCommunity");
			// The first page holds the twenty newest uploads, Level 40 down to Level 21; these
			// need no padding.
			Assert.Equal(Enumerable.Range(21, 20).Reverse().Select(i => "Level " + i), Listed());
			Assert.True(LevelSelect.gNext.activeSelf);
			Assert.False(LevelSelect.gPrevious.activeSelf);
			Host.Click("btnNext");
			Assert.Equal(Enumerable.Range(1, 20).Reverse().Select(i => "Level " + i.ToString("00")), Listed());
			Assert.False(LevelSelect.gNext.activeSelf);
			Host.Click("btnPrevious");
			// Previous returns to the first page, which starts again with the newest level.
			Assert.Equal("Level 40", Listed()[0]);
			// Another tab while the next page's list is still being laid out shows only its own levels.
			EngineHost.Click(Host.Find("btnNext"));
			// Frames are stepped, at most 60, until Level 40 has left the list, that is, while the
			// next page is being built.
			for (int i = 0; i < 60 && Listed().Contains("Level 40"); i++) EngineHost.Step();
			Host.Click("btnCore");
			Assert.Equal(new[] { "1-Training Hall" }, Listed());
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void SearchFindsLevelsByNameCreatorOrDescription()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			// The Steam user name is set only for this run's Start and cleared in finally, so only
			// Sherwood Camp's creator is Marian even though MapText writes Marian into every map.
			Environment.SetEnvironmentVariable("STEAM_USER_NAME", "Marian");
			try { Game.Start(); }
			finally { Environment.SetEnvironmentVariable("STEAM_USER_NAME", null); }
			Upload("Sherwood Camp", "Tall trees");
		}, work);
		Game.Run(static () =>
		{
			Game.Start();
			Upload("Castle Keep", "Guards at the gate");
			Upload("Old Mill", "Quiet in the forest");
			Game.OpenLevelSelection();
			Host.Click("btnCommunity");
			// KEEP finds Castle Keep, so name matching ignores case; nowhere finds nothing.
			foreach (var (query, found) in new[] { ("KEEP", "Castle Keep"), ("Marian", "Sherwood Camp"), ("forest", "Old Mill"), ("nowhere", null) })
			{
				Host.Click("btnSearch");
				Host.Type(query);
				Host.Click("btnInputDone");
				Assert.Equal(found == null ? new string[0] : new[] { found }, Listed());
				Assert.False(LevelSelect.gNext.activeSelf);
			}
			Assert.True(LevelSelect.gNoLevels.activeSelf);
			Host.Click("btnCommunity");
			// Going back to the community tab clears the search and lists all three levels, newest
			// first.
			Assert.Equal(new[] { "Old Mill", "Castle Keep", "Sherwood Camp" }, Listed());
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void ARatingChangesTheLevelsAverage()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Upload("Castle Keep", "");
			Game.OpenLevelSelection();
			Host.Click("btnCommunity");
			// Two ratings, 5 and 2, give the average (5 + 2) / 2 = 2.5 checked below.
			foreach (string star in new[] { "btnStar5", "btnStar2" })
			{
				Host.Click("Rate");
				Host.Click(star);
				Host.Click("btnRate");
			}
			// After the last rating of 2, only the first two star buttons have a sprite.
			Assert.Equal(new[] { true, true, false, false, false }, LevelSelect.gRateScreen.GetComponent<UICanvasRateScreen>().RateButtons.Select(b => b.GetComponent<Image>().sprite != null));
			ParseObject keep = Record("Castle Keep");
			Assert.Equal(2.5f, keep.Get<float>("mapStarRating"));
			Assert.Equal(new[] { 0, 1, 0, 0, 1, 0 }, keep.Get<System.Collections.Generic.List<int>>("mapRatingBreakdown"));
			Assert.False(LevelSelect.gRateScreen.activeSelf);
		});
	}

	[Fact]
	public void AReportIsStoredOncePerLevel()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Upload("Castle Keep", "");
			Upload("Old Mill", "");
			Game.OpenLevelSelection();
			Host.Click("btnCommunity");
			Host.Click("Castle Keep");
			Game.Play();
			Host.Press("Escape");
			Host.Click("btnReportLevel");
			Host.Press("RightArrow");
			Host.Click("btnReportComment");
			Host.Type("Wall missing");
			Host.Click("btnInputDone");
			Host.Click("btnSendReport");
			// Sending the report closes the report screen.
			Assert.False(Scenes.ReportScreen.activeSelf);

			ParseObject report = ParseObject.GetQuery("mapReports").FindAsync().Result.Single();
			Assert.Equal(Record("Castle Keep").ObjectId, report.Get<string>("reportMapID"));
			Assert.Equal("Wall missing", report.Get<string>("reportReason"));
			Assert.Equal(2, report.Get<int>("reportCode"));
			byte[] picture = File.ReadAllBytes(report.Get<ParseFile>("reportMapImage").Url.LocalPath);
			// A PNG file starts with the bytes 0x89, 'P', 'N', 'G'.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, picture.Take(4));
			Assert.Equal(1, Record("Castle Keep").Get<int>("mapReportCount"));
			// Only the reported level's report count changes.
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
			Assert.Equal(new[] { "1-Training Hall" }, NguiListed());
			Host.Click("1-Training Hall");
			Assert.Contains("Learn to move unseen and reach the target.", Host.VisibleTexts());
			Host.Execute("ngui");
			Host.Execute("ngui");
			Host.Click("tabLocal");
			// After the local tab is chosen, the core tab's label is white.
			Assert.Equal(Color.white, Host.Find("tabCoreLabel").GetComponent<UILabel>().color);
			Assert.Equal(new[] { "Hideout" }, NguiListed());
			Host.Click("NguiLevelButton(Clone)");
			Assert.Contains("Quiet rooms", Host.VisibleTexts());
			Host.Click("Play");
			Assert.Equal("Hideout", Scenes.Controller.currentMapObject.MapName);
		});
	}

	static string MapText(string name, string description)
	{
		string[] lines = File.ReadAllLines(Path.Combine(Host.Root, "Assets/Resources/maps/Level1.txt"));
		lines[2] = name;
		lines[3] = "Marian";
		lines[4] = description;
		return string.Join("\n", lines);
	}

	// A level on the community server, sent as the editor's Share online sends it.
	static MapObject Upload(string name, string description)
	{
		// The file is written into the user's level folder first, because the MapObject is built
		// from that path.
		string path = Game.Data("StreamingAssets/Maps/UserCreated/" + name + ".txt");
		File.WriteAllText(path, MapText(name, description));
		MapObject map = new MapObject(path, ELevelType.UserCreated);
		UISaveToServer.SaveToServer(map);
		Host.Wait(0.2f);
		// The upload ends with a dialog that has to be dismissed before the next step.
		Host.Click("btnDialogOk");
		return map;
	}

	/// <summary>
	/// Stores another player's time straight on the server's board for the given level, without
	/// going through the game.
	/// </summary>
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

	static SimpleJSON.JSONNode BestTimes()
	{
		// par.vol holds the best times as base64 JSON, keyed by level type and then by map id.
		return SimpleJSON.JSONNode.LoadFromBase64(File.ReadAllText(Path.Combine(Game.Work, "persistent/par.vol")));
	}

	// The win (reaching the target is player code, not here), then Continue back to the level
	// selection; gives the time shown.
	static string Win()
	{
		// Continue then leads back to the level selection, and the one-second wait lets it open.
		Game.Win();
		string time = Host.Find("txtCompletionTime").GetComponent<Text>().text;
		Host.Click("btnContinue");
		Host.Wait(1);
		return time;
	}

	static UICanvasLevelSelectionScreen LevelSelect
	{
		// Looked up again on each use, because the screen's object can change between screens.
		get { return UnityEngine.Object.FindObjectOfType<UICanvasLevelSelectionScreen>(); }
	}

	static string[] Listed()
	{
		// Names come in the child order of LevelList, which is the order shown on screen.
		return GameObject.Find("LevelList").transform.Cast<Transform>().Select(t => t.GetComponent<UIBtnLevelSelection>().mapName.text).ToArray();
	}

	static UIBtnLevelSelection Entry(string name)
	{
		return GameObject.Find("LevelList").GetComponentsInChildren<UIBtnLevelSelection>().Single(b => b.mapName.text == name);
	}

	static string[] Times(Func<UILeaderboardValue, Text> column)
	{
		// Only the active slots are read, so unused slots do not appear as empty texts.
		return LevelSelect.LeaderboardSlots.Where(s => s.gameObject.activeSelf).Select(s => column(s).text).ToArray();
	}

	static string[] NguiListed()
	{
		// Reads the older NGUI list's labels in child order.
		return GameObject.Find("LevelView").transform.Cast<Transform>().Select(t => t.GetComponent<UILevelSelectButton>().labelObj.text).ToArray();
	}
}

// J2 menus, J19 dialogs and notices, J20 HUD and UI helpers; and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test hands a static lambda to Game.Run and calls Game.Start first. Return then leaves the
/// logo screen for the main menu, so every path below begins there.
/// </summary>
public class MenuTests
{
	[Fact]
	public void TheMenusLeadFromTheLogoToEveryScreenAndBackAndOut()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Press("Return");
			Assert.Equal(UIScreens.MainMenu, Host.ActiveScreen);
			// The main menu's control hints include Back and Scroll. Once menuBack has returned to
			// the logo screen, Back is no longer among the visible texts.
			Assert.Contains("Back", Host.VisibleTexts());
			Assert.Contains("Scroll", Host.VisibleTexts());
			Host.Click("btnSettings");
			Assert.Equal(UIScreens.SettingsScreen, Host.ActiveScreen);
			// Escape backs out of settings, and later out of level selection, to the main menu, so
			// the next Click finds its button there.
			Host.Press("Escape");
			Host.Click("btnLevelSelect");
			Assert.Equal(UIScreens.LevelSelection, Host.ActiveScreen);
			Host.Press("Escape");
			Host.Click("btnEditor");
			Assert.Equal(UIScreens.LevelEditor, Host.ActiveScreen);
			// Leaving the editor asks for confirmation first. Only after btnDiscardYes answers it
			// is the main menu active again.
			Host.Press("Escape");
			Host.Click("btnDiscardYes");
			Assert.Equal(UIScreens.MainMenu, Host.ActiveScreen);
			// The click goes through EngineHost and a single frame is stepped, so the select sound
			// can be seen while it is still playing. The ten-second wait that follows lets the
			// credits open and scroll.
			EngineHost.Click(Host.Find("btnCredits"));
			EngineHost.Step();
			Assert.Contains(AudioController.GetPlayingAudioObjects(), a => a.audioID == "sfx_hud_select");
			Host.Wait(10);
			Assert.Equal(UIScreens.Credits, Host.ActiveScreen);
			// After the wait the credits have moved down from the top, where the normalized
			// position is 1, into this band.
			Assert.InRange(Host.Find("CreditsScroll").GetComponent<ScrollRect>().verticalNormalizedPosition, 0.78f, 0.84f);
			Host.Click("btnLeft");
			Assert.Equal(UIScreens.MainMenu, Host.ActiveScreen);
			Host.Press("menuBack");
			Assert.Equal(UIScreens.LogoScreen, Host.ActiveScreen);
			Assert.DoesNotContain("Back", Host.VisibleTexts());
			// On the logo screen menuAction opens the main menu. btnExit there only raises the
			// engine's quit request, which the test reads back.
			Host.Press("menuAction");
			Host.Click("btnExit");
			Assert.True(EngineHost.QuitRequested);
		});
	}

	[Fact]
	public void DialogsNoticesAndTheTextInputAnswerTheirCallers()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Press("Return");
			Host.Click("btnEditor");
			Host.Click("Level");
			// Typing replaces the name; the editor's keys wait until Done hands the text over.
			Host.Click("btnEditName");
			// The name is typed into the input field after btnEditName opens it.
			Host.Type("Night Watch");
			Host.Press("Escape");
			// Escape while the input has the keys must not reach the editor, which would otherwise
			// show its discard prompt.
			Assert.DoesNotContain("Discard this level and leave the editor?", Host.VisibleTexts());
			Host.Click("btnInputDone");
			// The typed name reaches the map data only when Done is pressed, and the editor then
			// shows it.
			Assert.Equal("Night Watch", Scenes.Controller.mapData.MapName);
			Assert.Contains("Night Watch", Host.VisibleTexts());
			Host.Click("btnSaveLocal");
			// A level without an exit is refused with a notice. Return closes the notice and puts
			// the selection back on btnSaveLocal, so keyboard or pad navigation carries on from
			// the button that raised it.
			Assert.Contains("Add an exit to the level before saving.", Host.VisibleTexts());
			Host.Press("Return");
			Assert.DoesNotContain("Add an exit to the level before saving.", Host.VisibleTexts());
			Assert.Equal("btnSaveLocal", EventSystem.current.currentSelectedGameObject.name);
			Host.Press("Escape");
			Host.Click("btnDiscardYes");
			int answered = 0;
			// The callback counts its calls. Ok runs it here, and the count is checked only after
			// the NGUI steps, to show it ran exactly once.
			UIEventManager.ShowDialog("Saved", "Your level was saved.", () => answered++);
			Host.Click("btnDialogOk");

			// The NGUI level select's request shows a wait box, then a timed error box.
			Host.Execute("ngui");
			Host.Click("tabCommunity");
			// The failed community request shows its error with the title upper-cased above the
			// message, and the box hides itself within 1.5 seconds.
			Assert.Contains("ERROR\nNo levels with that name", Host.VisibleTexts());
			Host.Wait(1.5f);
			Assert.DoesNotContain("ERROR\nNo levels with that name", Host.VisibleTexts());
			Host.Execute("ngui");
			Assert.Equal(1, answered);

			Host.Click("btnLevelSelect");
			// Clicking through EngineHost and stepping one frame makes the wait box visible before
			// Host.Wait lets the request finish and fade the buffering screen to alpha 0.
			EngineHost.Click(Host.Find("btnCommunity"));
			EngineHost.Step();
			Assert.Contains("Please wait", Host.VisibleTexts());
			Host.Wait(2);
			Assert.Equal(0, Host.Find("BufferingScreen").GetComponent<CanvasGroup>().alpha);
			// A request that times out (the manager's wait, then its timeout event) leaves no wait behind.
			Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
			((CommunityManager.InternetTimeout)typeof(CommunityManager).GetField("OnConnectionTimeout", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))(ERequestType.RequestAllLevels);
			// The timeout is raised through the private static OnConnectionTimeout delegate, read
			// by reflection. If that field is renamed, GetField returns null and the call throws
			// before this click. The later request must still leave the buffering screen at alpha
			// 0.
			Host.Click("btnStaffPicks");
			Assert.Equal(0, Host.Find("BufferingScreen").GetComponent<CanvasGroup>().alpha);

			// The toast container is taken before playing. The win that follows the unlock should
			// leave exactly two children in it, a level unlock and the achievement, and none two
			// seconds later.
			Transform toasts = Host.Find("UnlockWindow").transform;
			Host.Click("btnCore");
			Game.Play();
			AchievementManager.UnlockAchievement(EAchievementID.ACH_Story25Percent); // as the statistics unlock one
			Scenes.Controller.changeMode(mode.WinMap); // the player's reaching the target, not in this code
			Host.Wait(1.5f);
			Assert.Equal(2, toasts.Cast<Transform>().Count());
			Assert.Contains("The Corridor", Host.VisibleTexts());
			Assert.Contains("ACH_Story25Percent", Host.VisibleTexts());
			Host.Wait(2);
			Assert.Empty(toasts);
		});
	}

	[Fact]
	public void TheHudHelpersFollowTheirTargetsAndTheControls()
	{
		Game.Run(static () =>
		{
			Game.Start();
			// The context panel is placed from a world transform. The locker straight ahead of the
			// camera at depth 10 gives the anchor origin.
			UICanvasContextPanel context = Host.Find("ContextPanel").GetComponent<UICanvasContextPanel>();
			Text tutorial = Host.Find("ContextTutorialText").GetComponent<Text>();
			GameObject locker = new GameObject("Locker");
			locker.transform.position = new Vector3(0, 0, 10);
			// Given 1 and the blackjack help, the text gets seven spaces with a mouse glyph child
			// laid over them. Given 0 and the locker help, the text shows SPACE and the earlier
			// glyph child is removed.
			context.ShowContextMenu(1, "UI_CONTROLS_CONTEXT", LanguagesDatabase.GetLanguageValue("UI_CONTEXT_HELP_BLACKJACK"), locker.transform);
			Host.Wait(1);
			Assert.Contains("Interact", Host.VisibleTexts());
			Assert.Equal("The Blackjack stuns a guard from behind. Press " + new string(' ', 7) + " to use it.", tutorial.text);
			Assert.Equal("Icon_KB_Mouse0(Clone)", tutorial.transform.GetChild(0).name);
			context.ShowContextMenu(0, "UI_CONTROLS_CONTEXT", LanguagesDatabase.GetLanguageValue("UI_CONTEXT_HELP_LOCKER"), locker.transform);
			Host.Wait(0.5f);
			Assert.Equal("Hide in a locker. Press SPACE to get in and out.", tutorial.text);
			Assert.Empty(tutorial.transform);
			Assert.Equal(Vector2.zero, ((RectTransform)context.transform).anchoredPosition);
			// Moving the target 2 units to the right moves the panel more than 100 units right
			// after a single frame.
			locker.transform.position = new Vector3(2, 0, 10);
			EngineHost.Step();
			Assert.True(((RectTransform)context.transform).anchoredPosition.x > 100);
			// Hiding fades the panel's group rather than switching it off, so the test checks for
			// an alpha below 0.01 after a second.
			context.HideContextMenu();
			Host.Wait(1);
			Assert.True(context.group.alpha < 0.01f);

			UICanvasGuardMarker guard = Host.Find("GuardMarker").GetComponent<UICanvasGuardMarker>();
			// State 3 colours the icon yellow, and deactivation lowers the group alpha to 0.3. The
			// positions fit a screen fraction mapped onto 1920 by 1080 around zero: (0.75 − 0.5) ×
			// 1920 = 480 and (0.5 − 0.5) × 1080 = 0.
			guard.SetState(3);
			guard.SetActivationState(false);
			guard.SetPosition(0.75f, 0.5f);
			Assert.Equal(Color.yellow, Host.Find("GuardMarkerIcon").GetComponent<Image>().color);
			Assert.Equal(0.3f, guard.group.alpha);
			Assert.Equal(new Vector2(480, 0), ((RectTransform)guard.transform).anchoredPosition);
			UICanvasMarker marker = Host.Find("Marker").GetComponent<UICanvasMarker>();
			// The same mapping holds for the plain marker: (0.25 − 0.5) × 1920 = −480 and (1 −
			// 0.5) × 1080 = 540. deactivateMarker sets its CanvasGroup to 0.3.
			marker.SetPosition(0.25f, 1);
			marker.deactivateMarker();
			Assert.Equal(new Vector2(-480, 540), ((RectTransform)marker.transform).anchoredPosition);
			Assert.Equal(0.3f, marker.GetComponent<CanvasGroup>().alpha);

			// A pad switches the glyphs; the pad and keyboard buttons both work the menus.
			EngineHost.SetJoystickNames("Wireless Controller");
			// With a joystick name reported, Return marks the pad active, the back glyph switches
			// to its controller sprite, and the credits button has a preferred width of 320.
			Host.Press("Return");
			Assert.True(ProgressionManager.GamePadActive);
			Assert.Equal("Controller_menuBack", Host.Find("BackGlyph").GetComponent<Image>().sprite.name);
			Assert.Equal(320, Host.Find("btnCredits").GetComponent<LayoutElement>().preferredWidth);
			Host.Click("btnCredits");
			// Clearing the joystick names is picked up after a single frame.
			EngineHost.SetJoystickNames();
			EngineHost.Step();
			Assert.False(ProgressionManager.GamePadActive);
			GameObject scrollbar = Host.Find("CreditsScroll").transform.Find("CreditsScrollbar").gameObject;
			// The credits scrollbar is shown at 1280 by 720 and hidden at 1600 by 1600, where the
			// logo's preferred height is 105. Each change is checked after two frames.
			UnityEngine.Screen.SetResolution(1280, 720, true, 60);
			EngineHost.Step();
			EngineHost.Step();
			Assert.True(scrollbar.activeSelf);
			UnityEngine.Screen.SetResolution(1600, 1600, true, 60);
			EngineHost.Step();
			EngineHost.Step();
			Assert.False(scrollbar.activeSelf);
			Assert.Equal(105, Host.Find("CreditsLogo").GetComponent<LayoutElement>().preferredHeight);

			// Spacing 25% of a 40 px font: 10 px a letter, centred on the line.
			Text title = Host.Find("CreditsTitle").GetComponent<Text>();
			// One quad is built per letter from Corner, 20 px apart, so ModifyMesh is the only
			// thing that moves them.
			VertexHelper mesh = new VertexHelper();
			for (int i = 0; i < title.text.Length; i++)
				mesh.AddUIVertexQuad(new[] { Corner(i, 1), Corner(i + 1, 1), Corner(i + 1, 0), Corner(i, 0) });
			title.GetComponent<LetterSpacing>().ModifyMesh(mesh);
			List<UIVertex> verts = new List<UIVertex>();
			mesh.GetUIVertexStream(verts);
			// The stream holds six vertices per quad, so index 36 is the first vertex of letter 6.
			// Letter i moves by 10·i minus a centring offset. A first shift of −30 gives an offset
			// of (n − 1) × 10 / 2 = 30, so n = 7 letters, and letter 6 moves from 120 by 60 − 30
			// to 150.
			Assert.Equal(-30, verts[0].position.x);
			Assert.Equal(6 * 20 + 30, verts[6 * 6].position.x);

			TitleSafeAreaDisplay guide = Camera.main.GetComponent<TitleSafeAreaDisplay>();
			// Once the guide is enabled and a frame has run, GUI.color is left yellow at the
			// guide's own alpha.
			guide.enabled = true;
			EngineHost.Step();
			Assert.Equal(new Color(1, 1, 0, guide.alpha), GUI.color);

			Host.Execute("ngui");
			ContextTutorialUI hint = Host.Find("TutorialHint").GetComponent<ContextTutorialUI>();
			hint.SetTutorialDisplay("Press Space to hide");
			Assert.Contains("Press Space to hide", Host.VisibleTexts());
			hint.HideTutorialMessage();
			Assert.DoesNotContain("Press Space to hide", Host.VisibleTexts());
			UILabel targetName = Host.Find("TargetName").GetComponent<UILabel>();
			Assert.Equal("The Soldier", targetName.text);
			// Left from The Soldier gives The Deposed Queen, and two steps right give The Banker.
			// So these three names follow each other in that order: Queen, Soldier, Banker.
			Host.Click("TargetLeft");
			Assert.Equal("The Deposed Queen", targetName.text);
			Host.Click("TargetRight");
			Host.Click("TargetRight");
			Assert.Equal("The Banker", targetName.text);
		});
	}

	/// <summary>
	/// Builds a bare vertex at letter column x and row y. Each letter cell is 20 px wide and 40 px
	/// tall, the font size the spacing percentage is taken from.
	/// </summary>
	static UIVertex Corner(int x, int y)
	{
		UIVertex v = new UIVertex();
		v.position = new Vector3(x * 20, y * 40);
		return v;
	}

	// Resuming from the pause menu asks for the in-game screen, which is open: it keeps its item icon.
	[Fact]
	public void AScreenThatIsAlreadyOpenIsNotOpenedAgain()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Press("Return");
			Host.Click("btnLevelSelect");
			Game.Play();
			UIEventTriggers.InGameSetActionIcon("BUGLE"); // the player's picking up a gadget
			Host.Press("pause");
			Host.Click("btnResume");
			// Resume asks for the in-game screen again. The icon set before pausing must still be
			// there.
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Assert.Equal("Item_BUGLE", Host.Find("ItemIcon").GetComponent<Image>().sprite.name);
		});
	}

	[Fact]
	public void ATimedDialogsTimeDoesNotHideALaterDialog()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Execute("ngui");
			// The first dialog has a 1 s timer, and the second replaces it before the timer runs
			// out. Two seconds later the second must still show, with its title upper-cased.
			UIEventManager.ShowDialog("Error", "No levels with that name", 1f);
			UIEventManager.ShowDialog("Saved", "Your level was saved.", () => { });
			Host.Wait(2);
			Assert.Contains("SAVED\nYour level was saved.", Host.VisibleTexts());
		});
	}
}

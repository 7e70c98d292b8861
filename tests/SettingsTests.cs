// J3-J7: basic and advanced settings, controls, character customisation and languages, played from
// the settings hub; and the rules they rest on.
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	// From the logo screen to the main menu's settings hub, then one of its screens.
	static void Open(string button)
	{
		// Expects the logo screen; Return opens the main menu, and from there the settings hub and
		// then the given button.
		Host.Press("Return");
		Host.Click("btnSettings");
		Host.Click(button);
	}

	static string SettingsFile()
	{
		// Rereads the file on each call, so assertions see what was last written.
		return File.ReadAllText(Game.Data("StreamingAssets/Settings.xml"));
	}

	static string ProgressionFile
	{
		get { return Path.Combine(Game.Work, "persistent/Steam/remote/progression.vol"); }
	}

	// The save of a player whom the story has given Alan and Midge.
	static void UnlockAlanAndMidge()
	{
		// The save must already exist, so each test that uses this first runs Game.Start once in
		// the same work folder. It must run before Game.Start so the game loads the changed flag.
		// Only the Alan flag is set.
		JSONNode progression = JSONNode.LoadFromBase64(EncryptionManager.GetString(File.ReadAllBytes(ProgressionFile)));
		progression["CharactersUnlocked"]["Alan"].AsBool = true;
		File.WriteAllBytes(ProgressionFile, EncryptionManager.GetBytes(progression.SaveToBase64()));
	}

	static string Text(string path)
	{
		return Host.Find(path).GetComponent<Text>().text;
	}

	static Color Colour(GameObject character, string prop)
	{
		// Reads the colour from the character's shared material.
		return character.GetComponent<MeshRenderer>().sharedMaterial.GetColor(prop);
	}

	[Fact]
	public void BasicSettingsChangeTheVolumesAndOptionsAndResetTheStory()
	{
		string work = Game.NewFolder();
		// This first run only creates the save files that UnlockAlanAndMidge edits.
		Game.Run(static () => Game.Start(), work);
		Game.Run(static () =>
		{
			UnlockAlanAndMidge();
			Game.Start();
			Open("btnBasicSettings");
			// Music moves in steps of 10 from 100, so two presses give 80. Subtitles are toggled
			// off and checkpoints end at mode 2. btnRight applies the changes and btnKeep confirms
			// them, and only then is the file written.
			Host.Click("MusicVolume");
			Host.Press("LeftArrow");
			Host.Press("LeftArrow");
			Host.Click("Subtitles");
			Host.Click("Checkpoints");
			Host.Press("RightArrow");
			Host.Click("btnRight");
			Host.Click("btnKeep");
			Assert.Equal(UIScreens.SettingsScreen, Host.ActiveScreen);
			Assert.Contains("<MusicVolume>80</MusicVolume>", SettingsFile());
			Assert.Contains("<ShowSubtitles>false</ShowSubtitles>", SettingsFile());
			Assert.Contains("<CheckpointMode>2</CheckpointMode>", SettingsFile());

			// The picture sliders write into the settings at once; Discard puts them back.
			float brightness = SettingsManager.Settings.Brightness;
			Host.Click("btnBasicSettings");
			Host.Click("Brightness");
			Host.Press("RightArrow");
			Assert.NotEqual(brightness, SettingsManager.Settings.Brightness);
			// Escape asks whether to discard, and Return confirms it, so the brightness goes back
			// to its earlier value.
			Host.Press("Escape");
			Host.Press("Return");
			Assert.Equal(brightness, SettingsManager.Settings.Brightness);

			Host.Click("btnBasicSettings");
			Host.Click("btnResetStory");
			// Until btnYes answers the reset prompt, the unlock is still in place. Afterwards it
			// is cleared both in memory and in the saved file.
			Assert.True(ProgressionManager.CharacterUnlocked(ECharacter.Alan));
			Host.Click("btnYes");
			Assert.False(ProgressionManager.CharacterUnlocked(ECharacter.Alan));
			JSONNode saved = JSONNode.LoadFromBase64(EncryptionManager.GetString(File.ReadAllBytes(ProgressionFile)));
			Assert.False(saved["CharactersUnlocked"]["Alan"].AsBool);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void AdvancedSettingsSetTheScreenAndTheQuality()
	{
		Game.Run(static () =>
		{
			// The game starts at the highest of the three resolutions, 2560 wide. One step left
			// gives 1920. Fullscreen is switched off, shadows become hard, anti-aliasing becomes 4
			// and the frame cap becomes 60.
			EngineHost.SetResolutions(new Resolution { width = 1280, height = 720, refreshRate = 60 },
				new Resolution { width = 1920, height = 1080, refreshRate = 60 }, new Resolution { width = 2560, height = 1440, refreshRate = 144 });
			Game.Start();
			Assert.Equal(2560, Screen.width);
			Open("btnAdvancedSettings");
			Assert.Contains("2560 x 1440 @ 144HZ", Host.VisibleTexts());
			Host.Click("Resolution");
			Host.Press("LeftArrow");
			Host.Click("Fullscreen");
			Host.Click("Shadows");
			Host.Press("LeftArrow");
			Host.Click("AntiAliasing");
			Host.Press("RightArrow");
			Host.Click("FpsCap");
			Host.Press("LeftArrow");
			Host.Click("btnRight");
			Host.Click("btnKeep");
			Assert.Equal(UIScreens.SettingsScreen, Host.ActiveScreen);
			Assert.Equal(1920, Screen.width);
			Assert.False(Screen.fullScreen);
			Assert.Equal(LightShadows.Hard, GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>().shadows);
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Equal(60, Application.targetFrameRate);
			Assert.Contains("<ScreenWidth>1920</ScreenWidth>", SettingsFile());
			Assert.Contains("<Fullscreen>false</Fullscreen>", SettingsFile());
		});
	}

	[Fact]
	public void AControlIsReboundFromTheNextKeyAndResetToItsDefault()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnControls");
			Host.Click("Whistle/btnSecondary");
			// "..." shows that the slot is waiting for a key. V then binds the whistle's secondary
			// slot, which GetText reads as slot 2.
			Assert.Equal("...", Text("Whistle/btnSecondary/Key"));
			Host.Press("V");
			Assert.Equal("V", cInput.GetText("whistle", 2));
			Assert.Equal("V", Text("Whistle/btnSecondary/Key"));
			// The first Reset after a binding is swallowed, so the key that was bound cannot reset.
			Host.Click("btnRight");
			Host.Click("btnRight");
			Assert.Equal("C", cInput.GetText("whistle", 2));
			Assert.Equal("C", Text("Whistle/btnSecondary/Key"));
			// btnLeft leaves the controls screen, and btnSettingsBack goes from the hub to the
			// main menu.
			Host.Click("btnLeft");
			Host.Click("btnSettingsBack");
			Assert.Equal(UIScreens.MainMenu, Host.ActiveScreen);
		});
	}

	[Fact]
	public void APadBindingWaitsForAPadInputAndIgnoresKeys()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnControls");
			Host.Click("Whistle/btnPrimary");
			// The primary slot waits for a pad input. The key V is ignored and the slot's earlier
			// binding stays in place.
			Host.Press("V");
			Assert.Equal("...", Text("Whistle/btnPrimary/Key"));
			Assert.Equal("Joystick1Button2", cInput.GetText("whistle", 1));
			Host.Press("Joystick1Button5");
			Assert.Equal("Joystick1Button5", cInput.GetText("whistle", 1));
			Assert.Equal("Joystick1Button5", Text("Whistle/btnPrimary/Key"));
			Assert.Equal("C", cInput.GetText("whistle", 2));
		});
	}

	[Fact]
	public void ACharacterIsChosenAndColouredThenKeptOrDiscarded()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnCustomization");
			// The colour pickers appear only once a character is chosen.
			Assert.Null(Host.Find("Colour1"));
			Host.Click("btnGisborne");
			Assert.Equal("gisborne", Scenes.Controller.playerPrefab.name);
			Host.Click("Colour1/Red");
			Assert.Equal(Color.red, Colour(Scenes.Controller.gisborne, "_ColorOne"));
			// btnRight applies the choice directly and returns to the hub, and the choice is
			// saved.
			Host.Click("btnRight");
			Assert.Equal(UIScreens.SettingsScreen, Host.ActiveScreen);
			Assert.Contains("<SelectedCharacter>gisborne</SelectedCharacter>", SettingsFile());

			Host.Click("btnCustomization");
			Host.Click("Colour1/Blue");
			Host.Click("btnRob");
			Assert.Equal("rob", Scenes.Controller.playerPrefab.name);
			// btnLeft discards the blue colour and the switch to Rob. The character, its colour
			// and the saved file all stay as Gisborne in red.
			Host.Click("btnLeft");
			Assert.Equal("gisborne", Scenes.Controller.playerPrefab.name);
			Assert.Equal(Color.red, Colour(Scenes.Controller.gisborne, "_ColorOne"));
			Assert.Equal(Color.red, SettingsManager.Settings.GetCharacterCustomization("Gisborne").ColorOne);
			Assert.Contains("<SelectedCharacter>gisborne</SelectedCharacter>", SettingsFile());
		});
	}

	[Fact]
	public void ALanguageSwitchRelabelsTheScreensAndSubtitles()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			string[] english = File.ReadAllLines(Path.Combine(Host.Root, "Assets/StreamingAssets/Languages/English.lang"));
			// Each line after the first has "2:" inserted after its first '=', so KEY=Apply
			// becomes KEY=2:Apply. A line without '=' gets the prefix at its start. The file then
			// opens with SECOND and a blank line.
			Game.Put("StreamingAssets/Languages/Second.lang", string.Join("\n", english.Skip(1).Select(l => l.Insert(l.IndexOf('=') + 1, "2:")).Prepend("").Prepend("SECOND")));
			Game.Start();
			Host.Execute("ngui");
			Host.Click("btnCustomize");
			Open("btnControls");
			Host.Click("btnLeft");
			Host.Click("btnBasicSettings");
			Host.Click("Language");
			Host.Press("RightArrow");
			// RightArrow selects the next language. Setting the already active language again
			// returns false and changes nothing.
			Assert.Equal("SECOND", LanguagesDatabase.GetActiveLanguage());
			Assert.False(LanguagesDatabase.SetCustomLanguageAsActive("SECOND"));
			Assert.Equal("SECOND", LanguagesDatabase.GetActiveLanguage());
			Assert.Contains("2:Apply", Host.VisibleTexts());
			Assert.Contains("2:Back", Host.VisibleTexts());
			// This label shows two prefixes, so it is built from two translated values.
			Assert.Contains("2:Limited 2:(fewer checkpoints)", Host.VisibleTexts());
			Assert.StartsWith("2:", SubtitleManager.Instance.GetSubtitlesForDialogue("VO_FULL_STORYDIALOGUE1")[0].SubtitleText);
			Host.Click("btnRight");
			Host.Click("btnKeep");
			Assert.Contains("<ActiveLanguage>SECOND</ActiveLanguage>", SettingsFile());
			Host.Click("btnControls");
			Assert.Contains("2:Pause", Host.VisibleTexts());
		}, work);
		// The older panel, never shown while the language changed, is labelled when it first shows.
		Game.Run(static () =>
		{
			// The second run loads SECOND from the saved settings before the older panel is first
			// shown.
			Game.Start();
			Host.Execute("ngui");
			Host.Click("btnCustomize");
			Assert.Equal("2:Back", Host.Find("btnCustomizationBack/Label").GetComponent<UILabel>().text);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void AppliedSettingsRevertWhenTheCountdownEnds()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnBasicSettings");
			Host.Click("MusicVolume");
			Host.Press("LeftArrow");
			Host.Click("btnRight");
			// After 7.5 s without Keep, the countdown shows 1 and the applied 90 is still in the
			// file. Two seconds later the file is back at 100 and the basic settings screen is
			// open; 0 is never shown.
			Host.Wait(7.5f);
			Assert.Contains("Reverting in 1", Host.VisibleTexts());
			Assert.Contains("<MusicVolume>90</MusicVolume>", SettingsFile());
			Host.Wait(2);
			Assert.DoesNotContain("Reverting in 0", Host.VisibleTexts());
			Assert.Contains("<MusicVolume>100</MusicVolume>", SettingsFile());
			Assert.Equal(UIScreens.BasicSettings, Host.ActiveScreen);
		});
	}

	[Fact]
	public void AlanAndMidgeCanBeChosenOnlyOnceTheStoryUnlocksThem()
	{
		string work = Game.NewFolder();
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnCustomization");
			// While locked, clicking either character changes nothing, so Rob stays chosen. The
			// older panel lists only Rob as well.
			Host.Click("btnAlan");
			Host.Click("btnMidge");
			Assert.Equal("rob", Scenes.Controller.playerPrefab.name);
			Host.Execute("ngui");
			Host.Click("btnCustomize");
			Host.Click("btnCustomizationBack");
			Host.Click("btnCustomize");
			Assert.NotNull(Host.Find("0 - RobLocksley"));
			Assert.Null(Host.Find("1 - Alan_Your_Buddy"));
			Assert.Null(Host.Find("2 - Midge"));
		}, work);
		Game.Run(static () =>
		{
			UnlockAlanAndMidge();
			Game.Start();
			Open("btnCustomization");
			// Once unlocked, Midge can be chosen and applied.
			Host.Click("btnMidge");
			Assert.Equal("midge", Scenes.Controller.playerPrefab.name);
			Host.Click("btnRight");
			// The older panel offers them too; its Discard puts back the colour it found.
			Host.Execute("ngui");
			Host.Click("btnCustomize");
			System.Collections.Generic.List<string> chosen = new System.Collections.Generic.List<string>();
			// The listener records what the older panel broadcasts, so one click must send only
			// midge.
			Messenger<string>.AddListener(UIEvents.CHANGE_CHARACTER, chosen.Add);
			Host.Click("2 - Midge");
			Assert.Equal(new[] { "midge" }, chosen);
			Host.Click("1 - Alan_Your_Buddy");
			Assert.Equal("alan", Scenes.Controller.playerPrefab.name);
			Color before = Colour(Scenes.Controller.alan, "_ColorTwo");
			Host.Click("NguiColour2/Green");
			Assert.Equal(Color.green, Colour(Scenes.Controller.alan, "_ColorTwo"));
			// Discard restores the colour the panel found when it opened and closes the panel.
			Host.Click("btnCustomizationDiscard");
			Assert.Equal(before, Colour(Scenes.Controller.alan, "_ColorTwo"));
			Assert.Null(Host.Find("CharacterPanel"));
			// Its Back keeps the colour in the saved settings.
			Host.Click("btnCustomize");
			Host.Click("NguiColour2/Green");
			Host.Click("btnCustomizationBack");
			// LoadSettings rereads the file, so this checks the saved green and not only the value
			// in memory.
			SettingsManager.LoadSettings();
			Assert.Equal(Color.green, SettingsManager.Settings.GetCharacterCustomization("Alan").ColorTwo);
			// The character screen, which opens the older panel with it, discards a colour kept there.
			Host.Click("btnCustomization");
			// Choosing red in the older panel and then leaving the character screen with btnLeft
			// puts the saved colour back to green.
			Host.Click("1 - Alan_Your_Buddy");
			Host.Click("NguiColour2/Red");
			Host.Click("btnCustomizationBack");
			Host.Click("btnLeft");
			Assert.Equal(Color.green, SettingsManager.Settings.GetCharacterCustomization("Alan").ColorTwo);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void DiscardingSettingsKeepsTheChosenCharacter()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Open("btnCustomization");
			// The character is applied first. Discarding the later advanced-settings visit must
			// not undo it.
			Host.Click("btnGisborne");
			Host.Click("btnRight");
			Host.Click("btnAdvancedSettings");
			Host.Click("btnLeft");
			Host.Click("btnYes");
			Assert.Equal("gisborne", SettingsManager.Settings.SelectedCharacter);
			Assert.Equal("gisborne", Scenes.Controller.playerPrefab.name);
			Assert.Contains("<SelectedCharacter>gisborne</SelectedCharacter>", SettingsFile());
		});
	}
}

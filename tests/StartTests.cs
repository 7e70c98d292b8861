// J1, the start: the title screen, the settings, the language table, the saves, Steam and the
// core levels; and the rules the start rests on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartOpensTheLogoScreenAndMakesTheSaves()
	{
		// Each test gets its own run of the game; here no folder is passed, so the test only
		// checks what a plain start produces.
		Game.Run(static () =>
		{
			Game.Start();
			Assert.Equal(UIScreens.LogoScreen, Host.ActiveScreen);
			Assert.Contains("<ActiveLanguage>ENGLISH</ActiveLanguage>", File.ReadAllText(Game.Data("StreamingAssets/Settings.xml")));
			Assert.Equal("Loading", LanguagesDatabase.GetLanguageValue("UI_LOADING"));
			Assert.True(CommunityManager.SteamEnabled);
			Assert.True(File.Exists(Path.Combine(Game.Work, "persistent/Steam/remote/progression.vol")));
			Assert.True(File.Exists(Path.Combine(Game.Work, "persistent/Steam/remote/stats.vol")));
			Assert.Equal(5, CommunityManager.Instance.CoreLevels.Count);
			Assert.True(Directory.Exists(Game.Data("StreamingAssets/Maps/UserCreated")));
		});
	}

	[Fact]
	public void SettingsAreReadBackFromAnExistingSettingsFile()
	{
		string work = Game.NewFolder();
		// The first start writes Settings.xml into this work folder, and the second run reuses the
		// same folder so it reads that file back.
		Game.Run(static () => Game.Start(), work);
		string settings = Path.Combine(work, "Assets/StreamingAssets/Settings.xml");
		// The replace only changes the file if it holds exactly this MusicVolume element, so the
		// later check of 30 depends on the first start writing a volume of 100.
		File.WriteAllText(settings, File.ReadAllText(settings).Replace("<MusicVolume>100</MusicVolume>", "<MusicVolume>30</MusicVolume>"));
		Game.Run(static () =>
		{
			Game.Start();
			Assert.Equal(30, SettingsManager.Settings.MusicVolume);
		}, work);
		Directory.Delete(work, true);
	}

	[Fact]
	public void ALanguageFileIsTakenOnlyWhenItHasEveryListedKey()
	{
		Game.Run(static () =>
		{
			string[] english = File.ReadAllLines(Path.Combine(Host.Root, "Assets/StreamingAssets/Languages/English.lang"));
			// The first line of a language file is its name and the rest are its entries: Copy
			// keeps every English entry under the name COPY, while Short drops one more line, so
			// it lacks one key.
			Game.Put("StreamingAssets/Languages/Copy.lang", string.Join("\n", english.Skip(1).Prepend("COPY")));
			Game.Put("StreamingAssets/Languages/Short.lang", string.Join("\n", english.Skip(2).Prepend("SHORT")));
			Game.Start();
			Assert.Contains("COPY", LanguagesDatabase.GetLanguages());
			Assert.DoesNotContain("SHORT", LanguagesDatabase.GetLanguages());
		});
	}

	[Fact]
	public void ACoreLevelFileIsReadIntoItsMapObject()
	{
		Game.Run(static () =>
		{
			Game.Start();
			// Index 0 is the first of the five core levels the start loads.
			MapObject map = CommunityManager.Instance.CoreLevels[0];
			Assert.True(map.IsCoreLevel);
			Assert.Equal("0-####UI_LVL0_TITLE", map.MapName);
			Assert.Equal("core", map.MapCreatorID);
			Assert.Equal(new Vector3(-3, 0, 0), map.LevelPlayerSpawnLocation);
			Assert.Equal(90, map.LevelPlayerSpawnRotation);
			// These two cells are checked against the values stored in the level file at those
			// positions.
			Assert.Equal(18, map.GetDataAtMapPosition(10, 12));
			Assert.Equal(2, map.GetDataAtMapPosition(13, 13));
			Assert.True(map.CanSaveLevel);
		});
	}
}

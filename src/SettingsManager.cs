/*
 * Holds one shared game-settings object, reads it from and writes it to an XML file, and pushes
 * its values into the audio, graphics, screen and input systems. LoadSettings must run first. It
 * fills the static Settings: with defaults plus a fresh save when no file exists, otherwise from
 * the file, which may be swapped for a cloud copy. It then applies each value, and only on its
 * first call initialises cInput with per-platform bindings. SaveSettings serialises the same
 * static object back and, with Steam enabled, uploads the written bytes. SettingsData also stores
 * named colour sets that are reached by case-insensitive name lookups.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public static class SettingsManager
{	
	
	//xml serialise this class
	[System.Serializable, XmlRoot("Settings")]
	public class SettingsData
	{
		//Class for character customization settings
		[System.Serializable, XmlRoot("CharacterColors")]		
		public class CharacterCustomization
		{
			public string Name;	//Character Name
			public Color ColorOne;
			public Color ColorTwo;
			public Color ColorThree;
			public Color ColorFour;
			
			/// <summary>
			/// Maps a shader-style property name to one of the four slots; any other name,
			/// including one that differs only in case, falls back to ColorOne.
			/// </summary>
			public Color GetColor(string name)
			{
				switch(name)
				{
					case "_ColorOne": return ColorOne;
					case "_ColorTwo": return ColorTwo;
					case "_ColorThree": return ColorThree;
					case "_ColorFour": return ColorFour;
				}
				
				return ColorOne;
			}
			
			/// <summary>
			/// Accepts the same four names as GetColor; an unmatched name leaves every colour
			/// unchanged.
			/// </summary>
			public void SetColor(string name, Color col)
			{
				switch(name)
				{
					case "_ColorOne": ColorOne = col; break;
					case "_ColorTwo": ColorTwo = col; break;
					case "_ColorThree": ColorThree = col; break;
					case "_ColorFour": ColorFour = col; break;
				}
			}
		}

		
		
		public float MusicVolume;
		public float SFXVolume;
		public float VOVolume;
		public int ShadowCascades;
		public LightShadows Shadows;
		public int ShadowQuality;
		public int AA;
		public AnisotropicFiltering AAFilterMode;
		public int ScreenWidth;
		public int ScreenHeight;
		public int TargetRefreshRate;
		public float Brightness;
		public float Contrast;
		public float Gamma;
		public bool Fullscreen;
		public string ActiveLanguage;
		public bool ShowSubtitles;
		public int FpsMode;
		public int CheckpointMode;
		public float MovementDeadzone;
		public float AimingDeadzone;
		
		public float RadialDeadzone
		{
			get
			{
				// The length of the vector (d, d) is d times the square root of 2, and this
				// doubles it, so the default 0.2 gives about 0.566. It has no setter, so
				// XmlSerializer neither writes nor reads it.
				return new Vector2(AimingDeadzone, AimingDeadzone).magnitude * 2.0f;
			}
		}
		

		/// <summary>
		/// Serialised as a Customization element holding one Character element per entry; if the
		/// element is absent from the file, the constructor's four defaults remain.
		/// </summary>
		[XmlArray("Customization"), XmlArrayItem("Character")]
		public CharacterCustomization[] Customization;
		
		/// <summary>
		/// Passed to GameController.SetInitialCharacter by LoadSettings.
		/// </summary>
		public string SelectedCharacter;
		
		/// <summary>
		/// These defaults apply on a first run, as the starting point for Clone, and for any field
		/// a loaded file leaves out. Volumes are on a 0 to 100 scale that LoadSettings divides by
		/// 100.
		/// </summary>
		public SettingsData()
		{
			ActiveLanguage = "ENGLISH";
			SelectedCharacter = "locksley";
			
			MusicVolume = SFXVolume = VOVolume = 100.0f;
			Brightness = 0.0f;
			Contrast = 0.0f;
			Gamma = 1.0f;
			MovementDeadzone = 0.2f;
			AimingDeadzone = 0.2f;
			CheckpointMode = 1;
			ShowSubtitles = true;
			
			FpsMode = 0;
			ShadowCascades = 2;
			Shadows = LightShadows.Soft;
			ShadowQuality = 2;
			AA = 2;
			AAFilterMode = AnisotropicFiltering.Enable;
			ScreenWidth = 1920;
			ScreenHeight = 1080;
			TargetRefreshRate = 30;
			Fullscreen = true;
			
			//Setup customization settings
			Customization = new CharacterCustomization[4];			//For locksley, midge, alan and gisborne
			
			// All four entries start with the same colour in every slot; the Name fields are what
			// GetCharacterCustomization and SetCharacterCustomization match against.
			Customization[0] = new CharacterCustomization();
			Customization[0].Name = "Rob";
			Customization[0].ColorOne = Customization[0].ColorTwo = Customization[0].ColorThree = Customization[0].ColorFour = new Color(211.0f/255.0f, 210.0f/255.0f, 226.0f/255.0f);
			
			Customization[1] = new CharacterCustomization();
			Customization[1].Name = "Alan";
			Customization[1].ColorOne = Customization[1].ColorTwo = Customization[1].ColorThree = Customization[1].ColorFour = new Color(211.0f/255.0f, 210.0f/255.0f, 226.0f/255.0f);
			
			Customization[2] = new CharacterCustomization();
			Customization[2].Name = "Midge";
			Customization[2].ColorOne = Customization[2].ColorTwo = Customization[2].ColorThree = Customization[2].ColorFour = new Color(211.0f/255.0f, 210.0f/255.0f, 226.0f/255.0f);
			
			Customization[3] = new CharacterCustomization();
			Customization[3].Name = "Gisborne";
			Customization[3].ColorOne = Customization[3].ColorTwo = Customization[3].ColorThree = Customization[3].ColorFour = new Color(211.0f/255.0f, 210.0f/255.0f, 226.0f/255.0f);
			
		}
		
		///<summary>
		///Clone current settings
		///</summary>
		public SettingsData Clone()
		{
			// Starts from a default instance, so the copy owns a new Customization array rather
			// than sharing this one's.
			SettingsData clone = new SettingsData();
		
			clone.ShowSubtitles = ShowSubtitles;
			
			clone.Contrast = Contrast;
			clone.Brightness = Brightness;
			clone.Gamma = Gamma;
			
			clone.CheckpointMode = CheckpointMode;
			clone.MovementDeadzone = MovementDeadzone;
			clone.AimingDeadzone = AimingDeadzone;
			
			clone.MusicVolume = MusicVolume;
			clone.SFXVolume = SFXVolume;
			clone.VOVolume = VOVolume;
		
			clone.ShadowCascades = ShadowCascades;
			clone.Shadows = Shadows;
			clone.ShadowQuality = ShadowQuality;
			clone.AA = AA;
			clone.AAFilterMode = AAFilterMode;
			clone.ScreenWidth = ScreenWidth;
			clone.ScreenHeight = ScreenHeight;
			
			clone.FpsMode = FpsMode;
			
			clone.TargetRefreshRate = TargetRefreshRate;
			clone.Fullscreen = Fullscreen;
			
			clone.ActiveLanguage = ActiveLanguage;
			clone.SelectedCharacter = SelectedCharacter;
			
			// Colours are copied by name: a source entry whose Name matches none of the clone's
			// four default names is skipped, and copied entries keep the clone's own Name
			// spelling.
			for(int i=0; i<Customization.Length; i++)
				clone.SetCharacterCustomization(Customization[i].Name, Customization[i].ColorOne, Customization[i].ColorTwo, Customization[i].ColorThree, Customization[i].ColorFour);
						
			return clone;
		}
		
		public CharacterCustomization GetCharacterCustomization(string sName)
		{
			for(int i=0; i<Customization.Length; i++)
			{
				// Both sides are lowercased, so "rob" and "ROB" both find the Rob entry; the first
				// match is returned, and a null sName or entry Name throws here.
				if(Customization[i].Name.ToLower() == sName.ToLower())
					return Customization[i];
			}
			
			// With no match this logs an error and returns null, so callers must check the result.
			Debug.LogError("<b>Cannot find " + sName);
			return null;
		}
		
		public void SetCharacterCustomization(string sName, Color cOne, Color cTwo, Color cThree, Color cFour)
		{
			for(int i=0; i<Customization.Length; i++)
			{
				// Only the first case-insensitive match is updated; with no match the call changes
				// nothing and logs nothing.
				if(Customization[i].Name.ToLower() == sName.ToLower())
				{
					Customization[i].ColorOne = cOne;
					Customization[i].ColorTwo = cTwo;
					Customization[i].ColorThree = cThree;
					Customization[i].ColorFour = cFour;
					break;
				}
			}
		}
	}	
	
	
	/// <summary>
	/// Shared state for the whole game: null until LoadSettings assigns it, and read by
	/// SaveSettings and the control setup methods.
	/// </summary>
	public static SettingsData Settings;
	
	/// <summary>
	/// Set on the first LoadSettings call, so later reloads reapply the settings without calling
	/// cInput.Init or rebinding controls again.
	/// </summary>
	public static bool bCInputLoaded = false;
	
	public static void LoadSettings()
	{
		// Only the local file's existence decides the branch; the Steam copy is consulted only
		// when that file is present.
		if(!File.Exists(Path.Combine(Application.streamingAssetsPath, "Settings.xml")))
		{
			Settings = new SettingsData();
			// A first run takes the last entry of Screen.resolutions, then saves at once so the
			// next start finds the file.
			Settings.ScreenHeight = Screen.resolutions[Screen.resolutions.Length - 1].height;
			Settings.ScreenWidth = Screen.resolutions[Screen.resolutions.Length - 1].width;

			SaveSettings();		
		}
		else
		{
			//Load Settings
			XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
			string path = Path.Combine(Application.streamingAssetsPath, "Settings.xml");
			// A non-empty cloud copy is written to a file under persistentDataPath and read in
			// place of the local one; a null or empty result keeps the local path.
			if(CommunityManager.SteamEnabled)
			{
				byte[] bytes = SteamIntegration.LoadFile("Settings.xml");
				if(bytes != null && bytes.Length > 0)
				{
					File.WriteAllBytes(Application.persistentDataPath + "/set", bytes);
					path = Application.persistentDataPath + "/set";
				}
			}
			using (Stream stream = File.Open(path, FileMode.Open))
			{
				// XML that does not deserialise as SettingsData makes Deserialize throw before
				// Settings is assigned.
				Settings = serializer.Deserialize(stream) as SettingsData;
			}
		}
		
		LanguagesDatabase.SetActiveLanguage(Settings.ActiveLanguage);
		
		// Stored volumes run from 0 to 100 and the categories take 0 to 1, so 75 becomes 0.75.
		AudioController.SetCategoryVolume("Music", Settings.MusicVolume/100.0f);
		AudioController.SetCategoryVolume("Sound Effects", Settings.SFXVolume/100.0f);
		AudioController.SetCategoryVolume("Voiceover", Settings.VOVolume/100.0f);
		
		QualitySettings.shadowCascades = Settings.ShadowCascades;
		QualitySettings.antiAliasing = Settings.AA;
		QualitySettings.anisotropicFiltering = Settings.AAFilterMode;
		
		int height = Settings.ScreenHeight;
		int width = Settings.ScreenWidth;
		
		// Checks the saved size against the display's modes. The scan stops at an exact match and,
		// until then, records the lowest-height mode it has seen. For example, a saved 2560x1440
		// with modes 1280x720 and 1920x1080 finds no match, so 1280x720 is used.
		bool found = false;
		int minHeight = 99999;
		int minWidth = 99999;
		for(int i=0; i<Screen.resolutions.Length; i++)
		{
			if(Screen.resolutions[i].height == height && Screen.resolutions[i].width == width)
			{
				found = true;
				break;
			}
			else if(Screen.resolutions[i].height < minHeight)
			{
				minHeight = Screen.resolutions[i].height;
				minWidth = Screen.resolutions[i].width;
			}
		}
		
		if(!found)
		{
			height = minHeight;
			width = minWidth;
		}
		
		// The refresh rate comes straight from settings; only width and height are checked above.
		Screen.SetResolution(width, height, Settings.Fullscreen, Settings.TargetRefreshRate);
		
		// Needs a GameObject tagged MainLight with a Light, and one named gameController with a
		// GameController, in the loaded scene; if either is missing, this throws.
		Light light = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
		light.shadows = Settings.Shadows;
		
		GameObject.Find("gameController").GetComponent<GameController>().SetInitialCharacter(Settings.SelectedCharacter);
		
		// FpsMode 1 caps the rate at 30 and 2 at 60; any other value is handled like 0.
		switch(Settings.FpsMode)
		{
			case 0: default: Application.targetFrameRate = 0; break; //No limit
			case 1: Application.targetFrameRate = 30; break;
			case 2: Application.targetFrameRate = 60; break;
		}
		
		if(!bCInputLoaded)
		{
			//Setup controls
			bCInputLoaded = true;
			// Init runs before any bindings are set, and the switch below picks one binding set;
			// Linux, Xbox and PlayStation reuse the PC set.
			cInput.Init();
			
			switch(Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.OSXDashboardPlayer: SetupControlsOSX(); break;
				
				case RuntimePlatform.LinuxPlayer: SetupControlsLinux(); break;
				
				case RuntimePlatform.XBOX360:
				case RuntimePlatform.XboxOne: SetupControlsXBOX(); break;
				
				case RuntimePlatform.PS3:
				case RuntimePlatform.PSP2:
				case RuntimePlatform.PS4: 
				case RuntimePlatform.PSM: SetupControlsPS(); break;	

				default: SetupControlsPC(); break;	
			}				
		}
	}
	
	/// <summary>
	/// Each SetKey names an action, then a joystick input and, where given, a keyboard or mouse
	/// input. SetAxis builds a named axis from a negative and a positive action, so swapping the
	/// two inverts it. Several keys serve more than one action; DownArrow, for example, drives
	/// lookDown, dPadDown, menuDown and mDown.
	/// </summary>
	private static void SetupControlsPC()
	{
		cInput.SetKey("moveUp", "Joy1 Axis 2-", "W");
		cInput.SetKey("moveDown", "Joy1 Axis 2+", "S");
		cInput.SetKey("moveLeft", "Joy1 Axis 1-", "A");
		cInput.SetKey("moveRight", "Joy1 Axis 1+", "D");

		cInput.SetKey("lookDown", "Joy1 Axis 5+", "DownArrow");
		cInput.SetKey("lookUp", "Joy1 Axis 5-", "UpArrow");
		cInput.SetKey("lookLeft", "Joy1 Axis 4-", "LeftArrow");
		cInput.SetKey("lookRight", "Joy1 Axis 4+", "RightArrow");
		
		cInput.SetKey("pause", "Joystick1Button7","Escape");
		
		// On this layout the d-pad is read from joystick axes 6 and 7, whereas the OSX set reads
		// it as buttons.
		cInput.SetKey("dPadDown", "Joy1 Axis 7-", "DownArrow");
		cInput.SetKey("dPadUp", "Joy1 Axis 7+", "UpArrow");
		cInput.SetKey("dPadLeft", "Joy1 Axis 6-", "LeftArrow");
		cInput.SetKey("dPadRight", "Joy1 Axis 6+", "RightArrow");
		
		cInput.SetKey("back", "Joystick1Button1", "Escape");
		cInput.SetKey("editSectionScrollLeft", "Joystick1Button4", "Q");
		cInput.SetKey("editSectionScrollRight", "Joystick1Button5", "E");
		
		cInput.SetKey("leftTrigPos", "Joy1 Axis 9+", "LeftShift");
		cInput.SetKey("rightTrigPos", "Joy1 Axis 10+", KeyCode.Mouse0.ToString());
		
		cInput.SetKey("debugCam", "Joystick1Button17", "P");
		cInput.SetKey("whistle", "Joystick1Button2", "C");
		cInput.SetKey("contextAction", "Joystick1Button0", "Space");
		cInput.SetKey("reset", "Joystick1Button3", "R");
		
		cInput.SetKey("menuDown", "Joy1 Axis 5+", "DownArrow");
		cInput.SetKey("menuUp", "Joy1 Axis 5-", "UpArrow");
		cInput.SetKey("menuLeft", "Joy1 Axis 4-", "LeftArrow");
		cInput.SetKey("menuRight", "Joy1 Axis 4+", "RightArrow");
		
		cInput.SetKey("menuXButton", "Joystick1Button2");
		
		cInput.SetKey("mDown", "Joy1 Axis 2+", "DownArrow");
		cInput.SetKey("mUp", "Joy1 Axis 2-", "UpArrow");
		cInput.SetKey("mLeft", "Joy1 Axis 1-", "LeftArrow");
		cInput.SetKey("mRight", "Joy1 Axis 1+", "RightArrow");
		
		cInput.SetKey("menuAction", "Joystick1Button0", KeyCode.Return.ToString());
		cInput.SetKey("menuBack", "Joystick1Button1", KeyCode.Escape.ToString());
		cInput.SetKey("menuStart", "Joystick1Button7", KeyCode.Return.ToString());
		
		cInput.SetAxis("Vertical", "moveDown", "moveUp");
		cInput.SetAxis("Horizontal", "moveLeft", "moveRight");
		
		cInput.SetAxis("MenuVertical", "mDown", "mUp");
		cInput.SetAxis("MenuHorizontal", "mLeft", "mRight");
		
		cInput.SetAxis("DPadVert", "dPadDown", "dPadUp");
		cInput.SetAxis("DPadHoriz", "dPadLeft", "dPadRight");
		
		// MenuVert lists mUp first, so it runs opposite to MenuVertical, which is built from the
		// same two actions.
		cInput.SetAxis("MenuVert", "mUp", "mDown");
		cInput.SetAxis("MenuHoriz", "mLeft", "mRight");

		cInput.SetAxis("VerticalLook", "lookUp", "lookDown");
		cInput.SetAxis("HorizontalLook", "lookLeft", "lookRight");	
		// Only the movement deadzone reaches cInput here; the very large sensitivity and gravity
		// make axes jump to their target and back to rest with no ramp.
		cInput.deadzone = Settings.MovementDeadzone;
		cInput.sensitivity = 1000000.0f;
		cInput.gravity = 1000000.0f;
	}
	
	/// <summary>
	/// Uses the same action names as SetupControlsPC but with macOS joystick numbering: look uses
	/// axes 3 and 4, the triggers use axes 5 and 6, and the d-pad uses buttons 5 to 8.
	/// </summary>
	private static void SetupControlsOSX()
	{
		cInput.SetKey("moveUp", "Joy1 Axis 2-", "W");
		cInput.SetKey("moveDown", "Joy1 Axis 2+", "S");
		cInput.SetKey("moveLeft", "Joy1 Axis 1-", "A");
		cInput.SetKey("moveRight", "Joy1 Axis 1+", "D");
		
		cInput.SetKey("lookDown", "Joy1 Axis 4+", "DownArrow");
		cInput.SetKey("lookUp", "Joy1 Axis 4-", "UpArrow");
		cInput.SetKey("lookLeft", "Joy1 Axis 3-", "LeftArrow");
		cInput.SetKey("lookRight", "Joy1 Axis 3+", "RightArrow");
		
		cInput.SetKey("pause", "Joystick1Button9","Escape");
		cInput.SetKey("dPadDown", "Joystick1Button6", "DownArrow");
		cInput.SetKey("dPadUp", "Joystick1Button5", "UpArrow");
		cInput.SetKey("dPadLeft", "Joystick1Button7", "LeftArrow");
		cInput.SetKey("dPadRight", "Joystick1Button8", "RightArrow");
		
		cInput.SetKey("back", "Joystick1Button17", "Escape");
		cInput.SetKey("editSectionScrollLeft", "Joystick1Button13", "Q");
		cInput.SetKey("editSectionScrollRight", "Joystick1Button14", "E");
		
		cInput.SetKey("leftTrigPos", "Joy1 Axis 5+", "LeftShift");
		cInput.SetKey("rightTrigPos", "Joy1 Axis 6+", KeyCode.Mouse0.ToString());
		
		cInput.SetKey("debugCam", "Joystick1Button17", "P");
		cInput.SetKey("whistle", "Joystick1Button18", "C");
		cInput.SetKey("contextAction", "Joystick1Button16", "Space");
		cInput.SetKey("reset", "Joystick1Button19", "R");
		
		cInput.SetKey("menuDown", "Joy1 Axis 2+", "DownArrow");
		cInput.SetKey("menuUp", "Joy1 Axis 2-", "UpArrow");
		cInput.SetKey("menuLeft", "Joy1 Axis 1-", "LeftArrow");
		cInput.SetKey("menuRight", "Joy1 Axis 1+", "RightArrow");
		
		cInput.SetKey("mDown", "Joy1 Axis 2+", "DownArrow");
		cInput.SetKey("mUp", "Joy1 Axis 2-", "UpArrow");
		cInput.SetKey("mLeft", "Joy1 Axis 1-", "LeftArrow");
		cInput.SetKey("mRight", "Joy1 Axis 1+", "RightArrow");
		
		cInput.SetKey("menuAction", "Joystick1Button16", KeyCode.Return.ToString());
		cInput.SetKey("menuBack", "Joystick1Button17", KeyCode.Escape.ToString());
		cInput.SetKey("menuStart", "Joystick1Button9", KeyCode.Return.ToString());
		
		cInput.SetKey("menuXButton", "Joystick1Button18");
		
		cInput.SetAxis("Vertical", "moveDown", "moveUp");
		cInput.SetAxis("Horizontal", "moveLeft", "moveRight");
		
		cInput.SetAxis("MenuVertical", "mDown", "mUp");
		cInput.SetAxis("MenuHorizontal", "mLeft", "mRight");
		
		cInput.SetAxis("DPadVert", "dPadDown", "dPadUp");
		cInput.SetAxis("DPadHoriz", "dPadLeft", "dPadRight");
		
		cInput.SetAxis("MenuVert", "mUp", "mDown");
		cInput.SetAxis("MenuHoriz", "mLeft", "mRight");

		cInput.SetAxis("VerticalLook", "lookUp", "lookDown");
		cInput.SetAxis("HorizontalLook", "lookLeft", "lookRight");	
		cInput.deadzone = Settings.MovementDeadzone;
		cInput.sensitivity = 1000000.0f;
		cInput.gravity = 1000000.0f;
	}
	
	private static void SetupControlsLinux()
	{
		SetupControlsPC();
	}
	
	private static void SetupControlsXBOX()
	{
		SetupControlsPC();
	}
	
	private static void SetupControlsPS()
	{
		SetupControlsPC();
	}
	
	
	/// <summary>
	/// Overwrites Settings.xml in the streaming assets folder with UTF-8 XML of the static
	/// Settings. With Steam enabled, it then reads the written bytes back and uploads them under
	/// the same file name, where LoadSettings looks on its next run.
	/// </summary>
	public static void SaveSettings()
	{
		//Save Settings
		XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
		
		string path = Path.Combine(Application.streamingAssetsPath, "Settings.xml");
		Encoding UTF8 = Encoding.GetEncoding("UTF-8");
		using (StreamWriter stream = new StreamWriter(path, false, UTF8))
		{
			serializer.Serialize(stream, Settings);
		}
		
		if(CommunityManager.SteamEnabled)
		{
			byte[] bytes = File.ReadAllBytes(path);
			SteamIntegration.WriteFile("Settings.xml", bytes, true);
		}
	}
}

/*
 * Tracks one player's story progress and drives the content tied to it: completed maps, core and
 * total completion counts, tutorial flags, character unlocks, timed voice-over dialogue with
 * subtitles, and cutscenes. All of this lives in one static SimpleJSON tree. The static properties
 * read and write that tree, SaveProgressionSettings turns it into base64 text and bytes for Steam
 * storage or a local file, and LoadProgressionSettings reverses the process. After each scene load
 * other than loadGame, the persistent instance runs Load, which calls Start to rebuild the
 * defaults and then reads the save over them. A level runs PrepareForNewLevel at its start,
 * CheckToPlayDialogue and CheckToPlayCutscene during play, and CheckMapProgression at its end,
 * which updates counts, achievements and tutorial flags and then saves. Dialogue progress is kept
 * in _activeRatchetData, so an interrupted voice-over can resume from its current subtitle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using SimpleJSON;
using UnityEngine;
using SystemInfo = UnityEngine.SystemInfo;
using Random = UnityEngine.Random;

/// <summary>
/// Requiring these components means adding this one in the editor adds LeaderboardManager and
/// AchievementManager as well. Nearly all state is static, so other code uses the static members,
/// and it uses Instance only where a coroutine or a scene reference is needed.
/// </summary>
[RequireComponent(typeof (LeaderboardManager))]
[RequireComponent(typeof(AchievementManager))]
public class ProgressionManager : MonoBehaviour
{
    #region Public Events

    /// <summary>
    /// FinishCutscene raises OnCutsceneEnded after a non-final cutscene and passes the map that
    /// CheckToPlayCutscene stored when it started the cutscene.
    /// </summary>
    public delegate void dCutsceneEnded(MapObject obj);
    public delegate void dPadStateChange(bool toggle);
    public static event dCutsceneEnded OnCutsceneEnded;
    /// <summary>
    /// Update fires this once for each change of GamePadActive and passes the new value; writing
    /// the same value again fires nothing.
    /// </summary>
    public static event dPadStateChange OnGamePadStateChange;

    #endregion

    /// <summary>
    /// Set by PlayFinalCutscene and cleared in FinishCutscene, which uses it to choose the
    /// end-of-game branch.
    /// </summary>
    public static bool FinalCutscenePlaying = false;
    /// <summary>
    /// The first Awake sets this; any later instance destroys its own GameObject. Static helpers
    /// that call Instance therefore depend on the first instance still existing.
    /// </summary>
    public static ProgressionManager Instance;
    public GameObject SteamObject;

    /// <summary>
    /// Written to the "Version" key on every save and on Reset.
    /// </summary>
    private readonly int CURRENT_VERSION = 5;
    
    //Community stuff
    public static float LastDialogueHideTime = 0;

    //"Bools" that we store
    public static bool EndOfLevel = false;
    public static bool DidCompleteLastLevel = false;
    public static bool LockPadStateChange = false;
    /// <summary>
    /// Allows Update's F9 key to toggle the debug overlay. Start sets it in the editor, and in a
    /// build only when a particular command-line argument is present.
    /// </summary>
    public static bool AllowDebugMode = false;
    public static bool IsAuthorizedDeveloper = false;

    /// <summary>
    /// The GamePadActive value Update saw on the previous frame, used to detect a change.
    /// </summary>
    private static bool oldPad = false;
    public Canvas GameCanvas;
    public GameObject scr_GameControllerObject;
    public GameObject CurrentPlayerObject;

    //Settings
    private static Dictionary<string, object> _progressionSettings;

    private static SubtitleManager _subtitleManager;

    #region Global Directives

    public string LevelToResetForEGXGDCDemo;

    #endregion Global Directives

    /// <summary>
    /// The F key on the debug overlay toggles this. While it is on, CheckToPlayDialogue picks
    /// dialogue by the completion count rounded down to a multiple of five and ignores played
    /// flags.
    /// </summary>
    static bool _bForceDialogue = false;

    /// <summary>
    /// FinishCutscene reads this controller's SceneReference to know which cutscene entry to mark
    /// as played.
    /// </summary>
    private static CutsceneController _activeCutscene;
    /// <summary>
    /// EndCutscene clears this, so CheckToPlayCutscene starts nothing more until
    /// CheckMapProgression or Reset sets it again.
    /// </summary>
    public static bool CanPlayCutscene = true;
    /// <summary>
    /// PlayCutscene sets this and EndCutscene clears it. It blocks a second cutscene from starting
    /// and keeps the subtitle loop in _LoadCutsceneAndPlay running.
    /// </summary>
    private static bool _bIsPlayingCutscene;
    public Camera GameCamera;

    public static bool GameActive = false;
    //Prevent dialogue from being played in the Level Designer
    public static bool EditorDialogueLock = false;
    public static bool PreventDeath = false;
    private GUIStyle boxStyle;
    /// <summary>
    /// Load rebuilds this on every scene load from the CutsceneController objects in the scene,
    /// keyed by GameObject name.
    /// </summary>
    private static Dictionary<string, CutsceneController> _cutscenes;

    /// <summary>
    /// From this completion count upward, DetermineLevelMusic stops using the ranges and picks a
    /// random track.
    /// </summary>
    private static int _musicLevelCap = 100;

    public static bool GamePadActive = false;
    private static GameObject _resultsRef;
    /// <summary>
    /// The map passed to CheckToPlayCutscene; OnCutsceneEnded listeners receive it when the
    /// cutscene finishes.
    /// </summary>
    private static MapObject _cutsceneMapObject;
    /// <summary>
    /// Holds the saved progression: counts, the map list, tutorial flags, character unlocks, and
    /// dialogue and cutscene entries with their played flags. Every static property reads it
    /// directly, so Start, Reset or a load must create it before any of them is used.
    /// </summary>
    private static JSONClass _progressionJSON;
    /// <summary>
    /// Inclusive ranges of completion counts, filled in Start and checked by IsLevelMuted,
    /// DoesGisborneHaveOwnership and DetermineLevelMusic.
    /// </summary>
    private static List<LevelRange> _muteRanges;
    private static List<LevelRange> _gisborneOwnershipRanges;
    private static Dictionary<string, LevelRange> _musicRanges;
    /// <summary>
    /// Reset creates or clears this list, and ExportCutscenes joins it into text.
    /// </summary>
    private static List<string> _completedCutscenes;
    /// <summary>
    /// In-memory copy of the saved mapsCompleted array, used for fast Contains checks.
    /// CheckMapProgression adds to both, which keeps them matching.
    /// </summary>
    private static List<string> _completedMaps;

    private static bool _bShowDebug = false;
    public GameObject CoreGameObject;

    /// <summary>
    /// Maps a tutorial object name to its language key. "Toilet" uses the Sink text but keeps a
    /// completion flag of its own.
    /// </summary>
    private static Dictionary<string, string> _tutorialMessages;
    /// <summary>
    /// GetTutorialText adds each name it is asked for after PrepareForNewLevel has created this
    /// list. CheckMapProgression turns those names into completion flags when the level ends.
    /// </summary>
    private static List<string> _tutorialsViewedThisLevel;
    private static Dictionary<string, string> _keyDisplayNames;

    public static bool IsDialoguePlaying;
    public static DialogueSetup CurrentlyPlayingDialogue;
    /// <summary>
    /// A single waiting slot. CheckToPlayDialogue fills it only when it is empty, so any further
    /// request made while one is waiting is dropped.
    /// </summary>
    public static DialogueSetup QueuedPlayingDialogue;
    private static LanguagesDatabase _languagesDatabase;
    private static MapObject _currentMap;
    public static bool IgnoreMenuAction;
    public static bool IgnoreMoveAction;

    /// <summary>
    /// Frame-timing values saved before a cutscene forces 60 fps; FinishCutscene puts them back.
    /// </summary>
    private static int _initialVSync;
    private static int _initialTargetFramerate;
    private static int _initialCaptureFramerate;
    private Vector3 _lastMousePosition;

    /// <summary>
    /// Turns cInput joystick text into the icon-name suffix used under Resources/UI. The key is
    /// either a button number or an axis number with a sign. GetSpriteForAction looks names up in
    /// _winBindings.
    /// </summary>
    private static Dictionary<string, string> _winBindings;
    private static Dictionary<string, string> _osxBindings;

    /// <summary>
    /// Prefabs loaded from Resources, keyed by resolved icon name. Each icon is loaded once, and
    /// every request gets a new instance of it.
    /// </summary>
    private static Dictionary<string, GameObject> _iconCache;
    private static List<string> _specialKeyNames;
    /// <summary>
    /// Tracks progress through the current voice-over: its audio object, subtitle list and subtitle
    /// index. It survives an interruption, so while VORatchetActive is set, CheckToPlayDialogue
    /// resumes from here instead of choosing again.
    /// </summary>
    private static VORatchetData _activeRatchetData = new VORatchetData();

    /// <summary>
    /// Rebuilds the "Dialogue" node with one DialogueSetup entry per story line, keyed d0 to d19.
    /// Any entries and played flags already present are replaced. CheckToPlayDialogue later reads
    /// TriggeredAtLevel and HasBeenPlayed from these entries.
    /// </summary>
    private void InitialiseDialogue()
    {
        _progressionJSON["Dialogue"] = new JSONClass();
        //The dialogue entries themselves
        _progressionJSON["Dialogue"]["d0"] = new DialogueSetup("d0", 0, 0.25f, new[] { "VO_FULL_STORYDIALOGUE1" });
        _progressionJSON["Dialogue"]["d1"] = new DialogueSetup("d1", 2, 0.25f, new[] { "VO_FULL_STORYDIALOGUE2" });
        _progressionJSON["Dialogue"]["d2"] = new DialogueSetup("d2", 9, 0.25f, new[] { "VO_FULL_STORYDIALOGUE3" });
        _progressionJSON["Dialogue"]["d3"] = new DialogueSetup("d3", 15, 0.25f, new[] { "VO_FULL_STORYDIALOGUE4" });
        _progressionJSON["Dialogue"]["d4"] = new DialogueSetup("d4", 19, 0.25f, new[] { "VO_FULL_STORYDIALOGUE5" });
        _progressionJSON["Dialogue"]["d5"] = new DialogueSetup("d5", 23, 0.25f, new[] { "VO_FULL_STORYDIALOGUE6" });
        _progressionJSON["Dialogue"]["d6"] = new DialogueSetup("d6", 28, 0.25f, new[] { "VO_FULL_STORYDIALOGUE7" });
        _progressionJSON["Dialogue"]["d7"] = new DialogueSetup("d7", 33, 0.25f, new[] { "VO_FULL_STORYDIALOGUE8" });
        _progressionJSON["Dialogue"]["d8"] = new DialogueSetup("d8", 38, 0.25f, new[] { "VO_FULL_STORYDIALOGUE9" });
        _progressionJSON["Dialogue"]["d9"] = new DialogueSetup("d9", 44, 0.25f, new[] { "VO_FULL_STORYDIALOGUE10" });
        _progressionJSON["Dialogue"]["d10"] = new DialogueSetup("d10", 50, 0.25f, new[] { "VO_FULL_STORYDIALOGUE11" });
        _progressionJSON["Dialogue"]["d11"] = new DialogueSetup("d11", 55, 0.25f, new[] { "VO_FULL_STORYDIALOGUE12" });
        _progressionJSON["Dialogue"]["d12"] = new DialogueSetup("d12", 60, 0.25f, new[] { "VO_FULL_STORYDIALOGUE13" });
        _progressionJSON["Dialogue"]["d13"] = new DialogueSetup("d13", 64, 0.25f, new[] { "VO_FULL_STORYDIALOGUE14" });
        _progressionJSON["Dialogue"]["d14"] = new DialogueSetup("d14", 73, 0.25f, new[] { "VO_FULL_STORYDIALOGUE15" });
        _progressionJSON["Dialogue"]["d15"] = new DialogueSetup("d15", 77, 0.25f, new[] { "VO_FULL_STORYDIALOGUE16" });
        _progressionJSON["Dialogue"]["d16"] = new DialogueSetup("d16", 82, 0.25f, new[] { "VO_FULL_STORYDIALOGUE17" });
        _progressionJSON["Dialogue"]["d17"] = new DialogueSetup("d17", 87, 0.25f, new[] { "VO_FULL_STORYDIALOGUE18" });
        _progressionJSON["Dialogue"]["d18"] = new DialogueSetup("d18", 92, 0.25f, new[] { "VO_FULL_STORYDIALOGUE19" });
        _progressionJSON["Dialogue"]["d19"] = new DialogueSetup("d19", 96, 0.25f, new[] { "VO_FULL_STORYDIALOGUE20" });
    }

    /// <summary>
    /// Rebuilds the "Cutscenes" node with three entries in a fixed order and clears every
    /// hasBeenPlayed flag. The order matters: CheckToPlayCutscene scans only the first two entries,
    /// and CanPlayFinalCutscene finds the third by position.
    /// </summary>
    private void InitialiseCutscenes()
    {
        _progressionJSON["Cutscenes"] = new JSONClass();
        //The cutscene entries themselves
        var cutsceneStructure = new JSONClass();
        // PlayCutscene uses cutsceneSourceScene to look up the controller in _cutscenes, so it
        // must match that controller's GameObject name exactly.
        cutsceneStructure["cutsceneSourceScene"] = new JSONData("Vol_Cutscene01");
        cutsceneStructure["triggeredAtLevel"] = new JSONData(0);
        cutsceneStructure["triggeredSpecialEvent"] = new JSONData("StartOfGame");
        cutsceneStructure["hasBeenPlayed"] = new JSONData(false);
        _progressionJSON["Cutscenes"]["Vol_Cutscene01"] = cutsceneStructure;

        cutsceneStructure = new JSONClass();
        cutsceneStructure["cutsceneSourceScene"] = new JSONData("Vol_Cutscene02");
        cutsceneStructure["hasBeenPlayed"] = new JSONData(false);
        // CheckToPlayCutscene accepts a trigger only when it is below the total count plus one, so
        // this entry becomes due once 69 maps are counted.
        cutsceneStructure["triggeredAtLevel"] = new JSONData(69);
        cutsceneStructure["triggeredSpecialEvent"] = new JSONData("None");
        _progressionJSON["Cutscenes"]["Vol_Cutscene02"] = cutsceneStructure;

        cutsceneStructure = new JSONClass();
        cutsceneStructure["cutsceneSourceScene"] = new JSONData("Vol_Cutscene03");
        cutsceneStructure["hasBeenPlayed"] = new JSONData(false);
        cutsceneStructure["triggeredAtLevel"] = new JSONData(100);
        cutsceneStructure["triggeredSpecialEvent"] = new JSONData("EndOfGame");
        _progressionJSON["Cutscenes"]["Vol_Cutscene03"] = cutsceneStructure;
    }


    /// <summary>
    /// Builds a width-by-height texture filled with a single colour; OnGUI uses a 2 by 2
    /// translucent green one as the debug box background. Apply uploads the pixels written by
    /// SetPixels.
    /// </summary>
    private Texture2D MakeTex( int width, int height, Color col )
        {
            var pix = new Color[width * height];
     
            for( var i = 0; i < pix.Length; i++ )
                pix[i] = col;
     
            var result = new Texture2D( width, height );
            result.SetPixels( pix );
            result.Apply();
     
            return result;
        }

    /// <summary>
    /// Makes the first instance the singleton and keeps it alive across scenes. A copy created by a
    /// later scene destroys its own GameObject and returns before reaching DontDestroyOnLoad.
    /// </summary>
    void Awake ()
    {
        if (Instance == null)
            Instance = this;

        // If instance already exists and it's not this:
        if (Instance != null && Instance != this)
        {
            // Destroy this game object to retain the instance of the singleton we have created
            Destroy(gameObject);
            return;
        }

        // Stops the destruction of a singleton object
        DontDestroyOnLoad(gameObject);
		

    }

    /// <summary>
    /// Runs on the persistent instance after every scene load. The loadGame scene is skipped; for
    /// any other scene it enables SteamObject and starts Load, which waits a frame before it
    /// searches the scene.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        scr_GameControllerObject = GameObject.Find("gameController");
        if (Application.loadedLevelName != "loadGame")
        {
            SteamObject.SetActive(true);
            StartCoroutine(Load());
        }
        _lastMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Reinitialises per-scene and save state over several frames, in a fixed order: collect
    /// cutscene controllers, call Start to rebuild the defaults, then LoadProgressionSettings to
    /// replace them with the save. Reversing the last two steps would let the defaults overwrite
    /// the loaded tree and empty the completed-map list.
    /// </summary>
    IEnumerator Load()
    {
        yield return null;
        scr_GameControllerObject = GameObject.Find("gameController");
        // The languages database is created once and kept across scenes, whereas the subtitle
        // manager is created anew on each load.
        if (_languagesDatabase == null)
            _languagesDatabase = new LanguagesDatabase();

        _subtitleManager = new SubtitleManager();
       

        // Because the key is the GameObject name, a cutscene can play only if its object is named
        // exactly like its cutsceneSourceScene entry, for example Vol_Cutscene02.
        _cutscenes = new Dictionary<string, CutsceneController>();
        var cs = FindObjectsOfType<CutsceneController>();
        for (var i = 0; i < cs.Length; i++)
        {
            _cutscenes[cs[i].gameObject.name] = cs[i];
        }

        yield return null;
        Start();
        // SendMessage calls StartupMessage on this GameObject's components before the save is
        // read.
        this.gameObject.SendMessage("StartupMessage");
        LoadProgressionSettings();
        
        // The binding tables are rebuilt on every load. Buttons are keyed by number and axes by
        // number plus sign, so button 3 resolves to "Y" and axis 9 positive resolves to "LT".
        _iconCache = new Dictionary<string, GameObject>();
        _winBindings = new Dictionary<string, string>();
        _osxBindings = new Dictionary<string, string>();
        _specialKeyNames = new List<string>();
        _winBindings["0"] = "A";
        _winBindings["1"] = "B";
        _winBindings["2"] = "X";
        _winBindings["3"] = "Y";
        _winBindings["4"] = "LB";
        _winBindings["5"] = "RB";
        _winBindings["6"] = "BACK";
        _winBindings["7"] = "START";
        _winBindings["8"] = "LTHUMB";
        _winBindings["9"] = "RTHUMB";
       

        _winBindings["1+"] = "LThumb_Right";
        _winBindings["1-"] = "LThumb_Left";
        _winBindings["2+"] = "LThumb_Down";
        _winBindings["2-"] = "LThumb_Up";

        _winBindings["4+"] = "RThumb_Right";
        _winBindings["4-"] = "RThumb_Left";
        _winBindings["5+"] = "RThumb_Down";
        _winBindings["5-"] = "RThumb_Up";

        _winBindings["6+"] = "DPad_Right";
        _winBindings["6-"] = "DPad_Left";
        _winBindings["7+"] = "DPad_Down";
        _winBindings["7-"] = "DPad_Up";

        _winBindings["9+"] = "LT";
        _winBindings["10+"] = "RT";

        // The OSX table assigns different numbers to the same buttons and puts the D-pad on
        // buttons 5 to 8 instead of on axes.
        _osxBindings["16"] = "A";
        _osxBindings["17"] = "B";
        _osxBindings["18"] = "X";
        _osxBindings["19"] = "Y";
        _osxBindings["13"] = "LB";
        _osxBindings["14"] = "RB";
        _osxBindings["10"] = "BACK";
        _osxBindings["9"] = "START";
        _osxBindings["11"] = "LTHUMB";
        _osxBindings["12"] = "RTHUMB";

        _osxBindings["5"] = "DPad_Right";
        _osxBindings["6"] = "DPad_Left";
        _osxBindings["7"] = "DPad_Down";
        _osxBindings["8"] = "DPad_Up";

        _osxBindings["1+"] = "LThumb_Right";
        _osxBindings["1-"] = "LThumb_Left";
        _osxBindings["2+"] = "LThumb_Down";
        _osxBindings["2-"] = "LThumb_Up";

        _osxBindings["3+"] = "RThumb_Right";
        _osxBindings["3-"] = "RThumb_Left";
        _osxBindings["4+"] = "RThumb_Down";
        _osxBindings["4-"] = "RThumb_Up";

        _osxBindings["5+"] = "LT";
        _osxBindings["6+"] = "RT";
        yield return null;

        cInput.ResetInput("editSectionScrollLeft");
        cInput.ResetInput("editSectionScrollRight");
        cInput.ResetInput("back");
        cInput.ResetInput("menuBack");
    }

    //use to init game router stuff
    private void Start()
    {
        // Rebuilds the in-memory defaults: a new completed-map list, a new tree holding only
        // dialogue and cutscene entries, and the range, music and tutorial tables. Unity calls
        // this once, and Load calls it again after each scene load, so each call discards the
        // current tree until LoadProgressionSettings or Reset replaces it.
        _completedMaps = new List<string>();
        _progressionJSON = new JSONClass();
        if(_languagesDatabase == null)
            _languagesDatabase = new LanguagesDatabase();
        
        InitialiseDialogue();
        InitialiseCutscenes();

        cInput.allowDuplicates = true; //Default scripts don't let you do the bindings we want. Things will behave strangely

        for (int i = 0; i < _progressionJSON["Progression"]["mapsCompleted"].Count; i++)
        {
            _completedMaps.Add(_progressionJSON["Progression"]["mapsCompleted"][i].Value);
        }

        _muteRanges = new List<LevelRange>();
        _gisborneOwnershipRanges = new List<LevelRange>();
        _musicRanges = new Dictionary<string, LevelRange>();
        _tutorialMessages = new Dictionary<string, string>();

        // Both ends are inclusive, so IsLevelMuted is true for counts 9 to 19 and 69 to 96.
        _muteRanges.Add(new LevelRange(9, 19));
        _muteRanges.Add(new LevelRange(69, 96));
        _gisborneOwnershipRanges.Add(new LevelRange(75, 100));

        // Inclusive ranges that cover 0 to 99 with no gaps. DetermineLevelMusic returns the first
        // one containing the count; for example, 72 falls in 69 to 79 and gives track6.
        _musicRanges.Add("track7", new LevelRange(0, 9));
        _musicRanges.Add("track1", new LevelRange(10, 19));
        _musicRanges.Add("track3", new LevelRange(20, 29));
        _musicRanges.Add("track5", new LevelRange(30, 39));
        _musicRanges.Add("track8", new LevelRange(40, 49));
        _musicRanges.Add("track9", new LevelRange(50, 59));
        _musicRanges.Add("track4", new LevelRange(60, 68));
        _musicRanges.Add("track6", new LevelRange(69, 79));
        _musicRanges.Add("track2", new LevelRange(80, 89));
        _musicRanges.Add("track10", new LevelRange(90, 99));

        _tutorialMessages.Add("bugle", "UI_CONTEXT_HELP_BUGLE");
        _tutorialMessages.Add("figment", "UI_CONTEXT_HELP_FIGMENT");
        _tutorialMessages.Add("masquerade", "UI_CONTEXT_HELP_MASQUERADE");
        _tutorialMessages.Add("oud", "UI_CONTEXT_HELP_OUD");
        _tutorialMessages.Add("blackjack", "UI_CONTEXT_HELP_BLACKJACK");
        _tutorialMessages.Add("veil", "UI_CONTEXT_HELP_VEIL");
        _tutorialMessages.Add("folly", "UI_CONTEXT_HELP_FOLLY");
        _tutorialMessages.Add("oddity", "UI_CONTEXT_HELP_ODDITY");
        _tutorialMessages.Add("mute", "UI_CONTEXT_HELP_MUTE");
        _tutorialMessages.Add("Locker", "UI_CONTEXT_HELP_LOCKER");
        _tutorialMessages.Add("hideFloor", "UI_CONTEXT_HELP_HIDEFLOOR");
        _tutorialMessages.Add("alarm", "UI_CONTEXT_HELP_ALARM");
        _tutorialMessages.Add("alarmCentralComputer", "UI_CONTEXT_HELP_ALARMCENTRALCOMPUTER");
        _tutorialMessages.Add("clamberUnderWall", "UI_CONTEXT_HELP_CLAMBERWALL");
        _tutorialMessages.Add("forcefield", "UI_CONTEXT_HELP_FORCEFIELD");
        _tutorialMessages.Add("keyDoor1", "UI_CONTEXT_HELP_KEYDOOR1");
        _tutorialMessages.Add("keyDoor2", "UI_CONTEXT_HELP_KEYDOOR2");
        _tutorialMessages.Add("keyDoor3", "UI_CONTEXT_HELP_KEYDOOR3");
        _tutorialMessages.Add("Sink", "UI_CONTEXT_HELP_SINK");
        _tutorialMessages.Add("teleporter", "UI_CONTEXT_HELP_TELEPORTER");
        _tutorialMessages.Add("Toilet", "UI_CONTEXT_HELP_SINK");


        _keyDisplayNames = new Dictionary<string, string>();
        //Hard coded to fix issue where NULL in cInput class was mapping to Escape
        _keyDisplayNames.Add("Mouse0", "CLICK");
        _keyDisplayNames.Add("Space", "SPACE");

        // In a build, only the one argument listed below sets the debug and developer flags, and
        // the i++ also skips the argument that follows it. In the editor, both flags are set with
        // no argument.
        if (!Application.isEditor)
        {
            var args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                switch (arg)
                {
                    case "cremeeggconspiracy":
                        i++;
                        AllowDebugMode = true;
                        IsAuthorizedDeveloper = true;
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            AllowDebugMode = true;
            IsAuthorizedDeveloper = true;
        }
    }

    /// <summary>
    /// Decides whether to reset all cInput bindings to their defaults. It resets when the back
    /// action or the left trigger holds one of three specific bindings. Otherwise it resets only
    /// when the empty marker file iLock.ipt is missing from persistentDataPath, then creates the
    /// file so the reset happens once.
    /// </summary>
    public static void CheckInput()
    {
        string backButton = cInput.GetText("back");
        string leftTrigButton = cInput.GetText("leftTrigPos", 1);
        if (backButton == "JoystickButton1" || backButton == "JoystickButton17" || leftTrigButton == "Joy1 Axis 3+")
        {
            //Back was already changed, we need to reset the inputs
            print("resetting inputs based on back");
            cInput.ResetInputs();
        }
        else if(!File.Exists(Application.persistentDataPath + "/iLock.ipt"))
        {
            Debug.Log("Resetting Inputs as no iLock.ipt found");
            cInput.ResetInputs();
            // Dispose closes the stream that File.Create opened; only the file's existence
            // matters.
            File.Create(Application.persistentDataPath + "/iLock.ipt").Dispose();
        }
    }

    /// <summary>
    /// Compares MapReference against the list loaded from the save and extended by
    /// CheckMapProgression.
    /// </summary>
    public static bool IsMapComplete(MapObject mapToCheck)
    {
        return _completedMaps.Contains(mapToCheck.MapReference);
    }
    
    /// <summary>
    /// If cam has no Camera component, GetComponent returns null and GameCamera becomes null.
    /// </summary>
    public static void SetCamera(GameObject cam)
    {
        Instance.GameCamera = cam.GetComponent<Camera>();
    }

    /// <summary>
    /// Locksley is always unlocked. Alan and Midge both read the "Alan" flag, which
    /// CheckMapProgression sets together with Midge's flag at 100 maps. Gisborne and every other
    /// value return false.
    /// </summary>
    public static bool CharacterUnlocked(ECharacter charToCheck)
    {
        switch (charToCheck)
        {
            case ECharacter.Locksley:
                return true;
            case ECharacter.Alan:
            case ECharacter.Midge:
                return _progressionJSON["CharactersUnlocked"]["Alan"].AsBool;
            case ECharacter.Gisborne:
                break;
            default:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Handles input each frame. F9 toggles the overlay only when AllowDebugMode is set. The
    /// gamepad event fires before oldPad is updated, so each change is reported once. The remaining
    /// keys work only while the overlay is shown.
    /// </summary>
    private void Update()
    {
        if (AllowDebugMode)
        {
            if (Input.GetKeyDown(KeyCode.F9))
                _bShowDebug = !_bShowDebug;
        }

        if (GamePadActive != oldPad)
            if (OnGamePadStateChange != null)
                OnGamePadStateChange(GamePadActive);
        oldPad = GamePadActive;

        _lastMousePosition = Input.mousePosition;
        if (_bShowDebug)
        {
            var shiftMod = Input.GetKey(KeyCode.LeftShift);
            if (Input.GetKeyDown(KeyCode.Period))
            {
                // Period and comma change the core count by 1, or by 5 with left shift held; the
                // setter keeps the result within 0 to 100.
                CoreMapsCompleted += shiftMod ? 5 : 1;
            }

            if (Input.GetKeyDown(KeyCode.Comma))
            {
                CoreMapsCompleted -= shiftMod ? 5 : 1;
            }

            if (Input.GetKeyDown(KeyCode.N))
            {
                // The total count has no clamp, so M can push it below zero, and landing on
                // exactly 100 shows the character unlock popups.
                TotalMapsCompleted += shiftMod ? 5 : 1;
            }

            if (Input.GetKeyDown(KeyCode.M))
            {
                TotalMapsCompleted -= shiftMod ? 5 : 1;
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                _bForceDialogue = !_bForceDialogue;
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                // C discards the resume point, so the next CheckToPlayDialogue chooses fresh
                // dialogue instead of resuming.
                _activeRatchetData.VORatchetActive = false;
            }

            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                LanguagesDatabase.SetActiveLanguage("ENGLISH");
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                LanguagesDatabase.SetActiveLanguage("FRENCH");
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                LanguagesDatabase.SetActiveLanguage("GERMAN");
            }

            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                LanguagesDatabase.SetActiveLanguage("ITALIAN");
            }

            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                LanguagesDatabase.SetActiveLanguage("SPANISH");
            }

            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                LanguagesDatabase.SetActiveLanguage("POLISH");
            }

            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                LanguagesDatabase.SetActiveLanguage("RUSSIAN");
            }
        }
    }

    /// <summary>
    /// Changes the flag in memory only; it reaches the file at the next save.
    /// </summary>
    public static void MarkCutsceneAsComplete(string cutsceneID)
    {
        _progressionJSON["Cutscenes"][cutsceneID]["hasBeenPlayed"].AsBool = true; //synconsave
    }

    /// <summary>
    /// Returns true and starts a cutscene when one is due. It scans only the first two entries and
    /// chooses the unplayed one with the lowest trigger below the total count plus one. Example:
    /// with 69 maps counted and the first cutscene already played, useLevel is 70, so the second
    /// cutscene (trigger 69) is chosen. With 68 maps, 69 &lt; 69 fails and nothing plays.
    /// </summary>
    public static bool CheckToPlayCutscene(MapObject map)
    {
        if (!CanPlayCutscene)
        {
            return false;
        }
        var cutsceneToPlay = string.Empty;
        var useLevel = TotalMapsCompleted + 1;
        for (var i = 0; i < 2; i++)
        {
            var entry = _progressionJSON["Cutscenes"].Childs.ElementAt(i);
            var hasPlayed = entry["hasBeenPlayed"].AsBool;
            var triggerLevel = entry["triggeredAtLevel"].AsInt;
            if (!hasPlayed)
            {
                if (triggerLevel < useLevel)
                {
                    useLevel = triggerLevel;
                    cutsceneToPlay = entry["cutsceneSourceScene"];
                }
            }
        }

        if (cutsceneToPlay != string.Empty)
        {
            // Stored so that OnCutsceneEnded can report which map triggered this cutscene.
            _cutsceneMapObject = map;
            PlayCutscene(cutsceneToPlay);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores the call while a cutscene is running. The flag is set here rather than inside the
    /// coroutine, so two calls in the same frame cannot both start one.
    /// </summary>
    public static void PlayCutscene(string cutscene)
    {
        if (!_bIsPlayingCutscene)
        {
            _bIsPlayingCutscene = true;
            Instance.StartCoroutine(_LoadCutsceneAndPlay(cutscene));
        }
    }

    /// <summary>
    /// Fixes frame timing, prepares the scene, and one frame later starts the named controller,
    /// which must be present in _cutscenes. Setting captureFramerate to 60 makes Unity advance game
    /// time by exactly 1/60 s per frame. For every cutscene except the first, it then steps
    /// subtitles until EndCutscene clears the playing flag.
    /// </summary>
    private static IEnumerator _LoadCutsceneAndPlay(string cutscene)
    {
        _initialVSync = QualitySettings.vSyncCount;
        _initialCaptureFramerate = Time.captureFramerate;
        _initialTargetFramerate = Application.targetFrameRate;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        Time.captureFramerate = 60;
        Instance.PrepareForCutscene();

        yield return null;
        _activeCutscene = _cutscenes[cutscene];

        _activeCutscene.StartCutscene();
        _activeCutscene.SceneReference = cutscene;
        //Start the subtitles running
        if (cutscene != "Vol_Cutscene01")
        {
            float subtitleTimer = 0;
            int subtitleIndex = -1;
            // Vol_Cutscene02 takes the STORYDIALOGUE21 subtitles, and any other cutscene name
            // takes STORYDIALOGUE22.
            string sbKey = cutscene == "Vol_Cutscene02" ? "VO_FULL_STORYDIALOGUE21" : "VO_FULL_STORYDIALOGUE22";
            var subtitles = SubtitleManager.Instance.GetSubtitlesForDialogue(sbKey);
            while (_bIsPlayingCutscene)
            {
                subtitleTimer = _activeCutscene.AudioTimestamp;
                // Shows at most one new subtitle per frame, once the cutscene audio passes that
                // subtitle's start time. With the overlay shown, pressing 9 skips ahead one
                // subtitle.
                if (subtitleIndex + 1 < subtitles.Count)
                {
                    if (subtitleTimer >= subtitles[subtitleIndex + 1].SubtitleStartTime || _bShowDebug && Input.GetKeyDown(KeyCode.Alpha9))
                    {
                        subtitleIndex++;
                        _subtitleManager.DisplaySubtitle(subtitles[subtitleIndex], _activeCutscene.AudioRef);
                    }

                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fades out the room ambience over 2 s, finds the game controller if it is not yet known,
    /// tells it to disable the hero camera, and tells the musicHandler object to mute.
    /// </summary>
    public void PrepareForCutscene()
    {
        AudioController.Stop("sfx_amb_room", 2f);
        if (scr_GameControllerObject == null)
            scr_GameControllerObject = GameObject.Find("gameController");

        scr_GameControllerObject.SendMessage("DisableHeroCam");
        GameObject.Find("musicHandler").SendMessage("forceMute", 2f);
    }

    /// <summary>
    /// Reverses PrepareForCutscene and the frame-timing changes, then branches. A normal cutscene
    /// returns control to the game controller, restarts the ambience and raises OnCutsceneEnded.
    /// The final cutscene instead activates the results object from PlayFinalCutscene, switches the
    /// player to alan with fixed customisation colours, and records FinalCutscenePlayed. In both
    /// cases the cutscene is then marked played and the save is written.
    /// </summary>
    public void FinishCutscene()
    {
        QualitySettings.vSyncCount = _initialVSync;
        Application.targetFrameRate = _initialTargetFramerate;
        Time.captureFramerate = _initialCaptureFramerate;

        //Turn off any left over subtitles
        SubtitleManager.Instance.HideCutsceneSubtitles();

        if (!FinalCutscenePlaying)
        {
            scr_GameControllerObject.SendMessage("EndOfCutscene"); //synconsave                  
            AudioController.Play("sfx_amb_room", 2f);
            if (OnCutsceneEnded != null)
                OnCutsceneEnded(_cutsceneMapObject);
        }
        else
        {
            _resultsRef.SetActive(true);
            _resultsRef.SendMessage("FinalCutsceneEnded"); //synconsave
            GameObject.Find("musicHandler").SendMessage("resumeFinal");

            scr_GameControllerObject.GetComponent<GameController>().ChangeCharacter("alan"); //synconsave

            //Set new character values for all the stuffs
            SettingsManager.Settings.SetCharacterCustomization("alan", new Color32(185, 185, 185, 255), new Color32(184, 184, 184, 255), new Color32(224, 224, 224, 255), new Color32(224, 224, 224, 255)); //synconsave

            _progressionJSON["FinalCutscenePlayed"] = new JSONData(true); //synconsave
            FinalCutscenePlaying = false;
        }
        // Uses the name stored by _LoadCutsceneAndPlay and then saves, so a finished cutscene will
        // not trigger again for this save unless Reset runs.
        _progressionJSON["Cutscenes"][_activeCutscene.SceneReference]["hasBeenPlayed"].AsBool = true; //synconsave
        SaveProgressionSettings();
    }

    /// <summary>
    /// Ends the current cutscene. Clearing _bIsPlayingCutscene stops the subtitle loop on its next
    /// frame, and clearing CanPlayCutscene blocks further cutscenes until CheckMapProgression runs.
    /// </summary>
    public static void EndCutscene()
    {
        Instance.FinishCutscene();

        _bIsPlayingCutscene = false;
        CanPlayCutscene = false;
    }

    /// <summary>
    /// Joins completed cutscene names with commas and no trailing comma: ["a","b"] becomes "a,b",
    /// and an empty list becomes an empty string.
    /// </summary>
    private static string ExportCutscenes()
    {
        string breakChar = ",";
        string rtn = string.Empty;
        for (int i = 0; i < _completedCutscenes.Count; i++)
        {
            rtn += _completedCutscenes[i] + (i >= _completedCutscenes.Count - 1 ? string.Empty : breakChar);
        }
        return rtn;
    }

    /// <summary>
    /// Sets up a new level: remembers the map, takes the player object from the game controller,
    /// re-enables dialogue, starts a fresh list of tutorials seen and hides the cursor. Choosing
    /// any character other than locksley unlocks the customised-character achievement.
    /// </summary>
    public static void PrepareForNewLevel(MapObject currentMap)
    {
        _currentMap = currentMap;
        Instance.CurrentPlayerObject = Instance.scr_GameControllerObject.GetComponent<GameController>().playerObject;
        EditorDialogueLock = false;
        _tutorialsViewedThisLevel = new List<string>();
        GameActive = true;
        Cursor.visible = false;
        if (SettingsManager.Settings.SelectedCharacter != "locksley")
        {
            AchievementManager.UnlockAchievement(EAchievementID.ACH_UseCustomizedCharacter);
        }
    }

    /// <summary>
    /// Starts or queues the voice-over due at the current completion count, and does nothing under
    /// the editor lock or outside a level. A saved resume point takes priority. Otherwise it
    /// chooses the unplayed entry with the lowest TriggeredAtLevel no higher than
    /// TotalMapsCompleted, regardless of entry order. Example: with 10 maps done and unplayed
    /// entries at 2 and 9, the entry at 2 wins.
    /// </summary>
    public static void CheckToPlayDialogue(float startDelay = 0f, bool bEditMode = false)
    {
        if (EditorDialogueLock || !GameActive)
        {
            return;
        }

        if (_activeRatchetData.VORatchetActive)
        {
            Debug.Log("Resuming");
            Instance.StartCoroutine(PlayDialogue(_activeRatchetData.VODialogueData, startDelay));
            return;
        }
        int totalMaps = TotalMapsCompleted + 1;
        JSONClass useDialogue = null;
        int useTotalMaps;
        if (_bForceDialogue)
        {
            // Debug path: 17 maps gives 15, and the entry triggered at exactly 15 is picked. If
            // nothing matches exactly, nothing plays; if several match, the last one wins.
            int nearest5 = (TotalMapsCompleted / 5) * 5;
            for (int i = 0; i < _progressionJSON["Dialogue"].Count; i++)
            {
                var dialogue = _progressionJSON["Dialogue"].Childs.ElementAt(i);

                if (dialogue["TriggeredAtLevel"].AsInt == nearest5)
                {
                    useDialogue = dialogue.AsObject;
                    Debug.Log("<b>FORCE DIALOGUE OBJECT FOUND</b>");
                }
            }
        }
        else
        {
            for (int i = 0; i < _progressionJSON["Dialogue"].Count; i++)
            {
                var dialogue = _progressionJSON["Dialogue"].Childs.ElementAt(i);
                useTotalMaps = dialogue["TriggeredAtLevel"].AsInt;

                var hasBeenPlayed = dialogue["HasBeenPlayed"].AsBool;
                // Each match lowers the threshold, so a later entry is chosen only if its trigger
                // is below the one already held.
                if (useTotalMaps < totalMaps && !hasBeenPlayed)
                {
                    totalMaps = useTotalMaps;
                    useDialogue = dialogue.AsObject;
                }
            }
        }

        if (useDialogue != null)
        {
            DialogueSetup setup = new DialogueSetup(useDialogue);


            // A request made while dialogue is playing goes into the single queue slot; if that
            // slot is already taken, the new request is dropped.
            if (IsDialoguePlaying)
            {
                if (QueuedPlayingDialogue == null)
                {
                    QueuedPlayingDialogue = setup;
                }
            }
            else
            {
                Instance.StartCoroutine(PlayDialogue(setup));
            }
        }
    }

    /// <summary>
    /// Draws the debug overlay only while F9 has it toggled on. The box style and its green texture
    /// are created on first use and then reused.
    /// </summary>
    void OnGUI()
    {
        if(_bShowDebug)
        {
            if (boxStyle == null)
            {
                boxStyle = new GUIStyle(GUI.skin.box);
                boxStyle.normal.background = MakeTex(2, 2, new Color(0f, 1f, 0f, 0.65f));
            }
            GUI.Box(new Rect(10, 10, 350, 350), "Debug", boxStyle);

            GUI.color = Color.black;
            GUILayout.BeginArea(new Rect(15, 15, 340, 340));
                GUILayout.Label("Game Pad Active: " + GamePadActive);
                GUILayout.Label("Core Maps Completed: " + CoreMapsCompleted + "\nTotal Maps Completed: " + TotalMapsCompleted + 
                    "\n+1 Core = . (period)\n-1 Core = , (comma)\n+1 Total = n\n-1 Total = m\n+5 = + SHIFT");
                GUILayout.Label("---------------------------------------\nToggle Force Dialogue on Level Counter [F]: " + _bForceDialogue);
                GUILayout.Label("Is VO Dialogue Playing? " + (IsDialoguePlaying ? "Yes" : "No"));
                if (IsDialoguePlaying)
                {
                    GUILayout.Label("Scrub Forward to Next Subtitle/Ratchet [9]");
                    // The counter is 1-based: index 0 of four subtitles shows 1/4.
                    GUILayout.Label("PLAY SUBTITLE " + (_activeRatchetData.VOSubtitleIndex + 1) + "/" + _activeRatchetData.VOSubtitles.Count);
                }
                if (_activeRatchetData.VORatchetActive)
                {
                    GUILayout.Label("!!RATCHET ACTIVE [C: CLEAR]!!\n" + _activeRatchetData.VOFileName + "\n\"" + _activeRatchetData.CurrentSubtitle.SubtitleText + "\"");
                }
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Stops the playing voice-over but keeps the resume point, so CheckToPlayDialogue can resume
    /// it later. Clearing IsDialoguePlaying also ends PlayDialogue's loop on its next pass. Any
    /// voice-over clip whose name contains VO_FULL fades out over 0.25 s, even if no dialogue was
    /// flagged as playing.
    /// </summary>
    public static void InterruptDialogue()
    {
        var list = AudioController.GetPlayingAudioObjectsInCategory("Voiceover");

        if (IsDialoguePlaying)
        {

            IsDialoguePlaying = false;
            Instance.StopCoroutine("PlayDialogue");
            if (_activeRatchetData.VOAudioObject != null)
            {
                _activeRatchetData.VOAudioObject.Stop(0.25f);
            }
            CurrentlyPlayingDialogue = null;
            SubtitleManager.Instance.HideSubtitle();
        }
        //if the audio mightve been playing still after we stopped now we end it
        for (var i = 0; i < list.Count; i++)
        {
            var al = list[i];
            if (al.audioItem.Name.Contains("VO_FULL"))
            {
                al.Stop(0.25f);
            }
        }
    }

    /// <summary>
    /// Works like InterruptDialogue, but also drops the resume point when dialogue was flagged as
    /// playing. Passing removeRatchet drops it even when nothing was playing.
    /// </summary>
    public static void StopDialogue(bool removeRatchet = false)
    {
        var list = AudioController.GetPlayingAudioObjectsInCategory("Voiceover");
        if (IsDialoguePlaying)
        {
            IsDialoguePlaying = false;
            Instance.StopCoroutine("PlayDialogue");
            _activeRatchetData.VOAudioObject.Stop(0.25f);
            _activeRatchetData.VORatchetActive = false;
            CurrentlyPlayingDialogue = null;
            SubtitleManager.Instance.HideSubtitle();
        }
        //if the audio mightve been playing still after we stopped now we end it
        for (var i = 0; i < list.Count; i++)
        {
            var al = list[i];
            if (al.audioItem.Name.Contains("VO_FULL"))
            {
                al.Stop(0.25f);
            }
        }
        if (removeRatchet)
        {
            _activeRatchetData.VORatchetActive = false;
        }
    }

    /// <summary>
    /// Plays one voice-over and steps its subtitles by the audio clock. After startDelay, it exits
    /// at once if other dialogue is flagged as playing. A resume restarts the clip at the start of
    /// the stored subtitle, so that line is heard again in full. A fresh start plays only the first
    /// key of DialogueVOSequence. The entry is marked played and saved once the last subtitle's end
    /// time has passed.
    /// </summary>
    private static IEnumerator PlayDialogue(DialogueSetup dialogue, float startDelay = 0f)
    {
        float subtitleTimer = 0f;

        yield return new WaitForSeconds(startDelay);

        //note we are only going to play 1 audio and load subtitles to handle that. 
        //no need to allow craziness
        if (!IsDialoguePlaying)
        {
            if (_activeRatchetData.VORatchetActive)
            {
                Debug.Log("<b>Resuming from Ratchet</b>");
                // Resumes from the start of the subtitle that was showing when the dialogue was
                // interrupted.
                float startTime = _activeRatchetData.CurrentSubtitle.SubtitleStartTime;
                subtitleTimer = startTime;

                _activeRatchetData.VOAudioObject = AudioController.Play(_activeRatchetData.VOFileName, 1, 0, startTime);

                _activeRatchetData.VOSubtitles = _subtitleManager.GetSubtitlesForDialogue(_activeRatchetData.VOFileName);
                _subtitleManager.DisplaySubtitle(_activeRatchetData.CurrentSubtitle);
            }
            else
            {
                // A new struct starts at subtitle index 0, so CurrentSubtitle is the first line,
                // and it is displayed before the audio starts.
                _activeRatchetData = new VORatchetData();
                _activeRatchetData.VODialogueData = dialogue;
                _activeRatchetData.VOSubtitles = _subtitleManager.GetSubtitlesForDialogue(dialogue.DialogueVOSequence[0]);
                _subtitleManager.DisplaySubtitle(_activeRatchetData.CurrentSubtitle);
                _activeRatchetData.VOFileName = dialogue.DialogueVOSequence[0];

                _activeRatchetData.VOAudioObject = AudioController.Play(dialogue.DialogueVOSequence[0]);
            }

            _activeRatchetData.VORatchetActive = true;
            IsDialoguePlaying = true;
            // If the clip fails to play, the entry is marked played so it is not picked again, and
            // the resume point is cleared without saving.
            if (_activeRatchetData.VOAudioObject == null)
            {
                Debug.LogError("<b>Missing audio object</b>");
                _progressionJSON["Dialogue"][dialogue.DialogueID]["HasBeenPlayed"].AsBool = true;
                _activeRatchetData.VORatchetActive = false;
                IsDialoguePlaying = false;
            }
            else
            {
                while (IsDialoguePlaying)
                {
                    // Leaving the level interrupts the clip and exits the loop, but the resume
                    // point stays active for the next level.
                    if (!GameActive)
                    {
                        InterruptDialogue();
                        IsDialoguePlaying = false;
                        continue;
                    }

                    // Without an audio object the clock reads 100000 s, which is past every start
                    // and end time, so the remaining subtitles advance one per frame and the
                    // dialogue then finishes.
                    subtitleTimer = (_activeRatchetData.VOAudioObject != null ? _activeRatchetData.VOAudioObject.audioTime : 100000);
                    if (_activeRatchetData.IsFinalSubtitle && subtitleTimer >= _activeRatchetData.CurrentSubtitle.EndTime)
                    {
                        Debug.Log("End Of VO");

                        _progressionJSON["Dialogue"][dialogue.DialogueID]["HasBeenPlayed"].AsBool = true; //synconsave

                        _activeRatchetData.VORatchetActive = false;
                        IsDialoguePlaying = false;
                        Instance.SaveProgressionSettings();

                    }
                    else if (_activeRatchetData.VOSubtitleIndex + 1 < _activeRatchetData.VOSubtitles.Count)
                    {
                        // Subtitles advance at most one per frame. While the overlay is shown,
                        // each advance also moves the audio to the new subtitle's start, so
                        // pressing 9 keeps sound and text together.
                        if (subtitleTimer >= _activeRatchetData.NextSubtitle.SubtitleStartTime || _bShowDebug && Input.GetKeyDown(KeyCode.Alpha9))
                        {
                            if (_bShowDebug)
                            {
                                _activeRatchetData.VOAudioObject.audioTime = _activeRatchetData.NextSubtitle.SubtitleStartTime;
                            }
                            _activeRatchetData.VOSubtitleIndex++;
                            _subtitleManager.DisplaySubtitle(_activeRatchetData.CurrentSubtitle);
                        }
                    }

                    yield return 0;
                }

                IsDialoguePlaying = false;
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Maps one of four action placeholders to its cInput action and returns whether the bound text
    /// contains "Mouse". It reads slot 1 while a gamepad is active and slot 2 otherwise.
    /// </summary>
    public static bool IsActionBoundToMouse(string action)
    {
        var binding = string.Empty;
        switch (action)
        {
            case "{CONTEXTACTION}":
                binding = "contextAction";
                break;
            case "{WHISTLE}":
                binding = "whistle";
                break;
            case "{COVER}":
                binding = "leftTrigPos";
                break;
            case "{USEACTION}":
                binding = "rightTrigPos";
                break;
        }

        var whichEvent = GamePadActive ? 1 : 2;
        action = cInput.GetText(binding, whichEvent);
        return action.Contains("Mouse");
    }

    /// <summary>
    /// Uses the same placeholder mapping as IsActionBoundToMouse, but always reads slot 2 and
    /// returns the text upper-cased for display.
    /// </summary>
    public static string GetKBActionForThing(string action)
    {
        var binding = string.Empty;
        switch (action)
        {
            case "{CONTEXTACTION}":
                binding = "contextAction";
                break;
            case "{WHISTLE}":
                binding = "whistle";
                break;
            case "{COVER}":
                binding = "leftTrigPos";
                break;
            case "{USEACTION}":
                binding = "rightTrigPos";
                break;
        }
        return cInput.GetText(binding, 2).ToUpper();
    }

    /// <summary>
    /// Returns a new icon GameObject for the control bound to an action placeholder, or null. On
    /// PS4 and PSP2 it instantiates one of the four prefabs set on the instance, and an unknown
    /// placeholder there returns null.
    /// </summary>
    [CanBeNull]
    public static GameObject GetSpriteForAction(string action)
    {
        if (Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.PSP2)
        {
            switch (action)
            {
                case "{CONTEXTACTION}":
                    return Instantiate(Instance.PSIconContext);

                case "{WHISTLE}":
                    return Instantiate(Instance.PSIconWhistle);

                case "{COVER}":
                    return Instantiate(Instance.PSIconCover);

                case "{USEACTION}":
                    return Instantiate(Instance.PSIconAction);
                    
            }
        }
        else
        {
            var hasOwnIcon = false;
            var binding = string.Empty;
            switch (action)
            {
                case "{CONTEXTACTION}":
                    binding = "contextAction";
                    break;
                case "{WHISTLE}":
                    binding = "whistle";
                    break;
                case "{COVER}":
                    binding = "leftTrigPos";
                    break;
                case "{USEACTION}":
                    binding = "rightTrigPos";
                    break;
            }

            var whichEvent = GamePadActive ? 1 : 2;
            binding = cInput.GetText(binding, whichEvent);

            // The raw binding text is kept so it can be written onto the blank keyboard icon.
            var sanitizedOutput = binding;

            if (GamePadActive)
            {
                // Joystick text is cut down to its trailing part. "Joystick1Button3" splits on
                // "Button" into "3", which _winBindings maps to "Y". Axis text such as "Joy1 Axis
                // 9+" splits on spaces into "9+", which gives "LT".
                if (binding.Contains("Button"))
                {
                    var chunks = binding.Split(new[] {"Button"}, StringSplitOptions.None);
                    binding = chunks[chunks.Length - 1];
                }
                else
                {
                    var chunks = binding.Split(new[] {' '});
                    binding = chunks[chunks.Length - 1];
                }
                binding = _winBindings[binding];
            }
            else
            { //it's from the keyboard!
                // Keyboard bindings get the KB_ prefix. All Shift keys share KB_Shift and all
                // Control keys share KB_Ctrl, mouse bindings keep their own name (such as
                // KB_Mouse0), and every other key uses KB_Blank with a label. Control is checked
                // after Shift, so text containing both resolves to Ctrl.
                if (binding.Contains("Shift"))
                {
                    hasOwnIcon = true;
                    binding = "Shift";
                }
                if (binding.Contains("Control"))
                {
                    hasOwnIcon = true;
                    binding = "Ctrl";
                }
                if (binding.Contains("Mouse"))
                {
                    hasOwnIcon = true;
                }

                if (!hasOwnIcon)
                {
                    binding = "Blank";
                }
                binding = "KB_" + binding;
            }

            GameObject instance;
            // The cache is keyed by resolved icon name; each call still creates a new instance,
            // which the caller then owns.
            if (_iconCache.ContainsKey(binding))
            {
                instance = Instantiate(_iconCache[binding]) as GameObject;
            }
            else
            {
                var button = Resources.Load("UI/Icon_" + binding) as GameObject;
                _iconCache.Add(binding, button);
                instance = Instantiate(button) as GameObject;
            }
            // Only the blank keyboard icon receives a label, through SetDisplay; for example, a
            // binding of "e" is shown as "E".
            if (!GamePadActive && !hasOwnIcon)
            {
                instance.SendMessage("SetDisplay", sanitizedOutput.ToUpper());
            }
            return instance;
        }
        return null;
    }

    /// <summary>
    /// Strips "(Clone)" so instantiated copies match, records the name as seen this level if
    /// PrepareForNewLevel has created the list, and returns the localised text. A name with no
    /// message, such as "lantern", returns an empty string but is still recorded.
    /// </summary>
    public static string GetTutorialText(string tutorialName)
    {
        tutorialName = tutorialName.Replace("(Clone)", "").Trim();
        if (_tutorialsViewedThisLevel != null)
        {
            if (!_tutorialsViewedThisLevel.Contains(tutorialName))
            {
                _tutorialsViewedThisLevel.Add(tutorialName);
            }
        }

        return _tutorialMessages.ContainsKey(tutorialName) ? LanguagesDatabase.GetLanguageValue(_tutorialMessages[tutorialName]) : string.Empty;
    }

    /// <summary>
    /// Picks a music track from the total count. At 100 or more it picks at random; otherwise it
    /// returns the first inclusive range that holds the count. A count outside every range, such as
    /// a negative one, also gets a random track. Random.Range with int arguments excludes the upper
    /// bound, so each of the ten tracks can be chosen.
    /// </summary>
    public static string DetermineLevelMusic()
    {
        int totalMaps = TotalMapsCompleted;
        if (totalMaps >= _musicLevelCap)
        {
            return _musicRanges.ElementAt(Random.Range(0, _musicRanges.Count)).Key;
        }
        foreach (var rng in _musicRanges)
        {
            if (totalMaps >= rng.Value.RangeStart && totalMaps <= rng.Value.RangeEnd)
            {
                return rng.Key;
            }
        }
        return _musicRanges.ElementAt(Random.Range(0, _musicRanges.Count)).Key;
    }

    /// <summary>
    /// Reads the in-memory played flag, which may not have been saved yet.
    /// </summary>
    public static bool HasCutsceneBeenPlayed(string cutsceneID)
    {
        return _progressionJSON["Cutscenes"][cutsceneID]["hasBeenPlayed"].AsBool;
    }

    /// <summary>
    /// True when the total count falls inside an inclusive mute range: 12 gives true and 20 gives
    /// false. Returns false before Start has built the ranges.
    /// </summary>
    public static bool IsLevelMuted()
    {
        int totalMaps = TotalMapsCompleted;

        if (_muteRanges == null)
        {
            return false;
        }
        for (int i = 0; i < _muteRanges.Count; i++)
        {
            if (totalMaps >= _muteRanges[i].RangeStart && totalMaps <= _muteRanges[i].RangeEnd)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Records the end of a level and saves. Only a map's first completion counts: core maps raise
    /// both counts and may announce the next core map, downloaded community maps raise only the
    /// total, and other maps are just recorded. Story achievements unlock at 25, 50, 75 and exactly
    /// 100 core maps. Tutorials seen this level are marked complete, Alan and Midge unlock at 100
    /// or more total maps, and CanPlayCutscene is re-armed.
    /// </summary>
    public static void CheckMapProgression(MapObject mapObject, float completionTime)
    {
        CanPlayCutscene = true;
        Cursor.visible = true;
        AchievementManager.CheckEndOfLevel();
        if (!_completedMaps.Contains(mapObject.MapReference))
        {
            if (mapObject.IsCoreLevel)
            {
                CoreMapsCompleted++;
                // CoreLevels is indexed by the new count, so it points at the following map.
                // Finishing the third core map makes the count 3, which announces CoreLevels[3],
                // the fourth map.
                if (CoreMapsCompleted < CommunityManager.Instance.CoreLevels.Count)
                {
                    //Display an unlock popup
                    var unlockedMap = CommunityManager.Instance.CoreLevels[CoreMapsCompleted];
                    if (unlockedMap != null)
                    {
                        UIEventManager.ShowUnlock(LanguagesDatabase.GetLanguageValue("UI_NOTIFICATION_UNLOCK"), unlockedMap.MapName.ToUpper());
                    }
                }
            }
            if (mapObject.IsCoreLevel || mapObject.IsDownloadedCommunityFile)
            {
                TotalMapsCompleted++;
            }
			// Adding to both the list and the saved array keeps them matching.
			_completedMaps.Add(mapObject.MapReference);
            _progressionJSON["Progression"]["mapsCompleted"].AsArray.Add(mapObject.MapReference);

            //Check gameplay achievements
            if (CoreMapsCompleted >= 25 && AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story25Percent) == EAchievementStatus.Locked)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story25Percent);
            }
            if (CoreMapsCompleted >= 50 && AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story50Percent) == EAchievementStatus.Locked)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story50Percent);
            }
            if (CoreMapsCompleted >= 75 && AchievementManager.CheckAchievementStatus(EAchievementID.ACH_Story75Percent) == EAchievementStatus.Locked)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story75Percent);
            }
            if (CoreMapsCompleted == 100 && AchievementManager.CheckAchievementStatus(EAchievementID.ACH_StoryComplete) == EAchievementStatus.Locked)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_StoryComplete);
            }
		}
        // Blocks new dialogue until PrepareForNewLevel clears the lock.
        EditorDialogueLock = true;
        EndOfLevel = true;
        CommunityManager.Instance.SetTime(mapObject, completionTime); //synconsave
        // This loop needs the list that PrepareForNewLevel created for this level.
        for (int i = 0; i < _tutorialsViewedThisLevel.Count; i++)
        {
            var tutorialSeen = _tutorialsViewedThisLevel[i];
            switch (tutorialSeen)
            {
                case "bugle":
                    TutorialBugleComplete = true;
                    break;
                case "lantern":
                    TutorialLanternComplete = true;
                    break;
                case "figment":
                    TutorialFigmentComplete = true;
                    break;
                case "masquerade":
                    TutorialMasqueradeComplete = true;
                    break;
                case "oud":
                    TutorialOUDComplete = true;
                    break;
                case "blackjack":
                    TutorialBlackjackComplete = true;
                    break;
                case "veil":
                    TutorialVeilComplete = true;
                    break;
                case "folly":
                    TutorialFollyComplete = true;
                    break;
                case "oddity":
                    TutorialOddityComplete = true;
                    break;
                case "Locker":
                    TutorialLockerComplete = true;
                    break;
                case "hideFloor":
                    TutorialHideFloorComplete = true;
                    break;
                case "alarm":
                    TutorialAlarmComplete = true;
                    break;
                case "alarmCentralComputer":
                    TutorialAlarmCentralComputerComplete = true;
                    break;
                case "clamberUnderWall":
                    TutorialClamberUnderWallComplete = true;
                    break;
                case "forcefield":
                    TutorialForceFieldComplete = true;
                    break;
                case "mute":
                    TutorialMuteComplete = true;
                    break;
                case "keyDoor1":
                case "keyDoor2":
                case "keyDoor3":
                    TutorialKeyDoorComplete = true;
                    break;
                case "Sink":
                    TutorialSinkComplete = true;
                    break;
                case "teleporter":
                    TutorialTeleporterComplete = true;
                    break;
                case "Toilet":
                    TutorialToiletComplete = true;
                    break;
            }
        }

        if (TotalMapsCompleted >= 100)
        {
            _progressionJSON["CharactersUnlocked"]["Midge"].AsBool = true;
            _progressionJSON["CharactersUnlocked"]["Alan"].AsBool = true;
        }
        Instance.SaveProgressionSettings();
    }

    /// <summary>
    /// True only when exactly 100 maps are counted and the third cutscene entry, found by position,
    /// has not been played; at 101 it is false.
    /// </summary>
    public static bool CanPlayFinalCutscene()
    {
        if (TotalMapsCompleted == 100)
        {
            var cutsceneNode = _progressionJSON["Cutscenes"].Childs.ElementAt(2);
            if (!cutsceneNode["hasBeenPlayed"].AsBool)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// FinishCutscene activates the results object in its final branch once the cutscene ends.
    /// </summary>
    public void PlayFinalCutscene(GameObject resultsRef)
    {
        _resultsRef = resultsRef;
        FinalCutscenePlaying = true;
        PlayCutscene("Vol_Cutscene03");
    }

    /// <summary>
    /// Returns whether a tutorial should still be shown, after stripping "(Clone)"; unknown names
    /// return false. keyDoor1 to keyDoor3 share one flag, so finishing any of them hides all three.
    /// </summary>
    public static bool ShowTutorial(string tutorialName)
    {
        tutorialName = tutorialName.Replace("(Clone)", "").Trim();

        switch (tutorialName)
        {
            case "bugle":
                return !TutorialBugleComplete;

            case "lantern":
                return !TutorialLanternComplete;
            case "figment":
                return !TutorialFigmentComplete;
            case "masquerade":
                return !TutorialMasqueradeComplete;
            case "oud":
                return !TutorialOUDComplete;
            case "blackjack":
                return !TutorialBlackjackComplete;
            case "veil":
                return !TutorialVeilComplete;
            case "folly":
                return !TutorialFollyComplete;
            case "oddity":
                return !TutorialOddityComplete;
            case "Locker":
                return !TutorialLockerComplete;

            case "hideFloor":
                return !TutorialHideFloorComplete;
            case "alarm":
                return !TutorialAlarmComplete;
            case "alarmCentralComputer":
                return !TutorialAlarmCentralComputerComplete;
            case "clamberUnderWall":
                return !TutorialClamberUnderWallComplete;
            case "forcefield":
                return !TutorialForceFieldComplete;
            case "mute":
                return !TutorialMuteComplete;
            case "keyDoor1":
            case "keyDoor2":
            case "keyDoor3":
                return !TutorialKeyDoorComplete;
            case "Sink":
                return !TutorialSinkComplete;
            case "teleporter":
                return !TutorialTeleporterComplete;
            case "Toilet":
                return !TutorialToiletComplete;
        }
        return false;
    }

    /// <summary>
    /// Replaces all progression with a default tree at CURRENT_VERSION: zero counts, empty map and
    /// cutscene lists, every tutorial flag false, tutorials shown, only Locksley unlocked, and
    /// unplayed dialogue and cutscene entries. Passing false for bSaveFile leaves the file
    /// unchanged.
    /// </summary>
    public void Reset(bool bSaveFile = true)
    {
        if (_completedMaps == null)
        {
            _completedMaps = new List<string>();
        }
        else
        {
            _completedMaps.Clear();
        }
        if (_completedCutscenes == null)
        {
            _completedCutscenes = new List<string>();
        }
        else
        {
            _completedCutscenes.Clear();
        }

        _progressionJSON = new JSONClass();
        _progressionJSON["Version"] = new JSONData(CURRENT_VERSION);
        _progressionJSON["Progression"]["coreComplete"] = new JSONData(0);
        _progressionJSON["Progression"]["totalComplete"] = new JSONData(0);
        _progressionJSON["Progression"]["cutscenesCompleted"] = new JSONArray();
        _progressionJSON["Progression"]["mapsCompleted"] = new JSONArray();

        _progressionJSON["Progression"]["ShowTutorials"] = new JSONData(true);
        _progressionJSON["Progression"]["TutorialLanternComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialFigmentComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialMasqueradeComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialOUDComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialBlackjackComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialVeilComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialFollyComplete"] = new JSONData(false);

        _progressionJSON["Progression"]["TutorialBugleComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialOddityComplete"] = new JSONData(false);

        _progressionJSON["Progression"]["TutorialMuteComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialLockerComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialHideFloorComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialAlarmComplete"] = new JSONData(false);
        // This key is the one read by the TutorialAlarmCentralComputerComplete property.
        _progressionJSON["Progression"]["TutorialAlarmComputerComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialClamberUnderWallComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialForceFieldComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialKeyDoorComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialSinkComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialTeleporterComplete"] = new JSONData(false);
        _progressionJSON["Progression"]["TutorialToiletComplete"] = new JSONData(false);

        _progressionJSON["CharactersUnlocked"]["Locksley"] = new JSONData(true);
        _progressionJSON["CharactersUnlocked"]["Alan"] = new JSONData(false);
        _progressionJSON["CharactersUnlocked"]["Midge"] = new JSONData(false);
        InitialiseDialogue();
        InitialiseCutscenes();
        CanPlayCutscene = true;

        if (bSaveFile)
            SaveProgressionSettings();
    }

    /// <summary>
    /// Stamps the version, turns the tree into base64 text and then into bytes through
    /// EncryptionManager, and writes progression.vol to Steam storage when Steam is enabled or to
    /// persistentDataPath otherwise.
    /// </summary>
    private void SaveProgressionSettings()
    {
        _progressionJSON["Version"] = new JSONData(CURRENT_VERSION); 

        var saveText = _progressionJSON.SaveToBase64();
        var outputBytes = EncryptionManager.GetBytes(saveText);

        if (CommunityManager.SteamEnabled)
        {
            SteamIntegration.WriteFile("progression.vol", outputBytes, true);
        }
        else
        {
            File.WriteAllBytes(Application.persistentDataPath + "/progression.vol", outputBytes);
        }
    }

    /// <summary>
    /// Reads progression.vol from the place SaveProgressionSettings writes it and replaces the
    /// tree, returning true when data was found. Saved maps are appended to _completedMaps, so
    /// Start must have created that list. Story achievements are unlocked again from the loaded
    /// core count. With no data, it resets to defaults, saves and returns false.
    /// </summary>
    private bool LoadProgressionSettings()
    {
        byte[] data = null;
        if (CommunityManager.SteamEnabled)
        {
            data = SteamIntegration.LoadFile("progression.vol");
        }
        else if (File.Exists(Application.persistentDataPath + "/progression.vol"))
        {
            data = File.ReadAllBytes(Application.persistentDataPath + "/progression.vol");
        }

        if (data != null && data.Length > 0)
        {
            string decryptedResult = EncryptionManager.GetString(data);
            _progressionJSON = JSONNode.LoadFromBase64(decryptedResult).AsObject;

            JSONArray mapsCompleted = _progressionJSON["Progression"]["mapsCompleted"].AsArray;
            for (int i = 0; i < mapsCompleted.Count; i++)
            {
                _completedMaps.Add(mapsCompleted[i]);
            }

            // A save with no FinalCutscenePlayed entry gets one, set to false.
            if (_progressionJSON["FinalCutscenePlayed"] == null)
            {
                _progressionJSON["FinalCutscenePlayed"] = new JSONData(false);    
            }
      
            if (CoreMapsCompleted >= 25)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story25Percent);
            }
            if (CoreMapsCompleted >= 50)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story50Percent);
            }
            if (CoreMapsCompleted >= 75)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_Story75Percent);
            }
            if (CoreMapsCompleted == 100)
            {
                AchievementManager.UnlockAchievement(EAchievementID.ACH_StoryComplete);
            }
            return true;
        }

        Reset(true);
        SaveProgressionSettings();
        return false;
    }
    
    /// <summary>
    /// True when the total count lies between 75 and 100 inclusive.
    /// </summary>
    public static bool DoesGisborneHaveOwnership()
    {
        int totalMaps = TotalMapsCompleted;

        for (int i = 0; i < _gisborneOwnershipRanges.Count; i++)
        {
            if (totalMaps >= _gisborneOwnershipRanges[i].RangeStart && totalMaps <= _gisborneOwnershipRanges[i].RangeEnd)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirrors the F9 overlay toggle.
    /// </summary>
    public static bool DebugMode
    {
        get { return _bShowDebug; }
    }

    /// <summary>
    /// The setter changes the flag only and starts or stops nothing.
    /// </summary>
    public static bool IsPlayingCutscene
    {
        get { return _bIsPlayingCutscene; }
        set { _bIsPlayingCutscene = value; }
    }

    #region "booleans"
    /// <summary>
    /// Writes are clamped to 0 to 100, so 105 is stored as 100 and -3 as 0. Reads go straight to
    /// the tree, so the tree must already exist.
    /// </summary>
    static public int CoreMapsCompleted {
        get
        {
            return _progressionJSON["Progression"]["coreComplete"].AsInt;
        }
        set { 
            value = Mathf.Clamp(value, 0, 100);
            _progressionJSON["Progression"]["coreComplete"].AsInt = value;
        }
    }

    /// <summary>
    /// Not clamped. Writing exactly 100 shows both character unlock popups each time, including
    /// when the debug keys do it.
    /// </summary>
    static public int TotalMapsCompleted
    {
        get
        {
            return _progressionJSON["Progression"]["totalComplete"].AsInt;
        }
        set
        {
            _progressionJSON["Progression"]["totalComplete"].AsInt = value;
            if (value == 100)
            {
                UIEventManager.ShowUnlock(LanguagesDatabase.GetLanguageValue("UI_NOTIFICATION_UNLOCK_CHARACTER"), "Midge");
                UIEventManager.ShowUnlock(LanguagesDatabase.GetLanguageValue("UI_NOTIFICATION_UNLOCK_CHARACTER"), "Alan");
            }
        }
    }

    /// <summary>
    /// Reset sets this to true.
    /// </summary>
    public static bool ShowTutorials
    {
        get
        {
            return _progressionJSON["Progression"]["ShowTutorials"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["ShowTutorials"].AsBool = value;
        }
    }

    /// <summary>
    /// Each tutorial property maps to one flag under Progression. CheckMapProgression sets these
    /// flags and ShowTutorial reads them.
    /// </summary>
    public static bool TutorialBugleComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialBugleComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialBugleComplete"].AsBool = value;
        }
    }

    public static bool TutorialFollyComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialFollyComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialFollyComplete"].AsBool = value;
        }
    }

    public static bool TutorialBlackjackComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialBlackjackComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialBlackjackComplete"].AsBool = value;
        }
    }

    public static bool TutorialMasqueradeComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialMasqueradeComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialMasqueradeComplete"].AsBool = value;
        }
    }

    public static bool TutorialLanternComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialLanternComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialLanternComplete"].AsBool = value;
        }
    }

    public static bool TutorialFigmentComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialFigmentComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialFigmentComplete"].AsBool = value;
        }
    }

    public static bool TutorialOUDComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialOUDComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialOUDComplete"].AsBool = value;
        }
    }

    public static bool TutorialVeilComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialVeilComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialVeilComplete"].AsBool = value;
        }
    }

    public static bool TutorialOddityComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialOddityComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialOddityComplete"].AsBool = value;
        }
    }

    public static bool TutorialMuteComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialMuteComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialMuteComplete"].AsBool = value;
        }
    }
    
    public static bool TutorialLockerComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialLockerComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialLockerComplete"].AsBool = value;
        }
    }

    public static bool TutorialHideFloorComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialHideFloorComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialHideFloorComplete"].AsBool = value;
        }
    }

    public static bool TutorialAlarmComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialAlarmComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialAlarmComplete"].AsBool = value;
        }
    }

    /// <summary>
    /// The property name differs from its key, TutorialAlarmComputerComplete, which is the key
    /// Reset writes.
    /// </summary>
    public static bool TutorialAlarmCentralComputerComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialAlarmComputerComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialAlarmComputerComplete"].AsBool = value;
        }
    }

    public static bool TutorialClamberUnderWallComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialClamberUnderWallComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialClamberUnderWallComplete"].AsBool = value;
        }
    }

    public static bool TutorialForceFieldComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialForceFieldComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialForceFieldComplete"].AsBool = value;
        }
    }

    public static bool TutorialKeyDoorComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialKeyDoorComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialKeyDoorComplete"].AsBool = value;
        }
    }

    public static bool TutorialSinkComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialSinkComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialSinkComplete"].AsBool = value;
        }
    }

    public static bool TutorialTeleporterComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialTeleporterComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialTeleporterComplete"].AsBool = value;
        }
    }

    public static bool TutorialToiletComplete
    {
        get
        {
            return _progressionJSON["Progression"]["TutorialToiletComplete"].AsBool;
        }
        set
        {
            _progressionJSON["Progression"]["TutorialToiletComplete"].AsBool = value;
        }
    }
    #endregion

    /// <summary>
    /// The map most recently passed to PrepareForNewLevel.
    /// </summary>
    public static MapObject MapObjectCurrentlyInUse
    {
        get { return _currentMap; }
    }

    /// <summary>
    /// True while a voice-over has a resume point.
    /// </summary>
    public static bool IsRatchetActive
    {
        get { return _activeRatchetData.VORatchetActive; }
    }

    /// <summary>
    /// Prefabs that GetSpriteForAction instantiates on PS4 and PSP2.
    /// </summary>
    public GameObject PSIconContext;
    public GameObject PSIconWhistle;
    public GameObject PSIconCover;
    public GameObject PSIconAction;

    private int _oldJoystickCount;

    /// <summary>
    /// Holds voice-over progress by value inside a static field, so assignments through
    /// _activeRatchetData write straight into that field. In a new struct, VOSubtitleIndex is 0.
    /// </summary>
    private struct VORatchetData
    {
        public bool VORatchetActive;

        public string VOFileName;

        public float VOTimestamp;

        public DialogueSetup VODialogueData;

        public List<SubtitleData> VOSubtitles;

        public SubtitleData VOActiveSubtitle;

        public AudioObject VOAudioObject;

        public int VOSubtitleIndex;

        public int VODialogueIndex;

        public SubtitleData CurrentSubtitle
        {
            get { return VOSubtitles[VOSubtitleIndex]; }
        }

        /// <summary>
        /// Callers check VOSubtitleIndex + 1 &lt; VOSubtitles.Count before reading this.
        /// </summary>
        public SubtitleData NextSubtitle
        {
            get { return VOSubtitles[VOSubtitleIndex + 1]; }
        }

        /// <summary>
        /// With four subtitles, this is true at index 3.
        /// </summary>
        public bool IsFinalSubtitle
        {
            get { return VOSubtitleIndex == VOSubtitles.Count - 1; }
        }
    }
}

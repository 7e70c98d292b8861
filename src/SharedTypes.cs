/*
 * Shared vocabulary for the game: codes for server level requests and their results, uploads and
 * leaderboard queries, plus identifiers for achievements, characters, languages and level types.
 * It also names the editor tool states, menu modes and UI screens, string event keys for editor
 * panels, level object flags, audio sub-item picking modes, and delegate types for callbacks, text
 * input, dialogue and 2D light events. Nothing here holds state or runs logic.
 */
using System;
using UnityEngine;

/// <summary>
/// Has no members, so an instance carries no data and serves only as a distinct type.
/// </summary>
internal class EmptyMarker
{
}

/// <summary>
/// Members take implicit values from 0 upward in declaration order, so inserting one shifts every
/// later value, and any stored or exchanged integer would then name a different request.
/// </summary>
public enum ERequestType
{
    // Requests an initial set of level details.
    RequestAllLevels,

    // Requests a batch of top rated levels.
    RequestTopRatedLevels,

    // Requests the levels for a given user.
    RequestLevelsForUser,

    SearchLevelsByName,

	SearchLevelsByRating,

    // Uploads a level to the server.
    UploadLevel,

    // Requests a list of staff picks (instead of highest rated)
    RequestStaffPicks,

    // Downloads the given level from the server.
    DownloadLevel,

    // Submit a rating for a given level.
    SubmitLevelRating,

    // Update list of reported levels from the server
    RequestReportedLevels,

    RequestUserDetails,
    RegisterNewUser,
    UserSearch,
}

/// <summary>
/// Success is 0, the enum default, so an unassigned result reads as Success and not as Failure.
/// </summary>
public enum ERequestResult
{
    Success,							        // The request succeeded
    Failure,							        // The request failed

	UserIDNotFound,
	NoResults,									// The server didn't find anything with the particular request.
    CannotRateUserCreatedLevels,                // You can't submit a level rating for a user created level
    BadParams,                                  // Bad parameters for the server request.
    DoesntExistOnServer,                        // The item specified has no match on the server.
    NotOwnerOfObject,                           // Attempt to modify an item the user doesn't own.
    UserIDExists,
    FailedToDownload,
    FileFailedVerification,                     // The downloaded file failed verification
    UnableToSaveLocalFile,
    NoInternetConnection,
    ConnectionTimeout,                          // The connection to the server timed out
    ReportAlreadyPlacedForMap,                  // Can't report the same map twice
};

public enum EUploadResult
{
    Success,							// The request succeeded
    DuplicateFileName,					// There's already a level with the filename
    UploadFailure,						// The upload failed
    UserCommunityBan,                   // The user received a community ban.
    UploadFileFailure,                  // The file was under/over the data size allowed
};

public enum ELBRequestResult
{
    Success,                            // The request succeeded
    Failure,                            // The request failed
    MapIDNotFound,						// Provided map ID with request not found on the server
    InvalidMap,
	UserIDNotFound,						// No result for User ID
    NoResultsFound,                		// The received JSON was empty and not populated
    NoInternetConnection,
    ScoreUpdateFailure,
    MapNotAllowedOnlineLeaderboard,     // Map not on allowed list of maps for leaderboard
    UserHasNoLocalScoreForLevel,
	BillyNoMates,                      	// User has no friends listed
	Cancelled,                             // User cancelled the operation.
};

/// <summary>
/// Twenty-five members, from ACH_Platinum = 0 to ACH_UseEveryGadget = 24, and reordering them
/// changes the value of every member after the moved one.
/// </summary>
public enum EAchievementID
{
	ACH_Platinum,
	ACH_Story25Percent,
	ACH_Story50Percent,
	ACH_Story75Percent,
	ACH_StoryComplete,
	ACH_TravelOneMile,
	ACH_TravelTenMiles,
	ACH_Play20Minutes,
	ACH_ReadText25Percent,
	ACH_ReadText50Percent,
	ACH_ReadText75Percent,
	ACH_ReadAllText,
	ACH_Locker50Times,
	ACH_Jump25Walls,
	ACH_Stun100Enemies,
	ACH_BeSeen300Times,
	ACH_DieOnce,
	ACH_Die200Times,
	ACH_UseCustomizedCharacter,
	ACH_Bugle50Times,
	ACH_Place20Follies,
	ACH_Invisible30Times,
	ACH_Fire40Figments,
	ACH_Disguise100Times,
	ACH_UseEveryGadget
}

public enum EAchievementStatus
{
    Locked,
    Unlocked
}

public enum ECharacter
{
    Locksley, Alan, Midge, Gisborne
}

public enum ELevelRequestType
{
    TopResults,
    UserScore,
    UserSurrounding,
	Friends
}

public enum ELevelType
{
    Core,
    UserCreated,
    DownloadedCommunity,
}

/// <summary>
/// Each constant's text is the same as its own name. Const strings are compiled into the calling
/// code, so changing one means rebuilding those callers.
/// </summary>
public static class EditorUIEvents
{
    public const string OPEN_EDITOR = "OPEN_EDITOR";
    public const string SHOW_EDITOR_WINDOW = "SHOW_EDITOR_WINDOW";
    public const string SHOW_WALLS = "SHOW_WALLS";
    public const string SHOW_FLOORS = "SHOW_FLOORS";
    public const string SHOW_PLAYER = "SHOW_PLAYER";
    public const string SHOW_PROP = "SHOW_PROP";
    public const string SHOW_NPC = "SHOW_NPC";
    public const string SHOW_TEXT = "SHOW_TEXT";
    public const string SHOW_LIGHT = "SHOW_LIGHT";
    public const string SHOW_CAMERA = "SHOW_CAMERA";
    public const string SHOW_METADATA = "SHOW_METADATA";
    public const string SHOW_CLEAR = "SHOW_CLEAR";
}

/// <summary>
/// Event keys of the game's screens and in-game HUD; as in EditorUIEvents, each text is its own name.
/// </summary>
public static class UIEvents
{
    public const string CHANGE_CHARACTER = "CHANGE_CHARACTER";
    public const string CHARACTER_CUSTOMIZATION_DISCARD = "CHARACTER_CUSTOMIZATION_DISCARD";
    public const string CHARACTER_CUSTOMIZATION_SAVE = "CHARACTER_CUSTOMIZATION_SAVE";
    public const string EDITOR_LEVEL_LOAD = "EDITOR_LEVEL_LOAD";
    public const string HIDE_CHARACTER_CUSTOMIZATION = "HIDE_CHARACTER_CUSTOMIZATION";
    public const string HIDE_DIALOG = "HIDE_DIALOG";
    public const string LANGUAGE_CHANGED = "LANGUAGE_CHANGED";
    public const string LOAD_LEVEL = "LOAD_LEVEL";
    public const string SETUP_COMMON_HINTS = "SETUP_COMMON_HINTS";
    public const string SETUP_COMMON_HINTS_ICONS = "SETUP_COMMON_HINTS_ICONS";
    public const string SETUP_COMMON_LEFT = "SETUP_COMMON_LEFT";
    public const string SETUP_COMMON_RIGHT = "SETUP_COMMON_RIGHT";
    public const string SHOW_BUFFERING = "SHOW_BUFFERING";
    public const string SHOW_CHARACTER_CUSTOMIZATION = "SHOW_CHARACTER_CUSTOMIZATION";
    public const string SHOW_DIALOG = "SHOW_DIALOG";
    public const string SHOW_DIALOG_WITH_TIMEOUT = "SHOW_DIALOG_WITH_TIMEOUT";
    public const string SHOW_SCREEN = "SHOW_SCREEN";
    public const string SHOW_UNLOCK = "SHOW_UNLOCK";
    public const string UI_INPUT_TEXT = "UI_INPUT_TEXT";
    public const string UI_IN_GAME_EXIT_TO_LEVEL_SELECT = "UI_IN_GAME_EXIT_TO_LEVEL_SELECT";
    public const string UI_IN_GAME_HIDE_DIALOGUE = "UI_IN_GAME_HIDE_DIALOGUE";
    public const string UI_IN_GAME_HIDE_PAUSE = "UI_IN_GAME_HIDE_PAUSE";
    public const string UI_IN_GAME_REQUEST_PAUSE = "UI_IN_GAME_REQUEST_PAUSE";
    public const string UI_IN_GAME_RESTART = "UI_IN_GAME_RESTART";
    public const string UI_IN_GAME_RESTART_CHECKPOINT = "UI_IN_GAME_RESTART_CHECKPOINT";
    public const string UI_IN_GAME_SET_ACTION_AMOUNT = "UI_IN_GAME_SET_ACTION_AMOUNT";
    public const string UI_IN_GAME_SET_COIN_AMOUNT = "UI_IN_GAME_SET_COIN_AMOUNT";
    public const string UI_IN_GAME_SET_KEY_AMOUNT = "UI_IN_GAME_SET_KEY_AMOUNT";
    public const string UI_IN_GAME_SET_RESET_VALUE = "UI_IN_GAME_SET_RESET_VALUE";
    public const string UI_IN_GAME_SET_TIME = "UI_IN_GAME_SET_TIME";
    public const string UI_IN_GAME_SHOW_DIALOGUE = "UI_IN_GAME_SHOW_DIALOGUE";
    public const string UI_IN_GAME_SHOW_ITEM_ICON = "UI_IN_GAME_SHOW_ITEM_ICON";
    public const string UI_IN_GAME_SHOW_PAUSE = "UI_IN_GAME_SHOW_PAUSE";
    public const string UI_IN_GAME_START_RESET = "UI_IN_GAME_START_RESET";
    public const string UI_IN_GAME_STOP_RESET = "UI_IN_GAME_STOP_RESET";
    public const string UI_LEVEL_SELECTION = "UI_LEVEL_SELECTION";
    public const string UI_LEVEL_SELECTION_DOWNLOAD = "UI_LEVEL_SELECTION_DOWNLOAD";
}

public static class GameEvent
{
    public const string BLOCK_INPUT = "BLOCK_INPUT";
    public const string UNBLOCK_INPUT = "UNBLOCK_INPUT";
}

public enum editorState
{
    /// <summary>
    /// The explicit values follow declaration order, 0 to 11, and casting any other integer still
    /// compiles and runs but gives a state with no name.
    /// </summary>
    floor = 0, walls = 1, player = 2, prop = 3, NPCs = 4, textObjects = 5, light = 6, camera = 7, metaData = 8, save = 9, newFile = 10, load = 11
};

public enum mode
{
    levelSelect = 0,
    settings = 1,
    frontEnd = 2,
    mods = 3,
    playEditable = 4,
    playNonEditable = 5,
    edit = 6,
    pauseMenu = 7,
    exitMap = 8,
    logoScreen = 9,
    credits = 10,
    basicSettings = 11,
    controls = 12,
    advancedSettings = 13,
    WinMap = 14
};

public enum UIScreens
{
    LogoScreen, MainMenu, LevelSelection, LevelSelectionRate, LevelEditor, Credits, LoadingScreen,
    InGameScreen, PauseScreen, CharacterCustomization, SettingsScreen, BasicSettings, AdvancedSettings, Controls, LevelCompleted, Cutscene
};

/// <summary>
/// Each member is a single bit, so members can be combined: eFloor | eWallShort is 6 and prints as
/// "eFloor, eWallShort". Bit value 1 is not used, and eInvalid = 0 is the empty set, so
/// HasFlag(eInvalid) is true for any value.
/// </summary>
[Flags]
public enum EnumLevelObject
{
    eInvalid = 0,
    eFloor = 2,
    eWallShort = 4,
    eWallMedium = 8,
    eWallTall = 16
};

public enum AudioSubItemType
{
    Clip,
    Item
}


public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}

/// <summary>
/// These overloads differ only in how many type arguments they take, from zero to three, and all
/// return void, so a callback can pass results back only through its arguments or shared state.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public delegate void TextInputDelegate(string sReturn);
public delegate void UIDialogueCallback();

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}

public enum LightEventListenerType
{
    OnEnter,
    OnStay,
    OnExit
};

public enum ConnectionType
{
    Connection,
    ModifyNode
};

public enum ELanguage
{
    English, French, Italian, German, Spanish, Japanese, Custom,
    Active
};

/// <summary>
/// Handlers receive both the light and the object inside it, so one handler can serve several
/// lights.
/// </summary>
public delegate void Light2DEvent(Light2D lightObject, GameObject objectInLight);

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}

/// <summary>
/// Internal, so only code in the same assembly can implement or refer to it.
/// </summary>
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}

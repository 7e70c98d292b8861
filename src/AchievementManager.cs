/*
 * Tracks player statistics in one shared JSON tree and unlocks achievements when a stat reaches
 * its target. StartManager builds the default tree, with an "Achievements" entry per achievement
 * and a "Stats" entry per counter, and then replaces it with the saved file if one exists.
 * Gameplay code calls the static Register, Add, Modify and Set methods. These change a stat and
 * pass its name to RunCheck, which maps it to the achievements that depend on it. CheckToUnlock
 * compares the stat with the stored target and asks SteamIntegration to unlock. Every static
 * method needs StartManager to have run first, because they all read _achievementStatus and save
 * through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using JsonFx.Json;
using SimpleJSON;
using Parse;
using UnityEngine;

//Handles statistics, milestones and achievements

//stats have a value, save
//achievements are derivative of stats
public class AchievementManager : MonoBehaviour 
{
    /// <summary>
    /// Called when an achievement is unlocked that needs to do something
    /// </summary>
    /// <param name="achievementUnlocked"></param>
    public delegate void AchUnlocked(EAchievementID achievementUnlocked);

    /// <summary>
    /// Called when the local player has unlocked an achievement
    /// </summary>
    public static event AchUnlocked OnAchievementUnlocked;

    private const int CURRENT_VERSION = 5;
    public static AchievementManager Instance;

    /// <summary>
    /// Holds "Version", "Achievements" (keyed by the enum name) and "Stats" (keyed by stat name).
    /// Loading a file replaces the whole object.
    /// </summary>
    protected static JSONClass _achievementStatus;

    protected string _platformAchievmentPrefix;

    private RuntimePlatform _activePlatform;

    private Dictionary<string, EAchievementID[]> _statAchievementMap;

    string ACH_FILENAME;

    /// <summary>
    /// Number of text objects available to read in the core maps
    /// </summary>
    private static int TotalTextObjects = 155;
    /// <summary>
    /// Holds the position keys of text objects already read, so a text is only counted once. It
    /// mirrors the saved "TextObjectsRead" array and is rebuilt from it on load.
    /// </summary>
    private static List<string> _textRead;
    /// <summary>
    /// Counts whole-second crossings in AddTime; the check and save run on every 30th crossing.
    /// </summary>
    private static int _timeTicker;
    /// <summary>
    /// Counts whole-unit crossings in AddDistance; the check and save run on every 100th crossing.
    /// </summary>
    private static int _distanceTicker;

    /// <summary>
    /// Sets up the AchievementManager for local platform
    /// </summary>
    public void StartManager()
    {
        ACH_FILENAME = "stats.vol";
        Instance = this;
        _activePlatform = Application.platform;

        // Defaults must come first: they create _textRead, which LoadAchievementsFile appends to,
        // and they supply the tree if no file exists.
        InitialiseDefaults();
        LoadAchievementsFile();
    }

    private static bool PreventUnlockAchievement
    {
        get
        {
            // When this is true, most stat changes and all unlocks are skipped. That happens when
            // Steam is off, when the editor dialogue lock is set, or when a loaded map is not a
            // core level. No map at all counts as allowed.
            return !CommunityManager.SteamEnabled || ProgressionManager.EditorDialogueLock || (ProgressionManager.MapObjectCurrentlyInUse != null && !ProgressionManager.MapObjectCurrentlyInUse.IsCoreLevel);
        }
    }

    /// <summary>
    /// Checks to see if an achievement should unlock, and if so - unlocks it
    /// </summary>
    /// <param name="id"></param>
    private static void CheckToUnlock(EAchievementID id)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        // These stats accumulate fractional deltas, so they are read as floats. A distance of
        // 1599.7 stays below the target of 1600, where a truncated read would lose the fraction.
        bool isTimePlayedOrDistance = 
            id == EAchievementID.ACH_Play20Minutes || 
            id == EAchievementID.ACH_TravelOneMile || 
            id == EAchievementID.ACH_TravelTenMiles;

        JSONNode achNode = _achievementStatus["Achievements"][id.ToString()];

        //if it's not unlocked, continue
        if (achNode["status"].AsInt == (int)EAchievementStatus.Locked)
        {
            //if it's an sub-int stat
            float statValue = (!isTimePlayedOrDistance) ? 
                _achievementStatus["Stats"][achNode["statKey"]].AsInt : 
                _achievementStatus["Stats"][achNode["statKey"]].AsFloat;

            // Unlocks once the stat meets or passes the target; for example, deathCount 1 against
            // a target of 1 unlocks ACH_DieOnce.
            if (statValue >= achNode["targetAmount"].AsInt)
                UnlockAchievement(id);      
        }
    }

    /// <summary>
    /// Routes a stat name to the achievements keyed on it. Names without a case, such as
    /// gadgetmute, gadgetoud or usedCustomizedCharacter, change nothing here.
    /// </summary>
    private static void RunCheck(string statName)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        switch (statName)
        {
            case "timePlayed":
                CheckToUnlock(EAchievementID.ACH_Play20Minutes);
                break;
            case "textRead":
                CheckToUnlock(EAchievementID.ACH_ReadText25Percent);
                CheckToUnlock(EAchievementID.ACH_ReadText50Percent);
                CheckToUnlock(EAchievementID.ACH_ReadText75Percent);
                CheckToUnlock(EAchievementID.ACH_ReadAllText);
                break;
            case "propLocker":
                CheckToUnlock(EAchievementID.ACH_Locker50Times);
                break;
            case "wallJumps":
                CheckToUnlock(EAchievementID.ACH_Jump25Walls);
                break;
            case "distanceTravelled":
                CheckToUnlock(EAchievementID.ACH_TravelOneMile);
                CheckToUnlock(EAchievementID.ACH_TravelTenMiles);
                break;
            case "gadgetblackjack":
                CheckToUnlock(EAchievementID.ACH_Stun100Enemies);
                break;
            case "timesSpotted":
                CheckToUnlock(EAchievementID.ACH_BeSeen300Times);
                break;
            case "gadgetbugle":
                CheckToUnlock(EAchievementID.ACH_Bugle50Times);
                break;
            case "gadgetfolly":
                CheckToUnlock(EAchievementID.ACH_Place20Follies);
                break;
            case "gadgetmasquerade":
                CheckToUnlock(EAchievementID.ACH_Disguise100Times);
                break;
            case "gadgetveil":
                CheckToUnlock(EAchievementID.ACH_Invisible30Times);
                break;
            case "gadgetfigment":
                CheckToUnlock(EAchievementID.ACH_Fire40Figments);
                break;
            case "deathCount":
                CheckToUnlock(EAchievementID.ACH_DieOnce);
                CheckToUnlock(EAchievementID.ACH_Die200Times);
                break;
            default:
                break;
        }
    }

    public static void RegisterGadgetUsage(string gadget)
    {
        // Logs the stat key even when the gate below blocks the update.
        MonoBehaviour.print("gadget" + gadget.ToLower());
        if (PreventUnlockAchievement)
        {   return;     }

        // The name is lowercased so that "Bugle" and "bugle" both update the "gadgetbugle" stat.
        gadget = gadget.ToLower();
        _achievementStatus["Stats"]["gadget" + gadget].AsInt += 1;
        RunCheck("gadget" + gadget);

        CheckAllGadgets();
    }

    /// <summary>
    /// ACH_UseEveryGadget needs all nine gadget counters to be above zero. Only then is
    /// usedAllGadgets set to 1 and checked, so RunCheck never handles that stat.
    /// </summary>
    private static void CheckAllGadgets()
    {
        bool bugle = _achievementStatus["Stats"]["gadgetbugle"].AsInt > 0;
        bool mute = _achievementStatus["Stats"]["gadgetmute"].AsInt > 0;
        bool oddity = _achievementStatus["Stats"]["gadgetoddity"].AsInt > 0;
        bool figment = _achievementStatus["Stats"]["gadgetfigment"].AsInt > 0;
        bool masquerade = _achievementStatus["Stats"]["gadgetmasquerade"].AsInt > 0;
        bool oud = _achievementStatus["Stats"]["gadgetoud"].AsInt > 0;
        bool blackjack = _achievementStatus["Stats"]["gadgetblackjack"].AsInt > 0;
        bool veil = _achievementStatus["Stats"]["gadgetveil"].AsInt > 0;
        bool folly = _achievementStatus["Stats"]["gadgetfolly"].AsInt > 0;

        if (
            bugle && 
            mute && 
            oddity &&
            figment &&
            masquerade &&
            oud &&
            blackjack &&
            veil &&
            folly)
        {
            _achievementStatus["Stats"]["usedAllGadgets"] = new JSONData(1);
            CheckToUnlock(EAchievementID.ACH_UseEveryGadget);
        }
    }

    /// <summary>
    /// Unlike ModifyStatistic, this writes the value even while PreventUnlockAchievement is true.
    /// Only the achievement check is then skipped inside RunCheck.
    /// </summary>
    public static void SetStatistic(string statName, int newValue, bool bCheckAchievement = true)
    {
        _achievementStatus["Stats"][statName].AsInt = newValue;

        if (bCheckAchievement)
            RunCheck(statName);
    }

    public static void ModifyStatistic(string statName, int modifier, bool bCheckAchievement = true)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        // Adds to the current value, so a negative modifier lowers the stat; RunCheck only ever
        // unlocks and never re-locks.
        _achievementStatus["Stats"][statName].AsInt += modifier;

        if (bCheckAchievement)
            RunCheck(statName);
    }

    public static int GetStatValue(string statName)
    {
        return _achievementStatus["Stats"][statName].AsInt;
    }

    private void ScanForTextObjectsInCoreMaps()
    {
        // The text-reading targets are derived from this count, so it has to be set before the
        // GenerateAchievement calls.
        TotalTextObjects = 155;
    }

    /// <summary>
    /// Removes all achievement status
    /// </summary>
    private void InitialiseDefaults()
    {
        //check to see how many TextObjects are available to collect
        ScanForTextObjectsInCoreMaps();

        //set up the fundamental achievement file
        _achievementStatus = new JSONClass();
        // Resetting here also clears the dedupe list, so after a debug reset the same texts can be
        // counted again.
        _textRead = new List<string>();

        _achievementStatus["Version"] = new JSONData(CURRENT_VERSION);

        GenerateAchievement(EAchievementID.ACH_Story25Percent, "coreLevelsComplete", 25, ref _achievementStatus);        //25% maps progression index
        GenerateAchievement(EAchievementID.ACH_Story50Percent, "coreLevelsComplete", 50, ref _achievementStatus);        //50% maps progression index
        GenerateAchievement(EAchievementID.ACH_Story75Percent, "coreLevelsComplete", 75, ref _achievementStatus);        //75% maps progression index
        GenerateAchievement(EAchievementID.ACH_StoryComplete, "coreLevelsComplete", 100, ref _achievementStatus);        //Every core map
        GenerateAchievement(EAchievementID.ACH_TravelOneMile, "distanceTravelled", 1600, ref _achievementStatus);
        GenerateAchievement(EAchievementID.ACH_TravelTenMiles, "distanceTravelled", 4800, ref _achievementStatus);
        // Target is in the same units AddTime accumulates; 1200 matches the 20 minutes noted if
        // the deltas are seconds.
        GenerateAchievement(EAchievementID.ACH_Play20Minutes, "timePlayed", 1200, ref _achievementStatus);      //Increment timePlayed; unlock at 20m
        // The target is truncated to an int: with 155 objects, 155 × 0.25 = 38.75 gives 38, the
        // 50% target is 77 and the 75% target is 116.
        GenerateAchievement(EAchievementID.ACH_ReadText25Percent, "textRead", (int)(TotalTextObjects * 0.25f), ref _achievementStatus);      //unlock on 25% of all text in game
        GenerateAchievement(EAchievementID.ACH_ReadText50Percent, "textRead", (int)(TotalTextObjects * 0.5f), ref _achievementStatus);       //unlock at 50% of text    
        GenerateAchievement(EAchievementID.ACH_ReadText75Percent, "textRead", (int)(TotalTextObjects * 0.75f), ref _achievementStatus);      //unlock at 75% of text
        GenerateAchievement(EAchievementID.ACH_ReadAllText, "textRead", TotalTextObjects, ref _achievementStatus);      //unlock when complete
        GenerateAchievement(EAchievementID.ACH_Locker50Times, "propLocker", 50, ref _achievementStatus);        //Called from locker box entry
        GenerateAchievement(EAchievementID.ACH_Jump25Walls, "wallJumps", 25, ref _achievementStatus);      //numTimesWallJumped
        // Stun100Enemies counts blackjack gadget uses, not the enemiesStunned stat set below.
        GenerateAchievement(EAchievementID.ACH_Stun100Enemies, "gadgetblackjack", 100, ref _achievementStatus);
        GenerateAchievement(EAchievementID.ACH_BeSeen300Times, "timesSpotted", 300, ref _achievementStatus);        //timesSpotted; add to when an enemyPatrol First Sights
        GenerateAchievement(EAchievementID.ACH_DieOnce, "deathCount", 1, ref _achievementStatus);       //deathCount
        GenerateAchievement(EAchievementID.ACH_Die200Times, "deathCount", 200, ref _achievementStatus);     // Save on death, if count >= 200 then unlock
        GenerateAchievement(EAchievementID.ACH_UseCustomizedCharacter, "usedCustomizedCharacter", 1, ref _achievementStatus);       //Level start, check for player appearance

        GenerateAchievement(EAchievementID.ACH_Bugle50Times, "gadgetbugle", 50, ref _achievementStatus);      //Gadget use times - if bugleCount >= 50
        GenerateAchievement(EAchievementID.ACH_Place20Follies, "gadgetfolly", 20, ref _achievementStatus);      //follyCount
        GenerateAchievement(EAchievementID.ACH_Invisible30Times, "gadgetveil", 30, ref _achievementStatus);
        GenerateAchievement(EAchievementID.ACH_Fire40Figments, "gadgetfigment", 40, ref _achievementStatus);
        GenerateAchievement(EAchievementID.ACH_Disguise100Times, "gadgetmasquerade", 100, ref _achievementStatus);      //masqueradeCount
        GenerateAchievement(EAchievementID.ACH_UseEveryGadget, "usedAllGadgets", 1, ref _achievementStatus);      //set to true if used

        // The float-valued stats start as float data so that AddTime and AddDistance can keep
        // their fractions.
        _achievementStatus["Stats"]["timePlayed"] = new JSONData(0f);
        _achievementStatus["Stats"]["textRead"] = new JSONData(0);
        _achievementStatus["Stats"]["wallJumps"] = new JSONData(0);
        _achievementStatus["Stats"]["distanceTravelled"] = new JSONData(0f);
        _achievementStatus["Stats"]["enemiesStunned"] = new JSONData(0);
        _achievementStatus["Stats"]["timesSpotted"] = new JSONData(0);
        _achievementStatus["Stats"]["usedCustomizedCharacter"] = new JSONData(0);
        _achievementStatus["Stats"]["propLocker"] = new JSONData(0);
        // Persists the identities of the texts read, because the textRead count alone cannot
        // detect repeats after a reload.
        _achievementStatus["Stats"]["TextObjectsRead"] = new JSONArray();
        _achievementStatus["Stats"]["deathCount"] = new JSONData(0);

        _achievementStatus["Stats"]["gadgetbugle"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetmute"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetoddity"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetfigment"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetmasquerade"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetoud"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetblackjack"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetveil"] = new JSONData(0);
        _achievementStatus["Stats"]["gadgetfolly"] = new JSONData(0);
    }

    public static void RegisterTextRead(Vector3 position)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        MapObject currentMap = ProgressionManager.MapObjectCurrentlyInUse;

        if (currentMap == null)
        {   return;     }

        if (currentMap.IsCoreLevel)
        {
            // The key joins the map name with the truncated x and z coordinates, with no
            // separator. For map "A" at (12.7, _, -3.2) the key is "A12-3", so two texts in the
            // same whole-unit cell share one key.
            string objectPath = currentMap.MapName + ((int)position.x).ToString() + ((int)position.z).ToString();

            if (!_textRead.Contains(objectPath))    //not in list yet
            {
                _textRead.Add(objectPath);
                _achievementStatus["Stats"]["TextObjectsRead"].AsArray.Add(objectPath);

                _achievementStatus["Stats"]["textRead"].AsInt += 1;
                RunCheck("textRead");

                // Saves after each newly read text; repeat reads return before reaching this.
                Instance.SaveAchievementsFile();
            }
        }


    }

    public static void AddDistance(float delta)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        //need to make sure to floor this, or we'll never get the achievement
        float oldValue = _achievementStatus["Stats"]["distanceTravelled"].AsFloat;
        float newValue = oldValue + delta;
        _achievementStatus["Stats"]["distanceTravelled"].AsFloat = newValue;

        // Counts only when the integer part increases. A single delta that jumps from 10.0 to 12.5
        // counts as one crossing, not two.
        if ((int)newValue > (int)oldValue)
        {
            _distanceTicker++;
            if (_distanceTicker == 100) //every 100m
            {
                CheckToUnlock(EAchievementID.ACH_TravelOneMile);
                CheckToUnlock(EAchievementID.ACH_TravelTenMiles);
                _distanceTicker = 0;
                // Saving only every 100 crossings limits writes. CheckEndOfLevel and the load path
                // run the distance checks again, so progress between ticks is still checked later.
                Instance.SaveAchievementsFile();
            }
        } //if it's a different whole number
    }

    /// <summary>
    /// Saves before checking, and UnlockAchievement saves again on any unlock, so ticker progress
    /// is stored even when nothing unlocks.
    /// </summary>
    public static void CheckEndOfLevel()
    {
        Instance.SaveAchievementsFile();
        CheckToUnlock(EAchievementID.ACH_TravelOneMile);
        CheckToUnlock(EAchievementID.ACH_TravelTenMiles);
        CheckToUnlock(EAchievementID.ACH_Play20Minutes);
    }

    public static void AddTime(float delta)
    {
        if (PreventUnlockAchievement)
        {   return;     }

        //need to make sure to floor ints to avoid only getting half cycles
        float oldValue = _achievementStatus["Stats"]["timePlayed"].AsFloat;
        float newValue = oldValue + delta;
        _achievementStatus["Stats"]["timePlayed"].AsFloat = newValue;

        if ((int)newValue > (int)oldValue)
        {
            _timeTicker++;
            // With one-second crossings this checks and saves every 30 seconds of play.
            if (_timeTicker == 30)  //every 30s
            {
                CheckToUnlock(EAchievementID.ACH_Play20Minutes);
                _timeTicker = 0;
                Instance.SaveAchievementsFile();
            }
        }
    }

    /// <summary>
    /// Generates an achievement entry with a stat key and target amount
    /// </summary>
    /// <param name="achievement"></param>
    /// <param name="statKey"></param>
    /// <param name="targetAmount"></param>
    /// <param name="table"></param>
    private static void GenerateAchievement(EAchievementID achievement, string statKey, int targetAmount, ref JSONClass table)
    {
        // The "G" format gives the enum member name, which is the key that CheckToUnlock and
        // CheckAchievementStatus read back.
        string achIDName = achievement.ToString("G");

        JSONClass achievementClass = new JSONClass();
        achievementClass["achID"] = achIDName;
        // The numeric enum value is stored so that GetUnlockedAchievements can cast it back
        // without parsing the name.
        achievementClass["achIndex"] = new JSONData((int)achievement);
        achievementClass["statKey"] = new JSONData(statKey);
        achievementClass["targetAmount"] = new JSONData(targetAmount);
        achievementClass["status"] = new JSONData((int)EAchievementStatus.Locked);      //0 is locked, 1 is unlocked

        table["Achievements"][achIDName] = achievementClass;
    }

    /// <summary>
    /// Returns all unlocked achievements
    /// </summary>
    /// <returns></returns>
    public static EAchievementID[] GetUnlockedAchievements()
    {
        List<EAchievementID> total = new List<EAchievementID>();

        // Walks the Achievements object by position rather than by key, so the result follows the
        // stored order.
        for (int i = 0; i < _achievementStatus["Achievements"].Count; i++)
        {
            JSONNode achievementNode = _achievementStatus["Achievements"][i];
            if (achievementNode["status"].AsInt == (int)EAchievementStatus.Unlocked)
                total.Add((EAchievementID)achievementNode["achIndex"].AsInt);
        }

        return total.ToArray();
    }

    public static EAchievementStatus CheckAchievementStatus(EAchievementID achievement)
    {
        string achIDName = achievement.ToString("G");

        // Indexes by name, so it reads whatever entry the loaded file holds for this achievement.
        return (EAchievementStatus)_achievementStatus["Achievements"][achIDName]["status"].AsInt;
    }

    public static void UnlockAchievement(EAchievementID achievement)
    {
        if (PreventUnlockAchievement)
        {   return;     }

		// The local status changes only when the Steam call returns true. On a false return the
		// achievement stays locked, and a later CheckToUnlock tries again.
		if (SteamIntegration.UnlockAchievement(achievement))
		{
            _achievementStatus["Achievements"][achievement.ToString("G")]["status"] = new JSONData((int)EAchievementStatus.Unlocked);
			// Listeners are notified before the save, so they see the status already set to
			// Unlocked in memory.
			if (OnAchievementUnlocked != null)
				OnAchievementUnlocked(achievement);

            Instance.SaveAchievementsFile();

		}
    }

    private void StartupMessage()
    {
        // StartManager assigns Instance again, so this earlier assignment has no further effect.
        Instance = this;
        StartManager();
    }

    void Update()
    {
        // In debug mode, pressing L resets every stat and achievement to the defaults and
        // overwrites the saved file with them.
        if (ProgressionManager.DebugMode && Input.GetKeyDown(KeyCode.L))
        {
            InitialiseDefaults();
            SaveAchievementsFile();
        }
    }

    /// <summary>
    /// Attempts to open the local or platform-specific achievementStatus JSON file and populate AchievementManager
    /// </summary>
    public bool LoadAchievementsFile()
    {
        byte[] fileContents = null;
        if (CommunityManager.SteamEnabled)
        {
            // With Steam enabled, the file comes from SteamIntegration; otherwise it comes from
            // the persistent data folder. A missing file in either case falls through to defaults.
            fileContents = SteamIntegration.LoadFile(ACH_FILENAME);
        }
        else
        {
            //load the file off the disk
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + ACH_FILENAME))
                fileContents = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + ACH_FILENAME);
        }

        if (fileContents != null && fileContents.Length > 0)
        {
            // Reverses SaveAchievementsFile: bytes to string via EncryptionManager, then base64 to
            // JSON.
            string jsonData = EncryptionManager.GetString(fileContents);

            //deserialise the JSON
            _achievementStatus = SimpleJSON.JSONNode.LoadFromBase64(jsonData).AsObject;

            JSONArray array = _achievementStatus["Stats"]["TextObjectsRead"].AsArray;
            // Fills the list that InitialiseDefaults created; StartManager's call order guarantees
            // that it exists.
            for (int i = 0; i < array.Count; i++)
            {
                _textRead.Add(array[i].Value);
            }

            // The stats in the file are checked against their targets again, so any achievement
            // whose threshold is already met but is still locked, for example after a failed Steam
            // unlock, gets another attempt. Story achievements are not in this list.
            CheckToUnlock(EAchievementID.ACH_TravelOneMile);
            CheckToUnlock(EAchievementID.ACH_TravelTenMiles);
            CheckToUnlock(EAchievementID.ACH_Play20Minutes);
            CheckToUnlock(EAchievementID.ACH_ReadText25Percent);
            CheckToUnlock(EAchievementID.ACH_ReadText50Percent);
            CheckToUnlock(EAchievementID.ACH_ReadText75Percent);
            CheckToUnlock(EAchievementID.ACH_ReadAllText);
            CheckToUnlock(EAchievementID.ACH_Locker50Times);
            CheckToUnlock(EAchievementID.ACH_Jump25Walls);
            CheckToUnlock(EAchievementID.ACH_Stun100Enemies);
            CheckToUnlock(EAchievementID.ACH_BeSeen300Times);
            CheckToUnlock(EAchievementID.ACH_DieOnce);
            CheckToUnlock(EAchievementID.ACH_Die200Times);
            CheckToUnlock(EAchievementID.ACH_UseCustomizedCharacter);
            CheckToUnlock(EAchievementID.ACH_Bugle50Times);
            CheckToUnlock(EAchievementID.ACH_Place20Follies);
            CheckToUnlock(EAchievementID.ACH_Invisible30Times);
            CheckToUnlock(EAchievementID.ACH_Fire40Figments);
            CheckToUnlock(EAchievementID.ACH_Disguise100Times);
            CheckAllGadgets();
            //if we have everything necessary
            return true;
        }
        else
        {       //no file found = new installation of game / empty / lost => initialise defaults
            // A missing or empty file produces the default tree, which is written straight away,
            // and the method returns false.
            InitialiseDefaults();
            SaveAchievementsFile();
            return false;
        }
    }

    //saves the current achievement status
    public void SaveAchievementsFile()
    {
        // Serialises to base64 and then converts with EncryptionManager, the reverse of the load
        // pipeline.
        string jsonData = _achievementStatus.SaveToBase64();

        byte[] encryptedData = EncryptionManager.GetBytes(jsonData);

        if (CommunityManager.SteamEnabled)
        {
            SteamIntegration.WriteFile(ACH_FILENAME, encryptedData, true);
        }
        else
        {       //straight to HDD
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + ACH_FILENAME, encryptedData); 
        }
    }
}

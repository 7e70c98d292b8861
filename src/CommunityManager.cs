/*
 * Keeps the player's community identity, the local map lists and the saved best times. It also
 * talks to a Parse backend to list, search, upload, download, rate, report and delete community
 * maps. LoadManager runs first: it picks a user ID from Steam or the device, creates the map
 * folders, loads core and user-created maps and the best-times table, then starts coroutines that
 * fetch the user record and the community settings. Most public request methods check
 * SteamEnabled, the connection and that their result event has a subscriber, then start an
 * internal_ coroutine that polls a Parse task once per frame. Request outcomes come back only
 * through the static events, so callers subscribe before calling.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.IO;
using UnityEngine;
using Ionic.Zip;
using System.Security.Cryptography;
using System.Globalization;


/// <summary>
/// A scene-persistent singleton. Awake keeps the first instance alive across scene loads and
/// destroys any later copy. LoadManager must be called before other members are used, because it
/// fills the user ID, the map lists and the best-times table that they read.
/// </summary>
public class CommunityManager : MonoBehaviour
{
    /// <summary>
    /// Assigned both in Awake and again in LoadManager.
    /// </summary>
    public static CommunityManager Instance;
	/// <summary>
	/// When false, the online request methods return at once, except UploadLevelToCommunity, which
	/// reports UploadFailure instead. The user ID then comes from the device identifier and the
	/// name is set to "Unknown User".
	/// </summary>
	public static bool SteamEnabled = false;

    public string CommunityUserID { get { return _communityUserID; } }

    public List<MapObject> CoreLevels { get { return _coreLevels; } }
    public UserObject CommunityUserObject { get { return _communityUser; } set { _communityUser = value; } }
    public string CommunityUsername { get { return _communityUser.Username; } }

    public List<MapObject> UserCreatedLevels { get { return _userCreatedLevels; } set { _userCreatedLevels = value; } }
    public List<MapObject> CommunityCreatedLevels { get { return _userDownloadedLevels; } set { _userDownloadedLevels = value; } }

    /// <summary>
    /// Seconds of Time.deltaTime that a coroutine may wait on a Parse task before it raises
    /// OnConnectionTimeout. deltaTime follows Time.timeScale, so this counts scaled game time.
    /// Coroutines that wait on two tasks in a row keep one counter, so both waits share these 20
    /// seconds.
    /// </summary>
    float _timeoutDuration = 20.00f;
    private UserObject _communityUser;
    private string _communityUserID;
    /// <summary>
    /// Static flag that LoadManager clears and HandleOnUserRequestComplete sets on success. The
    /// CheckInternetStatus loop ends only when it becomes true.
    /// </summary>
    private static bool bUserDataRetrieved = false;
    /// <summary>
    /// Filled by UpdateFriends. GetFriends and GetFriendIds refill it only while it is null, so
    /// later calls reuse the first result.
    /// </summary>
    private UserObject[] _friendsCache;
    public static bool IsInternetConnectionActive { get { return _bActiveInternet; } }
    /// <summary>
    /// Static and starting true. Most Parse coroutines overwrite it with !IsFaulted after their
    /// task finishes, and a download without an error sets it to true.
    /// </summary>
    static bool _bActiveInternet = true;

    /// <summary>
    /// Local mirror of the single communityStats row. Because it is a struct, the
    /// CommunityStatistics field must be changed in place: calling AddMap on a copied local would
    /// update only that copy and never the field.
    /// </summary>
    public struct CommStatistics
    {
        public ParseObject SourceObject;
        public int TotalMaps;
        public int TotalReported;
        public int TotalRatings;

        /// <summary>
        /// Increments the local total and writes it into SourceObject. The save is started without
        /// being awaited. If SourceObject is null, because the stats were never fetched, only the
        /// local count changes. Example: TotalMaps 41 becomes 42 and 42 is sent to the server.
        /// </summary>
        public void AddMap()
        {
            this.TotalMaps++;
            if (SourceObject != null)
            {
                SourceObject["TotalMaps"] = TotalMaps;
                SourceObject.SaveAsync();
            }
        }
    }

    public delegate void InternetTimeout( ERequestType requestType );
    public delegate void NoInternet();
    public delegate void AgeRestricted();
    public delegate void LevelRated(bool bSuccessful, MapObject mapObject, ERequestResult result);
    public delegate void MapRatingRequestComplete(bool bSuccessful, MapObject mapObject, ERequestResult result, float averageRating);
    /// <summary>
    /// isFinalPage tells a listing caller that no further page exists. Invocations that leave it
    /// out pass false.
    /// </summary>
    public delegate void LevelRequestComplete(bool bSuccessful, List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = false);
    public delegate void LevelDownloadComplete(bool bSuccessful, MapObject mapObject, ERequestResult result);
    public delegate void UserCommunityBanFound(string banReason, string banEndDate);
    public delegate void LevelUploadComplete(bool bSuccessful, MapObject mapObject, EUploadResult result);
    public delegate void FileDownloadStarted();
    public delegate void LevelReported(bool bSuccessful, MapObject mapObject, ERequestResult result);
    public delegate void FileDownloadProgress(float progress);
    public delegate void LevelDeleted(bool bSuccessful, MapObject mapObject, ERequestResult result);
    public delegate void UserRequestComplete(bool bSuccessful, List<UserObject> userObject, ERequestType requestType, ERequestResult result);

    public static event MapRatingRequestComplete OnMapRatingReceived;
    public static event UserCommunityBanFound OnUserCommunityBanFound;
    public static event FileDownloadStarted OnLevelDownloadStarted;
    public static event InternetTimeout OnConnectionTimeout;
    public static event NoInternet OnNoInternetDetected;
    public static event AgeRestricted OnAgeRestricted;
    public static event LevelRated OnLevelRatingComplete;
    public static event LevelRequestComplete OnLevelRequestComplete;
    public static event LevelDownloadComplete OnLevelDownloaded;
    public static event LevelUploadComplete OnLevelUploaded;
    public static event LevelReported OnLevelReported;
    public static event FileDownloadProgress OnDownloadUpdate;
    public static event LevelDeleted OnLevelDeleted;
    public static event UserRequestComplete OnUserRequestComplete;

    /// <summary>
    /// First row of the communitySettings class. It is set only when that query succeeds; otherwise
    /// it stays null.
    /// </summary>
    private ParseObject _communitySettings;

    private int _resultsStart;
    private int _maxResults;
    private int _resultsPerPage;

    private List<MapObject> _coreLevels;
    private List<MapObject> _userCreatedLevels;
    private List<MapObject> _userDownloadedLevels;

	/// <summary>
	/// JSON object with the buckets "Core", "Downloaded" and "UserCreated", each mapping a MapID to
	/// the best completion time stored as a float. It is persisted base64-encoded by SaveBestTimes.
	/// </summary>
	private SimpleJSON.JSONClass _bestTimes;

    /// <summary>
    /// Refreshed by GetCommunityStats before listing and uploading. TotalMaps drives the final-page
    /// check in internal_RequestAllLevels.
    /// </summary>
    public CommStatistics CommunityStatistics;

    private bool bInternetCheckActive = false;

    /// <summary>
    /// Must run before the request methods and before SetTime or GetBestTime, because it creates
    /// the folders LoadFiles scans, builds the map lists and loads _bestTimes. It also resets
    /// bUserDataRetrieved so the user lookup starts again.
    /// </summary>
    public void LoadManager()
    {
        Instance = this;
		// On Steam the Steam user ID becomes the community ID. Elsewhere the device identifier is
		// used. This value is what internal_RegisterNewUser stores and what internal_DeleteLevel
		// compares against a map's creator.
		if(SteamEnabled) {
			_communityUserID = SteamIntegration.GetUserId().ToString();
		}
		else {
			_communityUserID = SystemInfo.deviceUniqueIdentifier;
		}
        
        _communityUser = new UserObject();
		_communityUser.Username = ! SteamEnabled? "Unknown User" : SteamIntegration.GetUsername();
        _communityUser.UserID = _communityUserID;
        // Lets resubmitted leaderboard times be confirmed once the leaderboard reports success
        // (see LeaderboardManager_OnLeaderboardTimeSubmitted).
        LeaderboardManager.OnLeaderboardTimeSubmitted += LeaderboardManager_OnLeaderboardTimeSubmitted;

        // DirectoryInfo.GetFiles throws when a folder is missing, so every folder LoadFiles reads
        // must exist first. The first block creates all three at once. The two later checks cover
        // the case where Maps exists but one of its subfolders does not.
        if (!Directory.Exists(Application.streamingAssetsPath + "/Maps"))
        {
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Maps");
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Maps/Community");
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Maps/UserCreated");
        }
        if (!Directory.Exists(Application.streamingAssetsPath + "/Maps/Community"))
        {
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Maps/Community");
        }
        if(!Directory.Exists(Application.streamingAssetsPath + "/Maps/UserCreated"))
        {
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Maps/UserCreated");
        }
        
        // Downloaded community maps are not loaded here. LoadDownloaded reads them from
        // Maps/Community when a caller asks.
        LoadCoreFiles(ref _coreLevels);
        LoadFiles("UserCreated", ELevelType.UserCreated, ref _userCreatedLevels);

        LoadBestTimes();
        bUserDataRetrieved = false;
        // Subscribed before CheckInternetStatus starts, because RequestUserData throws when
        // OnUserRequestComplete has no handler.
        OnUserRequestComplete += HandleOnUserRequestComplete;
        StartCoroutine(CheckInternetStatus());
        
        StartCoroutine(RetrieveCommunitySettings());

		// Subscribed after the coroutines start. Nothing in this class raises OnAgeRestricted, so
		// the order only matters for callers that raise it.
		OnAgeRestricted += CommunityManager_OnAgeRestricted;
    }

	/// <summary>
	/// Blocks input and shows a localized dialog. Input is unblocked only from the dialog's close
	/// callback, so every BLOCK_INPUT here is paired with one UNBLOCK_INPUT when the player closes
	/// it.
	/// </summary>
	void CommunityManager_OnAgeRestricted ()
	{
		Messenger.Broadcast("BLOCK_INPUT");
		UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_SCE_AGE_REST_TITLE"), LanguagesDatabase.GetLanguageValue("UI_SCE_AGE_REST_MESSAGE"), OnAgeRestrictionDialogClosed);
	}

	void OnAgeRestrictionDialogClosed ()
	{
		Messenger.Broadcast("UNBLOCK_INPUT");
	}

    void Update()
    {
    }

    /// <summary>
    /// Waits one frame, then asks for the user record every 20 seconds until
    /// HandleOnUserRequestComplete sets bUserDataRetrieved. When SteamEnabled is false,
    /// RequestUserData returns at once, so the loop keeps waking with no request sent.
    /// </summary>
    IEnumerator CheckInternetStatus()
    {
        yield return null;

        // Continue checking until the user's data has been retrieved.
        while(!bUserDataRetrieved)
        {
            RequestUserData(CommunityUserID);
            yield return new WaitForSeconds(20.0f);
        }
    }

    /// <summary>
    /// Confirms a resubmission only when the leaderboard accepted the time and the submission was
    /// flagged as a resubmit. Failed or first-time submissions are ignored.
    /// </summary>
    void LeaderboardManager_OnLeaderboardTimeSubmitted(bool bSuccess, MapObject source, ELBRequestResult result, int newRanking, bool resubmit)
    {
        if(bSuccess)
            if(resubmit)
                LeaderboardManager.Instance.ConfirmResubmission(source);
    }

    /// <summary>
    /// Records a completion time in the bucket that matches the map, keeping only the lowest
    /// positive time. When bPreventSubmit is false, a new best is also sent to the leaderboard. The
    /// table is written to disk on every call, including when nothing changed.
    /// </summary>
    public void SetTime(MapObject map, float completionTime, bool bPreventSubmit = false)
    {
		// Core maps use "Core". Other maps use "Downloaded" when IsDownloadedCommunityFile is
		// true, else "UserCreated". Example: a non-core map with IsDownloadedCommunityFile false
		// is stored under "UserCreated".
		string type = ( ! map.IsCoreLevel)? !map.IsDownloadedCommunityFile? "UserCreated" : "Downloaded" : "Core";

		if (_bestTimes[type][map.MapID] != null)
        {
			// A stored value of zero or less counts as no valid record, so any time replaces it.
			// Example: stored 42.5 and new 40.1 gives a new best of 40.1 plus a submission; a new
			// 45.0 leaves 42.5 in place.
			if (completionTime < _bestTimes[type][map.MapID].AsFloat || _bestTimes[type][map.MapID].AsFloat <= 0)
            {
				_bestTimes[type][map.MapID].AsFloat = completionTime;

                if(!bPreventSubmit)
                    LeaderboardManager.Instance.SubmitUserTimeForLevel(map, completionTime);
            }
        }
        else
        {
			// First completion of this map: the time is stored as-is and submitted, whatever its
			// value.
			_bestTimes[type][map.MapID] = new SimpleJSON.JSONData(completionTime);

            if(!bPreventSubmit)
                LeaderboardManager.Instance.SubmitUserTimeForLevel(map, completionTime);
        }
        SaveBestTimes();
    }

    /// <summary>
    /// Fills _friendsCache from Steam and returns a copy of the list. It throws on PS4 and PSP2.
    /// When SteamEnabled is false it returns null and leaves the cache untouched.
    /// </summary>
    UserObject[] UpdateFriends()
    {
        List<UserObject> friends = new List<UserObject>();
        if (Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.PSP2)
        {
            throw new UnityException("KLM: Populate this to get the friends from PSN please");
        }
		if (SteamEnabled) 
        {
            friends = SteamIntegration.GetFriends();
        }
		else 
        {	
			return null;
		}

        _friendsCache = friends.ToArray();
        return friends.ToArray();
    }

    /// <summary>
    /// Projects the cached friends to their UserID strings, in cache order. It relies on
    /// UpdateFriends having filled _friendsCache.
    /// </summary>
    public string[] GetFriendIds()
    {
        if (_friendsCache == null)
        {
            UpdateFriends();
        }

        string[] fids = new string[_friendsCache.Length];
        for(int i = 0; i < _friendsCache.Length; i ++)
        {
            fids[i] = _friendsCache[i].UserID;
        }

        return fids;
    }

    /// <summary>
    /// Returns the cached array itself, so every caller after the first shares one instance.
    /// </summary>
    public UserObject[] GetFriends()
    {
        if (_friendsCache == null)
        {
            return UpdateFriends();
        }

        return _friendsCache;
    }

    /// <summary>
    /// Returns the stored best time, or -1 when the map has no record. bFromSteam forces the "Core"
    /// bucket whatever the map's own type.
    /// </summary>
    public float GetBestTime(MapObject map, bool bFromSteam = false)
    {
		var type = ( ! map.IsCoreLevel)? ! map.IsDownloadedCommunityFile? "UserCreated" : "Downloaded" : "Core";
        
        if( bFromSteam )
            type = "Core";

		if (_bestTimes[type][map.MapID] == null)
        {
            return -1.0f;
        }
		return _bestTimes[type][map.MapID].AsFloat;
    }

	/// <summary>
	/// Reads par.vol from persistentDataPath as base64-encoded JSON. If the file is absent, it
	/// creates an empty three-bucket table and writes it immediately, so the file exists from then
	/// on. Console platforms skip both the read and the write.
	/// </summary>
	void LoadBestTimes ()
	{
        if (Application.isConsolePlatform)
            return;

		string path = Application.persistentDataPath + "/par.vol";
		if (File.Exists(path))
		{
			string loadData = File.ReadAllText(path);
			_bestTimes = SimpleJSON.JSONNode.LoadFromBase64(loadData).AsObject;
        }
		else
		{
			_bestTimes = new SimpleJSON.JSONClass();

			// Format is Map Type - Map ID - Record
            _bestTimes["Core"] = new SimpleJSON.JSONClass();
            _bestTimes["Downloaded"] = new SimpleJSON.JSONClass();
            
            _bestTimes["UserCreated"] = new SimpleJSON.JSONClass();

			SaveBestTimes();
		}
	}

	/// <summary>
	/// Overwrites the whole par.vol file with the base64 form of the current table. Like
	/// LoadBestTimes, it does nothing on console platforms.
	/// </summary>
	void SaveBestTimes ()
	{
        if (Application.isConsolePlatform)
            return;
        
        string save = _bestTimes.SaveToBase64();
		
        File.WriteAllText(Application.persistentDataPath + "/par.vol", save);
	}

    /// <summary>
    /// Polls the first communitySettings query every frame with no timeout. The result is kept only
    /// if the task did not fault.
    /// </summary>
    IEnumerator RetrieveCommunitySettings()
    {
        var query = ParseObject.GetQuery("communitySettings");
        var t = query.FirstAsync();

        while(!t.IsCompleted)
        {
            yield return 0;
        }

        if(!t.IsFaulted)
        _communitySettings = t.Result;
    }

    /// <summary>
    /// On success, takes the first returned user as the community user, marks user data as
    /// retrieved and unsubscribes itself. Later OnUserRequestComplete events then no longer replace
    /// _communityUser.
    /// </summary>
    private void HandleOnUserRequestComplete(bool bSuccessful, List<UserObject> userObject, ERequestType requestType, ERequestResult result)
    {
        if(bSuccessful)
        {
            _communityUser = userObject[0];
			Debug.Log("Username: " + _communityUser.Username );
			bUserDataRetrieved = true;
        	OnUserRequestComplete -= HandleOnUserRequestComplete;
        }
		else if(result == ERequestResult.UserIDNotFound)
        {
			// Random.Range with int arguments excludes the upper bound, so the suffix is 1 to
			// 99998. With Steam enabled, RegisterNewUser replaces this name with the Steam
			// username.
			RegisterNewUser("Unknown Player " + UnityEngine.Random.Range(1, 99999));
        }
    }

    /// <summary>
    /// Builds a new list from every TextAsset under the Resources "maps" path. Each map gets its
    /// load index as its third constructor argument, and the list replaces whatever the caller's
    /// reference held.
    /// </summary>
    public void LoadCoreFiles(ref List<MapObject> collection)
    {
        TextAsset[] LevelFileData = Resources.LoadAll<TextAsset>("maps");
        collection = new List<MapObject>();
        for (int i = 0; i < LevelFileData.Length; i++)
        {
            MapObject newMap = new MapObject(LevelFileData[i], ELevelType.Core, i);
            collection.Add(newMap);
        }
    }

    public void LoadDownloaded(ref List<MapObject> collection)
    {
        LoadFiles("Community", ELevelType.DownloadedCommunity, ref collection);
    }

    public void LoadUserCreated()
    {
        LoadFiles("UserCreated", ELevelType.UserCreated, ref _userCreatedLevels);
    }

    /// <summary>
    /// Lists *.txt files in streamingAssets/Maps/&lt;folder&gt; and wraps each one as a MapObject
    /// of the given type, indexed by position in the returned array. The caller's list is replaced,
    /// not appended to, so reloading never duplicates entries.
    /// </summary>
    void LoadFiles(string folder, ELevelType levelType, ref List<MapObject> collection)
    {
        DirectoryInfo info = new DirectoryInfo(Application.streamingAssetsPath + "/Maps/" + folder);
        FileInfo[] fileInfo = info.GetFiles("*.txt");

        collection = new List<MapObject>();

        for (int i = 0; i < fileInfo.Length; i++)
        {
            MapObject newMap = new MapObject(fileInfo[i].FullName, levelType, i);
            collection.Add(newMap);
        }
    }

    /// <summary>
    /// Singleton guard. The first instance claims Instance and survives scene loads. Any later
    /// instance destroys its own GameObject at once and returns before DontDestroyOnLoad.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (Instance != null && Instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }
    
    public bool InternetConnection()
    {
        return true;
    }

    /// <summary>
    /// Pages through community maps. resultsStart is the number of maps skipped and maxResults the
    /// page size. The buffering broadcast is sent just before the coroutine starts, and the
    /// completion event is raised once it finishes.
    /// </summary>
    public void RequestAllLevels(int resultsStart = 0, int maxResults = 20)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (InternetConnection() == false) 
        {

            OnNoInternetDetected();
            return;
        }

        // Each request method throws when its result event has no subscriber. The coroutine
        // reports only through that event, so without a handler the result would have nowhere to
        // go.
        if (OnLevelRequestComplete == null)
        {
			throw new Exception("Event Handler for 'OnLevelRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_RequestAllLevels(resultsStart, maxResults));
    }

    /// <summary>
    /// reasonCode and reason are saved on the report record as reportCode and reportReason. The
    /// coroutine also captures a screenshot from the ReportCamera object, so that object must exist
    /// in the scene.
    /// </summary>
    public void ReportLevel(MapObject mapToReport, int reasonCode, string reason = "No Reason")
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}
        
        if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            Debug.Log("No internet connection :: REPORTING");
            return;
        }

        if(OnLevelReported == null)
        {
			throw new Exception("Event handler for 'OnLevelReported' no set - don't make the baked potato upset.");
        }
        StartCoroutine(internal_ReportLevel(mapToReport, reasonCode, reason));
    }
    
    /// <summary>
    /// Reads the stored star rating of a core map. On a failure path the event receives 3.0 as the
    /// rating together with the failure result.
    /// </summary>
    public void RequestMapRatings(MapObject source)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (!InternetConnection())
        {
            if(OnMapRatingReceived != null)
                OnMapRatingReceived(false, source, ERequestResult.NoInternetConnection, 3.0f);
            return;
        }

        if (OnMapRatingReceived == null)
        {
			throw new UnityException("OnMapRatingReceived doesn't have anything set to it");
        }
        
        StartCoroutine(internal_RequestMapRating(source));
    }

    public void RequestTopRatedLevels(int resultsStart = 0, int maxResults = 20)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if (OnLevelRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnLevelRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }
    }
    
    /// <summary>
    /// Lists one creator's maps, matched on the UserObject's UserID, with the same skip/limit
    /// paging as RequestAllLevels.
    /// </summary>
    public void RequestLevelsForUser(UserObject userID, int resultsStart = 0, int maxResults = 20)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if (OnLevelRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnLevelRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }
        
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_RequestLevelsForUser(userID, resultsStart, maxResults));
    }

    public void SearchLevelsByName(string levelNameQuery, int resultsStart = 0, int maxResults = 20)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if(InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if (OnLevelRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnLevelRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }
        
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        Debug.Log("Starting search with query: " + levelNameQuery);
        StartCoroutine(internal_SearchLevelsByName(levelNameQuery, resultsStart, maxResults));
    }

    /// <summary>
    /// Stamps the current community ID and username onto the map before uploading, so the server
    /// record carries the uploader as creator. When SteamEnabled is false, OnLevelUploaded is
    /// raised with UploadFailure instead of returning silently.
    /// </summary>
    public void UploadLevelToCommunity(MapObject metaData)
    {
		if ( ! SteamEnabled) 
        {
            OnLevelUploaded(false, metaData, EUploadResult.UploadFailure);
			return;
		}

		if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if (OnLevelUploaded == null)
        {
            throw new Exception("Event Handler for 'OnLevelUploaded' not set - Don't make Dobbs walk in the ocean.");
        }
		  
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);

        metaData.MapCreatorID = this.CommunityUserID;
        metaData.MapCreator = this.CommunityUsername;
        this.StartCoroutine(this.internal_UploadLevel(metaData));
    }

    /// <summary>
    /// Ownership is checked inside internal_DeleteLevel, not here, so a map by another creator
    /// still shows the buffering broadcast before it is refused.
    /// </summary>
    public void DeleteLevel(MapObject mapFile)
    {
        if(!SteamEnabled)
            return;

        if(InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if(OnLevelDeleted == null)
        {
            throw new Exception("Event Handler for 'OnLevelDeleted' not set - Don't make Dobbs walk in the ocean.");
        }
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_DeleteLevel(mapFile));
    }

    /// <summary>
    /// Unlike the other request methods, this one checks neither SteamEnabled nor the connection.
    /// With Steam enabled, the argument is replaced by the Steam username.
    /// </summary>
    public void RegisterNewUser(string newUsername)
    {
        if(OnUserRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnUserRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }

		if (SteamEnabled) {
			newUsername = SteamIntegration.GetUsername();
		}
        StartCoroutine(internal_RegisterNewUser(newUsername));
    }

    public void RequestStaffPicks()
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if(OnLevelRequestComplete == null)
        {
            throw new UnityException("You should get the jist of this message by now");
        }
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_RequestStaffPicks());
    }
    
    /// <summary>
    /// rating is passed through unchanged here. internal_SubmitLevelRating adds one to it for core
    /// maps only, before indexing the breakdown.
    /// </summary>
    public void SubmitLevelRating(MapObject mapObject, int rating, bool bFromLevelSelect = false)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if (InternetConnection() == false)
        {
            if(OnLevelRatingComplete != null)
                OnLevelRatingComplete(false, mapObject, ERequestResult.NoInternetConnection);

            return;
        }

        if (OnLevelRatingComplete == null)
        {
            throw new Exception("Event Handler for 'OnLevelRatingComplete' not set - Don't make Dob..uh..uͦ̽͠ḧ̭́᷇h̥ͫ͂h"+
			                    "᷂᷃᷉h̤͕h͖̓̒h͔ͤ̌..... Ẓ̘ͦ̋̏ͦ᷄U̜̰̘̲ͦ͗ͦ᷾ͭM̘̩̘̦̿̈́ͦ̄ͦ᷃ͦ᷉͞A͑ͦ̓");
        }
        
        StartCoroutine(internal_SubmitLevelRating(mapObject, rating));
    }
    
    /// <summary>
    /// Requests the userObject row for the given ID. The reply arrives through
    /// OnUserRequestComplete with ERequestType.RequestUserDetails.
    /// </summary>
    public void RequestUserData(string userID)
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if(OnUserRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnUserRequestComplete' not set - Don't make Dobbs walk in the ocean.");
        }
        StartCoroutine(internal_GetUserDataForUserID(userID));
    }

    /// <summary>
    /// Needs both a completion handler and a progress handler, because internal_DownloadFile raises
    /// OnDownloadUpdate every frame while the file downloads.
    /// </summary>
    public void DownloadLevel(MapObject metaObject)
    {
		if ( ! SteamEnabled) 
        {	
			return; 
		}

        if (InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if( OnLevelDownloaded == null )
        {
            throw new Exception("Event Handler for 'OnLevelDownloaded' not set - Don't make Dobbs walk in the ocean.");
        }

        if( OnDownloadUpdate == null )
        {
            throw new IOException("Event Handler for 'OnDownloadUpdate' not set - Don't make Dobbs walk in the ocean.");
        }
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_DownloadFile(metaObject));
    }

    /// <summary>
    /// Returns maps with three or more reports, the same threshold that hides maps from the other
    /// listings.
    /// </summary>
    public void RequestReportedLevels()
    {
		if ( ! SteamEnabled) 
        {
			return; 
		}

        if(InternetConnection() == false)
        {
            OnNoInternetDetected();
            return;
        }

        if(OnLevelRequestComplete == null)
        {
            throw new Exception("Event Handler for 'OnLevelRequestComplete' not set - Creme eggs please");
        }
        Messenger.Broadcast(UIEvents.SHOW_BUFFERING);
        StartCoroutine(internal_RequestReportedMaps());
    }

    /// <summary>
    /// Wraps each Parse row in a MapObject, keeping the order of the query results.
    /// </summary>
    List<MapObject> ConvertToMapObjects(IEnumerable<ParseObject> results)
    {
        List<MapObject> convertedObjs = new List<MapObject>();

		foreach (var f in results.ToArray())
		{
			MapObject map = new MapObject(f);

			convertedObjs.Add(map);
		}

        return convertedObjs;
    }

    List<UserObject> ConvertToUserObjects(IEnumerable<ParseObject> results)
    {
        List<UserObject> convertedObjs = new List<UserObject>();

        var resultArr = results.ToArray();
        for(int i = 0; i < resultArr.Length; i++)
        {
            convertedObjs.Add(new UserObject(resultArr[i]));
        }
        return convertedObjs;
    }

    /// <summary>
    /// Hashes the ASCII bytes of the input and returns the digest as lowercase hex, two characters
    /// per byte, so the result is always 32 characters. Encoding.ASCII turns non-ASCII characters
    /// into '?', so strings that differ only in those characters hash the same.
    /// </summary>
    public static string CreateMD5Hash(string input)
    {
        // Use input string to calculate MD5 hash
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hashBytes = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            sb.Append(hashBytes[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Three MD5 values: one over the meta markup, one over the level data, and one over the two
    /// hex strings joined (64 characters), so a change to either part changes the object checksum.
    /// </summary>
    void AssignChecksums(MapObject mapObject, string fileData)
    {
        mapObject.MapMetaChecksum = CreateMD5Hash(mapObject.MetaMarkup);
        mapObject.MapFileChecksum = CreateMD5Hash(fileData);
        mapObject.MapObjectChecksum = CreateMD5Hash(mapObject.MapMetaChecksum + mapObject.MapFileChecksum);
    }

    /// <summary>
    /// Looks up the coreMapRatings row for this map ID and reports its mapStarRating. An empty
    /// result is reported as NoResults with the 3.0 rating.
    /// </summary>
    IEnumerator internal_RequestMapRating(MapObject source)
    {
        var q = ParseObject.GetQuery("coreMapRatings").WhereEqualTo("coreMapID", source.MapID);

        var t = q.FindAsync();

        float timeout = 0.0f;

        while (!t.IsCompleted)
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        // _bActiveInternet is taken from the task's fault state, so a faulted query goes to the
        // no-internet branch below, not to the Failure branch.
        _bActiveInternet = !t.IsFaulted;

        if (_bActiveInternet)
        {
            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.DownloadLevel);
            }
            else if(t.IsFaulted)
            {
                OnMapRatingReceived(false, source, ERequestResult.Failure, 3.0f);
            }
            else
            {
                List<ParseObject> results = t.Result.ToList();

                if (OnMapRatingReceived != null)
                {
                    if (results.Count == 0)
                        OnMapRatingReceived(false, source, ERequestResult.NoResults, 3.0f);
                    else
                    {
                        // Only the first matching row is read. mapStarRating is the running
                        // average kept by internal_SubmitLevelRating.
                        float avgRating = results[0].Get<float>("mapStarRating");
                        OnMapRatingReceived(true, source, ERequestResult.Success, avgRating);
                    }
                }
            }
        }
        else
        {
            OnNoInternetDetected();

            OnMapRatingReceived(false, source, ERequestResult.NoInternetConnection, 3.0f);
        }
    }

    /// <summary>
    /// Builds a user with the current community ID, name, platform and Steam flag. It saves the
    /// user only when no userObject row already has that ID.
    /// </summary>
    IEnumerator internal_RegisterNewUser(string newUsername)
    {
        UserObject newUser = new UserObject();
        newUser.UserID = _communityUserID;
        newUser.Username = newUsername;
        newUser.Platform = Application.platform;
        newUser.IsSteamAccount = SteamEnabled;
        
        var query = ParseObject.GetQuery("userObject").WhereEqualTo("userID", newUser.UserID);

        var t = query.CountAsync();

        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        // The timeout is tested before the fault state because a task still running when the
        // budget ran out is neither faulted nor complete.
        if (timeout >= _timeoutDuration)
        {
            OnConnectionTimeout(ERequestType.RegisterNewUser);
        }
        else if (t.IsFaulted)
        {
            OnUserRequestComplete(false, null, ERequestType.RegisterNewUser, ERequestResult.Failure);
        }
        else
        {
            // Example: a count of 0 saves the user and reports Success with a one-element list; a
            // count of 1 or more reports UserIDExists without saving.
            int count = t.Result;

            if (count == 0)
            {
                var st = newUser.UserObjectSource.SaveAsync();
                while (!st.IsCompleted) yield return 0;
                if (st.IsFaulted)
                {
                    OnUserRequestComplete(false, null, ERequestType.RegisterNewUser, ERequestResult.Failure);
                    yield break;
                }
                List<UserObject> users = new List<UserObject>();
                users.Add(newUser);
                OnUserRequestComplete(true, users, ERequestType.RegisterNewUser, ERequestResult.Success);
            }
            else
            {
                OnUserRequestComplete(false, null, ERequestType.RegisterNewUser, ERequestResult.UserIDExists);
            }
        }
    }
    
    /// <summary>
    /// Fetches userObject rows for the ID and reports success only when exactly one matches. Zero
    /// or several matches are reported as UserIDNotFound, which HandleOnUserRequestComplete answers
    /// by registering a new user.
    /// </summary>
    IEnumerator internal_GetUserDataForUserID(string userID)
    {
        var query = ParseObject.GetQuery("userObject").WhereEqualTo("userID", userID);
        var t = query.FindAsync();
        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        // A task cut off by the timeout is not faulted, so it enters this branch and is reported
        // by the timeout check inside.
        if (!t.IsFaulted)
        {

            if (timeout >= _timeoutDuration)
            {
                Debug.LogError("internal_GetUserDataForUserID TIMEOUT");
                OnConnectionTimeout(ERequestType.UserSearch);
            }
            else
            {
                Debug.Log("internal_GetUserDataForUserID OK");
                List<ParseObject> result = new List<ParseObject>(t.Result);

                if (result.Count == 1)
                {
                    UserObject userObject = new UserObject(result[0]);
                    List<UserObject> users = new List<UserObject>();
                    users.Add(userObject);

                    OnUserRequestComplete(true, users, ERequestType.RequestUserDetails, ERequestResult.Success);
                 }
                 else
                 {
                     OnUserRequestComplete(false, null, ERequestType.RequestUserDetails, ERequestResult.UserIDNotFound);
                 }
            }
        }
        else
        {
            Debug.LogError("internal_GetUserDataForUserID FAULTED");

            OnUserRequestComplete(false, null, ERequestType.RequestUserDetails, ERequestResult.NoInternetConnection);
        }
    }

    /// <summary>
    /// Only the creator may delete. The stored community ID must equal the map's MapCreatorID,
    /// otherwise NotOwnerOfObject is raised and no server call is made.
    /// </summary>
    IEnumerator internal_DeleteLevel( MapObject mapObject )
    {
		if (_communityUserID != mapObject.MapCreatorID) 
        {
			OnLevelDeleted(false, mapObject, ERequestResult.NotOwnerOfObject);
		}
		else 
        {
			var t = mapObject.MapObjectSource.DeleteAsync();
			float timeout = 0.0f;
			while(!t.IsCompleted && timeout < _timeoutDuration)
			{	
				timeout += Time.deltaTime;
				yield return 0;
			}

			if (timeout >= _timeoutDuration) 
            {
                OnConnectionTimeout(ERequestType.UserSearch);
			}
			else if (t.IsFaulted) 
            {
				// Any delete fault is reported as DoesntExistOnServer, whatever the underlying
				// cause.
				OnLevelDeleted(false, mapObject, ERequestResult.DoesntExistOnServer);
			}
			else 
            {
				OnLevelDeleted(true, mapObject, ERequestResult.Success);
			}
        }
    }

    /// <summary>
    /// Files a mapReports record with a screenshot, map and reporter details and the reason. On
    /// success it increments the map's report count. Once that count reaches three, the listing and
    /// search queries, which require mapReportCount below 3, stop returning the map.
    /// </summary>
    IEnumerator internal_ReportLevel(MapObject mapObject, int reasonCode, string reason = "")
    {
        float timeout = 0.0f;

            ParseObject reportObject = new ParseObject("mapReports");

            Camera cam = GameObject.Find("ReportCamera").GetComponent<Camera>();

            RenderTexture previousActive = RenderTexture.active;
            // ReadPixels copies from RenderTexture.active, so the camera's target must be made
            // active before rendering and reading. It is restored afterwards so other rendering
            // keeps its own target.
            RenderTexture.active = cam.targetTexture;

            cam.Render();

            // RGB24 with no mipmaps at the target texture's size, so the full render is captured
            // at 1:1.
            Texture2D img = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.RGB24, false);
            img.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
            img.Apply();

            RenderTexture.active = previousActive;

            byte[] data = img.EncodeToPNG();
            // The PNG bytes are already copied out, so the texture is destroyed here to release
            // it.
            Destroy(img);

            ParseFile file = new ParseFile("mapImage.png", data);

            var t = file.SaveAsync();

            // The image upload is awaited without a timeout. The report's own save below is the
            // only wait limited by _timeoutDuration.
            while (!t.IsCompleted)
            {
                yield return null;
            }

            reportObject["reportMapImage"] = file;

            reportObject["reportDetailVersion"] = "v0.2.1";
            reportObject["reportMapID"] = mapObject.ObjectID;
            reportObject["reportMapName"] = mapObject.MapName;
            reportObject["reportResolved"] = false;
            reportObject["reportMapOwner"] = mapObject.MapCreator;
            reportObject["reportMapOwnerID"] = mapObject.MapCreatorID;
            reportObject["reportLinkToMap"] = mapObject.MapFileURL;

            // Report Information
            reportObject["reportedById"] = this.CommunityUserID;
            reportObject["reportedByUsername"] = this.CommunityUsername;
            reportObject["reportedPlatform"] = Application.platform.ToString();
            reportObject["reportSystemId"] = SystemInfo.deviceUniqueIdentifier;
            reportObject["reportSystemModel"] = SystemInfo.deviceModel;
            reportObject["region"] = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            reportObject["reportLanguage"] = Application.systemLanguage.ToString();
            reportObject["reportInstallMode"] = Application.installMode.ToString();

            // Report Details
            reportObject["reportReason"] = reason;
            reportObject["reportCode"] = reasonCode;

            var pt = reportObject.SaveAsync();

            while (!pt.IsCompleted && timeout < _timeoutDuration)
            {
                timeout += Time.deltaTime;
                yield return 0;
            }

            if (timeout >= _timeoutDuration)
            {
                Debug.Log("Timeout :: REPORTING");
                OnConnectionTimeout(ERequestType.UserSearch);
            }
            else if (pt.IsFaulted)
            {
                Debug.Log("Failure :: REPORTING");
                OnLevelReported(false, mapObject, ERequestResult.Failure);
            }
            else
            {
                // Changes the map's count locally and starts a save of the map record without
                // waiting, so OnLevelReported fires before that save finishes.
                mapObject.IncreaseReportCount();
                mapObject.MapObjectSource.SaveAsync();

                Debug.Log("Success :: REPORTING");
                OnLevelReported(true, mapObject, ERequestResult.Success);
            }

    }

    /// <summary>
    /// Core maps keep their ratings in a separate coreMapRatings row keyed by MapID. Downloaded
    /// community maps update fields on their own map record. User-created maps cannot be rated.
    /// </summary>
    IEnumerator internal_SubmitLevelRating(MapObject mapObject, int rating)
    {
        if (mapObject.IsCoreLevel)
        {
            // Core ratings are shifted up by one before use. Example: an incoming 3 is stored as
            // 4, added to the raw total as 4 and counted in breakdown slot 4.
            rating++;

            var q_coreRating = ParseObject.GetQuery("coreMapRatings").WhereEqualTo("coreMapID", mapObject.MapID);
            
            var tt = q_coreRating.FirstOrDefaultAsync();
            float timeout = 0.0f;
            
            while (!tt.IsCompleted && timeout < _timeoutDuration)
            {
                timeout += Time.deltaTime;
                yield return 0;
            }
            
            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.SubmitLevelRating);
            }
            else if (tt.IsFaulted)
            {
                OnLevelRatingComplete(false, mapObject, ERequestResult.Failure);
            }
            else
            {
                var p = tt.Result;

                if (p == null)
                {
                    // First rating for this core map: the raw total and star rating both equal the
                    // shifted rating, the tally is 1, and a six-slot breakdown (indices 0 to 5)
                    // gets a single count in its slot.
                    p = new ParseObject("coreMapRatings");
                    p["coreMapID"] = mapObject.MapID;
                    p["mapRawRating"] = rating;
                    p["mapRatingTally"] = 1;
                    p["mapStarRating"] = rating;

                    List<int> mapRatingBreakdown = new List<int>();

                    for (int i = 0; i < 6; i++)
                        mapRatingBreakdown.Add(0);

                    mapRatingBreakdown[rating] = 1;
                    p["mapRatingBreakdown"] = mapRatingBreakdown;
                }
                else
                {
                    // Each Get reads the value just set on the line above, so the star rating uses
                    // the updated totals. Example: raw 12 and tally 3, plus a shifted rating of 4,
                    // give raw 16, tally 4 and a star rating of 4.0.
                    p["mapRawRating"] = p.Get<int>("mapRawRating") + rating;
                    p["mapRatingTally"] = p.Get<int>("mapRatingTally") + 1; // old plus rating given
                    p["mapStarRating"] = p.Get<int>("mapRawRating") / (float)p.Get<int>("mapRatingTally");

                    // The stored array comes back as untyped objects, so each entry is converted
                    // through its string form to an int before being incremented and written back.
                    List<object> storedBreakdown = p.Get<List<object>>("mapRatingBreakdown");
                    List<int> mapRatingBreakdown = new List<int>();
                    for (int i = 0; i < storedBreakdown.Count; i++)
                    {
                        mapRatingBreakdown.Add(Int32.Parse(storedBreakdown[i].ToString()));
                    }

                    mapRatingBreakdown[rating] += 1; // old plus rating given
                    p["mapRatingBreakdown"] = mapRatingBreakdown;
                }
                var st = p.SaveAsync();

                // The timeout counter is not reset, so the lookup and this save share one
                // 20-second budget.
                while (!st.IsCompleted && timeout < _timeoutDuration)
                {
                    timeout += Time.deltaTime;
                    yield return 0;
                }

                if (timeout >= _timeoutDuration)
                {
                    OnConnectionTimeout(ERequestType.UserSearch);
                }
                else if (st.IsFaulted)
                {
                    OnLevelRatingComplete(false, mapObject, ERequestResult.Failure);
                }
                else
                {
                    OnLevelRatingComplete(true, mapObject, ERequestResult.Success);
                }
            }
        }
        else if (mapObject.IsDownloadedCommunityFile)
        {
            // Fetches the map record first so the increments below start from the server's current
            // values.
            var t = mapObject.MapObjectSource.FetchIfNeededAsync();
            float timeout = 0.0f;

            while (!t.IsCompleted && timeout < _timeoutDuration)
            {
                timeout += Time.deltaTime;
                yield return 0;
            }

            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.SubmitLevelRating);
            }
            else if (t.IsFaulted)
            {
                OnLevelRatingComplete(false, mapObject, ERequestResult.Failure);
            }
            else
            {
                // Same running average as for core maps, but with the rating used unshifted.
                // Example: raw 10 and tally 4, plus a rating of 5, give raw 15, tally 5 and 3.0
                // stars.
                mapObject.MapRatingBreakdown[rating] += 1;
                mapObject.MapRawRating += rating;
                mapObject.MapRatingTally += 1;
                mapObject.MapStarRating = mapObject.MapRawRating / (float)mapObject.MapRatingTally;

                // The fetch task variable is reused for the save, and the timeout keeps counting
                // from the fetch.
                t = mapObject.MapObjectSource.SaveAsync();

                while (!t.IsCompleted && timeout < _timeoutDuration)
                {
                    timeout += Time.deltaTime;
                    yield return 0;
                }

                if (timeout >= _timeoutDuration)
                {
                    OnConnectionTimeout(ERequestType.SubmitLevelRating);
                }
                else if (t.IsFaulted)
                {
                    OnLevelRatingComplete(false, mapObject, ERequestResult.Failure);
                }
                else
                {
                    OnLevelRatingComplete(true, mapObject, ERequestResult.Success);
                }
            }
        }
        else
        {
            OnLevelRatingComplete(false, mapObject, ERequestResult.CannotRateUserCreatedLevels);
        }

    }

    /// <summary>
    /// Staff picks are maps flagged staffPick with fewer than three reports. The set is returned in
    /// one response, so every outcome is marked as the final page.
    /// </summary>
    IEnumerator internal_RequestStaffPicks()
    {
        var query = ParseObject.GetQuery("mapObject")
            .WhereLessThan("mapReportCount", 3)
                                    .WhereEqualTo("staffPick", true);

        var t = query.FindAsync();
        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        // A faulted query clears _bActiveInternet and takes the no-internet branch, so the inner
        // Failure branch below is reached only if the task faults after this check.
        _bActiveInternet = !t.IsFaulted;

        if (_bActiveInternet)
        {
            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.RequestStaffPicks);
            }
            else if (!t.IsFaulted)
            {
                List<MapObject> mapObj = ConvertToMapObjects(t.Result);

                if (mapObj.Count > 0)
                {
                    // Completed without a hitch and as result in 1+ objects
                    OnLevelRequestComplete(true, mapObj, ERequestType.RequestStaffPicks, ERequestResult.Success, true);
                }
                else
                {
                    // Completed without a hitch but as a result there were 0 objects
                    OnLevelRequestComplete(false, null, ERequestType.RequestStaffPicks, ERequestResult.NoResults, true);
                }
            }
            else
            {
                // Completet with a hitch and as a result in no objects
                OnLevelRequestComplete(false, null, ERequestType.RequestStaffPicks, ERequestResult.Failure, true);
            }
        }
        else
        {
            OnNoInternetDetected();

            OnLevelRequestComplete(false, null, ERequestType.RequestStaffPicks, ERequestResult.NoInternetConnection, true);
        }
    }

    /// <summary>
    /// Compiles a list of reported maps. This should only be available to people who have a special flag for it
    /// unassociatable with most people
    /// </summary>
    /// <returns></returns>
    IEnumerator internal_RequestReportedMaps()
    {
        // The threshold mirrors the "fewer than 3 reports" filter used everywhere else, so each
        // map shows up either in the normal listings or here, never both. This query has no
        // timeout.
        var q = ParseObject.GetQuery("mapObject").WhereGreaterThanOrEqualTo("mapReportCount", 3);

        var t = q.FindAsync();

        while (!t.IsCompleted)
        {
            yield return null;
        }

        if (t.IsFaulted) 
            {
				OnLevelRequestComplete(false, null, ERequestType.RequestReportedLevels, ERequestResult.Failure, true);
		} else {
			List<MapObject> final = ConvertToMapObjects(t.Result);

			if (final.Count == 0) {
				OnLevelRequestComplete(false, null, ERequestType.RequestReportedLevels, ERequestResult.NoResults, true);
			} else {
                OnLevelRequestComplete(true, final,
                    ERequestType.RequestReportedLevels, ERequestResult.Success, true);
				}
		}
    }

    /// <summary>
    /// Keeps the row so AddMap can save to it later, and copies its TotalMaps into the local
    /// struct.
    /// </summary>
    void UpdateCommunityStats(ParseObject obj)
    {
        CommunityStatistics.SourceObject = obj;

        CommunityStatistics.TotalMaps = obj.Get<int>("TotalMaps");
    }

    /// <summary>
    /// Fetches the single communityStats row. On a fault the previous CommunityStatistics values
    /// stay as they were.
    /// </summary>
    IEnumerator GetCommunityStats()
    {
        var q = ParseObject.GetQuery("communityStats");

        var st = q.FirstAsync();

        while (!st.IsCompleted)
        {
            yield return null;
        }

        _bActiveInternet = !st.IsFaulted;

        if (_bActiveInternet)
        {
            UpdateCommunityStats( st.Result );
        }
    }

    /// <summary>
    /// Fetches the stats first, so TotalMaps is current for the final-page test. It then pages
    /// through maps with fewer than three reports, newest first.
    /// </summary>
    IEnumerator internal_RequestAllLevels(int resultsStart, int maxResults)
    {
        yield return StartCoroutine(GetCommunityStats());

        var query = ParseObject.GetQuery("mapObject");

        query = query
            .WhereLessThan("mapReportCount", 3)
            .Skip(resultsStart)
            .Limit(maxResults);
        // Ordering is applied after Skip and Limit on the same query object, so the page is still
        // cut from the newest-first order on the server.
        query = query.OrderByDescending("createdAt");

        var t = query.FindAsync();
        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        _bActiveInternet = !t.IsFaulted;

        if (_bActiveInternet)
        {
            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.RequestAllLevels);
            }
            else
            {
                List<ParseObject> result = t.Result.ToList();

                if (result.Count > 0)
                {
                    bool isFinalPage = false;

                    // A page of exactly 20 is final only if no maps remain after it. Example:
                    // resultsStart 40 with TotalMaps 75 gives 60 < 75, so it is not final; with
                    // TotalMaps 60 it is final. Any shorter page is final. If the stats were never
                    // fetched, TotalMaps is 0 and a full page also counts as final.
                    if (result.Count == 20)
                    {
                        if ((resultsStart + 20) < CommunityStatistics.TotalMaps)
                        {
                            isFinalPage = false;
                        }
                        else
                        {
                            isFinalPage = true;
                        }
                    }
                    else
                    {
                        isFinalPage = true;
                    }

                    var mapObj = ConvertToMapObjects(result);
                    // The server returns newest first; reversing the page gives the caller oldest
                    // to newest within this page.
                    mapObj.Reverse();

                    OnLevelRequestComplete(true, mapObj, ERequestType.RequestAllLevels, ERequestResult.Success, isFinalPage);
                }
                else
                {
                    Debug.Log("OnLevelRequestComplete(false, null, ERequestType.RequestAllLevels, ERequestResult.NoResults);");
                    OnLevelRequestComplete(false, null, ERequestType.RequestAllLevels, ERequestResult.NoResults, true);
                }
            }
        }
        else
        {
            OnNoInternetDetected();

            OnLevelRequestComplete(false, null, ERequestType.RequestAllLevels, ERequestResult.NoInternetConnection, true);
        }
    }

    /// <summary>
    /// Matches the filter as a substring of the lowercase search name, the creator name or the
    /// description, each restricted to maps with fewer than three reports. Only the name test
    /// lowercases the filter; the other two use it as typed.
    /// </summary>
    IEnumerator internal_SearchLevelsByName(string filter, int resultsStart, int maxResults)
    {
        var nameQuery = ParseObject.GetQuery("mapObject")
                                   .WhereLessThan("mapReportCount", 3)
                                   .WhereContains("mapSearchName", filter.ToLower());

        var creatorQuery = ParseObject.GetQuery("mapObject")
                                   .WhereLessThan("mapReportCount", 3)
                                   .WhereContains("mapCreator", filter);
        var descriptionQuery = ParseObject.GetQuery("mapObject")
                                   .WhereLessThan("mapReportCount", 3)
                                   .WhereContains("mapDescription", filter);
        // Or combines the three queries so that a map matching any of them is returned once. Skip
        // and Limit then page over the combined result.
        var query = nameQuery.Or(creatorQuery, descriptionQuery);

        query = query
                .Skip(resultsStart)
                .Limit(maxResults);

        var t = query.FindAsync();
        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        _bActiveInternet = !t.IsFaulted;

        if (_bActiveInternet)
        {
            if (timeout >= _timeoutDuration)
            {
                OnConnectionTimeout(ERequestType.UserSearch);
            }
            else
            {
                List<ParseObject> result = t.Result.ToList();

                if (result.Count > 0)
                {
                    List<MapObject> mapObj = ConvertToMapObjects(result);

                    OnLevelRequestComplete(true, mapObj, ERequestType.SearchLevelsByName, ERequestResult.Success, true);
                }
                else
                {
                    OnLevelRequestComplete(false, null, ERequestType.SearchLevelsByName, ERequestResult.NoResults, true);
                }
            }
        }
        else
        {
            OnNoInternetDetected();

            // A faulted search is reported as NoResults, not NoInternetConnection, although
            // OnNoInternetDetected is still raised.
            OnLevelRequestComplete(false, null, ERequestType.SearchLevelsByName, ERequestResult.NoResults, true);
        }
    }

    /// <summary>
    /// Refreshes the stats, then refuses the upload if the user has any communityBans row.
    /// Otherwise it stores the level blob as a Parse file, then saves the map record that points to
    /// it. On success it adds one to the community map total.
    /// </summary>
    IEnumerator internal_UploadLevel(MapObject meta)
    {
        yield return StartCoroutine(GetCommunityStats());

        var q = ParseObject.GetQuery("communityBans").WhereEqualTo("communityBanUserID", CommunityUserID);
        var qt = q.FindAsync();

        while (!qt.IsCompleted)
        {
            yield return null;
        }

        _bActiveInternet = !qt.IsFaulted;

        if (_bActiveInternet)
        {
            bool bUserBanned = false;

            // Check if this user has any community bans
            if (qt.IsCompleted && qt.Result.Count() > 0)
            {
                // Only the first ban row is reported. Its reason and end date strings are passed
                // on to OnUserCommunityBanFound when that event has a subscriber.
                ParseObject obj = new List<ParseObject>(qt.Result)[0];

                if (OnUserCommunityBanFound != null)
                {
                    OnUserCommunityBanFound(obj.Get<string>("communityBanReason"), obj.Get<string>("communityBanEndDate"));
                }
                OnLevelUploaded(false, meta, EUploadResult.UserCommunityBan);
                bUserBanned = true;
                Debug.Log("<color=red>User has been banned from Community</color>");
            }


            if (!bUserBanned)
            {
                float timeout = 0.0f;

				if( SteamEnabled ) {
					meta.MapCreator = SteamIntegration.GetUsername();
				}

                // Save meta detail in the file
                meta.SaveFile(true);
             
                // Runs after SaveFile(true), so the checksums and the uploaded bytes below are
                // both taken from the MapLevelBlob as it stands after that save.
                AssignChecksums(meta, meta.MapLevelBlob);

                byte[] byteData = Encoding.UTF8.GetBytes(meta.MapLevelBlob);
                ParseFile levelFile = new ParseFile("levelData.vol", byteData);

                var ft = levelFile.SaveAsync();

                // The file upload is awaited without a timeout. The timeout counter only starts
                // with the map record save.
                while (!ft.IsCompleted)
                {
                    yield return null;
                }

                if (ft.IsFaulted)
                {
                    OnLevelUploaded(false, meta, EUploadResult.UploadFileFailure);
                }
                else
                {
                    meta.GenerateCommunityIcon();

                    meta.SystemPlatformOrigin = Application.platform;
                    meta.MapFileData = levelFile;

                    // A new upload starts at zero reports, which puts it inside every listing
                    // query's "fewer than 3" filter.
                    meta.MapObjectSource["mapReportCount"] = 0;

                    var pt = meta.MapObjectSource.SaveAsync();

                    while (!pt.IsCompleted && timeout < _timeoutDuration)
                    {
                        timeout += Time.deltaTime;
                        yield return 0;
                    }

                    if (timeout >= _timeoutDuration)
                    {
                        OnConnectionTimeout(ERequestType.UserSearch);
                    }
                    else if (!pt.IsFaulted)
                    {
                        // Increments the struct field in place and saves the new total to the
                        // communityStats row.
                        CommunityStatistics.AddMap();
                        OnLevelUploaded(true, meta, EUploadResult.Success);
                    }
                    else
                    {
                        OnLevelUploaded(false, meta, EUploadResult.UploadFailure);
                    }
                }
            }
        }
        else
        {
            OnNoInternetDetected();

            OnLevelUploaded(false, meta, EUploadResult.UploadFailure);
        }
    }

    /// <summary>
    /// Downloads the map's file by URL and raises progress each frame. On success it writes the
    /// text to Maps/Community/&lt;ObjectID&gt;.txt, the folder LoadDownloaded scans, so the map
    /// appears in the next call to LoadDownloaded. A map with no file reference is reported as
    /// DoesntExistOnServer.
    /// </summary>
    IEnumerator internal_DownloadFile(MapObject metaObject)
    {
        ParseFile file = metaObject.MapFileData;
        if (file != null)
        {
            string fileURL = metaObject.MapFileURL;
            WWW fileDownload = new WWW(fileURL);

            float timeout = 0.0f;

            while (!fileDownload.isDone && timeout < _timeoutDuration)
            {
                timeout += Time.deltaTime;

                // Raised every frame while waiting. A final 1.0 is sent below only on success, so
                // a failed or timed-out download can stop short of full progress.
                OnDownloadUpdate(fileDownload.progress);
                yield return 0;
            }

            // A download cut off by the timeout usually has no error yet, so it reaches this
            // branch and is reported as a timeout, not as a missing connection.
            if (string.IsNullOrEmpty(fileDownload.error))
            {
                _bActiveInternet = true;

                if (timeout >= _timeoutDuration)
                {
                    OnConnectionTimeout(ERequestType.DownloadLevel);
                }
                else
                {
                    OnDownloadUpdate(1.0f);

                    string finalOutput = fileDownload.text;

                        // GrabServerFile gets the raw text before the local path is set and the
                        // same text is written to disk, so the MapObject and the saved file hold
                        // the same content.
                        metaObject.GrabServerFile(finalOutput);
                        metaObject.LocalFilePath = Application.streamingAssetsPath + "/Maps/Community/" + metaObject.ObjectID + ".txt";
                        File.WriteAllText(metaObject.LocalFilePath, finalOutput);

                        OnLevelDownloaded(true, metaObject, ERequestResult.Success);
                }
            }
            else
            {
                OnNoInternetDetected();

                OnLevelDownloaded(false, metaObject, ERequestResult.NoInternetConnection);
            }
            // The WWW object is disposed after each branch above, including the timeout, to
            // release the request.
            fileDownload.Dispose();
        }
        else
        {
            OnLevelDownloaded(false, metaObject, ERequestResult.DoesntExistOnServer);
        }
    }

    /// <summary>
    /// Lists maps whose mapCreatorID equals the user's ID and that have fewer than three reports,
    /// using skip and limit. isFinalPage is not passed, so every call reports false for it.
    /// </summary>
    IEnumerator internal_RequestLevelsForUser(UserObject user, int resultsStart, int maxResults)
    {
        var query = ParseObject.GetQuery("mapObject").WhereEqualTo("mapCreatorID", user.UserID);

        query = query
            .WhereLessThan("mapReportCount", 3)
            .Skip(resultsStart)
            .Limit(maxResults);
        var t = query.FindAsync();

        float timeout = 0.0f;

        while (!t.IsCompleted && timeout < _timeoutDuration)
        {
            timeout += Time.deltaTime;
            yield return 0;
        }

        if (timeout >= _timeoutDuration)
        {
            OnConnectionTimeout(ERequestType.UserSearch);
        }
        else if (t.IsFaulted)
        {
            OnLevelRequestComplete(false, null, ERequestType.RequestLevelsForUser, ERequestResult.Failure);
        }
        else
        {
            ParseObject[] resultList = t.Result.ToArray();

            if (resultList.Length > 0)
            {
                List<MapObject> mapObj = ConvertToMapObjects(resultList);

                OnLevelRequestComplete(true, mapObj, ERequestType.RequestLevelsForUser, ERequestResult.Success);
            }
            else
            {
                OnLevelRequestComplete(false, null, ERequestType.RequestLevelsForUser, ERequestResult.NoResults);
            }
        }
        yield return 0;
    }    
}

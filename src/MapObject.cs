/*
 * Models one game map as a Parse "mapObject" record kept alongside a local copy in fields. It also
 * reads and writes the map's layout, colours, props, enemies and text in a line-based text file.
 * Maps come from a bundled TextAsset, a local file (legacy files are converted and rewritten), or
 * a downloaded ParseObject. Downloaded maps receive their level text later through GrabServerFile.
 * Most metadata setters write both the field and the matching Parse key. Layout, colour and spawn
 * data stay local and reach the server only through the file text that SaveFile builds.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using Parse;

public class MapObject 
{
    /// <summary>
    /// Neutral default shown until a rating arrives; a failed rating request also resets it to 3.
    /// </summary>
    private float _mapStarRating = 3;//default
    private ParseObject _mapObject;
    private RuntimePlatform _platformMapGeneratedOn;
    private GameObject _ratingCallback;
    private SimpleJSON.JSONClass _leaderboardData;
    private int _mapLeaderboardIndex;

    private float _bestTime;

    /// <summary>
    /// Only sets capacity, so the list starts empty; the loading constructors fill it with six zero
    /// counters, one per rating step.
    /// </summary>
    private List<int> _mapRatingBreakdown = new List<int>(6);//6 stars!

    private string _mapCreator;
    private string _mapName;
    private string _mapSearchName;
    private string _mapDescription;
    private int _mapFlags;
    private float _mapParCompletionTime;
    private int _mapPlayCount;
    private string _mapDataFileURL;
    private ParseFile _mapFile;
    private float _mapCompletionPercentage;
    private int _mapInGame;
    private bool _bMapUnlocked;
    /// <summary>
    /// Counterpart of the rating data kept in the ParseObject; not read or written anywhere in this
    /// class.
    /// </summary>
    private int[] _mapRatings;
    private string _mapTargetName; 
    private string _mapLevelBlob;
    private string _mapCreatorID;
    private LevelData _mapLevelData;
    private string _mapLocalFilePath;
    private string _mapMetaChecksum;
    private string _mapFileChecksum;
    private string _mapObjectChecksum;
    private bool _bIsUserLevel = false;
    private bool _bIsCommunityLevel = false;
    private bool _bIsCoreLevel = false;
    private bool _bLevelDownloaded = false;
    private ELevelType _levelType = ELevelType.UserCreated;
    private int _mapRatingTally;
    private int _mapRawRating;
    private string _coreMapID;
    private Color _wallColour;
    private Color _floorColour;
    private Color _lightColour;
    private Color _filterColour;
    private Color _propColour;
    private Vector3 _lightRotation;
    private Vector3 _playerSpawnLocation;
    private float _playerSpawnRotation;
    /// <summary>
    /// A 31 by 31 grid of bit-flag values, one cell per map tile; SetupEditorLevel, LoadFile and
    /// ConvertFromLegacy each allocate it at that size.
    /// </summary>
    private EnumLevelObject[,] _levelLayout;
    private List<PropData> _levelProps;
    private List<EnemyData> _levelEnemies;
    private List<TextData> _levelText;

    

    /// <summary>
    /// Raised by Save when the target file already exists, so the UI can ask for another name and
    /// then call ConfirmSaveConflict.
    /// </summary>
    public delegate void SaveFileConflict(MapObject mapObject, string filePath);
    public static event SaveFileConflict OnFileSaveConflict;

    /// <summary>
    /// Creates a new, empty map record owned by the signed-in community user. The setters also push
    /// the creator ID, name (plus its lowercase search name) and description into the ParseObject.
    /// </summary>
    public MapObject()
    {
        this._mapObject = new ParseObject("mapObject");
        this.MapCreatorID = CommunityManager.Instance.CommunityUserID; 
        this._mapCreator = CommunityManager.Instance.CommunityUsername;
        this.MapName = "Not Set";
        this.MapDescription = "Not Set";
        this._mapTargetName = "target_The_Soldier";
    }

    /// <summary>
    /// Builds a map from a bundled text asset. Carriage returns are stripped first so that Windows
    /// line endings still match "[meta]" and split into the same lines LoadFile expects. If the
    /// first line is not "[meta]", nothing is parsed and only the type flags and rating breakdown
    /// are set.
    /// </summary>
    public MapObject(TextAsset source, ELevelType levelType, int indexer = -1)
    {
        _mapRatingBreakdown = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            _mapRatingBreakdown.Add(0);
        }
        _mapObject = new ParseObject("mapObject");
        _mapObject["mapRatingBreakdown"] = _mapRatingBreakdown;

        _levelType = levelType;

        // Exactly one of the three type flags is set; downloaded community maps also count as
        // already downloaded, so MapRequiresDownload is false for them.
        switch (levelType)
        {
            case ELevelType.Core:
                _bIsCoreLevel = true;
                break;
            case ELevelType.UserCreated:
                _bIsUserLevel = true;
                break;
            case ELevelType.DownloadedCommunity:
                _bIsCommunityLevel = true;
                _bLevelDownloaded = true;
                break;
        }

        string[] data = source.text.Replace("\r" , string.Empty).Split('\n');
        if (data[0].Trim() == "[meta]")
        {
            LoadFile(data, levelType);
        }

    }

    /// <summary>
    /// Builds a map from a file on disk. A file without the "[meta]" header is read as legacy
    /// LevelData and copied into this object's fields. It is then immediately rewritten in the new
    /// format at the same path, overwriting the legacy file.
    /// </summary>
    public MapObject(string localFilePath, ELevelType levelType, int indexer = -1)
    {
        _mapRatingBreakdown = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            _mapRatingBreakdown.Add(0);
        }
        _mapObject = new ParseObject("mapObject");
        _mapObject["mapRatingBreakdown"] = _mapRatingBreakdown;

        _mapLocalFilePath = localFilePath;

        _levelType = levelType;

        switch (levelType)
        {
            case ELevelType.Core:
                _bIsCoreLevel = true;
                break;
            case ELevelType.UserCreated:
                _bIsUserLevel = true;
                break;
            case ELevelType.DownloadedCommunity:
                _bIsCommunityLevel = true;
               
                _bLevelDownloaded = true;
                break;
        }

        string[] data = File.ReadAllLines(localFilePath);
        if (data[0].Trim() == "[meta]")
        {
            LoadFile(data, levelType);
        }
        else
        {
            Debug.Log("Converting from legacy");
            LevelData ld = new LevelData();
            ld.Load(localFilePath, true, false);
            _mapLevelData = ld;
            ConvertFromLegacy();

            SaveFile();
        }
    }

    /// <summary>
    /// Wraps a map fetched from the server. Every field is read with a fallback default, so missing
    /// keys never throw here. The level body is not included: MapLevelBlob holds a placeholder
    /// until GrabServerFile supplies the text.
    /// </summary>
    public MapObject(ParseObject parentObject)
    {
        _mapObject = parentObject;
        _mapCreator = GetValue<string>("mapCreator", "Not Set");
        _mapCreatorID = GetValue<string>("mapCreatorID", "Not Set");
        _mapDescription = GetValue<string>("mapDescription", "Not Set");
        _mapFlags = GetValue<int>("mapFlags", 0);
        _mapParCompletionTime = GetValue<float>("mapParCompletionTime", 0);
        _mapPlayCount = GetValue<int>("mapPlayCount", 0);
        _mapStarRating = GetValue<float>("mapStarRating", 0);
        _mapFile = GetValue<ParseFile>("mapDataFile", null);
        // The download URL is taken from the attached ParseFile; with no file attached it reads
        // "Not Set".
        _mapDataFileURL = _mapFile == null ? "Not Set" : _mapFile.Url.AbsoluteUri;
        _mapLevelBlob = "Not Downloaded Yet";
        _mapName = GetValue<string>("mapName", "Not Set");
        _mapSearchName = _mapName.ToLower();
        _mapTargetName = GetValue<string>("mapTargetName", "target_The_Soldier");
        _mapMetaChecksum = GetValue<string>("mapMetaChecksum", "Invalid");
        _mapFileChecksum = GetValue<string>("mapFileChecksum", "Invalid");
        _mapObjectChecksum = GetValue<string>("mapObjectChecksum", "Invalid");
        _mapRatingTally = GetValue<int>("mapRatingTally", 0);
        _mapRawRating = GetValue<int>("mapRawRating", 0);
        // An unknown or missing platform string falls back to WindowsPlayer through GetPlatform.
        _platformMapGeneratedOn = this.GetPlatform(GetValue<string>("mapSystemPlatform", RuntimePlatform.WindowsPlayer.ToString()));

		// Parse returns stored lists as List<object>, so each entry is converted through its
		// string form, e.g. a stored 4 becomes "4" and then 4.
		List<object> storedBreakdown = GetValue<List<object>>("mapRatingBreakdown", new List<object>());
        _mapRatingBreakdown = new List<int>();
		for (int i = 0; i < storedBreakdown.Count; i++)
        {
            _mapRatingBreakdown.Add(int.Parse(storedBreakdown[i].ToString()));
        }
        _mapObject["mapRatingBreakdown"] = _mapRatingBreakdown;

        // Older records may hold fewer than six counters; they are padded with zeros, e.g. a
        // stored [2,5] becomes [2,5,0,0,0,0].
        if (_mapRatingBreakdown.Count < 6)
        {
            for (int i = _mapRatingBreakdown.Count; i < 6; i++)
            {
                _mapRatingBreakdown.Add(0);
            }
            _mapObject["mapRatingBreakdown"] = _mapRatingBreakdown;
        }

            // Any map loaded from a ParseObject is treated as a community map, but
            // _bLevelDownloaded stays false, so MapRequiresDownload reports true until
            // GrabServerFile runs.
            _bIsCommunityLevel = true;
            _levelType = ELevelType.DownloadedCommunity;
        
    }

    public bool HasOnlineLeaderboard
    {
        get
        {
            return (IsCoreLevel || IsDownloadedCommunityFile);
        }
    }

    public int MapLeaderboardIndex
    {
        get { return _mapLeaderboardIndex; }
    }

    /// <summary>
    /// Community maps share one leaderboard; core maps use a per-level board built from the index
    /// parsed in LoadFile, e.g. index 3 gives "lbCore_level3".
    /// </summary>
    public string LeaderboardName
    {
        get
        {
            if(this.IsDownloadedCommunityFile)
            {
                return "lbCommunityLeaderboard";
            }

            return "lbCore_level" + this.MapLeaderboardIndex;
        }
    }

    /// <summary>
    /// Stable identifier. User maps hash their name with a "UGC_" prefix. Community maps hash the
    /// Parse object ID. Core maps hash their leaderboard name, so two core maps with the same index
    /// share an ID.
    /// </summary>
    public string MapID
    {
        get
        {
            if (this.IsUserCreatedLevel)
            {
                return "UGC_" + CommunityManager.CreateMD5Hash(this.MapName);
            }
            else
            {
                return CommunityManager.CreateMD5Hash(this.IsDownloadedCommunityFile ? this.ObjectID : this.LeaderboardName);
            }
        }
    }
    /// <summary>
    /// Only downloaded community maps carry an icon code, written by GenerateCommunityIcon; every
    /// other case returns an empty string.
    /// </summary>
    public string CommunityMapIconCode 
    { 
        get
        {
            if (this.IsDownloadedCommunityFile)
            {
                if (_mapObject.ContainsKey("mapIconCode"))
                {
                    return _mapObject.Get<string>("mapIconCode");
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }


    /// <summary>
    /// Community maps are referenced by their server object ID, all others by MapName.
    /// </summary>
    public string MapReference
    {
        get
        {
            if(IsDownloadedCommunityFile)
            {
                return this.MapObjectSource.ObjectId;
            }
            else
            {
                return this.MapName;
            }
        }
    }


    public RuntimePlatform SystemPlatformOrigin
    {
        get
        {
            return _platformMapGeneratedOn;

        }
        set
        {
            _platformMapGeneratedOn = value;
            _mapObject["mapSystemPlatform"] = value.ToString();
        }
    }

    public bool IsCoreLevel 
    {
        get
        {
            return _bIsCoreLevel;
        }
        set
        {
            _bIsCoreLevel = value;
        }
    }

    /// <summary>
    /// True only for community maps whose level text has not been loaded yet.
    /// </summary>
    public bool MapRequiresDownload
    {
        get
        {
            return _bIsCommunityLevel && _bLevelDownloaded == false;
        }
    }


    public string MapTargetName
    {
        get
        {
            return _mapTargetName;
        }

        set
        {
            _mapTargetName = value;
            _mapObject["mapTargetName"] = value;
        }
    }


    /// <summary>
    /// The setter replaces the list and the Parse value together, so later edits to the list object
    /// are seen by both.
    /// </summary>
    public List<int> MapRatingBreakdown
    {
        get
        {
            return _mapRatingBreakdown;
        }
        set
        {
            _mapRatingBreakdown = value;
            _mapObject["mapRatingBreakdown"] = value;
        }
    }
    

    public string LocalFilePath
    {
        get
        {
            return _mapLocalFilePath;
        }
        set
        {
            _mapLocalFilePath = value;
        }
    }

    public string ObjectID
    {
        get
        {
            return _mapObject.ObjectId;
        }
    }

    /// <summary>
    /// Returns the stored rating unchanged, unlike MapStarRating, which adds one for community
    /// maps.
    /// </summary>
    public float MapRating
    {
        get
        {
            return _mapStarRating;
        }
        set
        {
            _mapStarRating = value;
            _mapObject["mapStarRating"] = value;
            
            
        }
    }

    public int MapRawRating
    {
        get
        {
            return _mapRawRating;
        }
        set
        {
            _mapRawRating = value;
            _mapObject["mapRawRating"] = value;
        }
    }

    public int MapRatingTally
    {
        get
        {
            return _mapRatingTally;
        }
        set
        {
            _mapRatingTally = value;
            _mapObject["mapRatingTally"] = value;
        }
    }

    public ELevelType MapLevelType
    {
        get
        {
            return _levelType;
        }
    }


    

    /// <summary>
    /// The colour, light, spawn, layout, prop, enemy and text properties only change local fields;
    /// they are persisted solely through the text that SaveFile builds.
    /// </summary>
    public Color LevelWallColour
    {
        get
        {
            return _wallColour;
        }
        set
        {
            _wallColour = value;
        }
    }

    public Color LevelPropColour
    {
        get
        {
            return _propColour;
        }
        set
        {
            _propColour = value;
        }
    }

    public Color LevelFloorColour
    {
        get
        {
            return _floorColour;
        }
        set
        {
            _floorColour = value;
        }
    }

    public Color LevelLightColour
    {
        get
        {
            return _lightColour;
        }
        set
        {
            _lightColour = value;
        }
    }

    public Color LevelFilterColour
    {
        get
        {
            return _filterColour;
        }
        set
        {
            _filterColour = value;
        }
    }
        
    public Vector3 LevelLightRotation
    {
        get
        {
            return _lightRotation;
        }
        set
        {
            _lightRotation = value;
        }
    }

    public Vector3 LevelPlayerSpawnLocation
    {
        get
        {
            return _playerSpawnLocation;
        }
        set
        {
            _playerSpawnLocation = value;
        }
    }

    public float LevelPlayerSpawnRotation
    {
        get
        {
            return _playerSpawnRotation;
        }
        set
        {
            _playerSpawnRotation = value;
        }
    }

    public EnumLevelObject[,] LevelLayout
    {
        get
        {
            return _levelLayout;
        }
        set
        {
            _levelLayout = value;
        }
    }

    public List<PropData> LevelProps
    {
        get
        {
            return _levelProps;
        }
        set
        {
            _levelProps = value;
        }
    }

    /// <summary>
    /// A level can be saved only if one of its props is named "levelTarget".
    /// </summary>
    public bool CanSaveLevel
    {
        get
        {
            return _levelProps.Exists((PropData x) => { return x.sPropName == "levelTarget"; });
        }
    }

    public List<EnemyData> LevelEnemies
    {
        get
        {
            return _levelEnemies;
        }
        set
        {
            _levelEnemies = value;
        }
    }

    public List<TextData> LevelTextObjects
    {
        get
        {
            return _levelText;
        }
        set
        {
            _levelText = value;
        }
    }

    /// <summary>
    /// Joins creator, name, description, flags, par time and creator ID with no separators, e.g.
    /// creator "a", name "b", description "c", flags 0, par 60, ID "x" gives "abc060x".
    /// </summary>
    public string MetaMarkup
    {
        get
        {
            string meta = string.Empty;

            meta += _mapCreator;

            meta += _mapName;

            meta += _mapDescription;

            meta += _mapFlags;

            meta += _mapParCompletionTime;
            
            
            meta += _mapCreatorID;

            return meta;
        }
    }

    public bool IsUserCreatedLevel
    {
        get { return _bIsUserLevel; }
        set
        {
            _bIsUserLevel = value;
        }
    }

    public bool IsDownloadedCommunityFile
    {
        get
        {
            return _bIsCommunityLevel;
        }
        set
        {
            _bIsCommunityLevel = value;
        }
    }

    public string MapMetaChecksum
    {
        get
        {
            return _mapMetaChecksum;
        }
        set
        {
            _mapMetaChecksum = value;
            _mapObject["mapMetaChecksum"] = value;
        }
    }


    public bool MapUnlocked
    {
        get
        {
            return _bMapUnlocked;
        }
        set
        {
            _bMapUnlocked = value;
        }
    }

    public string MapFileChecksum
    {
        get
        {
            return _mapFileChecksum;
        }
        set
        {
            _mapFileChecksum = value;
            _mapObject["mapFileChecksum"] = value;
        }
    }



    public int MapInGame
    {
        get
        {
            return _mapInGame;
        }
        set
        {
            _mapInGame = value;
            _mapObject["mapInGame"] = value;
        }
    }



    public string MapLevelBlob
    {
        get
        {
            return _mapLevelBlob;
        }
        set
        {
            _mapLevelBlob = value;
        }
    }

    public string MapObjectChecksum
    {
        get
        {
            return _mapObjectChecksum;
        }
        set
        {
            _mapObjectChecksum = value;
            _mapObject["mapObjectChecksum"] = value;
        }
    }

    public string MapCreator
    {
        get
        {
            return _mapCreator;
        }
        set
        {
            _mapCreator = value;
            _mapObject["mapCreator"] = value;
        }
    }


    public float MapRequiredCompletionPercentage
    {
        get
        {
            return _mapCompletionPercentage;
        }
        set
        {
            _mapCompletionPercentage = value;
            _mapObject["mapCompletionPercentageReq"] = value;
        }
    }

    public string MapCreatorID
    {
        get
        {
            return _mapCreatorID;
        }
        set
        {
            _mapCreatorID = value;
            _mapObject["mapCreatorID"] = value;
        }
    }

    public string MapName
    {
        get
        {
            return _mapName;
        }
        set
        {
            _mapName = value;
            _mapObject["mapName"] = value;
            // Keeping the lowercase copy in step lets server queries match names without regard to
            // case.
            this.MapSearchName = value.ToLower();
        }
    }

    private string MapSearchName
    {
        get
        {
            return _mapSearchName;
        }
        set
        {
            _mapSearchName = value;
            _mapObject["mapSearchName"] = value;
        }
    }

    public string MapDescription
    {
        get
        {
            return _mapDescription;
        }
        set
        {
            _mapDescription = value;
            _mapObject["mapDescription"] = value;
        }
    }

    public int MapFlags
    {
        get
        {
            return _mapFlags;
        }
        set
        {
            _mapFlags = value;
            _mapObject["mapFlags"] = value;
        }
    }

    public float MapParCompletionTime
    {
        get
        {
            return _mapParCompletionTime;
        }
        set
        {
            _mapParCompletionTime = value;
            _mapObject["mapParCompletionTime"] = value;
        }
    }

    /// <summary>
    /// Spaces are removed, e.g. creator "Jo Ann" and map "Big Room" give "JoAnn_BigRoom".
    /// </summary>
    public string MapFileName
    {
        get
        {
            string s = MapCreator + "_" + MapName;
            s = s.Replace(" ", string.Empty);

            return s;
        }
    }



    public int MapPlayCount
    {
        get
        {
            return _mapPlayCount;
        }
        set
        {
            _mapPlayCount = value;
            _mapObject["mapPlayCount"] = value;
        }
    }
    /// <summary>
    /// For community maps the stored value is reported one higher, e.g. a stored 2 reads as 3;
    /// other maps return it unchanged.
    /// </summary>
    public float MapStarRating
    {
        get
        {
            return IsDownloadedCommunityFile ? _mapStarRating + 1 : _mapStarRating;
        }
        set
        {
            _mapStarRating = value;
            _mapObject["mapStarRating"] = value;
        }
    }



    public ParseFile MapFileData
    {
        get
        {
            return _mapFile;
        }
        set
        {
            _mapFile = value;
            _mapObject["mapDataFile"] = value;
        }
    }

    public string MapFileURL
    {
        get
        {
            return _mapDataFileURL;
        }
    }

    public ParseObject MapObjectSource
    {
        get
        {
            return _mapObject;
        }
    }
    
    /// <summary>
    /// Exceptions are swallowed, so an out-of-range coordinate (or a grid not yet allocated) leaves
    /// the layout unchanged without any error.
    /// </summary>
    public void SetDataAtMapPosition(int x, int y, int val)
    {
        try
        {
            this._levelLayout[x, y] = (EnumLevelObject)val;
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// ORs the flag into the cell, so several objects can share one tile, e.g. cell 1 with 4 added
    /// becomes 5.
    /// </summary>
    public void AddDataAtMapPosition(int x, int y, int val)
    {
        try
        {
           this._levelLayout[x, y] |= (EnumLevelObject)val;
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Clears only the given bits, e.g. cell 5 with 1 removed becomes 4; other flags on the tile
    /// remain.
    /// </summary>
    public void RemoveDataAtMapPosition(int x, int y, int val)
    {
        try
        {
            this._levelLayout[x, y] = this._levelLayout[x, y] & ~(EnumLevelObject)val;
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Maps a stored platform name back to the enum; any unlisted name defaults to WindowsPlayer.
    /// </summary>
    private RuntimePlatform GetPlatform(string source)
    {
        switch (source)
        {
            case "PSP2":
                return RuntimePlatform.PSP2;
            case "PS4":
                return RuntimePlatform.PS4;
            case "WindowsPlayer":
                return RuntimePlatform.WindowsPlayer;
            case "OSXPlayer":
                return RuntimePlatform.OSXPlayer;
            case "XboxOne":
                return RuntimePlatform.XboxOne;
            default: return RuntimePlatform.WindowsPlayer;
        }
    }
    /// <summary>
    /// Prepares an empty 31 by 31 grid and empty object lists for the editor; colours and spawn
    /// data keep their default values.
    /// </summary>
    public void SetupEditorLevel()
    {
        this._levelLayout = new EnumLevelObject[31, 31];
        this._mapCreator = CommunityManager.Instance.CommunityUsername;

        this._levelProps = new List<PropData>();
        this._levelEnemies = new List<EnemyData>();
        this._levelText = new List<TextData>();
    }

    /// <summary>
    /// Writes a colour as 0-255 integers "r,g,b", e.g. (1, 0.2, 0) gives "255,51,0". Alpha is not
    /// stored.
    /// </summary>
    private string PackColour(Color input)
    {
        int r = Mathf.RoundToInt(input.r * 255);
        int g = Mathf.RoundToInt(input.g * 255);
        int b = Mathf.RoundToInt(input.b * 255);

        return r + "," + g + "," + b;
    }

    /// <summary>
    /// Reverses PackColour, e.g. "255,51,0" gives (1, 0.2, 0). Alpha is always set to 1. Fewer than
    /// three parts or non-numeric text throws.
    /// </summary>
    private Color UnpackColour(string input)
    {
        string[] value = input.Split(',');
        Color result = new Color(0, 0, 0, 1);

        result.r = float.Parse(value[0]) / 255;
        result.g = float.Parse(value[1]) / 255;
        result.b = float.Parse(value[2]) / 255;

        return result;
    }

    /// <summary>
    /// Increments only the in-memory Parse value; the change reaches the server only when the
    /// ParseObject is saved elsewhere.
    /// </summary>
    public void IncreaseReportCount()
    {
        int reports = GetValue<int>("mapReportCount", 0);
        reports++;
        this._mapObject["mapReportCount"] = reports;
    }

    /// <summary>
    /// Returns the cell's flag value, or 0 when the coordinate is out of range.
    /// </summary>
    public int GetDataAtMapPosition(int x, int y)
    {
        int data = 0;
        try
        {
            data = (int)this._levelLayout[x, y];
        }
        catch (System.Exception)
        {
            data = 0;
        }
        return data;
    }
        

    /// <summary>
    /// Writes the map to disk without overwriting. With no path set, one is built from MapName in
    /// the user-created folder. If that file already exists, the conflict event is raised and
    /// nothing is written, so the handler must resolve it, usually via ConfirmSaveConflict. The
    /// event must have a subscriber, otherwise this throws.
    /// </summary>
    public void Save(bool bUploadToCommunity = false)
    {
        if(string.IsNullOrEmpty(_mapLocalFilePath))
        {
            _mapLocalFilePath = GetUserCreatedMapPath();
        }

        if (File.Exists(_mapLocalFilePath))
        {
            //Prompt user for an alternative name!
            if (OnFileSaveConflict == null)
            {
                throw new System.Exception("Event 'OnFileSaveConflict' not set - Alex.. Alex.. Alex...");
            }

            OnFileSaveConflict(this, _mapLocalFilePath);

            return;
        }
        
        SaveFile();
        


    }

    /// <summary>
    /// Rebuilds the path from the current MapName, so a handler that renamed the map saves under
    /// the new name. File.WriteAllText replaces any file already there.
    /// </summary>
    public void ConfirmSaveConflict()
    {
        _mapLocalFilePath = GetUserCreatedMapPath();
        //verified not taken, replace name and save!
        SaveFile();
        
    }

    /// <summary>
    /// Spaces become underscores, e.g. "Big Room" gives ".../Maps/UserCreated/Big_Room.txt". A name
    /// whose resolved path leaves that folder or lands in a subfolder, such as one containing "../"
    /// or a slash, throws ArgumentException instead.
    /// </summary>
    private string GetUserCreatedMapPath()
    {
        string folder = Application.streamingAssetsPath + "/Maps/UserCreated/";
        string path = folder + MapName.Replace(" ", "_") + ".txt";
        string fullFolder = Path.GetFullPath(folder);
        string fullPath = Path.GetFullPath(path);
        if (!fullPath.StartsWith(fullFolder, System.StringComparison.Ordinal) || Path.GetDirectoryName(fullPath) != Path.GetDirectoryName(fullFolder))
        {
            throw new System.ArgumentException("Map name does not form a valid file name: " + MapName);
        }
        return path;
    }

    /// <summary>
    /// Only core maps request ratings, and only one request can be pending per map; a second call
    /// before the reply arrives is ignored.
    /// </summary>
    public void RequestMapRating(GameObject callback)
    {
        if(IsCoreLevel && _ratingCallback == null)
        {
            _ratingCallback = callback;
            CommunityManager.OnMapRatingReceived += CommunityManager_OnMapRatingReceived;
            CommunityManager.Instance.RequestMapRatings(this);

        }
    }

    /// <summary>
    /// The event is static and fires for every map, so each handler ignores replies for other maps.
    /// It unsubscribes on its own reply, stores the average (or 3 on failure), then passes the
    /// rating to the waiting GameObject's "SetRating" method.
    /// </summary>
    void CommunityManager_OnMapRatingReceived (bool bSuccessful, MapObject mapObject, ERequestResult result, float averageRating)
    {
        if(mapObject == this)
        {
            //no longer needed
            CommunityManager.OnMapRatingReceived -= CommunityManager_OnMapRatingReceived;
            if(bSuccessful)
            {
                _mapStarRating = averageRating;
            }
            else
            {
                _mapStarRating = 3;
            }

            if(_ratingCallback != null)
            {
                _ratingCallback.SendMessage("SetRating", _mapStarRating);
            }
            _ratingCallback = null;
        }
    }

    public void LoadFile(string[] dataIn, ELevelType levelType)
    {
        
        string[] data;
        if (dataIn.Length != 0)
        {
            data = dataIn;
        }
        else
        {
            _mapLevelBlob = File.ReadAllText(_mapLocalFilePath);
            data = _mapLevelBlob.Split('\n');
        }
        string[] lines = data;

        MapCreatorID = lines[1];
        MapName = lines[2];// chosen by creator

        

        // Core map names carry the level number, e.g. "####UI_LVL12_TITLE" gives index 12 and the
        // name "12-####UI_LVL12_TITLE". The prefixed name is what LeaderboardName and the core
        // MapID depend on.
        if (levelType == ELevelType.Core)
        {
            _mapLeaderboardIndex = int.Parse(this.MapName.Replace("####UI_LVL", string.Empty).Replace("_TITLE", string.Empty));
            this.MapName = _mapLeaderboardIndex + "-" + this.MapName;
        }

        MapCreator = lines[3];
        MapDescription = lines[4];
        MapParCompletionTime = float.Parse(lines[5]);
        MapRequiredCompletionPercentage = float.Parse(lines[6]);




        // Spawn is "x,z,rotation"; height is always 0.
        string[] playerData = lines[8].Split(',');
        _playerSpawnLocation = new Vector3(float.Parse(playerData[0]), 0, float.Parse(playerData[1]));
        _playerSpawnRotation = float.Parse(playerData[2]);
        _wallColour = UnpackColour(lines[9]);
        _floorColour = UnpackColour(lines[10]);
        _filterColour = UnpackColour(lines[11]);
        _propColour = UnpackColour(lines[12]);
        // Light line is "r,g,b#x,y,z": the colour before '#', the rotation after it.
        string[] lightData = lines[13].Split('#');
        _lightColour = UnpackColour(lightData[0]);
        lightData = lightData[1].Split(',');
        _lightRotation = new Vector3(float.Parse(lightData[0]), float.Parse(lightData[1]), float.Parse(lightData[2]));

        _levelLayout = new EnumLevelObject[31, 31];

        // Only "x,y,value" triples are applied; the empty piece after the final '#' has no three
        // parts and is skipped. Coordinates outside 0-30 throw.
        string[] layoutData = lines[14].Split('#');
        for (int i = 0; i < layoutData.Length; i++)
        {
            string[] layout = layoutData[i].Split(',');
            if (layout.Length == 3)
            {
                _levelLayout[int.Parse(layout[0]), int.Parse(layout[1])] = (EnumLevelObject)(int.Parse(layout[2]));
            }
        }

        _levelProps = new List<PropData>();
        _levelEnemies = new List<EnemyData>();
        layoutData = lines[15].Split('#');
        for (int i = 0; i < layoutData.Length; i++)
        {
            // Pieces of two characters or fewer, such as the empty one after the trailing '#', are
            // skipped.
            if (layoutData[i].Length > 2) { _levelProps.Add(new PropData(layoutData[i])); }
        }

        _levelEnemies = new List<EnemyData>();
        layoutData = lines[16].Split('#');
        for (int i = 0; i < layoutData.Length; i++)
        {
            if (layoutData[i].Length > 2) { _levelEnemies.Add(new EnemyData(layoutData[i])); }
        }

        // Text entries use the multi-character separator, so a '#' inside an entry does not split
        // it.
        layoutData = lines[17].Split(new string[]{"[@#@]"}, System.StringSplitOptions.RemoveEmptyEntries);
        _levelText = new List<TextData>();
        for (int i = 0; i < layoutData.Length; i++)
        {
            if (layoutData[i].Length > 2) { _levelText.Add(new TextData(layoutData[i])); }
        }

        // Older files end at the text line and keep the current target name.
        if (lines.Length > 18)
        {
            MapTargetName = lines[18];
        }
    }



    /// <summary>
    /// Builds the level text in the line order LoadFile reads back and keeps it in MapLevelBlob. It
    /// writes to LocalFilePath unless only the text is wanted, e.g. for upload. Props, enemies and
    /// text lists must be allocated, and the path must be set before writing.
    /// </summary>
    public void SaveFile(bool bGenerateMetaOnly = false)
    {//Save to user data

        string levelFile = "[meta]";//block tags

        levelFile += "\n" + MapCreatorID;
        levelFile += "\n" + MapName;
        levelFile += "\n" + MapCreator;
        levelFile += "\n" + MapDescription;
        levelFile += "\n" + MapParCompletionTime;
        levelFile += "\n" + MapRequiredCompletionPercentage;

        levelFile += "\n[structure]";//[structure] tag
        levelFile += "\n" + _playerSpawnLocation.x + "," + _playerSpawnLocation.z + "," + _playerSpawnRotation;

        levelFile += "\n" + PackColour(_wallColour);
        levelFile += "\n" + PackColour(_floorColour);
        levelFile += "\n" + PackColour(_filterColour);
        levelFile += "\n" + PackColour(_propColour);
        levelFile += "\n" + PackColour(_lightColour) + "#" + _lightRotation.x + "," + _lightRotation.y + "," + _lightRotation.z;




        string laysave = string.Empty;
        string prpsave = string.Empty;
        string enmsave = string.Empty;
        string txtsave = string.Empty;

        // Only non-zero cells are written, as "i,j,value#", so an empty map produces an empty
        // layout line.
        for (int i = 0; i < 31; i++)
        {
            for (int j = 0; j < 31; j++)
            {
                if ((int)_levelLayout[i, j] != 0)
                {
                    laysave += i + "," + j + "," + (int)_levelLayout[i, j] + "#";
                }
            }
        }

        
        

        for (int i = 0; i < _levelProps.Count; i++)
        {
            prpsave += _levelProps[i].ToString() + "#";

        }


        for (int i = 0; i < _levelEnemies.Count; i++)
        {
            enmsave += _levelEnemies[i].ToString() + "#";
        }

        for (int i = 0; i < _levelText.Count; i++)
        {
            txtsave += _levelText[i].ToString() + "[@#@]";
        }

        levelFile += "\n" + laysave;
        levelFile += "\n" + prpsave;
        // The enemy, text and target lines each end with a newline, so the file ends with an empty
        // line that LoadFile ignores.
        levelFile += "\n" + enmsave + "\n" + txtsave + "\n";
        levelFile += _mapTargetName + "\n";


        _mapLevelBlob = levelFile;

        if (!bGenerateMetaOnly)
        {
            File.WriteAllText(_mapLocalFilePath, levelFile);
        }

    }

    /// <summary>
    /// Copies a legacy LevelData into this object and assigns ownership to the current community
    /// user rather than any author stored in the legacy data. The prop, enemy and text lists are
    /// taken over by reference instead of copied, and the target name is reset to the default.
    /// </summary>
    public void ConvertFromLegacy()
    {
        MapCreatorID = CommunityManager.Instance.CommunityUserID;
        MapCreator = CommunityManager.Instance.CommunityUsername;
        MapDescription = _mapLevelData.sDescription;
        MapName = _mapLevelData.sLevelName;
        MapUnlocked = _mapLevelData.bUnlocked;
        MapParCompletionTime = _mapLevelData.fMapTime;
        MapRequiredCompletionPercentage = _mapLevelData.fLevelPercentageRequirement;
        MapInGame = _mapLevelData.iMapInGame;


        this._levelLayout = new EnumLevelObject[31, 31];
        for (int i = 0; i < 31; i++)
        {
            for (int j = 0; j < 31; j++)
            {
                _levelLayout[i, j] = (EnumLevelObject)_mapLevelData.iMapData[i, j];
            }
        }

        _playerSpawnLocation = _mapLevelData.vPlayerStartPosition;
        _playerSpawnRotation = _mapLevelData.fPlayerStartRotation;
        _lightRotation = _mapLevelData.vLightRotation;
        _levelProps = _mapLevelData.lPropData;
        _levelEnemies = _mapLevelData.lEnemyData;
        _levelText = _mapLevelData.lText;

        _wallColour = _mapLevelData.cWallColor;
        _floorColour = _mapLevelData.cFloorColor;
        _lightColour = _mapLevelData.cLightColor;
        _filterColour = _mapLevelData.cFilterColor;
        _propColour = _mapLevelData.cPropColor;
        MapTargetName = "target_The_Soldier";
    }

	public void DeleteLocally()
	{
		File.Delete(_mapLocalFilePath);
	}

    /// <summary>
    /// Loads the downloaded level text as a community map, then marks it downloaded so
    /// MapRequiresDownload turns false. A parse failure throws before that flag is set.
    /// </summary>
    public void GrabServerFile(string serverLevelFile)
    {
        _mapLevelBlob = serverLevelFile;
        LoadFile(_mapLevelBlob.Split('\n'), ELevelType.DownloadedCommunity);
        this._bLevelDownloaded = true;
    }

    /// <summary>
    /// Returns the Parse value for the key, or the default when the key is absent.
    /// </summary>
    private T GetValue<T>(string key, T defaultValue)
    {
        if (_mapObject.ContainsKey(key))
        {
            return _mapObject.Get<T>(key);
        }
        return defaultValue;
    }

    /// <summary>
    /// Stores a generated icon code under "mapIconCode", which CommunityMapIconCode reads back for
    /// community maps.
    /// </summary>
    internal void GenerateCommunityIcon()
    {
        MapIconGenerator generator = new MapIconGenerator();
        _mapObject["mapIconCode"] = generator.GenerateCommunityMapCode(this);
    }
}

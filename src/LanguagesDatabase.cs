/*
 * Loads every .lang file in the streaming assets Languages folder into one key-to-text table per
 * language, checks each table against the key list in the IDListing resource, and answers lookups
 * for the active language. Building an instance loads the files, makes English active, stores the
 * instance and announces a language change. Later calls to SetActiveLanguage announce again, so
 * the interface and subtitles can refresh. The tables are static, so each new instance replaces
 * them for every caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class LanguagesDatabase {

    public delegate void LanguageChanged();

    public static event LanguageChanged OnLanguageChanged;

    /// <summary>
    /// The message goes out even when nothing listens, and subtitles are rebuilt only when a
    /// subtitle manager exists.
    /// </summary>
    private static void BroadcastLangChange()
    {
        Messenger.Broadcast(UIEvents.LANGUAGE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);

        labels = GameObject.FindObjectsOfType<UILanguageAndResizer>();
        foreach(UILanguageAndResizer label in labels)
            label.ChangeLanguage();

        if(SubtitleManager.Instance!= null)
            SubtitleManager.Instance.Rebuild();
    }

    const string DB_PATH = "Languages/database";
    static Dictionary<string, Dictionary<string, string>> _library;

    static Dictionary<string,Dictionary<string,string>> _customLibrary = new Dictionary<string,Dictionary<string,string>>();

    private static string _activeLanguage;
    private static string _customLanguageKeyID;

    public static LanguagesDatabase Instance;
    private bool _bInitialized = false;
    private static UILanguageAndResizer[] labels;

    public LanguagesDatabase()
    {
        labels = GameObject.FindObjectsOfType<UILanguageAndResizer>();
        _activeLanguage = "ENGLISH";
        BuildDatabase();
        Debug.Log("Loaded Languages");
        Instance = this;
        // The broadcast comes after the tables are built and Instance is set, so handlers that
        // read text during it see the loaded languages.
        BroadcastLangChange();
    }

	// Reads the files and sets up the library
	private void BuildDatabase ()
	{
	    // A new library is made on every build, so a rebuild drops any languages loaded earlier.
	    _library = new Dictionary<string, Dictionary<string, string>>();

	    DirectoryInfo info = new DirectoryInfo(Application.streamingAssetsPath + "/Languages");
	    FileInfo[] fileInfo = info.GetFiles("*.lang");

        foreach (FileInfo f in fileInfo)
	    {
	        // A file that fails is logged and skipped, and the remaining languages still load.
	        if (!LoadLanguage(f))
	        {
	            Debug.LogError("There was an error loading the language file [" + f.FullName + "]");
	        }
	    }
        _bInitialized = true;
	}

    private bool LoadLanguage( FileInfo info )
    {
        // Each language starts from the full key list with placeholder values, so only listed keys
        // can be filled.
        Dictionary<string,string> dict = SetupCoreDictionary();

        string[] allLines = File.ReadAllLines(info.FullName);
        // The first line names the language after trimming, and a second file with the same header
        // is rejected.
        string header = allLines[0];
        if (_library.ContainsKey(header.Trim()))
        {
            Debug.LogError("The Language <b>" + header.Trim() + "</b> already exists in the database");
            return false;
        }

        for (int i = 1; i < allLines.Length; i++)
        {
            string[] split = allLines[i].Split('=');
            // A line without '=', such as a blank one, holds no key and is skipped.
            if (split.Length < 2)
                continue;
            // Only the first '=' separates key from value, so for 'A=x=y' the split has three
            // parts and the loop rejoins them as 'x=y'.
            if (split.Length > 2)
            {
                string value = string.Empty;
                for (int j = 1; j < split.Length; j++)
                {
                    value += split[j] + ((j + 1) >= split.Length ? string.Empty : "=");
                }

                split[1] = value;
            }
            split[1] = split[1].Replace("[n]", "\n");

            // Keys missing from the key list are ignored, and a repeated key keeps its last value.
            if (dict.ContainsKey(split[0]))
            {
                dict[split[0]] = split[1];
            }
            
        }
        // Any key still holding the placeholder rejects the whole file, so a language is added
        // only when every key has text.
        int count = dict.Where(p => p.Value == "UNDEFINED").Count();
        if (count > 0)
        {
            Debug.LogError("Not All of the keys were registered with strings. Aborting import of " + info.FullName);
            Debug.LogError("Only " + count + " keys are missing");
            foreach (var pair in dict)
            {
                if (pair.Value == "UNDEFINED")
                    Debug.LogError(pair.Key + "=" + pair.Value);
            }


            return false;
        }

        _library.Add(header.Trim(), dict);
        return true;
    }

    private Dictionary<string, string> SetupCoreDictionary()
    {
        Dictionary<string, string> returnDict = new Dictionary<string, string>();
        // The listing holds one key per line; lines shorter than two characters, such as blank
        // ones, are skipped and the rest are trimmed.
        string[] IDListing = (Resources.Load("Languages/IDListing", typeof(TextAsset)) as TextAsset).text.Split('\n');

        for (int j = 0; j < IDListing.Length; j++)
        {

            if (IDListing[j].Length >= 2)
            {
                returnDict.Add((IDListing[j]).Trim(), "UNDEFINED");
            }
        }
        return returnDict;
    }

    public static string[] GetLanguages()
    {
        return _library.Keys.ToArray();
    }

    public static string GetActiveLanguage()
    {
        return _activeLanguage;
    }

    public static void SetActiveLanguage( string language )
    {
        // Headers are stored as written, so a language such as 'english' is found only if its file
        // header is 'ENGLISH'.
        _activeLanguage = language.ToUpper();
        BroadcastLangChange();
        Debug.Log("<i><color=green>Language changed to "+language+"</color></i>");
    }

    public static bool SetCustomLanguageAsActive( string customKeyID )
    {
        if (_customLibrary.ContainsKey(customKeyID))
        {
            // Custom mode reads from the custom table for this key ID, and no change is broadcast
            // here.
            _activeLanguage = "Custom";
            _customLanguageKeyID = customKeyID;
            return true;
        }
        else
            return false;
    }

    private void CheckInitialization()
    {
        if (!_bInitialized)
            BuildDatabase();
    }

    public static string GetLanguageValue( string keyID)
    {
        // Without an instance, the static tables are used as they stand.
        if(Instance != null)
            Instance.CheckInitialization();

        if (_activeLanguage != "Custom")
        {
            if (_library.ContainsKey(_activeLanguage))
            {
                if (_library[_activeLanguage].ContainsKey(keyID))
                {
                    return _library[_activeLanguage][keyID];
                }
                else
                {
                    // A missing key falls back to the text after the first hyphen, so 'MENU-PLAY'
                    // tries 'PLAY'; with no hyphen, IndexOf gives -1 and the same key is tried
                    // again.
                    string key = keyID.Substring(keyID.IndexOf('-') + 1);
                
                    if (_library[_activeLanguage].ContainsKey( key ))
                    {
                        return _library[_activeLanguage][key];
                    }
                }
            }
            else
            {
                Debug.LogError("Language [" + _activeLanguage + "] was not found");
            }

            // 'LDerror' marks a key or language that is missing from the file tables.
            return "LDerror";
        }
        else
        {
            if (_customLibrary[_customLanguageKeyID].ContainsKey(keyID))
            {
                return _customLibrary[_customLanguageKeyID][keyID];
            }
        }

        // 'undefined' marks a key missing from the active custom table.
        return "undefined";
    }
}

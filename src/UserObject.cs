/*
 * Wraps a Parse "userObject" record holding a community user's ID, name, platform and Steam flag.
 * Setters update both the field and the Parse key. The ParseObject constructor reads back only the
 * ID and name, and the three-argument constructor fills fields without writing them to Parse.
 */
using UnityEngine;
using Parse;

public class UserObject 
{
    private ParseObject _userObject;
    private string _objectID;
    private string _userID;
    private string _username;
    private RuntimePlatform _platform;
    private bool _bIsSteamAccount;

    
    public UserObject(ParseObject parseObject)
    {
        _userObject = parseObject;
        _userID = GetValue<string>("userID", "Not Set");
        _username = GetValue<string>("username", "Not Set");
    }

    /// <summary>
    /// Values are held only in fields; the new ParseObject stays empty until the setters are used,
    /// and objID is not read anywhere in this class.
    /// </summary>
    public UserObject(string objID, string userID, string username)
    {
        _userObject = new ParseObject("userObject");
        _objectID = objID;
        _userID = userID;
        _username = username;
    }

    public UserObject()
    {
        _userObject = new ParseObject("userObject");
    }


    public RuntimePlatform Platform
    {
        get
        {
            return _platform;
        }

        set
        {
            _platform = value;
            _userObject["userSystem"] = value.ToString();
        }
    }

    public bool IsSteamAccount
    {
        get{
            return _bIsSteamAccount;
        }
        set
        {
            _bIsSteamAccount = value;
            _userObject["IsSteamAccount"] = value;
        }
    }


    public string UserID
    {
        get
        {
            return _userID;
        }

        set
        {
            _userID = value;
            _userObject["userID"] = value;
        }
    }


    public string Username
    {
        get
        {
            return _username;
        }

        set
        {
            _username = value;
            _userObject["username"] = value;
        }
    }


    public ParseObject UserObjectSource
    {
        get
        {
            return _userObject;
        }
    }

    /// <summary>
    /// Returns the Parse value for the key, or the default when it is absent.
    /// </summary>
    private T GetValue<T>(string key, T defaultValue)
    {
        if (_userObject.ContainsKey(key))
        {
            return _userObject.Get<T>(key);
        }
        else
        {
            return defaultValue;
        }
    }
}

/*
 * Drives a CommunityManager from the keyboard and shows the outcomes on screen. Start subscribes
 * handlers to CommunityManager's static events and caches its instance, and OnDestroy removes the
 * same handlers. Key presses in Update issue requests, and the event handlers append their results
 * to _statusText, which OnGUI draws each frame. A level request that returns results stores the
 * first one in _myLevel, which the download, rating and delete keys require, and a successful
 * delete clears it.
 */
using UnityEngine;

public class CommunityTestScript : MonoBehaviour {
	private MapObject _myLevel;
	private UserObject _userObject;
	private MapObject _uploadObject;
	private CommunityManager _communityManager;
	/// <summary>
	/// Starts at -1 so that a first progress report of 0 or more always differs from it and is
	/// logged.
	/// </summary>
	private float _oldProgress = -1.0f;
	/// <summary>
	/// Running log shown by OnGUI. Most handlers append lines to it, but the delete handler assigns
	/// it, which discards everything logged before.
	/// </summary>
	private string _statusText = string.Empty;

	// Use this for initialization
	void Start () {
		// Subscribe to CommunityManager events
		CommunityManager.OnLevelRequestComplete += HandleOnLevelRequestComplete;
		CommunityManager.OnLevelDownloaded += HandleOnLevelDownloaded;
		CommunityManager.OnLevelUploaded += HandleOnLevelUploaded;
		CommunityManager.OnDownloadUpdate += HandleOnDownloadUpdate;
		CommunityManager.OnLevelDeleted += HandleOnLevelDeleted;
		CommunityManager.OnLevelRatingComplete += HandleOnLevelRatingComplete;
		CommunityManager.OnLevelReported += HandleOnLevelReported;
		
		// Cache the instance of CommunityManager
		_communityManager = CommunityManager.Instance;

		_uploadObject = new MapObject ();
	}

	void HandleOnLevelReported (bool bSuccessful, MapObject mapObject, ERequestResult result)
	{
		if (bSuccessful)
		{
			Debug.Log ("Level Reported Successfully");
		}
		else
		{
			Debug.Log (string.Format ("Failure to report level for reason: {0}", result));
		}
	}

	void HandleOnLevelRatingComplete (bool bSuccessful, MapObject mapObject, ERequestResult result)
	{
		if (bSuccessful)
		{
			Debug.Log ("Level Rated Successfully");
		}
		else
		{
			Debug.Log (string.Format ("Failure to rate level for reason: {0}", result));
		}
	}

	void HandleOnLevelDeleted (bool bSuccessful, MapObject mapObject, ERequestResult result)
	{
		if (bSuccessful)
		{
			_statusText = "Level Deleted!";
			// The local copy is removed as well. Clearing _myLevel turns off the download, rating
			// and delete keys until another request returns levels.
			mapObject.DeleteLocally();
			_myLevel = null;
		}
		else
		{
			_statusText = string.Format ("Failed to delete level \"{0}\"\nReason: {1}", mapObject.MapName, result);
		}
	}

	void HandleOnDownloadUpdate (float progress)
	{
		// Repeated values are skipped. For example, 0.25 reported twice logs "Download Progress:
		// 25%" only once.
		if (progress != _oldProgress)
		{
			_oldProgress = progress;
			Debug.Log (string.Format ("Download Progress: {0}%", progress * 100.0f));
		}
	}

	void HandleOnLevelUploaded (bool bSuccessful, MapObject mapObject, EUploadResult result)
	{
		_statusText += "\nLevel Upload for " + mapObject.MapName + (bSuccessful ? " succeeded" : " failed");
		if (!bSuccessful)
			_statusText += "\nUpload Error: " + result;
		_statusText += "\n----";
	}

	void HandleOnLevelDownloaded (bool bSuccessful, MapObject mapObject, ERequestResult result)
	{
		if (bSuccessful)
			_statusText += "\nReceived download data for level!";
		else
			_statusText += "\nDownload Error: " + result;
	}

	void HandleOnLevelRequestComplete (bool bSuccessful, System.Collections.Generic.List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = false)
	{
		_statusText += "\nRequest Success: " + bSuccessful;
		// The branch depends on result, not on bSuccessful, which is only printed.
		if (result == ERequestResult.Success)
		{
			// Display information
			_statusText += "\nReceived level meta!";
			// Only the first result becomes the target of the D, digit and X keys. A null or empty
			// list leaves the previous target in place.
			if (results != null && results.Count > 0)
				_myLevel = results[0];
			for (int i = 0; results != null && i < results.Count; ++i)
				_statusText += "\nResult Index " + i + " - Map Creator: " + results[i].MapCreator + ", Map Name: " + results[i].MapName;
		}
		else
		{
			// Failure case - display whatever information you want to the user
			_statusText += "\nRequest Failed: " + result;
		}
	}
	
	/// <summary>
	/// The events are static, so without this removal they would keep calling the handlers of this
	/// destroyed component.
	/// </summary>
	void OnDestroy()
	{
		// Unsubscribe from events once no longer needed
		CommunityManager.OnLevelRequestComplete -= HandleOnLevelRequestComplete;
		CommunityManager.OnLevelDownloaded -= HandleOnLevelDownloaded;
		CommunityManager.OnLevelUploaded -= HandleOnLevelUploaded;
		CommunityManager.OnDownloadUpdate -= HandleOnDownloadUpdate;
		CommunityManager.OnLevelDeleted -= HandleOnLevelDeleted;
		CommunityManager.OnLevelRatingComplete -= HandleOnLevelRatingComplete;
		CommunityManager.OnLevelReported -= HandleOnLevelReported;
	}
	
	void OnGUI () 
	{
		// The box is 5 pixels larger on each side than the 512-pixel square layout area that it
		// frames.
		GUI.Box (new Rect (15, 15, 517, 517), string.Empty);
		GUILayout.BeginArea (new Rect (20, 20, 512, 512));		
		GUILayout.Label ("--User Info--");
		if (_userObject != null)
		{
			GUILayout.Label ("User ID: " + _userObject.UserID);
			GUILayout.Label ("Username: " + _userObject.Username);
		}
		GUILayout.Space (10);
		GUILayout.Label (_statusText, GUILayout.Width (300.0f), GUILayout.Height (300.0f));
		GUILayout.EndArea ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.D) && _myLevel != null)
		{
			// Download level example
			_communityManager.DownloadLevel (_myLevel);			
		}

		// Rate level
		if (_myLevel != null)
		{
			// Keys 0 to 5 submit that digit as the rating for _myLevel. Several ratings can go out
			// in one frame if more than one key goes down together.
			if (Input.GetKeyDown (KeyCode.Alpha0))
			{
				_communityManager.SubmitLevelRating (_myLevel, 0, false);
			}
			if (Input.GetKeyDown (KeyCode.Alpha1))
			{
				_communityManager.SubmitLevelRating (_myLevel, 1, false);
			}
			if (Input.GetKeyDown (KeyCode.Alpha2))
			{
				_communityManager.SubmitLevelRating (_myLevel, 2, false);
			}
			if (Input.GetKeyDown (KeyCode.Alpha3))
			{
				_communityManager.SubmitLevelRating (_myLevel, 3, false);
			}
			if (Input.GetKeyDown (KeyCode.Alpha4))
			{
				_communityManager.SubmitLevelRating (_myLevel, 4, false);
			}
			if (Input.GetKeyDown (KeyCode.Alpha5))
			{
				_communityManager.SubmitLevelRating (_myLevel, 5, false);
			}
		}

		if (Input.GetKeyDown (KeyCode.U))
		{
			// Each user-created level is uploaded in turn. A status line is added before each
			// call, so the upload handler's result lines appear after it.
			for (int i = 0; i < CommunityManager.Instance.UserCreatedLevels.Count; ++i)
			{
				// Upload level example
				_statusText += "\nUploading " + CommunityManager.Instance.UserCreatedLevels[i].MapName + "...";
				_communityManager.UploadLevelToCommunity (CommunityManager.Instance.UserCreatedLevels[i]);
			}
		}

		if (Input.GetKeyDown (KeyCode.I))
		{
			// Request a user's levels
			_userObject = _communityManager.CommunityUserObject;
			_communityManager.RequestLevelsForUser (_userObject, 0, 20);
		}

		if (Input.GetKeyDown (KeyCode.J))
		{
			// Request all levels
			_communityManager.RequestAllLevels (2, 3);
		}

		if (Input.GetKeyDown (KeyCode.S))
		{
			// Search levels by name
			_communityManager.SearchLevelsByName ("Something", 0, 20);
		}

		if (Input.GetKeyDown (KeyCode.X) && _myLevel != null)
		{
			_communityManager.DeleteLevel (_myLevel);
		}
	}
}

/*
 * The game's Steam wrapper: starts Steam and the community manager, then serves cloud files,
 * achievements, friends and the core levels' leaderboards.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// The class uses static state for leaderboard handles and request counts, so every instance and
/// static caller shares it.
/// </summary>
public class SteamIntegration : MonoBehaviour {

	/// <summary>
	/// This caches leaderboard handles by name, so each board is found through Steam once until
	/// OnDestroy clears the cache.
	/// </summary>
	static Dictionary<string, SteamLeaderboard_t> _leaderboards = new Dictionary<string, SteamLeaderboard_t>();
	/// <summary>
	/// This counts requests that have been started but not yet finished. FindLeaderboard adds one,
	/// and each upload or download callback takes one away.
	/// </summary>
	static int _pendingRequests;
	/// <summary>
	/// This is the sequence number of the latest download. Older replies compare their number
	/// against it and are dropped.
	/// </summary>
	static int _lastDownload;

	// True when no leaderboard request is waiting for Steam
	public static bool LeaderboardsProcessed
	{
		get { return _pendingRequests == 0; }
	}

	void Start()
	{
		// LoadManager still runs when Init fails, and it reads SteamEnabled as false.
		CommunityManager.SteamEnabled = SteamAPI.Init();
		CommunityManager.Instance.LoadManager();
	}

	void Update()
	{
		// Call results only fire from this call, so without it no request would finish and the
		// pending count would never return to 0.
		SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		SteamAPI.Shutdown();
		CommunityManager.SteamEnabled = false;
		// Clearing the handles and the count resets the shared statics for the next Steam session.
		_leaderboards.Clear();
		_pendingRequests = 0;
	}

	public static CSteamID GetUserId()
	{
		return SteamUser.GetSteamID();
	}

	public static string GetUsername()
	{
		return SteamFriends.GetPersonaName();
	}

	public static List<UserObject> GetFriends()
	{
		List<UserObject> friends = new List<UserObject>();
		// Only immediate friends are counted, and the same flag picks each friend by index.
		int count = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
		for(int i = 0; i < count; i++)
		{
			CSteamID id = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
			friends.Add(new UserObject(null, id.ToString(), SteamFriends.GetFriendPersonaName(id)));
		}
		return friends;
	}

	public static byte[] LoadFile(string fileName)
	{
		// A missing cloud file returns null, not an empty array.
		if(!SteamRemoteStorage.FileExists(fileName))
			return null;

		byte[] data = new byte[SteamRemoteStorage.GetFileSize(fileName)];
		SteamRemoteStorage.FileRead(fileName, data, data.Length);
		return data;
	}

	// Every caller saves to the cloud (bCloud true), which is where Steam keeps the file
	public static void WriteFile(string fileName, byte[] data, bool bCloud)
	{
		SteamRemoteStorage.FileWrite(fileName, data, data.Length);
	}

	// True only when Steam newly unlocked it
	public static bool UnlockAchievement(EAchievementID achievement)
	{
		// The enum name is the Steam API name. For example, ACH_DieOnce becomes "ACH_DieOnce".
		string name = achievement.ToString();
		bool bAchieved;
		SteamUserStats.GetAchievement(name, out bAchieved);
		if(bAchieved)
			return false;

		// StoreStats runs only when SetAchievement succeeds.
		return SteamUserStats.SetAchievement(name) && SteamUserStats.StoreStats();
	}

	public static void GetTopTimes(MapObject map)
	{
		// This asks for global ranks 1 to 10.
		DownloadTimes(map, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10);
	}

	public static void GetSurroundingTimes(MapObject map)
	{
		// This asks for two entries above and two below the user, so up to five rows.
		DownloadTimes(map, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -2, 2);
	}

	public static void GetFriendTimes(MapObject map)
	{
		DownloadTimes(map, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, 0);
	}

	// Times are kept in milliseconds, the lowest first, one best time per user
	public static void SubmitLeaderboardTime(MapObject map, float time)
	{
		// A time of 12.3456 s is sent as 12346 ms. KeepBest uses the board's ascending sort, so
		// only a lower time replaces the stored one. The callback takes one from the pending count
		// whatever the result.
		FindLeaderboard(map, board => CallResult<LeaderboardScoreUploaded_t>.Create((result, bIOFailure) => _pendingRequests--)
			.Set(SteamUserStats.UploadLeaderboardScore(board, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, Mathf.RoundToInt(time * 1000f), null, 0)));
	}

	static void DownloadTimes(MapObject map, ELeaderboardDataRequest request, int start, int end)
	{
		// Each call captures its own number, so only the latest download's reply reaches the
		// manager.
		int download = ++_lastDownload;
		FindLeaderboard(map, board => CallResult<LeaderboardScoresDownloaded_t>.Create((result, bIOFailure) =>
		{
			// The count drops before the staleness check, so replaced downloads still count as
			// done.
			_pendingRequests--;
			if(download != _lastDownload)
				return; // a newer request replaced this one

			List<LeaderboardData> scores = new List<LeaderboardData>();
			for(int i = 0; i < result.m_cEntryCount; i++)
			{
				LeaderboardEntry_t entry;
				SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out entry, null, 0);
				scores.Add(new LeaderboardData()
				{
					Player = new UserObject(null, entry.m_steamIDUser.ToString(), SteamFriends.GetFriendPersonaName(entry.m_steamIDUser)),
					ParTime = entry.m_nScore / 1000f,
					Rank = entry.m_nGlobalRank
				});
			}
			LeaderboardManager.Instance.ScoresReceived(scores);
		}).Set(SteamUserStats.DownloadLeaderboardEntries(board, request, start, end)));
	}

	// Counts a request as pending, then hands the map's leaderboard to next once Steam has found it
	static void FindLeaderboard(MapObject map, System.Action<SteamLeaderboard_t> next)
	{
		// The count rises before the cache lookup, so requests on a cached board are counted as
		// well.
		_pendingRequests++;
		string name = map.LeaderboardName;
		SteamLeaderboard_t board;
		if(_leaderboards.TryGetValue(name, out board))
		{
			// A cached board goes to next right away, without waiting for Steam.
			next(board);
			return;
		}

		CallResult<LeaderboardFindResult_t>.Create((result, bIOFailure) =>
		{
			// The handle is cached only after Steam answers. Two finds for the same name that
			// start before the first answer both call Steam.
			_leaderboards[name] = result.m_hSteamLeaderboard;
			next(result.m_hSteamLeaderboard);
		}).Set(SteamUserStats.FindOrCreateLeaderboard(name, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds));
	}
}

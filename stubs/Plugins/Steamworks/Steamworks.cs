// Stand-in for Steamworks.NET (the Steam client API): a signed-in local user, a friends list, cloud files,
// achievements and leaderboards, all kept in a folder on this machine (STEAM_DATA_DIR, else persistentDataPath/Steam).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// Each asynchronous call stores its result at once under a new call number, and the next
	/// RunCallbacks hands it to the CallResult set for that number with bIOFailure always false,
	/// whereas Steam delivers results later and can report I/O failures. Init must run first,
	/// because it sets the folder, user, friends and achievement state that the other classes read.
	/// </summary>
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong v) { m_SteamAPICall = v; }
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;
		public SteamLeaderboard_t(ulong v) { m_SteamLeaderboard = v; }
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;
		public SteamLeaderboardEntries_t(ulong v) { m_SteamLeaderboardEntries = v; }
	}

	public enum EFriendFlags { k_EFriendFlagImmediate = 4 }
	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodAscending = 1, k_ELeaderboardSortMethodDescending = 2 }
	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeTimeMilliSeconds = 3 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser, k_ELeaderboardDataRequestFriends }

	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; }
	public struct LeaderboardScoreUploaded_t { }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; }

	// An asynchronous call's result, handed to its delegate by the next SteamAPI.RunCallbacks(); Set replaces a pending call
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate handler;
		ulong pending;

		public CallResult(APIDispatchDelegate func = null) { handler = func; }
		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

		public void Set(SteamAPICall_t call, APIDispatchDelegate func = null)
		{
			if (func != null)
				handler = func;
			SteamAPI.Waiting.Remove(pending);
			pending = call.m_SteamAPICall;
			SteamAPI.Waiting[pending] = r => { pending = 0; handler((T)r, false); };
		}
	}

	public static class SteamAPI
	{
		internal static string Dir, UserName;
		internal static ulong UserId;
		internal static List<KeyValuePair<ulong, string>> Friends;
		internal static readonly Dictionary<ulong, Action<object>> Waiting = new Dictionary<ulong, Action<object>>();
		static readonly Dictionary<ulong, object> s_results = new Dictionary<ulong, object>();
		static ulong s_lastCall;

		/// <summary>
		/// Returns true every time, unlike Steam, which returns false when the client is not
		/// running.
		/// </summary>
		public static bool Init()
		{
			Dir = Environment.GetEnvironmentVariable("STEAM_DATA_DIR");
			if (string.IsNullOrEmpty(Dir))
				Dir = Application.persistentDataPath + "/Steam";
			Directory.CreateDirectory(Dir + "/remote");
			Directory.CreateDirectory(Dir + "/leaderboards");
			UserName = Environment.GetEnvironmentVariable("STEAM_USER_NAME");
			if (string.IsNullOrEmpty(UserName))
				UserName = "Player";
			// FNV-1a of the device id and the user's name as the account number of an individual Steam id,
			// so each name on this device is a user of its own
			uint h = 2166136261;
			foreach (char c in SystemInfo.deviceUniqueIdentifier + "/" + UserName)
				h = (h ^ c) * 16777619;
			UserId = 0x0110000100000000UL | h;
			Friends = new List<KeyValuePair<ulong, string>>();
			string path = Dir + "/friends.txt";
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					string l = line.Trim();
					int sp = l.IndexOf(' ');
					if (sp > 0)
						Friends.Add(new KeyValuePair<ulong, string>(ulong.Parse(l.Substring(0, sp)), l.Substring(sp + 1).Trim()));
				}
			SteamUserStats.Load();
			return true;
		}

		public static void RunCallbacks()
		{
			foreach (KeyValuePair<ulong, object> r in s_results.ToList())
			{
				s_results.Remove(r.Key);
				Action<object> f;
				if (Waiting.TryGetValue(r.Key, out f))
				{
					Waiting.Remove(r.Key);
					f(r.Value);
				}
			}
		}

		public static void Shutdown()
		{
			s_results.Clear();
			Waiting.Clear();
		}

		internal static SteamAPICall_t Post(object result)
		{
			s_results[++s_lastCall] = result;
			return new SteamAPICall_t(s_lastCall);
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(SteamAPI.UserId); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return SteamAPI.UserName; }
		/// <summary>
		/// The flags are ignored and every listed friend counts, unlike Steam, which counts only
		/// friends matching the flags.
		/// </summary>
		public static int GetFriendCount(EFriendFlags iFriendFlags) { return SteamAPI.Friends.Count; }
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return new CSteamID(SteamAPI.Friends[iFriend].Key); }

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			if (steamIDFriend.m_SteamID == SteamAPI.UserId)
				return SteamAPI.UserName;
			foreach (KeyValuePair<ulong, string> f in SteamAPI.Friends)
				if (f.Key == steamIDFriend.m_SteamID)
					return f.Value;
			return "[unknown]";
		}
	}

	// Cloud files: the "remote" subfolder
	public static class SteamRemoteStorage
	{
		static string PathOf(string file) { return SteamAPI.Dir + "/remote/" + file; }

		/// <summary>
		/// Returns true every time, unlike Steam, which returns false when a write fails.
		/// </summary>
		public static bool FileWrite(string name, byte[] bytes, int count)
		{
			using (FileStream f = File.Create(PathOf(name)))
				f.Write(bytes, 0, count);
			return true;
		}

		public static int FileRead(string name, byte[] buffer, int max)
		{
			byte[] all = File.ReadAllBytes(PathOf(name));
			int n = Math.Min(all.Length, max);
			Array.Copy(all, buffer, n);
			return n;
		}

		public static bool FileExists(string name) { return File.Exists(PathOf(name)); }
		public static int GetFileSize(string name) { return FileExists(name) ? (int)new FileInfo(PathOf(name)).Length : 0; }
	}

	// Achievements: achievements.txt (one unlocked name a line, written by StoreStats).
	// Leaderboards: leaderboards/<name>.txt, first line the sort method, then "steamid score" per user (one best entry each).
	public static class SteamUserStats
	{
		class Board
		{
			public string Name;
			public ELeaderboardSortMethod Sort;
			public Dictionary<ulong, int> Scores = new Dictionary<ulong, int>();
		}

		static readonly List<Board> s_boards = new List<Board>();
		static readonly List<LeaderboardEntry_t[]> s_entries = new List<LeaderboardEntry_t[]>();
		static HashSet<string> s_achieved;

		internal static void Load()
		{
			s_boards.Clear();
			s_entries.Clear();
			string path = SteamAPI.Dir + "/achievements.txt";
			s_achieved = new HashSet<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
		}

		/// <summary>
		/// Gives true for any name, even one never defined, and needs no stats request first,
		/// unlike Steam, which returns false in those cases.
		/// </summary>
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = s_achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			s_achieved.Add(pchName);
			return true;
		}

		/// <summary>
		/// Writes at once and posts no callback, unlike Steam, which stores stats asynchronously
		/// and reports back with a stored-stats callback.
		/// </summary>
		public static bool StoreStats()
		{
			File.WriteAllLines(SteamAPI.Dir + "/achievements.txt", s_achieved);
			return true;
		}

		static string BoardPath(string name) { return SteamAPI.Dir + "/leaderboards/" + name + ".txt"; }

		static void Save(Board b)
		{
			File.WriteAllLines(BoardPath(b.Name), new[] { b.Sort.ToString() }.Concat(b.Scores.Select(s => s.Key + " " + s.Value)));
		}

		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			int i = s_boards.FindIndex(x => x.Name == pchLeaderboardName);
			if (i < 0)
			{
				Board b = new Board { Name = pchLeaderboardName, Sort = eLeaderboardSortMethod };
				string path = BoardPath(b.Name);
				if (File.Exists(path))
				{
					string[] lines = File.ReadAllLines(path);
					b.Sort = (ELeaderboardSortMethod)Enum.Parse(typeof(ELeaderboardSortMethod), lines[0].Trim());
					foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
					{
						string[] p = line.Trim().Split(' ');
						b.Scores[ulong.Parse(p[0])] = int.Parse(p[1]);
					}
				}
				else
					Save(b);
				s_boards.Add(b);
				i = s_boards.Count - 1;
			}
			return SteamAPI.Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)i + 1) });
		}

		// pScoreDetails are not kept
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Board b = s_boards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
			int old;
			if (eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || !b.Scores.TryGetValue(SteamAPI.UserId, out old)
				|| (b.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending ? nScore > old : nScore < old))
			{
				b.Scores[SteamAPI.UserId] = nScore;
				Save(b);
			}
			return SteamAPI.Post(new LeaderboardScoreUploaded_t());
		}

		// Global: ranks nRangeStart..nRangeEnd; GlobalAroundUser: the user's rank + nRangeStart..nRangeEnd (none if the user has no entry);
		// Friends: the user and the friends
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			Board b = s_boards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
			long sign = b.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending ? -1 : 1;
			List<LeaderboardEntry_t> all = b.Scores.OrderBy(s => sign * s.Value).ThenBy(s => s.Key)
				.Select((s, i) => new LeaderboardEntry_t { m_steamIDUser = new CSteamID(s.Key), m_nGlobalRank = i + 1, m_nScore = s.Value }).ToList();
			int me = all.FindIndex(e => e.m_steamIDUser.m_SteamID == SteamAPI.UserId) + 1;
			LeaderboardEntry_t[] picked = all.Where(e =>
			{
				int r = e.m_nGlobalRank;
				ulong id = e.m_steamIDUser.m_SteamID;
				switch (eLeaderboardDataRequest)
				{
					case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal: return r >= nRangeStart && r <= nRangeEnd;
					case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser: return me > 0 && r >= me + nRangeStart && r <= me + nRangeEnd;
					default: return id == SteamAPI.UserId || SteamAPI.Friends.Any(f => f.Key == id);
				}
			}).ToArray();
			s_entries.Add(picked);
			return SteamAPI.Post(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)s_entries.Count), m_cEntryCount = picked.Length });
		}

		/// <summary>
		/// pDetails is left untouched, unlike Steam, which fills it with up to cDetailsMax score
		/// details.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = s_entries[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1][index];
			return true;
		}
	}
}

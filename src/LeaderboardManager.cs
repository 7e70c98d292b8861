using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading.Tasks;
using Parse;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance;

    //Leaderboard request management
    private MapObject _steamMapRequest;
    private bool _bCancelRequest;

    //Reference to main community manager
    private CommunityManager _communityManager;

    //For resubmitting times on failed attempts
    private static bool _bResubmittingTimes; //Lock out the function from continuously being run
    private List<MapObject> _resubmitList;
    private SimpleJSON.JSONClass _resubmitOutput;

    #region Leaderboard Events
    /// <summary>
    /// Source is the map whose level times were requested. Must be assigned before running functions that depend on this.
    /// </summary>
    public delegate void dRequestLevelTimes(bool bSuccess, MapObject source, ELevelRequestType requestType, ELBRequestResult result, LeaderboardData[] results);
    /// <summary>
    /// Invoked with the result of a level times request
    /// </summary>
    public static event dRequestLevelTimes OnLevelTimesReceived;

    /// <summary>
    /// Contains source map, user and the user's rank on the given map. Must be assigned before being used.
    /// </summary>
    public delegate void dRequestUserRankForMap(bool bSuccess, MapObject source, UserObject user, ELBRequestResult result, int finalRank);
    /// <summary>
    /// Invokes the result of requesting a user's rank on a specific map
    /// </summary>
    public static event dRequestUserRankForMap OnUserRankFound;

    /// <summary>
    /// Invokes whenever we cannot connect to an online service
    /// </summary>
    public delegate void NoInternet();
    public static event NoInternet OnNoInternetDetected;

    /// <summary>
    /// Triggers when the user has completed a level and it is going to try and submit the results
    /// </summary>
    public delegate void dSubmitTimeForLevel(bool bSuccess, MapObject source, ELBRequestResult result, int newRanking, bool resubmit = false);
    public static event dSubmitTimeForLevel OnLeaderboardTimeSubmitted;

    /// <summary>
    /// Triggers when the connection has timed out waiting for server response
    /// </summary>
    public delegate void InternetTimeout(ELevelRequestType requestType);
    public static event InternetTimeout OnConnectionTimeout;

    #endregion

    void Start()
    {
        Instance = this;
        _communityManager = CommunityManager.Instance;
        _resubmitList = new List<MapObject>();
    }

    public void CancelLeaderboardRequest()
    {
        _bCancelRequest = true;
    }

    /// <summary>
    /// Runs code to request the top 10 times from a leaderboard
    /// </summary>
    /// <param name="map"></param>
    public void RequestTopTimes(MapObject map)
    {
        if(map == null)
        {
            OnLevelTimesReceived(false, map, ELevelRequestType.UserScore, ELBRequestResult.InvalidMap, null);
            return;
        }

        if(!CommunityManager.Instance.InternetConnection())
        {
            if(OnNoInternetDetected != null)
                OnNoInternetDetected();
            OnLevelTimesReceived(false, map, ELevelRequestType.UserScore, ELBRequestResult.NoResultsFound, null);
            return;
        }

        if(OnLevelTimesReceived == null)
        {
            throw new UnityException("OnLevelTimesReceived event not assigned");
        }

        if (!map.HasOnlineLeaderboard)
        {
            OnLevelTimesReceived(false, map, ELevelRequestType.UserScore, ELBRequestResult.MapNotAllowedOnlineLeaderboard, null);
            return;
        }

        StartCoroutine(internal_ResubmitTimes());

        if(map.IsCoreLevel && CommunityManager.SteamEnabled)
        {
            //If this is a core level and steam is enabled, use this instead
            SteamIntegration.GetTopTimes(map);
            _steamMapRequest = map;
            return;
        }
        
        StartCoroutine(internal_RequestTopTimes(map));

    }

    /// <summary>
    /// Confirms that a resubmit was successful, removing the ability to resubmit
    /// </summary>
    /// <param name="obj"></param>
    public void ConfirmResubmission(MapObject obj)
    {
        if(_resubmitList.Contains(obj))
        {
            _resubmitList.Remove(obj);
        }
    }

    /// <summary>
    /// Runs code to grab the user's time and the 10 above and below it, if possible
    /// </summary>
    /// <param name="map"></param>
    /// <param name="user"></param>
    public void RequestUserAndSurroundingTimes(MapObject map, UserObject user, int radius)
    {
        if (!CommunityManager.Instance.InternetConnection())
        {
            if (OnNoInternetDetected != null)
                OnNoInternetDetected();
            OnLevelTimesReceived(false, map, ELevelRequestType.UserSurrounding, ELBRequestResult.NoResultsFound, null);
            return;
        }

        if(OnLevelTimesReceived == null)
        {
            throw new UnityException("OnLevelTimesReceived event not assigned");
        }

        if (!map.HasOnlineLeaderboard)
        {
            OnLevelTimesReceived(false, map, ELevelRequestType.UserSurrounding, ELBRequestResult.MapNotAllowedOnlineLeaderboard, null);
            return;
        }

        StartCoroutine(internal_ResubmitTimes());

        if (map.IsCoreLevel && CommunityManager.SteamEnabled)
        {
            SteamIntegration.GetSurroundingTimes(map);
            _steamMapRequest = map;
        }
        else
        {
            StartCoroutine(internal_RequestSurroundingTimes(map, user, radius));
        }
    }

    /// <summary>
    /// Runs the code get the user's friend score for the given map
    /// </summary>
    /// <param name="map"></param>
    public void GetFriendsScore(MapObject map)
    {
        if (!CommunityManager.Instance.InternetConnection())
        {
            if (OnNoInternetDetected != null)
                OnNoInternetDetected();
            OnLevelTimesReceived(false, map, ELevelRequestType.Friends, ELBRequestResult.NoResultsFound, null);
            return;
        }

        if(OnLevelTimesReceived == null)
        {
            throw new UnityException("OnLevelTimesReceived has not had a delegate function assigned to it");
        }

        if (!map.HasOnlineLeaderboard)
        {
            OnLevelTimesReceived(false, map, ELevelRequestType.Friends, ELBRequestResult.MapNotAllowedOnlineLeaderboard, null);
            return;
        }

        StartCoroutine(internal_ResubmitTimes());

        if (map.IsCoreLevel && CommunityManager.SteamEnabled)
        {
            //Use steam api if it's enabled and this is a core level
            SteamIntegration.GetFriendTimes(map);
            _steamMapRequest = map;
            return;
        }

        StartCoroutine(internal_RequestFriendTimes(map));
    }

    /// <summary>
    /// Runs code to attempt to create a new score entry in the respective leaderboard.
    /// </summary>
    /// <param name="map"></param>
    /// <param name="levelTime"></param>
    public void SubmitUserTimeForLevel(MapObject map, float levelTime)
    {
        if(levelTime <= 0f)
        {
            //No valid level time, we didn't load the level or we haven't loaded a save yet
            return;
        }
        
        if(!CommunityManager.Instance.InternetConnection())
        {
            _resubmitList.Add(map);
            OnLeaderboardTimeSubmitted(false, map, ELBRequestResult.Failure, -1);
            return;
        }

        if(!map.HasOnlineLeaderboard)
        {
            OnLeaderboardTimeSubmitted(false, map, ELBRequestResult.MapNotAllowedOnlineLeaderboard, -1);
            return;
        }
        
        if (map.IsCoreLevel && CommunityManager.SteamEnabled)
        {
            SteamIntegration.SubmitLeaderboardTime(map, levelTime);
            return;
        }
        else
            StartCoroutine(internal_SubmitLeaderboardScore(map, levelTime));
        
    }

    /// <summary>
    /// Handles the data from SteamIntegration. Only really done to make sure destructive code is minimal.
    /// </summary>
    /// <param name="results"></param>
    public void ScoresReceived(List<LeaderboardData> results)
    {
        if (OnLevelTimesReceived != null)
        {
            OnLevelTimesReceived(results.Count > 0, _steamMapRequest, ELevelRequestType.TopResults, results.Count > 0 ? ELBRequestResult.Success : ELBRequestResult.NoResultsFound, results.ToArray());
        }
    }

    #region Resubmit Timing
    /// <summary>
    /// Resubmits failed times on startup and removes entry from list
    /// </summary>
    /// <returns></returns>
    private IEnumerator internal_ResubmitTimes()
    {
        if (!_bResubmittingTimes)
        {
            _bResubmittingTimes = true;
            List<MapObject> localList = new List<MapObject>(_resubmitList);

            //Resubmits failed scores
            foreach(MapObject item in localList)
            {
                float time = CommunityManager.Instance.GetBestTime(item, false);
                if (time <= 0f)
                {
                    Debug.LogError("Negative time found on resubmission");
                    continue;
                }
                
                //Steam is enabled, resubmit to Steam
                if (item.IsCoreLevel && CommunityManager.SteamEnabled)
                {
                    SteamIntegration.SubmitLeaderboardTime(item, time);
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    yield return StartCoroutine(internal_SubmitLeaderboardScore(item, time, true));
                }
            }
            _bResubmittingTimes = false;
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// Adds a new entry to the leaderboard
    /// </summary>
    /// <param name="sourceMap"></param>
    /// <param name="levelTime"></param>
    private IEnumerator internal_SubmitLeaderboardScore(MapObject sourceMap, float levelTime, bool resubmit = false)
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery(sourceMap.LeaderboardName);

        if (sourceMap.IsDownloadedCommunityFile)
        {
            query = query.WhereEqualTo("lbMapID", sourceMap.MapObjectSource.ObjectId);
        }


        int cmode = SettingsManager.Settings.CheckpointMode;
        if (cmode == 0)
            query = query.WhereNotContainedIn("checkpointMode", new int[] { 1, 2 });
        else
            query = query.WhereEqualTo("checkpointMode", cmode);

        //The same board without the user filter, for counting the faster times
        ParseQuery<ParseObject> rankQuery = query;
        query = query.WhereEqualTo("userID", _communityManager.CommunityUserID);

        Task<IEnumerable<ParseObject>> t = query.FindAsync();

        while (!t.IsCompleted) yield return null;

        if (t.IsFaulted)
        {
            OnLeaderboardTimeSubmitted(false, sourceMap, ELBRequestResult.Failure, -1, resubmit);
            yield break;
        }

        List<ParseObject> list = new List<ParseObject>(t.Result);
        if (list.Count == 1)
        {
            //Recheck to see if the time has actually changed
            Task st = null;

            ParseObject obj = list[0];
            if (levelTime < obj.Get<float>("levelTime"))
            {
                obj["levelTime"] = levelTime;
                st = obj.SaveAsync();
                while (!st.IsCompleted) yield return null;
                if(st.IsFaulted)
                {
                    OnLeaderboardTimeSubmitted(false, sourceMap, ELBRequestResult.ScoreUpdateFailure, -1, resubmit);
                }
            }

            if(st == null || !st.IsFaulted)
            {
                ParseQuery<ParseObject> cQuery = rankQuery.WhereLessThan("levelTime", obj.Get<float>("levelTime"));
                Task<int> ct = cQuery.CountAsync();
                while (!ct.IsCompleted) yield return null;
                if (ct.IsFaulted)
                {
                    OnLeaderboardTimeSubmitted(false, sourceMap, ELBRequestResult.Failure, -1, resubmit);
                    yield break;
                }
                OnLeaderboardTimeSubmitted(true, sourceMap, ELBRequestResult.Success, ct.Result + 1, resubmit);
            }            
        }
        else
        {
            ParseObject lbObject = new ParseObject(sourceMap.LeaderboardName);
            lbObject["userID"] = _communityManager.CommunityUserID;
            lbObject["userObjectID"] = _communityManager.CommunityUserObject.UserObjectSource.ObjectId;
            lbObject["userName"] = !CommunityManager.SteamEnabled ? _communityManager.CommunityUsername : SteamIntegration.GetUsername();
            lbObject["levelID"] = sourceMap.ObjectID;
            lbObject["levelTime"] = levelTime;
            lbObject["lbPlatform"] = Application.platform.ToString();
            lbObject["checkpointMode"] = SettingsManager.Settings.CheckpointMode;

            if (sourceMap.IsDownloadedCommunityFile)
            {
                lbObject["lbMapID"] = sourceMap.MapObjectSource.ObjectId;
            }

            Task pt = lbObject.SaveAsync();
            while (!pt.IsCompleted) yield return null;
            if (pt.IsFaulted)
            {
                OnLeaderboardTimeSubmitted(false, sourceMap, ELBRequestResult.Failure, -1, resubmit);
            }
            else
            {
                Task<int> ct = rankQuery.WhereLessThan("levelTime", levelTime).CountAsync();
                while (!ct.IsCompleted) yield return null;
                if (ct.IsFaulted)
                    OnLeaderboardTimeSubmitted(false, sourceMap, ELBRequestResult.Failure, -1, resubmit);
                else
                    OnLeaderboardTimeSubmitted(true, sourceMap, ELBRequestResult.Success, ct.Result + 1, resubmit);
            }
        }
    }

    /// <summary>
    /// Grabs a user's rank on a specific map
    /// </summary>
    /// <param name="source"></param>
    /// <param name="user"></param>
    private IEnumerator internal_GetUserRankForLevel(MapObject source, UserObject user)
    {
        ParseQuery<ParseObject> queryA = ParseObject.GetQuery(source.LeaderboardName)
            .WhereEqualTo("mapID", source.ObjectID)
            .WhereEqualTo("userID", user.UserID);

        Task<ParseObject> t = queryA.FirstOrDefaultAsync();
        while (!t.IsCompleted) yield return null;
        if(t.IsFaulted)
        {
            OnUserRankFound(false, source, user, ELBRequestResult.Failure, -1);
            yield break;
        }

        //We get back the user's info
        LeaderboardData data = new LeaderboardData(t.Result);

        //Query leaderboard again, get the amount that are faster than user placed
        ParseQuery<ParseObject> queryB = ParseObject.GetQuery(source.LeaderboardName)
            .WhereEqualTo("mapID", source.ObjectID)
            .WhereLessThan("levelTime", data.ParTime);

        Task<int> rankRaw = queryB.CountAsync();
        while (!rankRaw.IsCompleted) yield return null;
        if(rankRaw.IsFaulted)
        {
            OnUserRankFound(false, source, user, ELBRequestResult.Failure, -1);
            yield break;
        }
        int finalRank = rankRaw.Result;
        finalRank += 1;

        OnUserRankFound(true, source, user, ELBRequestResult.Success, finalRank);

    }

    /// <summary>
    /// Utility function to convert completed Parse objects to UserObject
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    List<UserObject> ConvertToUserObjects(IEnumerable<ParseObject> source)
    {
        List<UserObject> output = new List<UserObject>();
        var array = source.ToArray();
        for (int i = 0; i < array.Count(); ++i)
            output.Add(new UserObject(array[i]));
        return output;
    }

    /// <summary>
    /// Requests the user's friend times on a given map, populates OnLevelTimesRecieved
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    IEnumerator internal_RequestFriendTimes(MapObject source)
    {
        string[] friends = CommunityManager.Instance.GetFriendIds();
        if (friends == null || friends.Length == 0)
        {
            OnLevelTimesReceived(false, source, ELevelRequestType.Friends, ELBRequestResult.BillyNoMates, null);
        }
        else
        {
            //Leaderboard scores filtered by friend IDs, ordered by time ascending, then pushed to an output and returned
            ParseQuery<ParseObject> query = ParseObject.GetQuery(source.LeaderboardName).WhereContainedIn("userID", friends).OrderBy("levelTime");

            int cmode = SettingsManager.Settings.CheckpointMode;
            if (cmode == 0)
                query = query.WhereNotContainedIn("checkpointMode", new int[] { 1, 2 });
            else
                query = query.WhereEqualTo("checkpointMode", cmode);

            if (source.IsDownloadedCommunityFile)
            {
                query = query.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
            }
           
            Task<IEnumerable<ParseObject>> t = query.FindAsync();
            float timeout = 0f;

            while (!t.IsCompleted && timeout < 20f)
            {
                timeout += Time.deltaTime;
                yield return null;
            }


            if (timeout >= 20f)
            {
                if (OnConnectionTimeout != null)
                    OnConnectionTimeout(ELevelRequestType.Friends);
                OnLevelTimesReceived(false, source, ELevelRequestType.Friends, ELBRequestResult.Failure, null);
                yield break;
            }

            if (t.IsFaulted)
            {
                OnLevelTimesReceived(false, source, ELevelRequestType.Friends, ELBRequestResult.Failure, null);
            }
            else
            {
                //Convert the stuff to users
                List<ParseObject> results = new List<ParseObject>(t.Result);
                List<LeaderboardData> output = new List<LeaderboardData>();
                for (int i = 0; i < results.Count; ++i)
                {
                    output.Add(new LeaderboardData(results[i]));
                }

                OnLevelTimesReceived(true, source, ELevelRequestType.Friends, ELBRequestResult.Success, output.ToArray());
            }
        }
    }

    /// <summary>
    /// Requests a user scores surrounding their time, including their time
    /// </summary>
    /// <param name="source"></param>
    /// <param name="user"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    IEnumerator internal_RequestSurroundingTimes(MapObject source, UserObject user, int radius)
    {
        float bestTime = CommunityManager.Instance.GetBestTime(source, false);
        bool bProceed = true;
        if ((int)bestTime == -1)
        {
            ParseQuery<ParseObject> timeUpdate = ParseObject.GetQuery(source.LeaderboardName)
                .WhereEqualTo("userID", CommunityManager.Instance.CommunityUserID);

            if (source.IsDownloadedCommunityFile)
            {
                timeUpdate = timeUpdate.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
            }
            Task<IEnumerable<ParseObject>> timeT = timeUpdate.FindAsync();
            while (!timeT.IsCompleted) yield return null;
            if (timeT.IsFaulted)
            {
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure, null);
                yield break;
            }
            if (timeT.Result.Count() == 1)
            {
                LeaderboardData data = new LeaderboardData(timeT.Result.ToArray()[0]);
                bestTime = data.ParTime;
                CommunityManager.Instance.SetTime(source, bestTime, false);
            }
            else
            {
                bProceed = false;
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.UserHasNoLocalScoreForLevel, null);
            }
        }

        if(bProceed)
        {
            //Welcome to the spaghetti monster
            ParseQuery<ParseObject> query = ParseObject.GetQuery(source.LeaderboardName)
                .WhereGreaterThanOrEqualTo("levelTime", bestTime)
                .WhereNotEqualTo("userID", CommunityManager.Instance.CommunityUserID)
                .Limit(radius);


            if (source.IsDownloadedCommunityFile)
            {
                //Have to make a separate query, they can't have equal to or not equal to on the same source
                query = query.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
            }


            int cmode = SettingsManager.Settings.CheckpointMode;
            if (cmode == 0)
                query = query.WhereNotContainedIn("checkpointMode", new int[] { 1, 2 });
            else
                query = query.WhereEqualTo("checkpointMode", cmode);


            ParseQuery<ParseObject> otherQuery = ParseObject.GetQuery(source.LeaderboardName)
                .WhereLessThan("levelTime", bestTime)
                .WhereNotEqualTo("userID", CommunityManager.Instance.CommunityUserID)
                .Limit(radius);

            //Query for loading only their specified map
            if (source.IsDownloadedCommunityFile)
            {
                //Have to make a separate query, they can't have equal to or not equal to on the same source
                otherQuery = otherQuery.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
            }

            //Simple serverside condition handling
            if (cmode == 0)
            {
                otherQuery = otherQuery.WhereNotEqualTo("checkpointMode", 1).WhereNotEqualTo("checkpointMode", 2);
            }
            else
            {
                otherQuery = otherQuery.WhereEqualTo("checkpointMode", cmode);
            }




            query = query.OrderBy("levelTime");
            otherQuery = otherQuery.OrderByDescending("levelTime");

            Task<IEnumerable<ParseObject>> tA = query.FindAsync();

            float timeout = 0f;

            while (!tA.IsCompleted && timeout < 20f)
            {
                timeout += Time.deltaTime;
                yield return null;
            }
            

            if(timeout >= 20f)
            {
                if (OnConnectionTimeout != null)
                    OnConnectionTimeout(ELevelRequestType.UserSurrounding);
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure, null);
                yield break;
            }

            if (tA.IsFaulted)
            {
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure, null);
                yield break;
            }


            List<LeaderboardData> results = new List<LeaderboardData>();
            List<ParseObject> temp = tA.Result.Reverse().ToList();
            for (int i = 0; i < temp.Count; ++i)
            {
                results.Add(new LeaderboardData(temp[i]));
            }

            //Add the user to the results list
            results.Add(new LeaderboardData()
            {
                Player = CommunityManager.Instance.CommunityUserObject,
                ParTime = bestTime
            });

            Task<IEnumerable<ParseObject>> tB = otherQuery.FindAsync();
            while (!tB.IsCompleted && timeout < 30f)
            {
                timeout += Time.deltaTime;
                yield return null;
            }

            if(timeout >= 30f)
            {
                if (OnConnectionTimeout != null)
                    OnConnectionTimeout(ELevelRequestType.UserSurrounding);
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure, null);
                yield break;
            }

            if(tB.IsFaulted)
            {
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Failure, null);
                yield break;
            }

            temp = tB.Result.ToList();
            for (int i = 0; i < temp.Count; ++i)
            {
                results.Add(new LeaderboardData(temp[i]));
            }

            results.Reverse();


            if (results.Count < 1)
            {
                //Do this just in case we return 0 length lists
                OnLevelTimesReceived(false, source, ELevelRequestType.UserSurrounding, ELBRequestResult.NoResultsFound, null
                    );
            }
            else
            {
                OnLevelTimesReceived(true, source, ELevelRequestType.UserSurrounding, ELBRequestResult.Success, results.ToArray());
            }

        }
    }


    /// <summary>
    /// Requests the user's time on a given level. No longer used
    /// </summary>
    /// <param name="source"></param>
    /// <param name="user"></param>
    /// <returns></returns>
    IEnumerator internal_RequestUserTime(MapObject source, UserObject user)
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery(source.LeaderboardName)
            .WhereEqualTo("userID", user.UserID);
        
        if(source.IsDownloadedCommunityFile)
        {
            //Have to make a separate query, they can't have equal to or not equal to on the same source
            query = query.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
        }
        
        Task<IEnumerable<ParseObject>> t = query.FindAsync();
        float timeout = 0f;

        while (!t.IsCompleted && !_bCancelRequest && timeout < 20f)
        {
            timeout += Time.deltaTime;
            yield return null;
        }


        if(timeout >= 20f)
        {
            if (OnConnectionTimeout != null)
                OnConnectionTimeout(ELevelRequestType.TopResults);
            OnLevelTimesReceived(false, source, ELevelRequestType.UserScore, ELBRequestResult.Failure, null);
            yield break;
        }

        if (_bCancelRequest)
        {
            OnLevelTimesReceived(false, source, ELevelRequestType.UserScore, ELBRequestResult.Cancelled, null);
            yield break;
        }

        if(t.IsFaulted)
        {
            OnLevelTimesReceived(false, source, ELevelRequestType.UserScore, ELBRequestResult.Failure, null);
            yield break;
        }

        List<ParseObject> list = new List<ParseObject>(t.Result);
        if (list.Count == 1)
        {
            LeaderboardData[] output = new LeaderboardData[] { new LeaderboardData(list[0]) };
            OnLevelTimesReceived(true, source, ELevelRequestType.UserScore, ELBRequestResult.Success, output);
        }
        else
        {
            OnLevelTimesReceived(false, source, ELevelRequestType.UserScore, ELBRequestResult.NoResultsFound, null);
        }
        
    }

    /// <summary>
    /// Requests the top times for a given level
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    IEnumerator internal_RequestTopTimes(MapObject source)
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery(source.LeaderboardName);

        if (source.IsDownloadedCommunityFile)
        {
            //Have to make a separate query, they can't have equal to or not equal to on the same source
            query = query.WhereEqualTo("lbMapID", source.MapObjectSource.ObjectId);
        }

        query = query.OrderBy("levelTime").Limit(10); //For getting top 10 players

        int cmode = SettingsManager.Settings.CheckpointMode;
        if (cmode == 0)
            query = query.WhereNotContainedIn("checkpointMode", new int[] { 1, 2 });
        else
            query = query.WhereEqualTo("checkpointMode", cmode);

        Task<IEnumerable<ParseObject>> t = query.FindAsync();
        float timeout = 0f;

        while (!t.IsCompleted && timeout < 20f)
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        if (timeout >= 20f)
        {
            if (OnConnectionTimeout != null)
                OnConnectionTimeout(ELevelRequestType.TopResults);
            if (OnLevelTimesReceived != null)
                OnLevelTimesReceived(false, source, ELevelRequestType.TopResults, ELBRequestResult.Failure, null);
            yield break;
        }

        if (t.IsFaulted)
        {
            if (OnLevelTimesReceived != null)
                OnLevelTimesReceived(false, source, ELevelRequestType.TopResults, ELBRequestResult.Failure, null);
        }
        else
        {
            List<ParseObject> results = new List<ParseObject>(t.Result);
            if (results.Count > 0)
            {
                LeaderboardData[] finalResults = new LeaderboardData[results.Count];
                for (int i = 0; i < results.Count; ++i)
                {
                    finalResults[i] = new LeaderboardData(results[i]);
                }

                if (OnLevelTimesReceived != null)
                    OnLevelTimesReceived(true, source, ELevelRequestType.TopResults, ELBRequestResult.Success, finalResults);
            }
            else
            {
                if (OnLevelTimesReceived != null)
                    OnLevelTimesReceived(false, source, ELevelRequestType.TopResults, ELBRequestResult.NoResultsFound, null);
            }
        }
    }
}

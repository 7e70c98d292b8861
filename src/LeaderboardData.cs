/*
 * Holds one leaderboard entry built from a Parse object: the player identity, the level time and
 * an optional platform name. Rank is not read from the source and has to be assigned by the
 * caller.
 */
using UnityEngine;
using Parse;

public class LeaderboardData
{
	private UserObject _player;
	private float _parTime;
	/// <summary>
	/// Stays -1 until a caller sets it, marking an entry whose rank has not been assigned.
	/// </summary>
	private int _rank = -1;

	private string _platform;

	public LeaderboardData() {}

	public LeaderboardData(ParseObject source)
	{
		_player = new UserObject(	source.Get<string>("userObjectID"), 
                                    source.Get<string>("userID"), 
                                    source.Get<string>("userName"));
		_parTime = source.Get<float>("levelTime");

        // Older records may lack this key, in which case the platform stays null.
        if (source.ContainsKey("lbPlatform"))
            _platform = source.Get<string>("lbPlatform");
        
	}

	public int Rank
	{
		get { return _rank; }
		set { _rank = value; }
	}

	public UserObject Player
	{
		set { _player = value; }
		get { return _player; }
	}

	public string PlayerName
	{
		get { return _player.Username; }
	}

	public float ParTime
	{
		set { _parTime = value; }
		get { return _parTime; }
	}

	public string PlatformScoreSubmittedOn
	{
		get { return _platform; }
	}
}

/*
 * One row of the level-selection leaderboard: the rank, the player's name and the time, or a
 * "no results" line.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardValue : MonoBehaviour
{
	public Text txtRank;
	public Text txtName;
	public Text txtTime;

	public void Setup(LeaderboardData data, int iRank)
	{
		gameObject.SetActive(true);
		txtRank.text = (data.Rank < 0 ? iRank + 1 : data.Rank).ToString();
		txtName.text = data.PlayerName;
		txtTime.text = string.Format("{0:0.0}", data.ParTime);
	}

	public void ShowNoResults()
	{
		gameObject.SetActive(true);
		txtRank.text = txtTime.text = string.Empty;
		txtName.text = LanguagesDatabase.GetLanguageValue("UI_LEADERBOARD_NO_RESULTS");
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

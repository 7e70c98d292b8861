using UnityEngine;

/// <summary>
/// Spawns an unlock notice under this object for each SHOW_UNLOCK message or achievement unlock
/// received while enabled.
/// </summary>
public class UICanvasUnlockWindow : MonoBehaviour 
{
	public GameObject gUnlockPanel;

	private void OnEnable()
	{
		// Both subscriptions are undone in OnDisable, so a disabled window spawns nothing.
		Messenger<string, string>.AddListener( UIEvents.SHOW_UNLOCK, ShowUnlock );
		AchievementManager.OnAchievementUnlocked += AchievementManager_OnAchievementUnlocked;
	}

	private void OnDisable()
	{
		Messenger<string, string>.RemoveListener( UIEvents.SHOW_UNLOCK, ShowUnlock );
		AchievementManager.OnAchievementUnlocked -= AchievementManager_OnAchievementUnlocked;
	}

	private void AchievementManager_OnAchievementUnlocked( EAchievementID achievementUnlocked )
	{
		// Achievements show their enum name as the title, with a fixed description string.
		ShowUnlock( achievementUnlocked.ToString(), "Achievement Description" );
	}

	private void ShowUnlock(string sText, string sDescription)
	{
		GameObject clone = (GameObject)GameObject.Instantiate( gUnlockPanel );
		// Parenting keeps the clone inside this object's hierarchy.
		clone.transform.SetParent( this.transform );

		UICanvasUnlock unlock = clone.GetComponent<UICanvasUnlock>();
		unlock.Setup( sText, sDescription );
	}
}

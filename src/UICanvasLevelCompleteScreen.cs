/*
 * Level-complete screen showing completion, par and best times and story progress, plus a
 * five-star rating for downloaded community levels only. SetupCommonButtons runs after the base
 * animate-in; it sets the timers, fills the texts, wires the rating buttons and selects the
 * confirm button, and DoHide removes those button listeners. Update fades the screen in after half
 * a second and lets the horizontal menu axis move the rating. Once loadTime has passed,
 * OnButtonClick submits the rating for community levels, then either starts the final cutscene or
 * returns to level select.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class UICanvasLevelCompleteScreen : UICanvasScreen 
{
	public GameController controller;
	
	public Text txtCompletionTime;
	public Text txtStoryCompletionAmount;
	public Text txtParTime;
	public Text txtBestTime;
	public Text txtInGameScreen;
	
	public Text txtRatingHeader;
	
	public Button[] RateButtons;
	public Sprite Filled;
	private int iCurrentRating;
	
	private float fTimeout;
	public Button rate;
	
	public CanvasGroup fade;
	private float fWaitTime;
	
	private float loadTime;
	
	protected override void SetupCommonButtons ()
	{		
		fade.alpha = 0;
		if(ProgressionManager.FinalCutscenePlaying)
		{
			// While the final cutscene flag is set, confirm clicks are ignored for an extra half
			// second.
			loadTime = Time.time + 0.5f;
		}
		else
		{
			loadTime = Time.time;
		}
		fWaitTime = Time.time + 0.5f;
		base.SetupCommonButtons ();
		
		SetupLeftButton(false);
		SetupRightButton(false);
		Setup();
		
		
		for(int i = 0; i < 5; ++i)
		{
			if(!ProgressionManager.MapObjectCurrentlyInUse.IsDownloadedCommunityFile)
			{
				RateButtons[i].gameObject.SetActive(false);
			}
			else
			{
				RateButtons[i].gameObject.SetActive (true);
				// iClick copies i so each lambda keeps its own star index rather than the loop
				// variable.
				int iClick = i;
				RateButtons[i].onClick.AddListener(()=> RateButtonClicked(iClick));
			}
		}
		
		if(ProgressionManager.MapObjectCurrentlyInUse.IsDownloadedCommunityFile)
		{
			// The default rating is index 3, shown as four filled stars.
			RateButtonClicked(3);
		}
		txtRatingHeader.gameObject.SetActive (ProgressionManager.MapObjectCurrentlyInUse.IsDownloadedCommunityFile);
		
		EventSystem.current.SetSelectedGameObject(rate.gameObject);
		SetupHints(string.Empty, LanguagesDatabase.GetLanguageValue("UI_INTERACT"), 
			null, UICanvasIcons.Instance.GetSprite("contextAction"));
		
		AudioController.Stop ("sfx_env_exit_lp", 2.0f);	
		AudioController.Stop("sfx_amb_game", 2.0f);
		
		
	}
	
	public override void DoHide()
	{
		base.DoHide ();
		
		for(int i = 0; i < 5; ++i)
		{
			RateButtons[i].onClick.RemoveAllListeners();
		}
		
	}
	
	private void Setup()
	{
		txtCompletionTime.text = txtInGameScreen.text;
		
			
		// TotalMapsCompleted is shown directly as a percentage, clamped to the range 0 to 100.
		txtStoryCompletionAmount.text = string.Format("{0}%", Mathf.Clamp (ProgressionManager.TotalMapsCompleted, 0, 100));
		txtParTime.text = string.Format("{0:0.0}", controller.mapData.MapParCompletionTime);
		txtBestTime.text = string.Format("{0:0.0}", CommunityManager.Instance.GetBestTime (controller.mapData, false));
	}
	
	private void RateButtonClicked(int iNumber)
	{
		for(int i = 0; i < 5; ++i)
		{
			// Every star up to and including the chosen index is filled; for example, index 2
			// fills three stars and clears the other two.
			if(i <= iNumber)
			{
				RateButtons[i].GetComponent<Image>().sprite = Filled;
			}
			else
			{
				RateButtons[i].GetComponent<Image>().sprite = null;
			}
		}
		
		iCurrentRating = iNumber;
	}
	
		
	public void OnButtonClick ()
	{
		if(Time.time > loadTime)
		{
			if(ProgressionManager.MapObjectCurrentlyInUse.IsDownloadedCommunityFile)
			{
				OnRate ();			
			}
			
			if(ProgressionManager.CanPlayFinalCutscene())
			{
				controller.ClearLevel();
				ProgressionManager.Instance.PlayFinalCutscene(gameObject);
				gameObject.SetActive(false);
			}
			else
			{
				controller.ShowLevelSelectScreen();
			}
		}
	}
	
	private void FinalCutsceneEnded()
	{
		controller.ShowLevelSelectScreen();
		gameObject.SetActive(false);
	}
	
	private void OnRate ()
	{			
		// The 0-to-4 rating index is passed through unchanged.
		CommunityManager.Instance.SubmitLevelRating(controller.currentMapObject, iCurrentRating, false);
	}
	
	void Update()
	{
		if(Time.time > fWaitTime)
		{
			// Alpha rises by 2 per second, so the screen becomes fully visible about half a second
			// after fWaitTime.
			fade.alpha += Time.deltaTime * 2;
		}
		else
		{
			fade.alpha = 0;
		}
		
		if(fTimeout < Time.time)
		{
			// Holding the axis steps the rating once every 0.3 seconds, clamped to the range 0 to
			// 4.
			float fDir = cInput.GetAxis("MenuHoriz");
			if(fDir < 0)
			{
				iCurrentRating = Mathf.Max(iCurrentRating - 1, 0);
				RateButtonClicked(iCurrentRating);
				fTimeout = Time.time + 0.3f;
			}
			else if(fDir > 0)
			{
				iCurrentRating = Mathf.Min(iCurrentRating + 1, 4);
				RateButtonClicked(iCurrentRating);
				fTimeout = Time.time + 0.3f;
			}
		}
	}
}

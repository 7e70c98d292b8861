/*
 * Five-star rating panel opened from level selection. Enabling it wires each star button to its
 * own index, starts at three stars and selects the rate button; disabling it removes every
 * listener on those buttons. The HorizontalLook axis steps the rating every 0.3 seconds, and the
 * back button closes the panel and unblocks input.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasRateScreen : MonoBehaviour 
{
	public Button[] RateButtons;
	public Sprite Filled;
	public UICanvasLevelSelectionScreen levelSelect;
	private int iCurrentRating;
	private float fTimeout;
	public Button rate;
	
	
	void OnEnable()
	{
		for(int i = 0; i < 5; ++i)
		{
			int iClick = i;
			RateButtons[i].onClick.AddListener(()=> RateButtonClicked(iClick));
		}
		
		// Index 2 fills three of the five stars.
		RateButtonClicked(2);
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(rate.gameObject);
	}
	
	void OnDisable()
	{
		for(int i = 0; i < 5; ++i)
		{
			RateButtons[i].onClick.RemoveAllListeners();
		}
	}
	
	private void RateButtonClicked(int iNumber)
	{
		for(int i = 0; i < 5; ++i)
		{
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
	
	public void OnRate()
	{
		Debug.Log ("OnRate", gameObject);
		// Converts the 0-to-4 index into a score from 1 to 5.
		levelSelect.DoRate(iCurrentRating + 1);
	}
	
	void Update()
	{
		if(fTimeout < Time.time)
		{
			float fDir = cInput.GetAxis("HorizontalLook");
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
		
		if(cInput.GetButtonUp ("back"))
		{
			// Closing goes through the level selection's panel reference and clears the shared
			// interaction block before unblocking input.
			levelSelect.gRateScreen.SetActive (false);	
			UICommonOptions.bBlockInteration = false;	
			Messenger.Broadcast("UNBLOCK_INPUT");
		}
	}
	
	
}

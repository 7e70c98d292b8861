/*
 * Drives the in-game HUD: time text, coin and action bars, key diamonds, the held-item icon, a
 * reset-progress fill and the pause overlay. Every update arrives as a Messenger event; listeners
 * are registered in OnEnable and removed in OnDisable. Most setters write UI state and fire a
 * "Flash" animator trigger. The action bar follows the item icon: while the icon is
 * actionSprites[9], the sprite used for "NONE", the bar is hidden. The pause and reset overlays
 * are faded through canvas groups rather than deactivated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasInGameScreen : UICanvasScreen
{
	public Text tTime;
	public Scrollbar sActionBar;
	public UnityEngine.UI.Scrollbar sCoinBar;
	public Image[] gKeys;
	public Image imgResetAmount;
	public CanvasGroup resetGroup;
	public CanvasGroup pauseGroup;
	public UIBtnPauseScreen pauseScreen;
	
	public Sprite filledDiamond;
	public Sprite emptyDiamond;
	
	public Image imgAction;
	
	public Sprite[] actionSprites;
	
	public GameObject gEditButtons;
	public GameController controller;
	
	
	public GameObject gPauseSelectionButton;
	public GameObject gKeyButtons;
	
	public Animator animActions;
	public Animator animKeys;
	public Animator animCoins;
	public Animator animActionBar;
	public Animator animCoinBar;
	private bool bReachedFullCharge;
	
	private void OnEnable()
	{
		Messenger<string>.AddListener(UIEvents.UI_IN_GAME_SET_TIME, SetTime);
		Messenger<float>.AddListener(UIEvents.UI_IN_GAME_SET_COIN_AMOUNT, SetCoinAmount);
		Messenger<float>.AddListener(UIEvents.UI_IN_GAME_SET_ACTION_AMOUNT, SetActionAmount);
		
		Messenger<int,int>.AddListener(UIEvents.UI_IN_GAME_SET_KEY_AMOUNT, SetKeyAmount);
		Messenger.AddListener(UIEvents.UI_IN_GAME_START_RESET, StartReset);
		Messenger.AddListener(UIEvents.UI_IN_GAME_STOP_RESET, StopReset);
		Messenger<float>.AddListener(UIEvents.UI_IN_GAME_SET_RESET_VALUE, SetResetAmount);
		Messenger.AddListener(UIEvents.UI_IN_GAME_SHOW_PAUSE, ShowPause);
		Messenger.AddListener(UIEvents.UI_IN_GAME_HIDE_PAUSE, HidePause);
		Messenger<string>.AddListener(UIEvents.UI_IN_GAME_SHOW_ITEM_ICON, SetActionIcon);
		
		// Each enable resets the HUD to no item, a hidden action bar and an empty coin bar; these
		// calls also fire their Flash triggers.
		SetActionIcon("NONE");
		sActionBar.gameObject.SetActive(false);
		SetCoinAmount(0);
		
		// Edit buttons appear only when the controller is in playEditable mode.
		gEditButtons.SetActive(controller.currentMode == mode.playEditable);
	}
	
	
	private void OnDisable()
	{
		Messenger<string>.RemoveListener(UIEvents.UI_IN_GAME_SET_TIME, SetTime);
		Messenger<float>.RemoveListener(UIEvents.UI_IN_GAME_SET_COIN_AMOUNT, SetCoinAmount);		
		Messenger<float>.RemoveListener(UIEvents.UI_IN_GAME_SET_ACTION_AMOUNT, SetActionAmount);
		Messenger<int,int>.RemoveListener(UIEvents.UI_IN_GAME_SET_KEY_AMOUNT, SetKeyAmount);		
		Messenger.RemoveListener(UIEvents.UI_IN_GAME_START_RESET, StartReset);
		Messenger.RemoveListener(UIEvents.UI_IN_GAME_STOP_RESET, StopReset);
		Messenger<float>.RemoveListener(UIEvents.UI_IN_GAME_SET_RESET_VALUE, SetResetAmount);
		Messenger.RemoveListener(UIEvents.UI_IN_GAME_SHOW_PAUSE, ShowPause);
		Messenger.RemoveListener(UIEvents.UI_IN_GAME_HIDE_PAUSE, HidePause);
		Messenger<string>.RemoveListener(UIEvents.UI_IN_GAME_SHOW_ITEM_ICON, SetActionIcon);
	}
	
	protected override void SetupCommonButtons ()
	{
		base.SetupCommonButtons ();
		
		SetupHints(string.Empty, string.Empty, null, null);
	}
	
	private void SetActionIcon(string sIcon)
	{
		animActions.SetTrigger("Flash");
		// Item names map to fixed indices in actionSprites, so the array order set in the
		// inspector must match; an unknown name leaves the sprite unchanged but still flashes.
		switch(sIcon)
		{
			case "BUGLE":
				imgAction.sprite = actionSprites[0];
				break;
			case "VEIL":
				imgAction.sprite = actionSprites[1];
				break;
			case "MUTE":
				imgAction.sprite = actionSprites[2];
				break;
			
			case "BLACKJACK":
				imgAction.sprite = actionSprites[3];
				break;
			
			case "FIGMENT":
				imgAction.sprite = actionSprites[4];
				break;
			
			case "FOLLY":
				imgAction.sprite = actionSprites[5];
				break;
			
			case "MASQUERADE":
				imgAction.sprite = actionSprites[6];
				break;
			
			case "ODDITY":
				imgAction.sprite = actionSprites[7];
				break;
			
			case "OUD":
				imgAction.sprite = actionSprites[8];
				break;
			
			case "NONE":
				imgAction.sprite = actionSprites[9];
				break;
				
		}
	}
	
	private void SetKeyAmount(int iKeyAmount, int iKeyDoorTotal)
	{
		animKeys.SetTrigger("Flash");
		
		if(iKeyDoorTotal == 0)
		{
			gKeyButtons.SetActive (false);
		}
		else
		{
			gKeyButtons.SetActive (true);
		}
		
		// Exactly three diamonds are updated, so gKeys needs at least three entries. Filled
		// diamonds are those below the held count; visible ones are those below the door total.
		// Example: 1 key with 2 doors shows one filled and one empty diamond and hides the third.
		for(int i = 0; i < 3; ++i)
		{
			gKeys[i].sprite = i < iKeyAmount ? filledDiamond : emptyDiamond;
			gKeys[i].gameObject.SetActive((i < iKeyDoorTotal));
		
		}
	}
	
	private void SetActionAmount(float fActionAmount)
	{
		// The recharge flash and sound play once when the charge reaches 1, and only while an item
		// is held. The flag rearms when the amount drops below 1, so repeated full values do not
		// replay them.
		if(fActionAmount >= 1 && !bReachedFullCharge && imgAction.sprite != actionSprites[9])
		{
			bReachedFullCharge = true;
			animActionBar.SetTrigger("Flash");
			AudioController.Play ("sfx_folly_recharge", transform.position, transform);
		}
		else if(fActionAmount < 1)
		{
			bReachedFullCharge = false;
		}
		
		// Together, these two checks make the bar's visibility follow the icon: hidden for the
		// NONE sprite, shown for any other.
		if(imgAction.sprite == actionSprites[9])
		{
			sActionBar.gameObject.SetActive(false);
		}
		if(!sActionBar.gameObject.activeSelf && imgAction.sprite != actionSprites[9])
		{
			sActionBar.gameObject.SetActive (true);
		}
		// Colour goes from half-transparent white at 0 to opaque white at 1; for example, 0.5
		// gives alpha 0.75.
		sActionBar.image.color = Color.Lerp(new Color(1,1,1, 0.5f), Color.white, fActionAmount);
		
		sActionBar.size = fActionAmount;
	}
	
	private void SetCoinAmount(float fCoinAmount)
	{
		animCoins.SetTrigger("Flash");
		// The comparison is exact, so the coin bar flashes only when the value sent is exactly 1.
		if(fCoinAmount == 1)
		{
			animCoinBar.SetTrigger("Flash");
		}
			
		sCoinBar.size = fCoinAmount;
	}
	
	private void SetTime(string sTime)
	{
		tTime.text = sTime;
	}
	
	public void ShowPause()
	{
		pauseGroup.alpha = 1;
		pauseGroup.interactable = true;
		pauseGroup.blocksRaycasts = true;
		// Selection moves into the pause menu before the pause screen runs its own Setup.
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gPauseSelectionButton);
		
		pauseScreen.Setup();
	}
	
	public void HidePause()
	{
		pauseGroup.alpha = 0;
		pauseGroup.interactable = false;
		pauseGroup.blocksRaycasts = false;
	}
	
	private void StartReset()
	{
		resetGroup.alpha = 1;
	}
	
	private void StopReset()
	{
		resetGroup.alpha = 0;
	}
	
	private void SetResetAmount(float fResetAmount)
	{
		imgResetAmount.fillAmount = fResetAmount;
	}
}

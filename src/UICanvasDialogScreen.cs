/*
 * Shows and hides a modal message panel in response to SHOW_DIALOG and HIDE_DIALOG messages,
 * fading a canvas group rather than deactivating the object. ShowDialog stores an optional
 * callback, moves selection to the confirm button only when a callback is given, and broadcasts
 * BLOCK_INPUT. HideDialog resets the progression input flags, runs and clears the callback,
 * restores the earlier selection and broadcasts UNBLOCK_INPUT.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Random = UnityEngine.Random;


public class UICanvasDialogScreen : MonoBehaviour 
{
	public Text txtTitle;
	public Text txtMessage;
	public CanvasGroup group;
	public GameObject gButton;
	
	private UIDialogueCallback callback;
	private GameObject gPrevious;
	
	public static float LastHideTime = 0;
	
	private void OnEnable()
	{
		// Starts hidden on every enable, which also stamps the hide time and broadcasts
		// UNBLOCK_INPUT even when nothing was shown.
		HideDialog();
		Messenger<string,string,UIDialogueCallback>.AddListener(UIEvents.SHOW_DIALOG, ShowDialog);
	 	Messenger.AddListener(UIEvents.HIDE_DIALOG, HideDialog);
	}
	
	private void OnDisable()
	{
		Messenger<string,string,UIDialogueCallback>.RemoveListener(UIEvents.SHOW_DIALOG, ShowDialog);
	 	Messenger.RemoveListener(UIEvents.HIDE_DIALOG, HideDialog);
	}
	
	public void HideDialog()
	{
		ProgressionManager.LastDialogueHideTime = Time.time;
		ProgressionManager.IgnoreMenuAction = false;
		ProgressionManager.IgnoreMoveAction = false;
		
		gButton.SetActive(false);
		group.alpha = 0;
		group.blocksRaycasts = false;
		group.interactable = false;
		if(callback != null)
		{
			// The field is cleared before the call, so a HideDialog made from inside the callback
			// does not run it again, and a callback that opens a new dialog keeps that dialog's
			// callback.
			UIDialogueCallback c = callback;
			callback = null;
			c();
		}
		
		if(gPrevious != null)
		{
			EventSystem.current.SetSelectedGameObject(gPrevious);
		}
		Messenger.Broadcast("UNBLOCK_INPUT");
	}
	
	private void ShowDialog(string sTitle, string sMessage, UIDialogueCallback c)
	{
		callback = c;
		if(callback == null)
		{
			gButton.SetActive(false);
		}
		else
		{
			// gPrevious is captured only when the button is shown; otherwise it keeps its old
			// value, and a later hide restores that older selection.
			gPrevious = EventSystem.current.currentSelectedGameObject;
			EventSystem.current.SetSelectedGameObject(gButton);
			gButton.SetActive(true);
		}
		
		group.alpha = 1;
		group.blocksRaycasts = true;
		group.interactable = true;
		
		txtTitle.text = sTitle;
		txtMessage.text = sMessage;
		
		Messenger.Broadcast("BLOCK_INPUT");
	}
}

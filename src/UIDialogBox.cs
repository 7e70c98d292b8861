/*
 * Shows an NGUI message box by fading a panel in or out in response to messenger events, and opens
 * a one-second error box when a map save collides with an existing name. ShowDialog stores the
 * callback that HideDialog later invokes. The timed variant installs an empty callback and starts
 * a coroutine that hides the box once the delay ends, provided the timeout flag is still set.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIDialogBox : MonoBehaviour {

	public UILabel uiMessage;
	public GameObject gPanel;
	/// <summary>
	/// Every ShowDialog clears this flag, so a pending timeout from an earlier timed box will not
	/// hide a newer untimed one.
	/// </summary>
	bool bTimeoutRelevant;
	UIDialogueCallback callback;

	void OnEnable() {
	  Messenger<string,string,UIDialogueCallback>.AddListener(UIEvents.SHOW_DIALOG,ShowDialog);
	  Messenger<string,string,float>.AddListener(UIEvents.SHOW_DIALOG_WITH_TIMEOUT,ShowDialogWithTimeout);
	  Messenger.AddListener(UIEvents.HIDE_DIALOG, HideDialog);
	
	  MapObject.OnFileSaveConflict += MapObject_OnFileSaveConflict;
	}

	static void MapObject_OnFileSaveConflict (MapObject mapObject, string filePath)
	{
		UIEventManager.ShowDialog("Error","Map already exists with the name: " + mapObject.MapName, 1);



	}

	void ShowDialogWithTimeout(string sTitle,string sMessage,float fTimeout) {
		StopAllCoroutines ();
		ShowDialog (sTitle, sMessage, DummyCallback);
		bTimeoutRelevant = true;
		StartCoroutine (Timeout(fTimeout));
	}

	void DummyCallback() {

	}

	IEnumerator Timeout(float fTimeout) {

		yield return new WaitForSeconds (fTimeout);

		if (bTimeoutRelevant) { HideDialog (); }
	}

	void HideDialog() {
		TweenAlpha.Begin (gPanel, 0.2f, 0f);
		UIDialogueCallback c = callback;
		callback = null;
		if (c != null) { c (); }


	}

	void ShowDialog(string sTitle,string sMessage, UIDialogueCallback c) {
		callback = c;
		bTimeoutRelevant = false;
		TweenAlpha.Begin (gPanel, 0.3f, 1f);
		this.uiMessage.text = sTitle.ToUpper() + "\n" + sMessage;

	}

	void OnDisable() {
	  Messenger<string,string,UIDialogueCallback>.RemoveListener(UIEvents.SHOW_DIALOG,ShowDialog);
	  Messenger<string,string,float>.RemoveListener(UIEvents.SHOW_DIALOG_WITH_TIMEOUT,ShowDialogWithTimeout);
	  Messenger.RemoveListener(UIEvents.HIDE_DIALOG, HideDialog);

	  MapObject.OnFileSaveConflict -= MapObject_OnFileSaveConflict;

	}
}

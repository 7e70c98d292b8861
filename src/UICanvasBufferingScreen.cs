/*
 * Shows a fading, sweeping spinner over the UI while community requests are outstanding, and
 * blocks input during that time. Each SHOW_BUFFERING message raises a pending count through Show.
 * Each completion event from CommunityManager lowers it through RequestCompleted. When the count
 * reaches zero, the overlay hides and UNBLOCK_INPUT is broadcast. A timeout or no-internet event
 * clears the count outright. Update reads the resulting visibility flag every frame to drive the
 * fade, raycast blocking and fill animation, and the subscriptions exist only between OnEnable and
 * OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICanvasBufferingScreen : MonoBehaviour
{
    public Image bufferingImage;
	public CanvasGroup group;

	/// <summary>
	/// Target visibility; Update eases the overlay toward it rather than switching instantly.
	/// </summary>
	bool bShow;
	/// <summary>
	/// Number of Show calls not yet matched by a completion; it is kept at or above zero.
	/// </summary>
	private int iBufferingCount;

	void OnEnable()
	{
        // Each enabled period starts with no pending requests.
        iBufferingCount = 0;

        CommunityManager.OnLevelDeleted += CommunityManager_OnLevelDeleted;
        CommunityManager.OnLevelDownloaded += CommunityManager_OnLevelDownloaded;
        CommunityManager.OnLevelReported += CommunityManager_OnLevelReported;
        CommunityManager.OnLevelRatingComplete += CommunityManager_OnLevelRatingComplete;
        CommunityManager.OnLevelRequestComplete += CommunityManager_OnLevelRequestComplete;
        CommunityManager.OnLevelUploaded += CommunityManager_OnLevelUploaded;
        CommunityManager.OnConnectionTimeout += CommunityManager_OnConnectionTimeout;
        CommunityManager.OnNoInternetDetected += CommunityManager_OnNoInternetDetected;

        Messenger.AddListener(UIEvents.SHOW_BUFFERING, Show);
	} 

    void CommunityManager_OnNoInternetDetected()
    {
        // Drops every pending request at once instead of counting down, so the overlay hides no
        // matter how many Show calls came before.
        iBufferingCount = 0;
        bShow = false;
        Messenger.Broadcast("UNBLOCK_INPUT");
    }

    void CommunityManager_OnConnectionTimeout(ERequestType requestType)
    {
        // Same full reset as the no-internet case; the request type is not consulted.
        iBufferingCount = 0;
        bShow = false;
        Messenger.Broadcast("UNBLOCK_INPUT");
    }

	void OnDisable()
	{
        CommunityManager.OnLevelDeleted -= CommunityManager_OnLevelDeleted;
        CommunityManager.OnLevelDownloaded -= CommunityManager_OnLevelDownloaded;
        CommunityManager.OnLevelReported -= CommunityManager_OnLevelReported;
        CommunityManager.OnLevelRatingComplete -= CommunityManager_OnLevelRatingComplete;
        CommunityManager.OnLevelRequestComplete -= CommunityManager_OnLevelRequestComplete;
        CommunityManager.OnLevelUploaded -= CommunityManager_OnLevelUploaded;
        CommunityManager.OnConnectionTimeout -= CommunityManager_OnConnectionTimeout;
        CommunityManager.OnNoInternetDetected -= CommunityManager_OnNoInternetDetected;

		Messenger.RemoveListener(UIEvents.SHOW_BUFFERING, Show);
	}
	
	void Update()
	{
		// Alpha moves 4 units per second toward the target, so a full fade in or out takes a
		// quarter second, and clamping keeps it within 0..1.
		float _iSign = (bShow) ? 1 : -1;
		
		group.alpha = Mathf.Clamp01(group.alpha + Time.deltaTime * _iSign * 4);
		// Clicks are blocked as soon as bShow is set, even while the overlay is still fading in.
		group.blocksRaycasts = bShow;
        if (group.blocksRaycasts)
        {
            float _iFill = bufferingImage.fillAmount;
            // The fill ping-pongs between 0 and 1 at one unit per second and flips fillClockwise
            // at each end. For example, at 0.1 with clockwise set, it reaches 0 about 0.1 s later
            // and turns around.
            if (bufferingImage.fillClockwise)
            {
                _iFill -= Time.deltaTime;
                if (_iFill <= 0)
                {
                    bufferingImage.fillClockwise = false;
                }
            }
            else
            {
                _iFill += Time.deltaTime;
                if (_iFill >= 1)
                {
                    //Fill  amount is clockwise, so set clockwies back to on
                    bufferingImage.fillClockwise = true;
                }
            }

            bufferingImage.fillAmount = _iFill;
        }

	}

    void CommunityManager_OnUserRequestComplete(bool bSuccessful, List<UserObject> userObject, ERequestType requestType, ERequestResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelUploaded(bool bSuccessful, MapObject mapObject, EUploadResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelRequestComplete(bool bSuccessful, List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = false)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelRatingComplete(bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelReported(bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelDownloaded(bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void CommunityManager_OnLevelDeleted(bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        RequestCompleted(bSuccessful, result);
    }

    void RequestCompleted(bool bSuccessful, ERequestResult result)
    {
        // The success flag and result are not consulted, so every completion counts. Two Show
        // calls give 2; the first completion leaves 1 and the overlay stays; the second gives 0,
        // which hides it and unblocks input. Any extra completion clamps back to 0 and broadcasts
        // UNBLOCK_INPUT again.
        iBufferingCount--;
        if (iBufferingCount <= 0)
        {
            iBufferingCount = 0;
            bShow = false;
			Messenger.Broadcast("UNBLOCK_INPUT");
        }
    }

    void RequestCompleted(bool bSuccessful, EUploadResult result)
    {
        // Same counting for upload completions, which report a different result enum.
        iBufferingCount--;
        if (iBufferingCount <= 0)
        {
            iBufferingCount = 0;
            bShow = false;
			Messenger.Broadcast("UNBLOCK_INPUT");
        }
    }

	void Show()
	{
		if(!bShow)
		{//In theory you'd only be shown once, but better safe than sorry
			bShow = true;
			Messenger.Broadcast("BLOCK_INPUT");
		}

        // The count rises on every call, but BLOCK_INPUT is broadcast only on the transition from
        // hidden to shown.
        iBufferingCount++;
	}
}

/*
 * A Unity UI status overlay for level requests and downloads, shown and hidden through the
 * CanvasGroup's alpha and blocksRaycasts. While enabled it listens for the download-screen event
 * and for CommunityManager's request, download-progress and download-complete events. A successful
 * download hides the overlay and broadcasts LOAD_LEVEL with the map. Failures leave a localized
 * message up for one second before hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class UILevelSelectDownload : MonoBehaviour {
    public CanvasGroup group;
    public Text statusText;

    void OnEnable() {
        Messenger.AddListener(UIEvents.UI_LEVEL_SELECTION_DOWNLOAD, ShowDownload);
        CommunityManager.OnLevelRequestComplete += CommunityManager_OnLevelRequestComplete;
        
        CommunityManager.OnLevelDownloaded += HandleOnLevelDownloaded;
        CommunityManager.OnDownloadUpdate += HandleOnDownloadUpdate;
    }

    void OnDisable() {
        Messenger.RemoveListener(UIEvents.UI_LEVEL_SELECTION_DOWNLOAD, ShowDownload);
        CommunityManager.OnLevelRequestComplete -= CommunityManager_OnLevelRequestComplete;

        CommunityManager.OnLevelDownloaded -= HandleOnLevelDownloaded;
        CommunityManager.OnDownloadUpdate -= HandleOnDownloadUpdate;
    }

    void HandleOnDownloadUpdate (float progress)
    {
        group.alpha = 1;
        group.blocksRaycasts = true;
        // The localized format string receives progress times 100, so 0.25 is formatted as 25.
        statusText.text = string.Format(LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_TEXT"), progress * 100);
    }

    void HandleOnLevelDownloaded (bool bSuccessful, MapObject mapObject, ERequestResult result) {
        if (result == ERequestResult.Success) {
            statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_COMPLETE");
            group.alpha = 0;
            group.blocksRaycasts = false;
            // The overlay is hidden before LOAD_LEVEL goes out, so it no longer blocks raycasts
            // when the level starts loading.
            Messenger<MapObject>.Broadcast(UIEvents.LOAD_LEVEL, mapObject);
        }
        else {
            // The text set on the next line still shows, because the coroutine waits a second
            // before hiding.
            StartCoroutine(Hide(1));
            statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_FAILED");
        }
    }

    void CommunityManager_OnLevelRequestComplete (bool bSuccessful, List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = false)
    {
        // A successful request hides with no delay. A failed one keeps the message visible for one
        // second.
        StartCoroutine(Hide((bSuccessful == true) ? 0 : 1));
        
        if (bSuccessful) {
            statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_COMPLETE");
        }
        else {
            if (result == ERequestResult.NoResults)
            {
                statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_NO_LEVELS");
            }
            else
            {
                statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_UNABLE_TO_REQUEST");
            }            
        }
        
    }

    void ShowDownload() {
        statusText.text = LanguagesDatabase.GetLanguageValue("UI_DOWNLOAD_STATUS_DOWNLOADING");
        group.alpha = 1;
        group.blocksRaycasts = true;
    }

    IEnumerator Hide(float fDelay) {
        yield return new WaitForSeconds(fDelay);
        group.alpha = 0;
        group.blocksRaycasts = false;
    }
}

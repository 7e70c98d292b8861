/*
 * Handles the level load button. A map flagged as needing a download is fetched through
 * CommunityManager first, with progress shown in a dialog. Any other map is sent straight to
 * Controller as ReadFile.
 */
using UnityEngine;
using System.Collections;

public class UILevelLoadButton : MonoBehaviour {
    public GameObject Controller;
    public MapObject map;

    public UICamera cameraObject;

    void OnClick() {
        if(map.MapRequiresDownload) {
            // Both handlers are removed in HandleOnLevelDownloaded on success or failure, so each
            // click subscribes only for its own download.
            CommunityManager.OnLevelDownloaded += HandleOnLevelDownloaded;
            CommunityManager.OnDownloadUpdate += HandleOnDownloadUpdate;
            CommunityManager.Instance.DownloadLevel(map);
        }
        else {
            LoadMap(map);   
        }
    }

    void Start() {
        StartCoroutine(SetLeft());
    }

    /// <summary>
    /// Runs for the button's whole life. It records the last selected object other than this
    /// button, so pressing left from here returns to whatever was focused before.
    /// </summary>
    IEnumerator SetLeft() {
        GameObject lastSelected = UICamera.selectedObject;
        UIButtonKeys keys = GetComponent<UIButtonKeys>();
        while(true) {
            if (lastSelected != UICamera.selectedObject && UICamera.selectedObject != this.gameObject) {
                lastSelected = UICamera.selectedObject;
                if(lastSelected == null) {
                    keys.selectOnLeft = null;
                }
                else {
                    keys.selectOnLeft = lastSelected.GetComponent<UIButtonKeys>();
                }
            }

            yield return null;
        }
    }

    void HandleOnDownloadUpdate (float progress)
    {
        // Progress is a fraction, so 0.5 shows "50%".
        UIEventManager.ShowDialog("Downloading", (progress * 100).ToString() + "%", 0);
    }

    void HandleOnLevelDownloaded (bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        CommunityManager.OnLevelDownloaded -= HandleOnLevelDownloaded;
        CommunityManager.OnDownloadUpdate -= HandleOnDownloadUpdate;

        // The branch is chosen by result, not bSuccessful.
        if (result == ERequestResult.Success) {
            UIEventManager.HideDialog();
            LoadMap(mapObject);
        }
        else {
            UIEventManager.ShowDialog("Error", "Level Download Failed", 0);
            StartCoroutine(HideDialog());
        }
    }

    void LoadMap(MapObject mapObject) {
        Controller.SendMessage("ReadFile", mapObject);
        // Disabling the UICamera stops further NGUI input once a map is being read.
        cameraObject.enabled = false;
    }

    IEnumerator HideDialog() {
        yield return new WaitForSeconds(1);
        UIEventManager.HideDialog();
    }
}

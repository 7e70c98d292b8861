/*
 * Drives the level select list with three tabs. ShowCoreLevels and ShowDownloadedLevels build
 * buttons at once from CommunityManager's lists. ShowCommunityLevels and OnSearch only send a
 * request and show a wait dialog, and the buttons are built later in HandleOnLevelRequestComplete.
 * Every build clears the old buttons, links the new ones for key navigation to the selected tab
 * above and the play button to the right, and fills infoScreen with the first map. CheckDrag
 * scrolls the panel by scrollAmount when an index leaves the window tracked by topIndex and
 * bottomIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILevelSelectScreen : MonoBehaviour {
    public float scrollAmount;
    public UIButton playButton;
    public Transform tLevelSelectionView;
    public GameObject gLevelSelectPrefab;
    /// <summary>
    /// Set to this object in OnEnable, so the UITabManager read for selectedBtn must sit on the
    /// same GameObject.
    /// </summary>
    GameObject btnTopBar;
    UITabButton selectedBtn;
    UIButtonKeys selectedBtnKeys;
    public UIDraggablePanel levelSelectionPanel;
    public UILevelInfo infoScreen;
    public UIPanel levelSelection;
    public Transform scrollbarBackground;
    public Transform scrollbarForeground;
    public GameObject searchPanel;

    int lastIndex;
    int bottomIndex;

    List<GameObject> lLevelSelectButtons = new List<GameObject>();
    /// <summary>
    /// topIndex and bottomIndex bound the window of list indices that CheckDrag treats as visible.
    /// clearLevelSelectionButtons resets them to 10 and 0.
    /// </summary>
    int topIndex = 10;

    void OnEnable() {
        btnTopBar = this.gameObject;
        lLevelSelectButtons = new List<GameObject>();
        CommunityManager.OnLevelRequestComplete += HandleOnLevelRequestComplete;
    }

    void OnDisable() {
        CommunityManager.OnLevelRequestComplete -= HandleOnLevelRequestComplete;
        clearLevelSelectionButtons();
    }

    void HandleOnLevelRequestComplete (bool bSuccessful, List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = false)
    {
        // The wait dialog opened by ShowCommunityLevels or OnSearch is closed whatever the result.
        UIEventManager.HideDialog();
        if (result == ERequestResult.Success) {
            clearLevelSelectionButtons();
            selectedBtn = btnTopBar.GetComponent<UITabManager>().selectedBtn;
            selectedBtnKeys = selectedBtn.GetComponent<UIButtonKeys>();

            searchPanel.SetActive(true);

            for (int i = 0; i < results.Count; i++) {
                MapObject map = results[i];
                DisplayLevelSelectButton (map, i);

                if(i == 0) {
                    // The first button is passed as source, so the play button's left key leads
                    // back to it.
                    infoScreen.Setup(map, lLevelSelectButtons[0].GetComponent<UILevelSelectButton>());
                }
            }
            
            if(lLevelSelectButtons.Count > 0) {
                GameObject first = lLevelSelectButtons[0];
                GameObject last = lLevelSelectButtons[lLevelSelectButtons.Count-1];

                // The tab's down key leads into the list, and the last button and the search panel
                // link to each other vertically.
                selectedBtn.gameObject.GetComponent<UIButtonKeys>().selectOnDown = first.GetComponent<UIButtonKeys>();
                UIButtonKeys search = searchPanel.GetComponent<UIButtonKeys>();
                UIButtonKeys lastScript = last.GetComponent<UIButtonKeys>();
                lastScript.selectOnDown = search;
                search.selectOnUp = lastScript;

                UICamera.selectedObject = first;
            }
        }
        else {
            // On failure, focus returns to the selected tab and a two-second error dialog explains
            // why.
            selectedBtn = btnTopBar.GetComponent<UITabManager>().selectedBtn;
            UICamera.selectedObject = selectedBtn.gameObject;

            if (result == ERequestResult.NoResults) {
                UIEventManager.ShowDialog("Error", "No levels with that name", 2);
            }
            else {
                UIEventManager.ShowDialog("Error", "Unable to request levels", 2);
            }
        }

        
    }

    public void ShowCoreLevels() {
        //move and scale bar accordingly
        searchPanel.SetActive(false);

        // Core and downloaded lists use a 400-tall clip and scrollbar. The community list uses 350
        // with a different clip centre and turns the search panel on.
        levelSelection.clipRange = new Vector4(175, -186.99f, 350, 400);
        levelSelection.transform.localPosition = new Vector3(32, 186.9999f, 0);
        scrollbarBackground.transform.localScale = new Vector3(2, 400, 1);
        scrollbarBackground.transform.localPosition = Vector3.zero;
        scrollbarForeground.transform.localScale = new Vector3(6, 404, 1);
        scrollbarForeground.transform.localPosition = new Vector3(0, 2, 0);

        clearLevelSelectionButtons();

        

        List<MapObject> lCoreMaps = CommunityManager.Instance.CoreLevels;
        selectedBtn = btnTopBar.GetComponent<UITabManager>().selectedBtn;
        selectedBtnKeys = selectedBtn.GetComponent<UIButtonKeys>();

        int iIndex = 0;
        int iLoadedCount;
        // Entries up to and including index CoreMapsCompleted are considered. With 2 completed,
        // indices 0 to 2 are checked.
        for(iLoadedCount = 0; iLoadedCount < lCoreMaps.Count && iLoadedCount <= ProgressionManager.CoreMapsCompleted; iLoadedCount ++) {
            MapObject map = lCoreMaps[iLoadedCount];
            // Maps named "Unknown" are skipped without using up an iIndex slot, so button
            // positions and links stay contiguous.
            if(map.MapName != "Unknown") {
                

                if(iIndex == 0) {
                    infoScreen.Setup(map);
                }

                DisplayLevelSelectButton (map, iIndex);

                iIndex++;
            }
        }

        // iIndex counts the buttons made, so a non-zero value guarantees lLevelSelectButtons[0]
        // exists.
        if(iIndex != 0) {
            GameObject first = lLevelSelectButtons[0];

            selectedBtn.gameObject.GetComponent<UIButtonKeys>().selectOnDown = first.GetComponent<UIButtonKeys>();
            UICamera.selectedObject = first;
        }
    }

    public void ShowDownloadedLevels() {
        //move and scale bar accordingly
        searchPanel.SetActive(false);

        levelSelection.clipRange = new Vector4(175, -186.99f, 350, 400);
        levelSelection.transform.localPosition = new Vector3(32, 186.9999f, 0);
        scrollbarBackground.transform.localScale = new Vector3(2, 400, 1);
        scrollbarBackground.transform.localPosition = Vector3.zero;
        scrollbarForeground.transform.localScale = new Vector3(6, 404, 1);
        scrollbarForeground.transform.localPosition = new Vector3(0, 2, 0);

        clearLevelSelectionButtons();

        List<MapObject> lDownMaps = new List<MapObject>();
        selectedBtn = btnTopBar.GetComponent<UITabManager>().selectedBtn;
        selectedBtnKeys = selectedBtn.GetComponent<UIButtonKeys>();

        // The user-created levels are copied into a local list before iterating.
        lDownMaps.InsertRange(0, CommunityManager.Instance.UserCreatedLevels);
        int iIndex = 0;
        for(int i = 0; i < lDownMaps.Count; i ++) {
            MapObject map = lDownMaps[i];
            if(map.MapName != "Unknown") {
                if(iIndex == 0) {
                    infoScreen.Setup(map);
                }

                DisplayLevelSelectButton(map, iIndex);
                iIndex ++;
            }
        }

        if(iIndex != 0) {
            GameObject first = lLevelSelectButtons[0];

            selectedBtn.gameObject.GetComponent<UIButtonKeys>().selectOnDown = first.GetComponent<UIButtonKeys>();
            UICamera.selectedObject = first;
        }
    }

    public void ShowCommunityLevels() {
        //move and scale bar accordingly

        searchPanel.SetActive(true);

        levelSelection.clipRange = new Vector4(175, -161, 350, 350);
        levelSelection.transform.localPosition = new Vector3(32, 186.9999f, 0);
        scrollbarBackground.transform.localScale = new Vector3(2, 348, 1);
        scrollbarBackground.transform.localPosition = Vector3.zero;
        scrollbarForeground.transform.localScale = new Vector3(6, 350, 1);
        scrollbarForeground.transform.localPosition = new Vector3(0, 2, 0);

        UIEventManager.ShowDialog("Please Wait", "Requesting Levels", 0);

        clearLevelSelectionButtons();
 
        selectedBtn = btnTopBar.GetComponent<UITabManager>().selectedBtn;
        selectedBtnKeys = selectedBtn.GetComponent<UIButtonKeys>();

        // Buttons are not built here. They are built when CommunityManager raises
        // OnLevelRequestComplete.
        CommunityManager.Instance.RequestAllLevels(0, 20);
       
    }

    public void ShowDescription(UILevelSelectButton source, MapObject map) {
        infoScreen.Setup(map, source);
    }

    public void CheckDrag (int index) {
        // Example: with topIndex 10, index 11 sets topIndex 11 and bottomIndex 3 and scrolls by
        // +scrollAmount. From there, index 2 sets bottomIndex 2 and topIndex 10 and scrolls back
        // by -scrollAmount.
        if (index > topIndex) {
            topIndex = index;
            bottomIndex = topIndex - 8;
            levelSelectionPanel.MoveRelative(new Vector3(0, scrollAmount, 0));
        }
        else if(index < bottomIndex) {
            bottomIndex = index;
            topIndex = bottomIndex + 8;
            levelSelectionPanel.MoveRelative(new Vector3(0, -scrollAmount, 0));
        }
    }

    void DisplayLevelSelectButton(MapObject map, int iOffset) {
        GameObject go = (GameObject)GameObject.Instantiate(gLevelSelectPrefab, Vector3.zero, Quaternion.identity);
        go.transform.parent = tLevelSelectionView;
        // Rows start at x 174 and step 35 units down, so offset 3 sits at y -105.
        go.transform.localPosition = new Vector3(174, iOffset * -35, 0);
        go.transform.localScale = Vector3.one;

        go.GetComponent<UILevelSelectButton>().Setup(map, this);
        // Each button gets a 1-based listIndex and a reference back to this screen.
        go.GetComponent<UIButtonKeys>().listIndex = iOffset + 1;
        go.GetComponent<UIButtonKeys>().screen = this;

        // The first button's up key leads to the selected tab and its right key to btnPlay.
        if(iOffset == 0) {
            go.GetComponent<UIButtonKeys>().selectOnUp = selectedBtnKeys;

            UIButtonKeys play = GameObject.Find("btnPlay").GetComponent<UIButtonKeys>();
            go.GetComponent<UIButtonKeys>().selectOnRight = play;
        }

        else {
            UIButtonKeys play = GameObject.Find("btnPlay").GetComponent<UIButtonKeys>();
            
            // Each new button is chained to the one before it. The earlier button's right key is
            // also pointed at btnPlay.
            GameObject prev = lLevelSelectButtons[iOffset-1];
            go.GetComponent<UIButtonKeys>().selectOnUp = prev.GetComponent<UIButtonKeys>();
            prev.GetComponent<UIButtonKeys>().selectOnDown = go.GetComponent<UIButtonKeys>();
            prev.GetComponent<UIButtonKeys>().selectOnRight = play;
        }
        lLevelSelectButtons.Add(go);
    }

    void clearLevelSelectionButtons() {
        // Clearing also hides the info panel, resets the panel's scroll position and resets the
        // visible window.
        infoScreen.Hide();

        foreach(GameObject g in lLevelSelectButtons) {
            Destroy(g);
        }
        lLevelSelectButtons.Clear();

        levelSelectionPanel.ResetPosition();
        topIndex = 10;
        bottomIndex = 0;
    }

    /// <summary>
    /// Like ShowCommunityLevels, this only sends the request. Results arrive through
    /// HandleOnLevelRequestComplete.
    /// </summary>
    public void OnSearch(string sSearch) {
        UIEventManager.ShowDialog("Please Wait", "Requesting Levels", 0);
        CommunityManager.Instance.SearchLevelsByName(sSearch, 0, 20);
    }
}

/*
 * Runs the level selection screen, which has four categories: core, local, community and staff
 * picks. It lists a button per map, shows details and leaderboard times for the selected map, and
 * lets the player play, rate or delete it. OnEnable subscribes to Messenger, CommunityManager and
 * LeaderboardManager events and reopens the category held in iCurrentlySelectedIndex. Core and
 * local lists are built directly by the SpawnButtons coroutine. Community and staff-pick lists are
 * requested from CommunityManager and built when HandleOnLevelRequestComplete fires. Selecting a
 * button routes through ShowInfoData, which fills the panel and starts a delayed leaderboard
 * request whose answer lands in HandleLevelTimesReceived. mPreviousMapObject and mMapOnComplete
 * outlive OnDisable, so the map last played is selected again on return.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using System.IO;

public class UICanvasLevelSelectionScreen : UICanvasScreen
{
    public Transform levelSelectTransform;
    public GameObject gBtnLevelSelect;
    /// <summary>
    /// Button whose map fills the info panel, set only through ShowInfoData; the rate and delete
    /// dialogs return focus to it when they close.
    /// </summary>
    UIBtnLevelSelection btnCurrentlySelected;

    public Text txtTitle;
    public Text txtDescription;
    public Text txtParTime;
    public Text txtCompletionAmount;

    /// <summary>
    /// Spawned buttons in spawn order; OnEnable allocates it before any Show method runs, because
    /// ClearButtons and SetInitialSelection read it.
    /// </summary>
    List<UIBtnLevelSelection> btnList;

    // currently selected map
    MapObject m_currentlySelectedMap;  

    // The type of puzzle being displayed currently
    public enum LevelOptions { Core, Local, Community, StaffPicks }
    /// <summary>
    /// Enum twin of iCurrentlySelectedIndex; ShowInfoData reads it to choose the right-hand button,
    /// and Update reads it to gate the debug request.
    /// </summary>
    public LevelOptions CurrentOption;

    public Transform btnCore;
    public Transform btnLocal;
    public Transform btnCommunity;

    public ScrollRect scrollRect;
    public RectTransform levelRect;
    public RectTransform scrollbarRect;
    public GameObject gPrevious;
    public GameObject gNext;
    public GameObject gSearch;
    /// <summary>
    /// Offset of the first community level on the current page, moved in steps of 20; staff picks
    /// and search reset it to 0.
    /// </summary>
    int iCommunityIndex;

    public Sprite[] TargetPortraits;

    public Text TargetName;
    public GameObject gTargetImage;
    public GameObject gInfo;
    public Image TargetImage;

    public Image MapLayoutImage;

    public GameObject gRateScreen;
    /// <summary>
    /// Object that had focus when the rate or delete dialog opened; DoRate sets it back to null.
    /// </summary>
    GameObject gButtonSelectedBeforeRating;

    /// <summary>
    /// Active category as an int in LevelOptions order; it indexes Buttons and survives OnDisable,
    /// so OnEnable reopens the same tab.
    /// </summary>
    int iCurrentlySelectedIndex;
    /// <summary>
    /// One tab transform per LevelOptions value, in enum order; children whose name contains
    /// "Selection" are toggled as the tab highlight.
    /// </summary>
    public Transform[] Buttons;
    public GameObject gDeleteScreen;
    public GameObject gBottomRightButtons;

    /// <summary>
    /// Category that was active before the latest Show call; ShowCore and UpdateCommunityButtons
    /// compare against it to decide what to keep.
    /// </summary>
    int prevCategory = 0;

    /// <summary>
    /// Map index of the preselected button, used by SpawnButtons to scroll to it once all buttons
    /// exist.
    /// </summary>
    int _selIndex = 0;

    public GameObject LeaderboardHolder;
    public UILeaderboardValue LeaderboardPrefab;
    public GameObject LeaderboardLoadingText;

    public GameObject gNoLevels;

    /// <summary>
    /// Set by the BLOCK_INPUT and cleared by the UNBLOCK_INPUT broadcasts; Update ignores all input
    /// while it is true.
    /// </summary>
    bool bBlockInput = false;

    /// <summary>
    /// Needs at least five entries, since ClearLeaderboardTimes and HandleLevelTimesReceived index
    /// slots 0 to 4.
    /// </summary>
    public UILeaderboardValue[] LeaderboardSlots;

    public GameObject gSearchButton;

    #region Common

    protected override void SetupCommonButtons()
    {
        base.SetupCommonButtons();

        SetupLeftButton(GoToMainMenu, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_BACK"));
        SetupHints(string.Empty, string.Empty, null, null);
    }

    /// <summary>
    /// Clears end-of-level and editor-dialogue flags, subscribes to every event that OnDisable
    /// later removes, and allocates btnList before the category switch needs it.
    /// </summary>
    void OnEnable()
    {
        ProgressionManager.EndOfLevel = false;
        ProgressionManager.EditorDialogueLock = false;

        bBlockInput = false;
        Messenger.AddListener("BLOCK_INPUT", BlockInput);
        Messenger.AddListener("UNBLOCK_INPUT", UnblockInput);

        // The figure is clamped before display, so a total of 130 shows as "100%" and a negative
        // one shows as "0%".
        txtCompletionAmount.text = string.Format("{0}%", Mathf.Clamp(ProgressionManager.TotalMapsCompleted, 0, 100));

        btnList = new List<UIBtnLevelSelection>();

        // listen for messages
        Messenger<MapObject, UIBtnLevelSelection>.AddListener(UIEvents.UI_LEVEL_SELECTION, ShowInfoData);

        CommunityManager.OnLevelRequestComplete += HandleOnLevelRequestComplete;
        CommunityManager.OnDownloadUpdate += HandleOnDownloadUpdate;
        CommunityManager.OnLevelDownloaded += HandleOnLevelDownloaded;
        CommunityManager.OnConnectionTimeout += CommunityManager_OnConnectionTimeout;
        CommunityManager.OnNoInternetDetected += CommunityManager_OnNoInternetDetected;

        LeaderboardManager.OnLevelTimesReceived += HandleLevelTimesReceived;

        // Reopens whichever category was active when the screen was last disabled; it is Core on
        // first use because the field starts at 0.
        switch(iCurrentlySelectedIndex)
        {
            case (int)LevelOptions.Core:
                ShowCore();
                break;
            case (int)LevelOptions.Local:
                ShowLocal();
                break;
            case (int)LevelOptions.Community:
                ShowCommunity();
                break;
            case (int)LevelOptions.StaffPicks:
                ShowStaffPicks();
                break;
        }
    }

    void BlockInput()
    {
        bBlockInput = true;
    }

    void UnblockInput()
    {
        bBlockInput = false;
    }

    /// <summary>
    /// Times for any map other than the one now selected are dropped, because the player may have
    /// moved on while the request was in flight.
    /// </summary>
    void HandleLevelTimesReceived(bool bSuccess, MapObject source, ELevelRequestType requestType, ELBRequestResult result, LeaderboardData[] results)
    {
        if(source == m_currentlySelectedMap)
        {
            LeaderboardHolder.SetActive(true);

            if (bSuccess)
            {
                // Start at the top and display until we run out of results
                // or until we fill all 5 slots.
                int iTop = 5;
                // Fills at most five slots; with three results, slots 0 to 2 are set and slots 3
                // and 4 stay hidden from ClearLeaderboardTimes.
                for(int i = 0; i < iTop; i++)
                {
                    if (i >= results.Length)
                        break;
                    LeaderboardSlots[i].Setup(results[i], i);
                }
            }
            else
            {
                // Failures other than NoResultsFound leave every slot hidden and only hide the
                // loading text.
                if(result == ELBRequestResult.NoResultsFound)
                {
                    LeaderboardSlots[0].ShowNoResults();
                }
            }


            LeaderboardLoadingText.SetActive(false);
        }                
    }

    /// <summary>
    /// Clears the pending-request flag and falls back to Core if the community tab was showing.
    /// </summary>
    void CommunityManager_OnNoInternetDetected()
    {
        _bCommunityRequestActive = false;
        if(iCurrentlySelectedIndex == (int)LevelOptions.Community)
        {
            ShowCore();
        }

        // Show warning dialogue
        ProgressionManager.IgnoreMenuAction = true;
        // Menu and move input are suppressed while the warning is up; closing the dialog runs
        // SetInitialSelection to refocus the list.
        ProgressionManager.IgnoreMoveAction = true;
        UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_ERROR_NO_INTERNET_TITLE"), LanguagesDatabase.GetLanguageValue("UI_ERROR_NO_INTERNET_MESSAGE"), SetInitialSelection);
    }

    /// <summary>
    /// Only clears the pending flag, so UpdateStaffButtons can send a new request.
    /// </summary>
    void CommunityManager_OnConnectionTimeout(ERequestType requestType)
    {
        _bCommunityRequestActive = false;
    }

    /// <summary>
    /// Mirrors OnEnable's subscriptions, clears the request flag so a reply that never came does
    /// not block staff picks later, and destroys the buttons.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener("BLOCK_INPUT", BlockInput);
        Messenger.RemoveListener("UNBLOCK_INPUT", UnblockInput);

        // stop listening for messages
        Messenger<MapObject, UIBtnLevelSelection>.RemoveListener(UIEvents.UI_LEVEL_SELECTION, ShowInfoData);

        CommunityManager.OnLevelRequestComplete -= HandleOnLevelRequestComplete;
        CommunityManager.OnDownloadUpdate -= HandleOnDownloadUpdate;
        CommunityManager.OnLevelDownloaded -= HandleOnLevelDownloaded;
        CommunityManager.OnConnectionTimeout -= CommunityManager_OnConnectionTimeout;
        CommunityManager.OnNoInternetDetected -= CommunityManager_OnNoInternetDetected;

        LeaderboardManager.OnLevelTimesReceived -= HandleLevelTimesReceived;

        _bCommunityRequestActive = false;
        ClearButtons();
    }

    void HandleOnDownloadUpdate(float progress)
    {
    }

    /// <summary>
    /// Downloads are started by PlayCurrentlySelectedLevel; only a successful one goes on to load
    /// the level, and failures are ignored here.
    /// </summary>
    void HandleOnLevelDownloaded(bool bSuccessful, MapObject mapObject, ERequestResult result)
    {
        if (result == ERequestResult.Success)
        {
            Messenger<MapObject>.Broadcast(UIEvents.LOAD_LEVEL, mapObject);
        }
    }

    /// <summary>
    /// Blanks the info panel first, so the selected map is dropped before its button is destroyed.
    /// </summary>
    void ClearButtons()
    {
        ShowInfoData(null, null);

        foreach (var btn in btnList)
            Destroy(btn.gameObject);

        btnList.Clear();
    }

    /// <summary>
    /// Core maps come from CommunityManager and are spawned locally; the remembered map is kept
    /// only when the last category was Core.
    /// </summary>
    public void ShowCore()
    {
        gNoLevels.SetActive(false);

        // Reset unless the previous category was core
        if (prevCategory != (int)LevelOptions.Core)
            mPreviousMapObject = null;

        // prevCategory is saved before iCurrentlySelectedIndex changes, so it records the tab
        // being left.
        prevCategory = iCurrentlySelectedIndex;

        // Turns off the highlight on the old tab, then turns it on for the new one after the index
        // changes.
        foreach(Transform trans in Buttons[iCurrentlySelectedIndex])
        {
            if (trans.gameObject.name.Contains("Selection"))
                trans.gameObject.SetActive(false);
        }

        iCurrentlySelectedIndex = (int)LevelOptions.Core;

        foreach(Transform t in Buttons[iCurrentlySelectedIndex])
        {
            if (t.gameObject.name.Contains("Selection"))
                t.gameObject.SetActive(true);
        }

        ClearButtons();

        CurrentOption = LevelOptions.Core;

        List<MapObject> maps = CommunityManager.Instance.CoreLevels;

        // Stops any running spawn so two coroutines never add buttons to the same list.
        if (_spawnButtons != null) StopCoroutine(_spawnButtons);
        _spawnButtons = StartCoroutine(SpawnButtons(maps, true));

        // The coroutine has not spawned anything yet, so this clears focus; the preselected button
        // takes focus later inside DisplayLevelSelectButton.
        SetInitialSelection();

        gPrevious.SetActive(false);
        gNext.SetActive(false);
        gSearch.SetActive(false);
        // Full-height list with no search bar; the community layout instead lowers the top by 32
        // to fit the search row.
        levelRect.offsetMin = new Vector2(15, 1); 
        levelRect.offsetMax = new Vector2(0, 0);
        scrollbarRect.offsetMax = new Vector2(scrollbarRect.offsetMax.x, 0);

        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Reloads user-created levels on every visit and always forgets the remembered map.
    /// </summary>
    public void ShowLocal()
    {
        gNoLevels.SetActive(false);

        prevCategory = iCurrentlySelectedIndex;
        mPreviousMapObject = null;

        foreach (Transform trans in Buttons[iCurrentlySelectedIndex])
        {
            if (trans.gameObject.name.Contains("Selection"))
                trans.gameObject.SetActive(false);
        }

        iCurrentlySelectedIndex = (int)LevelOptions.Local;

        foreach (Transform t in Buttons[iCurrentlySelectedIndex])
        {
            if (t.gameObject.name.Contains("Selection"))
                t.gameObject.SetActive(true);
        }

        ClearButtons();

        CurrentOption = LevelOptions.Local;

        CommunityManager.Instance.LoadUserCreated();

        if (_spawnButtons != null) StopCoroutine(_spawnButtons);
        _spawnButtons = StartCoroutine(SpawnButtons(CommunityManager.Instance.UserCreatedLevels));

        SetInitialSelection();

        gPrevious.SetActive(false);
        gNext.SetActive(false);
        gSearch.SetActive(false);
        levelRect.offsetMin = new Vector2(15, 1);
        levelRect.offsetMax = new Vector2(0, 0);
        scrollbarRect.offsetMax = new Vector2(scrollbarRect.offsetMax.x, 0);

        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Waits one frame, then adds buttons from the highest displayable index down to 0. Each added
    /// button subtracts the last frame time from a 0.3 second budget, and the coroutine yields once
    /// that budget goes negative. At 60 fps that is about 18 buttons per frame.
    /// </summary>
    IEnumerator SpawnButtons(List<MapObject> maps, bool bCore = false)
    {
        yield return 0;

        float fSpawnRate = 0.3f;
        int iCount = 0;

        if(bCore)
        {
            // Stupid hack, I know
            _maps = maps;
        }

        // Initial Level is always accessible
        int iMaxDisplays = bCore ? ProgressionManager.CoreMapsCompleted + 1 : maps.Count;
        gNoLevels.SetActive(iMaxDisplays == 0);

        // With nothing to show, focus moves to the search button and the list scrolls to the top.
        if(iMaxDisplays == 0)
        {
            ShowInfoData(null, null);
            EventSystem.current.SetSelectedGameObject(gSearchButton);
            yield return 0;
            scrollRect.verticalNormalizedPosition = 1;
            yield break;
        }

        // At most 100 buttons are shown, counting down from index 99.
        if (iMaxDisplays > 100)
            iMaxDisplays = 100;

        int i = iMaxDisplays - 1;

        while (i >= 0)
        {
            // Indices past the end of the list are skipped, for example when the completed count
            // exceeds the number of core maps.
            if (maps.Count <= i)
            {
                --i;
                continue;
            }

            var map = maps[i];

            // Maps named "Unknown" get no button but still count toward iMaxDisplays and the
            // scroll calculation.
            if(map.MapName != "Unknown")
            {
                bool bSelect = false;

                if(bCore)
                {
                    // If we just completed the last map, mark it as current
                    if (ProgressionManager.DidCompleteLastLevel && iCurrentlySelectedIndex == (int)LevelOptions.Core && mMapOnComplete != null)
                        bSelect = mMapOnComplete.MapID == map.MapID;
                    // If there's no previous selection, default to the first
                    else if(mPreviousMapObject == null)
                        bSelect = (i == iMaxDisplays - 1);
                    else
                        bSelect = mPreviousMapObject.MapID == map.MapID;
                }
                else
                {
                    if(mPreviousMapObject == null)
                    {
                        if (iMaxDisplays >= 100)
                            bSelect = i == maps.Count - 1;
                        else
                            bSelect = (i == iMaxDisplays - 1);
                    }
                    else
                        bSelect = mPreviousMapObject.MapID == map.MapID;
                }

                DisplayLevelSelectButton(map, i, bSelect);

                iCount++;

                fSpawnRate -= Time.deltaTime;
            }

            if (fSpawnRate < 0)
            {
                fSpawnRate = 0.3f;
                yield return 0;
            }

            --i;
        }

        yield return 0;

        if (iMaxDisplays > 7)
        {
            // Buttons are parented in descending index order, so the highest index sits at the
            // top. With 11 displays, index 10 gives 1 (the top), index 5 gives 0.5 and index 0
            // gives 0.
            scrollRect.verticalNormalizedPosition = _selIndex / (iMaxDisplays - 1f);
        }
        else
        {
            scrollRect.verticalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// Shows the search row, shrinks the list by 32 at the top, and hides the paging buttons until
    /// a response sets them.
    /// </summary>
    public void ShowCommunity()
    {
        gNoLevels.SetActive(false);

        prevCategory = iCurrentlySelectedIndex;
        mPreviousMapObject = null;

        foreach (Transform trans in Buttons[iCurrentlySelectedIndex])
        {
            if (trans.gameObject.name.Contains("Selection"))
                trans.gameObject.SetActive(false);
        }

        iCurrentlySelectedIndex = (int)LevelOptions.Community;

        foreach (Transform t in Buttons[iCurrentlySelectedIndex])
        {
            if (t.gameObject.name.Contains("Selection"))
                t.gameObject.SetActive(true);
        }

        ClearButtons();

        CurrentOption = LevelOptions.Community;
        gSearch.SetActive(true);
        levelRect.offsetMin = new Vector2(15, 1);
        levelRect.offsetMax = new Vector2(0, -32);
        scrollbarRect.offsetMax = new Vector2(scrollbarRect.offsetMax.x, -32);
        scrollRect.verticalNormalizedPosition = 1;

        // Hide them because source will be cal: ALL
        gPrevious.SetActive(false);
        gNext.SetActive(false);

        UpdateCommunityButtons();
    }

    /// <summary>
    /// Resets paging to the first page and requests picks from CommunityManager; the response
    /// arrives in HandleOnLevelRequestComplete.
    /// </summary>
    public void ShowStaffPicks()
    {
        gNoLevels.SetActive(false);

        prevCategory = iCurrentlySelectedIndex;

        foreach (Transform trans in Buttons[iCurrentlySelectedIndex])
        {
            if (trans.gameObject.name.Contains("Selection"))
                trans.gameObject.SetActive(false);
        }

        iCurrentlySelectedIndex = (int)LevelOptions.StaffPicks;

        foreach (Transform t in Buttons[iCurrentlySelectedIndex])
        {
            if (t.gameObject.name.Contains("Selection"))
                t.gameObject.SetActive(true);
        }

        iCommunityIndex = 0;
        ClearButtons();

        CurrentOption = LevelOptions.StaffPicks;

        // Hide them because source will be calc: ALL
        gPrevious.SetActive(false);
        gNext.SetActive(false);
        gSearch.SetActive(false);
        levelRect.offsetMin = new Vector2(15, 1);
        levelRect.offsetMax = new Vector2(0, 0);
        scrollbarRect.offsetMax = new Vector2(scrollbarRect.offsetMax.x, 0);
        scrollRect.verticalNormalizedPosition = 1;

        UpdateStaffButtons();
    }

    /// <summary>
    /// True while a community or staff-picks request is pending; completion, timeout, no-internet
    /// and OnDisable each clear it.
    /// </summary>
    bool _bCommunityRequestActive = false;
    
    /// <summary>
    /// A second staff-picks request is refused while one is pending.
    /// </summary>
    public void UpdateStaffButtons()
    {
        if (_bCommunityRequestActive)
            return;

        gPrevious.SetActive(false);
        gNext.SetActive(false);

        _bCommunityRequestActive = true;
        CommunityManager.Instance.RequestStaffPicks();
    }

    public void UpdateCommunityButtons()
    {
        // Reuses the last all-levels response only if the category was already Community, the page
        // offset is unchanged, and that response is under 300 seconds old.
        if(iCurrentlySelectedIndex == prevCategory && 
            iCommunityIndex == prevCommunityIndex && 
            Time.time - _lastReceivedTime < 300)
        {
            // The replay passes RequestAllLevels with a non-null list, so it also stores the cache
            // again and restarts the 300 second window.
            HandleOnLevelRequestComplete(true, _onlineCache, ERequestType.RequestAllLevels, ERequestResult.Success, _bFinalPageCache);
        }
        else
        {
            CommunityManager.Instance.RequestAllLevels(iCommunityIndex);
            _bCommunityRequestActive = true;
        }
    }

    /// <summary>
    /// Cycles the leaderboard filter 0, 1, 2, 0 among top, user and friends times; it needs a
    /// selected map and does nothing without Steam.
    /// </summary>
    public void SwitchLBFilter()
    {
        // Core leaderboards aren't processed yet, so just don't do anything.
        if (m_currentlySelectedMap.IsCoreLevel && CommunityManager.SteamEnabled && !SteamIntegration.LeaderboardsProcessed)
            return;

        if (!CommunityManager.SteamEnabled)
            return;
        
        ClearLeaderboardTimes();

        // Cycle to the next leaderboard filter
        iCurrentLeaderboardIndex++;

        if (iCurrentLeaderboardIndex > 2)
            iCurrentLeaderboardIndex = 0;

        HandleLeaderboard();
    }

    /// <summary>
    /// Records the old offset before moving on, so the cache check in UpdateCommunityButtons fails
    /// and a fresh page is requested.
    /// </summary>
    public void NextTwenty()
    {
        prevCommunityIndex = iCommunityIndex;
        iCommunityIndex += 20;
        UpdateCommunityButtons();
    }

    public void PreviousTwenty()
    {
        prevCommunityIndex = iCommunityIndex;
        iCommunityIndex -= 20;

        // Paging back from offset 0 or 10 stays at 0.
        if (iCommunityIndex < 0)
            iCommunityIndex = 0;

        UpdateCommunityButtons();
    }

    public void OnSearch(string sSearch)
    {
        EventSystem.current.SetSelectedGameObject(gSearchButton);

        Debug.Log(EventSystem.current.currentSelectedGameObject);

        // A new search always starts at the first page; its results come back through
        // HandleOnLevelRequestComplete.
        iCommunityIndex = 0;
        CommunityManager.Instance.SearchLevelsByName(sSearch, 0);
    }

    #endregion

    #region Common Levels

    /// <summary>
    /// Whether the last response was the final page, restored when the cached response is replayed.
    /// </summary>
    bool _bFinalPageCache = false;
    float prevCommunityIndex;
    int _lastSelectedIndex;
    /// <summary>
    /// Core map list captured by SpawnButtons; PlayCurrentlySelectedLevel uses it to find the next
    /// core map.
    /// </summary>
    List<MapObject> _maps;
    Coroutine _spawnButtons;
    /// <summary>
    /// Sprite of the current map icon, kept so it and its texture can be destroyed before the next
    /// one is made.
    /// </summary>
    Sprite _mapIcon;
    List<MapObject> _onlineCache;
    float _lastReceivedTime;

    /// <summary>
    /// Shared handler for community, staff-pick and search responses. It destroys the old buttons,
    /// caches all-levels results with their arrival time, and spawns buttons only on Success. Next
    /// is shown when more pages exist, and Previous when the offset is past 0.
    /// </summary>
    void HandleOnLevelRequestComplete(bool bSuccessful, List<MapObject> results, ERequestType requestType, ERequestResult result, bool isFinalPage = true)
    {
        ClearButtons();
        _bCommunityRequestActive = false;

        if (requestType == ERequestType.RequestAllLevels && results != null)
        {
            _onlineCache = results;
            _lastReceivedTime = Time.time;
        }

        if (result == ERequestResult.Success)
        {
            if (_spawnButtons != null) StopCoroutine(_spawnButtons);
            _spawnButtons = StartCoroutine(SpawnButtons(results));
            EventSystem.current.SetSelectedGameObject(gSearch);
        }

        // A null or empty result shows the no-levels notice, even when the request failed.
        gNoLevels.SetActive(results == null || results.Count == 0);

        SetInitialSelection();

        levelRect.offsetMin = new Vector2(15, 1);
        gNext.SetActive(!isFinalPage);
        gPrevious.SetActive(iCommunityIndex > 0);

        _bFinalPageCache = isFinalPage;

        levelRect.offsetMax = new Vector2(0, -32);

        scrollbarRect.offsetMax = new Vector2(scrollbarRect.offsetMax.x, -32);

        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Clears focus first, then focuses btnList[0], which is the highest-index map because buttons
    /// are added in descending order.
    /// </summary>
    void SetInitialSelection()
    {
        EventSystem.current.SetSelectedGameObject(null);
        if (btnList.Count > 0)
            EventSystem.current.SetSelectedGameObject(btnList[0].gameObject);
    }

    /// <summary>
    /// Leaderboard filter: 0 is top times, 1 is the user's times and 2 is friends; it persists
    /// across map selections.
    /// </summary>
    int iCurrentLeaderboardIndex;
    public Text txtLeaderboardFilter;

    void ClearLeaderboardTimes()
    {
        for(int i = 0; i < 5; i++)
        {
            LeaderboardSlots[i].Hide();
        }
    }

    /// <summary>
    /// Passing null blanks and hides the panel. Otherwise the right button becomes Delete for local
    /// maps, Rate for downloaded community maps, and nothing for the rest. The panel then fills
    /// with title, description, par time, target and a generated map icon.
    /// </summary>
    public void ShowInfoData(MapObject obj, UIBtnLevelSelection btn)
    {
        btnCurrentlySelected = btn;
        m_currentlySelectedMap = obj;

        if (m_currentlySelectedMap == null)
        {
            // remove texts
            txtTitle.text = TargetName.text = txtParTime.text = txtDescription.text = string.Empty;
            gInfo.SetActive(false);
            gTargetImage.SetActive(false);
            gBottomRightButtons.SetActive(false);
            SetupRightButton(false);

            return;
        }

        gNoLevels.SetActive(false);

        // setup the right button
        if (CurrentOption == LevelOptions.Local)
        {
            SetupRightButton(ShowDeleteLocalLevelDialog, LanguagesDatabase.GetLanguageValue("UI_OPTION_DELETE"));
        }
        // only have it for downloaded community files
        else if(obj.IsDownloadedCommunityFile)
        {
            SetupRightButton(RateCurrentlySelectedLevel, LanguagesDatabase.GetLanguageValue("UI_LEVEL_SELECT_RATE"));
        }
        else
        {
            SetupRightButton(false);
        }

        gInfo.SetActive(true);
        gTargetImage.SetActive(true);
        gBottomRightButtons.SetActive(true);

        // Handle leaderboard UI
        HandleLeaderboard();

        LeaderboardLoadingText.SetActive(true);
        LeaderboardLoadingText.SetActive(false);
        ClearLeaderboardTimes();

        // check if it a core level to replace the text
        if (obj.MapName.Contains ("####")) {
            int iLevel;
            if (int.TryParse (obj.MapName.Substring (0, obj.MapName.IndexOf ('-')), out iLevel)) {
                iLevel++;
                txtTitle.text = iLevel + "-" + LanguagesDatabase.GetLanguageValue (obj.MapName);
            }
            else {
                txtTitle.text = LanguagesDatabase.GetLanguageValue (obj.MapName);
            }
        }
        else {
            txtTitle.text = obj.MapName;
        }

        // Non-core titles over 22 characters are cut to 22 plus "...", so a 30-character name
        // shows as 25 characters.
        if (!obj.IsCoreLevel && txtTitle.text.Length > 22)
        {
            txtTitle.text = txtTitle.text.Substring(0, 22) + "...";
        }

        // check description
        if (obj.MapDescription.Contains ("####")) {
            txtDescription.text = LanguagesDatabase.GetLanguageValue (obj.MapDescription);
        }
        else {
            txtDescription.text = obj.MapDescription;
        }

        // Par time is shown with two decimals, so 42.5 becomes "42.50"; user and community maps
        // get a creator line above it.
        string sTime = LanguagesDatabase.GetLanguageValue ("UI_COMPLETE_PAR") + " - " + obj.MapParCompletionTime.ToString ("0.00");

        if (obj.IsUserCreatedLevel || obj.IsDownloadedCommunityFile) {
            sTime = string.Format(LanguagesDatabase.GetLanguageValue("UI_LEVEL_DETAILS_BY") + " {0}", obj.MapCreator) + "\n\r" + sTime;
        }

        txtParTime.text = sTime;

        if (obj.MapTargetName != null)
        {
            // Spaces become underscores and "target_" is prefixed if missing. The result is both
            // the localization key and the text matched against portrait sprite names; the first
            // match wins, and with no match the previous portrait stays.
            string sTargetName = obj.MapTargetName.Replace(" ", "_");
            if (!sTargetName.Contains("target_"))
                sTargetName = "target_" + sTargetName;
            TargetName.text = LanguagesDatabase.GetLanguageValue(sTargetName);

            for (int i = 0; i < TargetPortraits.Length; ++i)
            {
                if (TargetPortraits[i].name.Contains(sTargetName))
                {
                    TargetImage.sprite = TargetPortraits[i];
                    break;
                }
            }
        }
        // Destroys the previous icon sprite and its texture so a new pair is not leaked on every
        // selection; the new sprite covers a 31 by 31 region with a centered pivot.
        if (_mapIcon != null) { Destroy(_mapIcon.texture); Destroy(_mapIcon); }
        Texture2D generatedMap = new MapIconGenerator().GenerateMapIcon(obj);
        MapLayoutImage.sprite = _mapIcon = Sprite.Create(generatedMap, new Rect(0, 0, 31, 31), Vector2.one / 2);
    }

    /// <summary>
    /// The half-second wait means that scrolling quickly through buttons restarts the delay each
    /// time, so only the last selection sends a request.
    /// </summary>
    IEnumerator DoHandleLeaderboard()
    {
        yield return new WaitForSeconds(0.5f);
        switch (iCurrentLeaderboardIndex)
        {
            case 0:
                txtLeaderboardFilter.text = LanguagesDatabase.GetLanguageValue("UI_LEADERBOARD_TOP_TIMES");
                LeaderboardManager.Instance.RequestTopTimes(m_currentlySelectedMap);
                break;
            case 1:
                txtLeaderboardFilter.text = LanguagesDatabase.GetLanguageValue("UI_LEADERBOARD_USER_TIMES");
                LeaderboardManager.Instance.RequestUserAndSurroundingTimes(m_currentlySelectedMap, CommunityManager.Instance.CommunityUserObject, 1);
                break;
            case 2:
                txtLeaderboardFilter.text = LanguagesDatabase.GetLanguageValue("UI_LEADERBOARD_USER_TIMES_AND_SURROUNDING");
                LeaderboardManager.Instance.GetFriendsScore(m_currentlySelectedMap);
                break;
        }
    }

    void HandleLeaderboard()
    {
        // Both calls use the string form because StopCoroutine by name only stops coroutines that
        // were started by name.
        StopCoroutine("DoHandleLeaderboard");
        StartCoroutine("DoHandleLeaderboard");
    }

    /// <summary>
    /// Instantiates the template under the list, resets local scale because SetParent keeps world
    /// scale, and adds the button to btnList.
    /// </summary>
    public void DisplayLevelSelectButton(MapObject obj, int iOffset, bool bSelect)
    {
        var btnSelect = Instantiate<GameObject>(gBtnLevelSelect);
        btnSelect.transform.SetParent(levelSelectTransform);
        btnSelect.SetActive(true);
        btnSelect.transform.localScale = Vector3.one;

        // show data
        var btn = btnSelect.GetComponent<UIBtnLevelSelection>();
        btn.Setup(obj, scrollRect, levelSelectTransform as RectTransform, levelSelectTransform.parent as RectTransform, bSelect);

        // For the preselected map, this fills the panel, focuses the button, records its index for
        // scrolling, and fires a select event so the button's own select handler runs at once.
        if (bSelect)
        {
            ShowInfoData(obj, btn);

            // select
            EventSystem.current.SetSelectedGameObject(btnSelect);

            _selIndex = iOffset;

            PointerEventData data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(btnSelect, data, ExecuteEvents.selectHandler);
        }

        btnList.Add(btn);
    }

    /// <summary>
    /// Last map played, selected again when its category is shown, and the core map to select after
    /// finishing a level.
    /// </summary>
    MapObject mPreviousMapObject;
    MapObject mMapOnComplete;

    /// <summary>
    /// Remembers the chosen map. For a core map, it picks the next one via MapLeaderboardIndex + 1
    /// into _maps, so that index must match the map's position in the list; the last core map
    /// points to itself.
    /// </summary>
    public void PlayCurrentlySelectedLevel()
    {
        mPreviousMapObject = m_currentlySelectedMap;
        if(mPreviousMapObject.IsCoreLevel)
        {
            if (mPreviousMapObject == _maps[_maps.Count - 1])
                mMapOnComplete = mPreviousMapObject;
            else
                mMapOnComplete = _maps[mPreviousMapObject.MapLeaderboardIndex + 1];
        }

        // Maps needing a download go through CommunityManager, and HandleOnLevelDownloaded loads
        // them on success.
        if (m_currentlySelectedMap.MapRequiresDownload)
        {
            CommunityManager.Instance.DownloadLevel(m_currentlySelectedMap);
        }
        else
        {
            Messenger<MapObject>.Broadcast(UIEvents.LOAD_LEVEL, m_currentlySelectedMap);
        }
    }

    /// <summary>
    /// Blocks input and opens the rating screen, or the delete screen for local maps; Update does
    /// nothing while either screen is active.
    /// </summary>
    public void RateCurrentlySelectedLevel()
    {
        gButtonSelectedBeforeRating = EventSystem.current.currentSelectedGameObject;

        Messenger.Broadcast("BLOCK_INPUT");
        UICommonOptions.bBlockInteration = true;

        if (CurrentOption != LevelOptions.Local)
            gRateScreen.SetActive(true);
        else
            gDeleteScreen.SetActive(true);
    }

    public void DoRate(int iRate)
    {
        // Ratings are passed zero-based, so 5 stars is sent as 4.
        CommunityManager.Instance.SubmitLevelRating(m_currentlySelectedMap, iRate - 1);
        gRateScreen.SetActive(false);

        EventSystem.current.SetSelectedGameObject(btnCurrentlySelected.gameObject);
        gButtonSelectedBeforeRating = null;

        Messenger.Broadcast("UNBLOCK_INPUT");
        UICommonOptions.bBlockInteration = false;

        Debug.Log("Rated " + cInput.GetButtonDown("contextAction"), this.gameObject);
    }

    void GoToMainMenu()
    {
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.MainMenu);
    }

    /// <summary>
    /// Does nothing while a dialog is open or input is blocked. Holding Tab on the community tab
    /// requests reported levels every frame, but only for an authorized developer in debug mode.
    /// </summary>
    void Update()
    {
        if (gDeleteScreen.activeSelf || gRateScreen.activeSelf || bBlockInput)
            return;

        if(CurrentOption == LevelOptions.Community)
        {
            if (ProgressionManager.IsAuthorizedDeveloper && ProgressionManager.DebugMode && Input.GetKey(KeyCode.Tab))
                CommunityManager.Instance.RequestReportedLevels();
        }

        if (ProgressionManager.IgnoreMenuAction)
            return;

        // move the category over if bumper
        if (cInput.GetButtonDown("editSectionScrollRight"))
        {
            switch (iCurrentlySelectedIndex)
            {
                case (int)LevelOptions.Core:
                    ShowLocal();
                    break;
                case (int)LevelOptions.Local:
                    ShowCommunity();
                    break;
                case (int)LevelOptions.Community:
                    ShowStaffPicks();
                    break;
                case (int)LevelOptions.StaffPicks:
                    ShowCore();
                    break;
            }
        }

        if(cInput.GetButtonDown("editSectionScrollLeft"))
        {
            switch (iCurrentlySelectedIndex)
            {
                case (int)LevelOptions.Core:
                    ShowStaffPicks();
                    break;
                case (int)LevelOptions.Local:
                    ShowCore();
                    break;
                case (int)LevelOptions.Community:
                    ShowLocal();
                    break;
                case (int)LevelOptions.StaffPicks:
                    ShowCommunity();
                    break;
            }
        }
    }

    /// <summary>
    /// Blocks input and opens the delete screen; unlike RateCurrentlySelectedLevel, it does not set
    /// UICommonOptions.bBlockInteration.
    /// </summary>
    void ShowDeleteLocalLevelDialog()
    {
        gButtonSelectedBeforeRating = EventSystem.current.currentSelectedGameObject;

        Messenger.Broadcast("BLOCK_INPUT");
        gDeleteScreen.SetActive(true);
    }

    /// <summary>
    /// Cancels deletion by closing the dialog, unblocking input and refocusing the selected map's
    /// button.
    /// </summary>
    public void HideLocalLevel()
    {
        Messenger.Broadcast("UNBLOCK_INPUT");
        gDeleteScreen.SetActive(false);
        UICommonOptions.bBlockInteration = false;

        EventSystem.current.SetSelectedGameObject(btnCurrentlySelected.gameObject);
    }

    /// <summary>
    /// Removes the selected map's button and refocuses a neighbour, preferring the one before it.
    /// Deleting index 2 of 5 focuses index 1, index 0 focuses the next button, and the only button
    /// leaves nothing focused.
    /// </summary>
    public void DoDeleteLocalLevel()
    {
        GameObject newSelect = null;
        for (int i = 0; i < btnList.Count; ++i)
        {
            var btn = btnList[i];
            if (btn.m_map == m_currentlySelectedMap)
            {
                if(i - 1 >= 0)
                {
                    newSelect = btnList[i - 1].gameObject;
                }else if(i + 1 < btnList.Count)
                {
                    newSelect = btnList[i + 1].gameObject;
                }

                Destroy(btn.gameObject);
                btnList.RemoveAt(i);

                break;
            }
        }
        Messenger.Broadcast("UNBLOCK_INPUT");

        m_currentlySelectedMap.DeleteLocally();
        gDeleteScreen.SetActive(false);

        Debug.Log("SELECT::: " + newSelect);

        EventSystem.current.SetSelectedGameObject(newSelect);

        // With no neighbour left, the info panel is blanked, and the no-levels notice appears once
        // btnList is empty.
        if (newSelect == null)
            ShowInfoData(null, null);
        gNoLevels.SetActive(btnList.Count == 0);
    }

    /// <summary>
    /// Clears focus and asks for text input with an empty starting value; the entered text goes to
    /// OnSearch.
    /// </summary>
    public void ShowSearchBox()
    {
        EventSystem.current.SetSelectedGameObject(null);
        Messenger<TextInputDelegate, string>.Broadcast(UIEvents.UI_INPUT_TEXT, OnSearch, string.Empty);
    }

    #endregion Common Levels
}

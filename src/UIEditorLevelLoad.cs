/*
 * Builds and shows a list of the user's own levels in the editor. ShowLevelLoadScreen broadcasts
 * EDITOR_LEVEL_LOAD, and ShowScreen answers it while this object is enabled. ShowScreen rebuilds
 * one button per level from CommunityManager and chains them for up/down key navigation, with the
 * back button closing the loop. Clicking a button hands its map to gameController and then fades
 * the screen out. The buttons are destroyed once the fade ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEditorLevelLoad : MonoBehaviour {
    public UIButtonKeys backButton;
    public UIPanel panel;
    public UIDraggablePanel content;
    public GameObject gLevelSelectPrefab;
    List<GameObject> m_lCreatedObjects;
    public GameObject gameController;
    public Transform tParentObject;
    public GameObject loadLevelButton;

    public static void ShowLevelLoadScreen() {
        Messenger.Broadcast(UIEvents.EDITOR_LEVEL_LOAD);
    }

    void OnEnable() {
        m_lCreatedObjects = new List<GameObject>();
        Messenger.AddListener(UIEvents.EDITOR_LEVEL_LOAD, ShowScreen);
    }

    void OnDisable() {
        Messenger.RemoveListener(UIEvents.EDITOR_LEVEL_LOAD, ShowScreen);
    }

    /// <summary>
    /// Every button made by SetupLevelSelectButton is tracked in m_lCreatedObjects, so this
    /// destroys them all and empties the list for the next rebuild.
    /// </summary>
    void ClearLevelButtons() {
        foreach(GameObject g in m_lCreatedObjects) {
            Destroy(g);
        }
        
        m_lCreatedObjects.Clear();
    }

    void ShowScreen() {
        ClearLevelButtons();

        CommunityManager.Instance.LoadUserCreated();
        List<MapObject> list = CommunityManager.Instance.UserCreatedLevels;

        int iIndex = 0;
        foreach(MapObject map in list) {
            SetupLevelSelectButton(map, iIndex);
            iIndex++;
        }

        // Each button's up goes to the previous one, and its down goes to the next one. The last
        // button's down goes to backButton, and backButton's up goes to the last button. With no
        // levels, last stays null and focus falls to backButton.
        UIButtonKeys first = null, last = null;
        //Assign Keys
        for(int i = 0; i < m_lCreatedObjects.Count; i++) {
            UIButtonKeys curButton = m_lCreatedObjects[i].GetComponent<UIButtonKeys>();
            if (i == 0) first = curButton;

            UIButtonKeys prevButton = null;
            UIButtonKeys nextButton = null;
            if((i-1) >= 0) {
                prevButton = m_lCreatedObjects[i-1].GetComponent<UIButtonKeys>();
            }
            if((i+1) < m_lCreatedObjects.Count) {
                nextButton = m_lCreatedObjects[i+1].GetComponent<UIButtonKeys>();
            }

            curButton.selectOnUp = prevButton;
            if (nextButton == null) {
                curButton.selectOnDown = backButton;
            }
            else {
                curButton.selectOnDown = nextButton;
            }
            last = curButton;
        }
        if (first == null) first = backButton;
        backButton.selectOnUp = last;

        UICamera.selectedObject = first.gameObject;

        TweenAlphaRecursive.Begin(this.gameObject, 0.2f, 1.0f);
    }

    void SetupLevelSelectButton(MapObject map, int iOffset) {
        // Rows are 29 units apart starting at 180, so offset 0 sits at 180 and offset 2 at 122.
        float fYPos = 180 - (iOffset*29);

        GameObject go = Instantiate(gLevelSelectPrefab, new Vector3(0,fYPos,0), Quaternion.identity) as GameObject;
        go.transform.parent = tParentObject;
        // Instantiate placed the object in world space, so the row position is set again as a
        // local position once it is parented.
        go.transform.localPosition = new Vector3(0, fYPos,0);
        go.transform.localScale = Vector3.one;
        go.GetComponentInChildren<UILabel>().text = map.MapName;
        // The delegate captures this call's map parameter, so each button loads its own level.
        UIEventListener.Get(go).onClick = delegate { LoadLevel(map); };

        m_lCreatedObjects.Add(go);
    }

    public void LoadLevel(MapObject map) {
        gameController.SendMessage ("SetupEditorLevel",map);

        Hide();
    }

    void Hide () {

        UICamera.selectedObject = loadLevelButton;
        TweenAlphaRecursive.Begin(this.gameObject, 0.2f, 0f);
        // The wait matches the 0.2 s fade, so the buttons are destroyed only after they have faded
        // out.
        StartCoroutine(ClearAfterHide());
    }

    IEnumerator ClearAfterHide() {
        yield return new WaitForSeconds(0.2f);
        ClearLevelButtons();
    }
    
}

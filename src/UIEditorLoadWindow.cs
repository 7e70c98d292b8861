/*
 * Lists the user's created levels in a window used both for loading a level and for choosing one
 * to overwrite on save. Show blocks other input, builds one row per level and wires up/down
 * navigation; Hide destroys the rows, unblocks input and restores the earlier selection. Row
 * actions go through a confirmation screen. In load mode it deletes the chosen level; in overwrite
 * mode it deletes the level and saves the current map, then shows a success dialog or uploads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEditorLoadWindow : MonoBehaviour {

	public CanvasGroup group;
	public GameObject gLevelSelectPrefab;
	public GameObject gDeleteScreen;
	public Transform tParent;
	public GameController gameController;
	public UIEditorMetaWindow metaWindow;

	private GameObject gPreviousObject;
	private GameObject gButtonSelectedBeforeDelete;

	private MapObject m_currentlySelectedMap;
	private UIEditorLevelLoadButton m_currentlySelectedButton;

	public UICanvasButtonController btnLoad;

	public UIEditorMetaWindow meta;
	private List<GameObject> buttons = new List<GameObject>();

	public Text tTitle;
	public bool bOverwrite;
	public bool bUploadAfterSave;

	public void Show(bool overwrite) {
		gameObject.SetActive(true);
		bOverwrite = overwrite;

		// Listening UICanvasButtonControllers stay blocked until Hide sends UNBLOCK_INPUT.
		Messenger.Broadcast("BLOCK_INPUT");
		// Remembered so that Hide can return the selection to where it was.
		gPreviousObject = EventSystem.current.currentSelectedGameObject;

		// Show panel
		gameObject.SetActive(true);
		group.alpha = 1.0f;
		group.interactable = group.blocksRaycasts = true;

		SetupButtons();
	}

	void SetupButtons() {
		// Reloads the list from CommunityManager so the rows reflect the latest saved levels.
		CommunityManager.Instance.LoadUserCreated();

		if (bOverwrite) {
			tTitle.text = LanguagesDatabase.GetLanguageValue("UI_EDITOR_OVERWRITE_FILE");
		} else {
			tTitle.text = LanguagesDatabase.GetLanguageValue("UI_LOAD") + string.Format("- {0}/{1}", CommunityManager.Instance.UserCreatedLevels.Count, 20);
		}

		List<MapObject> levels = CommunityManager.Instance.UserCreatedLevels;

		int iCurrent = 0;

		foreach (MapObject map in levels) {
			GameObject go = (GameObject)Instantiate(gLevelSelectPrefab, Vector3.zero, Quaternion.identity);
			go.transform.SetParent(tParent);
			go.transform.localScale = Vector3.one;
			UIEditorLevelLoadButton loadButton = go.GetComponent<UIEditorLevelLoadButton>();

			loadButton.Setup(map, this, bOverwrite);

			buttons.Add(go);  
	
			if (iCurrent == 0) {
				EventSystem.current.SetSelectedGameObject(go.transform.GetChild(0).gameObject);
			}

			iCurrent++;
		}

		// Setup up down navigation correctly
		for (int i = 0; i < buttons.Count; i++) {
			UIEditorLevelLoadButton currentButton = buttons[i].GetComponent<UIEditorLevelLoadButton>();
			UIEditorLevelLoadButton upButton = null;
			UIEditorLevelLoadButton downButton = null;
			// Navigation is a struct, so copies are edited and assigned back below; without that
			// reassignment nothing changes.
			Navigation leftNavigation = currentButton.leftButton.navigation;
			Navigation rightNavigation = currentButton.rightButton.navigation;

			if (i - 1 >= 0) {
				upButton = buttons[i - 1].GetComponent<UIEditorLevelLoadButton>();
			}
			
			if (i + 1 < buttons.Count) {
				downButton = buttons[i + 1].GetComponent<UIEditorLevelLoadButton>();
			}
			
			// Each row's left button links to the left button of its neighbours, and the right
			// button to the right; with three rows, row 0 has no up target and row 2 has no down
			// target.
			if (upButton != null) {
				leftNavigation.selectOnUp = upButton.leftButton;
				rightNavigation.selectOnUp = upButton.rightButton;
			} else {
				leftNavigation.selectOnUp = null;
				rightNavigation.selectOnUp = null;
			}
			
			if (downButton != null) {
				leftNavigation.selectOnDown = downButton.leftButton;
				rightNavigation.selectOnDown = downButton.rightButton;
			} else {
				leftNavigation.selectOnDown = null;
				rightNavigation.selectOnDown = null;
			}

			currentButton.leftButton.navigation = leftNavigation;
			currentButton.rightButton.navigation = rightNavigation;
		}
	}
	public void LoadLevel(UIEditorLevelLoadButton btn, MapObject map) {
		if (!bOverwrite) {
			gameController.SetupEditorLevel(map);
			Hide();
			metaWindow.ShowData(map);
		} else {
			// In overwrite mode, picking a row opens the same confirmation screen, and
			// DoDeleteLocalLevel then saves the current map.
			DeleteLevel(btn, map);
		}
	}

	public void Hide() {
		Messenger.Broadcast("UNBLOCK_INPUT");
		group.alpha = 0f;
		group.interactable = group.blocksRaycasts = false;

		foreach (GameObject button in buttons) {
			Destroy(button);
		}
		buttons.Clear();

		gameObject.SetActive(false);
		gDeleteScreen.SetActive(false);
		EventSystem.current.SetSelectedGameObject(gPreviousObject);

		gameObject.SetActive(false);
	}

	void ShowDeleteLocalLevelDialog() {
		// Blocking the load button keeps its input from acting while the confirmation screen is
		// open.
		btnLoad.bIsBlocked = true;
		gButtonSelectedBeforeDelete = EventSystem.current.currentSelectedGameObject;
		gDeleteScreen.SetActive(true);
	}
	
	/// <summary>
	/// Cancel path: closes the screen and returns the selection to the row that opened it.
	/// </summary>
	public void HideLocalLevel() {
		btnLoad.bIsBlocked = false;
		gDeleteScreen.SetActive(false);
		EventSystem.current.SetSelectedGameObject(gButtonSelectedBeforeDelete);
	}

	public void DeleteLevel(UIEditorLevelLoadButton btn, MapObject map) {
		m_currentlySelectedMap = map;
		m_currentlySelectedButton = btn;
		ShowDeleteLocalLevelDialog();
	}

	public void DoDeleteLocalLevel() {
		// The level is deleted locally in both modes before anything else happens.
		m_currentlySelectedMap.DeleteLocally();

		gDeleteScreen.SetActive(false);
		btnLoad.bIsBlocked = false;

		if (!bOverwrite) {
			// Searches from the end. When the deleted row is found, selection moves to the row
			// above, or else to the row that moved into its place. With rows A, B and C, deleting
			// B selects A, and deleting A selects B.
			for (int i = buttons.Count - 1; i >= 0; i--) {
				if (buttons[i] == m_currentlySelectedButton.gameObject) {
					buttons.RemoveAt(i);
					if (i - 1 >= 0) {
						gButtonSelectedBeforeDelete = buttons[i - 1].GetComponent<UIEditorLevelLoadButton>().leftButton.gameObject;
					} else {
						if (i < buttons.Count) {
							gButtonSelectedBeforeDelete = buttons[i].GetComponent<UIEditorLevelLoadButton>().leftButton.gameObject;
						}
					}
				} 
			}
			
			EventSystem.current.SetSelectedGameObject(gButtonSelectedBeforeDelete);
			gButtonSelectedBeforeDelete = null;
		} else {
			// The current map is saved after the old file has been deleted.
			gameController.mapData.Save(false);

			if (!bUploadAfterSave) {
				UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_EDITOR_SUCCESS_TITLE"), LanguagesDatabase.GetLanguageValue("UI_EDITOR_LEVEL_SAVED"), meta.Callback);
			} else {
				gameController.SaveLevelOnline();
			}

			Hide();
		}

		Destroy(m_currentlySelectedButton.gameObject);
		// The title is rebuilt from a fresh level list so that the count shown reflects the
		// deletion.
		CommunityManager.Instance.LoadUserCreated();
		if (bOverwrite) {
			tTitle.text = LanguagesDatabase.GetLanguageValue("UI_EDITOR_OVERWRITE_FILE");
		} else {
			tTitle.text = LanguagesDatabase.GetLanguageValue("UI_LOAD") + string.Format("- {0}/{1}", CommunityManager.Instance.UserCreatedLevels.Count, 20);
		}
	}
}

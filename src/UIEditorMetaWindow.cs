/*
 * Edits a level's name, description and target option and saves the level to a text file under the
 * streaming assets Maps/UserCreated folder, optionally followed by an online upload. SaveMapLocal
 * and SaveMapServer both refresh the level through the controller. If the map cannot be saved they
 * stop with a dialog. If a file for the map name already exists they open the overwrite panel with
 * input blocked. DoSaveMapLocal fills in creator and target data and writes the file, or hands
 * over to the load window once the user-created level limit is reached. The bUploadAfterSave flag
 * carries the choice between a plain save and a save followed by DoSaveMapServer across these
 * steps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEditorMetaWindow : UIEditorWindow
{
    /// <summary>
    /// Owns the mapData that every method here reads and edits in place.
    /// </summary>
    public GameController controller;

    public Text uiTarget;
    public UIEditorSlider slider;

    // level overwrite
    public GameObject    gOverwritePanel;
    public Text          uiMapFileNameOverwrite;

    public Text          uiMapTextName;
    public Text          uiMapTextDescription;

    public GameObject    gOverwritePanelButton;
    public Button        btnOverwriteYes;
    public Button        btnOverwriteNo;

    // private variables
    private bool        bOverwrite;
    /// <summary>
    /// Selection to restore through Callback or HideOverwritePanel once a dialog or the overwrite
    /// panel closes.
    /// </summary>
    private GameObject  gPreviouslySelectedButton;

    /// <summary>
    /// False for a local save and true for a server save; DoSaveMapLocal reads it to choose between
    /// the success dialog and DoSaveMapServer, and passes it on to the load window.
    /// </summary>
    private bool        bUploadAfterSave = false;

    public UIEditorLoadWindow metaLoad;

    public void SaveMapLocal()
    {
        bUploadAfterSave = false;

        // The controller saves the level before mapData is read, so CanSaveLevel and MapName are
        // checked after that step.
        controller.SaveLevel();

        MapObject metaData = controller.mapData;

        if (!metaData.CanSaveLevel)
        {
            gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_EDITOR_CANNOT_SAVE"), LanguagesDatabase.GetLanguageValue("UI_EDITOR_ADD_EXIT"), Callback);
            return;
        }

        // Only spaces are replaced, so a map named "My Map" resolves to
        // Maps/UserCreated/My_Map.txt; DoSaveMapLocal builds the same path for LocalFilePath.
        string sFilePath = Application.streamingAssetsPath + "/" + "Maps/UserCreated/" + metaData.MapName.Replace(" ", "_") + ".txt";
        if (System.IO.File.Exists(sFilePath))
        {
            gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            uiMapFileNameOverwrite.text = LanguagesDatabase.GetLanguageValue("UI_EDITOR_FILE_CONFLICT").Replace("{0}", sFilePath);
            // Input stays blocked until HideOverwritePanel broadcasts UNBLOCK_INPUT.
            Messenger.Broadcast("BLOCK_INPUT");
            gOverwritePanel.SetActive(true);
            bOverwrite = true;
            // Focus moves into the panel so controller navigation starts on its button.
            EventSystem.current.SetSelectedGameObject(gOverwritePanelButton);
        }
        else
        {
            DoSaveMapLocal();
        }
    }

    public override void Show()
    {
        base.Show();

        // Repopulates the fields from the controller's current map; the description label shows at
        // most 15 characters through StringExt.Truncate.
        slider.SetIndexFromName(controller.mapData.MapTargetName);

        uiMapTextName.text          = controller.mapData.MapName;
        uiMapTextDescription.text   = StringExt.Truncate(controller.mapData.MapDescription, 15);
    }

    public void HideOverwritePanel()
    {
        bOverwrite = false;

        Messenger.Broadcast("UNBLOCK_INPUT");

        gOverwritePanel.SetActive(false);

        EventSystem.current.SetSelectedGameObject(gPreviouslySelectedButton);
    }

    /// <summary>
    /// While the overwrite panel is open, pressing contextAction or back sends a select event to
    /// the Yes or No button, and releasing it sends a submit event. The button is highlighted on
    /// press and activated on release.
    /// </summary>
    void Update()
    {
        if (gOverwritePanel.activeSelf)
        {
            if (cInput.GetButtonDown("contextAction"))
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(btnOverwriteYes.gameObject, pointer, ExecuteEvents.selectHandler);
            }

            if (cInput.GetButtonDown("back"))
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(btnOverwriteNo.gameObject, pointer, ExecuteEvents.selectHandler);
            }

            if (cInput.GetButtonUp("contextAction"))
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(btnOverwriteYes.gameObject, pointer, ExecuteEvents.submitHandler);
            }

            if (cInput.GetButtonUp("back"))
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(btnOverwriteNo.gameObject, pointer, ExecuteEvents.submitHandler);
            }
        }
    }

	public void DoSaveMapLocal()
	{
        // Reloads the user-created level list so the count checked below is current.
        CommunityManager.Instance.LoadUserCreated();

        controller.SaveLevel();

        MapObject metaData = controller.mapData;

        metaData.MapCreator                 = CommunityManager.Instance.CommunityUsername;
        metaData.MapCreatorID               = CommunityManager.Instance.CommunityUserID;
        // Stores the slider's raw option string, not the translated label.
        metaData.MapTargetName              = slider.options[slider.iOffset];
        // Par time and required completion are fixed at 5 and 1.0 on every local save.
        metaData.MapParCompletionTime       = 5.0f;
        metaData.MapRequiredCompletionPercentage = 1.0f;
        metaData.LocalFilePath              = Application.streamingAssetsPath + "/" + "Maps/UserCreated/" + metaData.MapName.Replace(" ", "_") + ".txt";

        // Confirm to overwrite
        Debug.Log("Overwrite? : " + bOverwrite);
        // A new file is written only while fewer than 20 user-created levels exist, unless the
        // save replaces a file. With 19 levels it saves; with 20 and a new name it opens the load
        // window.
        if (CommunityManager.Instance.UserCreatedLevels.Count < 20 || bOverwrite)
        {
            bOverwrite = false;

            gOverwritePanel.SetActive(false);

            metaData.SaveFile(false);

            // Keeps the earlier selection when focus is still on the overwrite panel button, so
            // Callback does not return focus to the hidden panel.
            if (EventSystem.current.currentSelectedGameObject != gOverwritePanelButton)
            {
                gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            }

            if (!bUploadAfterSave)
            {
                UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_EDITOR_SUCCESS_TITLE"), LanguagesDatabase.GetLanguageValue("UI_EDITOR_LEVEL_SAVED"), Callback);
            }
            else
            {
                // When the save came from SaveMapServer, no success dialog is shown and the upload
                // starts straight away.
                DoSaveMapServer();
            }
        }
        else
        {
            bOverwrite = false;

            gOverwritePanel.SetActive(false);

            controller.mapData = metaData;

            // At the level limit the load window is shown, and it receives the pending upload
            // choice.
            metaLoad.Show(true);
            metaLoad.bUploadAfterSave = bUploadAfterSave;
        }
	}

    public void Callback()
    {
        EventSystem.current.SetSelectedGameObject(gPreviouslySelectedButton);
    }

    public void ShowData(MapObject map)
    {
        slider.SetIndexFromName(map.MapTargetName);

        uiMapTextName.text          = map.MapName;
        uiMapTextDescription.text   = StringExt.Truncate(map.MapDescription, 15);
    }

	public void EditMapName()
	{
        // Opens the shared text input with the current name; UpdateMapName receives the entered
        // text.
        Messenger<TextInputDelegate, string>.Broadcast(UIEvents.UI_INPUT_TEXT, UpdateMapName, controller.mapData.MapName);
	}

	private void UpdateMapName(string sReturn)
	{
        uiMapTextName.text      = sReturn;
        // The save file path is derived from MapName, so a rename changes the file that the next
        // save checks and writes.
        controller.mapData.MapName = sReturn;
	}

    public void EditMapDescription()
    {
        Messenger<TextInputDelegate, string>.Broadcast(UIEvents.UI_INPUT_TEXT, UpdateMapDescription, controller.mapData.MapDescription);
    }

    private void UpdateMapDescription(string sReturn)
    {
        uiMapTextDescription.text   = StringExt.Truncate(sReturn, 15);
        // The full description is stored, while the label shows only the 15-character truncation.
        controller.mapData.MapDescription = sReturn;
    }

	public void PromptUserMapServer()
	{
        // Passes DoSaveMapServer as the dialog's callback.
        Messenger<string, string, UIDialogueCallback>.Broadcast(UIEvents.SHOW_DIALOG, LanguagesDatabase.GetLanguageValue("UI_EDITOR_PROMPT_SAVE_ONLINE"), LanguagesDatabase.GetLanguageValue("UI_EDITOR_PROMPT_SAVE_ONLINE_TEXT"), DoSaveMapServer);
    }

    public void SaveMapServer()
    {
        // Follows the same checks as SaveMapLocal, but when there is no file conflict it goes to
        // the upload prompt instead of saving locally.
        bUploadAfterSave = true;

        controller.SaveLevel();

        MapObject metaData = controller.mapData;

        if(!metaData.CanSaveLevel)
        {
            gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_EDITOR_CANNOT_SAVE"), LanguagesDatabase.GetLanguageValue("UI_EDITOR_ADD_EXIT"), Callback);
            return;
        }

        string sFilePath = Application.streamingAssetsPath + "/" + "Maps/UserCreated/" + metaData.MapName.Replace(" ", "_") + ".txt";

        if (System.IO.File.Exists(sFilePath))
        {
            gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            uiMapFileNameOverwrite.text = LanguagesDatabase.GetLanguageValue("UI_EDITOR_FILE_CONFLICT").Replace("{0}", sFilePath);
            Messenger.Broadcast("BLOCK_INPUT");
            gOverwritePanel.SetActive(true);
            bOverwrite = true;
            EventSystem.current.SetSelectedGameObject(gOverwritePanelButton);
        }
        else
        {
            PromptUserMapServer();
        }
    }
    
    public void DoSaveMapServer()
    {
        // The upload itself is handled by the controller.
        controller.SaveLevelOnline();
    }
	
	/// <summary>
	/// Resets the editor to a blank map with default name, description and creator. The layout is
	/// an empty 31 by 31 grid with a single floor tile. The colours are greyscale, and the fields
	/// and slider are refreshed before the controller rebuilds the editor scene.
	/// </summary>
	public void ClearLevel()
	{
		controller.ClearLevel();
		
		controller.mapData = new MapObject();
        controller.mapData.MapName = "Unnamed Map";
        controller.mapData.MapDescription = "A map";
        controller.mapData.MapCreatorID = CommunityManager.Instance.CommunityUserID;
        controller.mapData.MapCreator = CommunityManager.Instance.CommunityUsername;
        controller.mapData.LevelProps = new System.Collections.Generic.List<PropData>();
        controller.mapData.LevelEnemies = new System.Collections.Generic.List<EnemyData>();
        controller.mapData.LevelTextObjects = new System.Collections.Generic.List<TextData>();
        // A 31 by 31 grid has indices 0 to 30, so (15, 15) below is the centre cell.
        controller.mapData.LevelLayout = new EnumLevelObject[31, 31];
        controller.mapData.LevelPlayerSpawnLocation = Vector3.zero;
        controller.mapData.LevelPlayerSpawnRotation = 0.0f;
        controller.mapData.SetDataAtMapPosition(15, 15, (int)EnumLevelObject.eFloor);

        // Saturation 0 gives pure greys; brightness 0.04, 0.06 and 0.09 give near-black floor,
        // walls and props, and 1.0 gives white filter and light.
        controller.mapData.LevelFloorColour     = new HSBColor(0.0f, 0.0f, 0.04f).ToColor();
        controller.mapData.LevelWallColour      = new HSBColor(0.0f, 0.0f, 0.06f).ToColor();
        controller.mapData.LevelFilterColour    = new HSBColor(0.0f, 0.0f, 1.0f).ToColor();
        controller.mapData.LevelPropColour      = new HSBColor(0.0f, 0.0f, 0.09f).ToColor();
        controller.mapData.LevelLightColour     = new HSBColor(0.0f, 0.0f, 1.0f).ToColor();
        controller.mapData.LevelLightRotation = new Vector3(90, 360, 0);

        uiMapTextName.text = controller.mapData.MapName;
        uiMapTextDescription.text = StringExt.Truncate(controller.mapData.MapDescription, 15);
        slider.SetIndexFromName(controller.mapData.MapTargetName);

        // Runs only after every map field is set, so the editor is built from the complete default
        // map.
        controller.LoadEditorMap();
    }
}

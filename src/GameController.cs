using UnityEngine; 
using System.Collections; 
using System.Collections.Generic; 
using Pathfinding;
using Pathfinding.Nodes;
using UnityEngine.UI ; 

// Interface between the editor UI and the game world
public class GameController : MonoBehaviour {

	// Singleton instance for access by all other classes
	public static GameController Instance ;
	public GameObject playerPrefab;

	public GameObject playerObject;	// instantiated copies
	public GameObject locksley ;
	public GameObject alan ; 
	public GameObject midge ; 
	public GameObject gisborne ; 

    public Material[] alanMaterials;
    public Material[] midgeMaterials;

	// Game objects
	public MapObject currentMapObject ; 
	public GameObject cameraObject ; 
	public UISubtitleDisplay subtitleDisplay ; 
	public UISubtitleDisplay cutsceneDisplay ;



	private float m_currentlyCollectedValue;

	public float currentlyCollectedValue {
		
		get { return m_currentlyCollectedValue; }
		set { m_currentlyCollectedValue = value; }
	}

	public bool textPanelVisible ; 

	public MapObject mapData ; 
	public GameObject floorCursor ;		

	// level editor
	public mode currentMode ; 

	int iCurrentState = -1 ; 
		
	editorState [] EditorStates = new editorState [] 
	{
		editorState.floor, 
		editorState.walls, 
		editorState.prop, 
		editorState.NPCs, 
		editorState.textObjects, 
		editorState.player, 
		editorState.light, 
		editorState.camera, 
		editorState.metaData  
	} ; 

	// Pathfinding
	public AstarPath pathfinding ; 
	public LayerMask inGameLayermask ; 
	public LayerMask editorLayerMask ; 

	// Level building, and the editor windows whose values the editor reads and writes
	public LevelGenerator levelGenerator ; 
	public UIEditorFloorWindow floorWindow ; 
	public UIEditorWallsWindow wallsWindow ; 
	public UIEditorLightWindow lightWindow ; 
	public UIEditorPlayerWindow playerWindow ; 
	public UIEditorMetaWindow metaWindow ; 

	float fLevelTime ; 

	#region Messages
	void OnEnable()
	{
		Instance = this ; 
		
		Messenger.AddListener ( UIEvents.SHOW_CHARACTER_CUSTOMIZATION , ShowCustomization ) ; 
		Messenger.AddListener ( UIEvents.HIDE_CHARACTER_CUSTOMIZATION , HideCustomization ) ; 
		Messenger<string>.AddListener ( UIEvents.CHANGE_CHARACTER , ChangeCharacter ) ; 
		Messenger<MapObject>.AddListener ( UIEvents.LOAD_LEVEL , ReadFile ) ;
		Messenger<UIScreens>.AddListener ( UIEvents.SHOW_SCREEN , OpenScreen ) ; 
		
		Messenger.AddListener ( UIEvents.UI_IN_GAME_REQUEST_PAUSE , ShowPause ) ;
		Messenger.AddListener ( UIEvents.UI_IN_GAME_HIDE_PAUSE , HidePause ) ;
		Messenger.AddListener ( UIEvents.UI_IN_GAME_EXIT_TO_LEVEL_SELECT , ExitToLevelSelect ) ; 
		Messenger.AddListener ( UIEvents.UI_IN_GAME_RESTART , Restart ) ; 
		Messenger.AddListener ( UIEvents.UI_IN_GAME_RESTART_CHECKPOINT , DoRestartCheckpoint ) ; 
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener ( UIEvents.SHOW_CHARACTER_CUSTOMIZATION , ShowCustomization ) ; 
		Messenger.RemoveListener ( UIEvents.HIDE_CHARACTER_CUSTOMIZATION , HideCustomization ) ; 
		Messenger<string>.RemoveListener ( UIEvents.CHANGE_CHARACTER , ChangeCharacter ) ;

		Messenger<MapObject>.RemoveListener ( UIEvents.LOAD_LEVEL , ReadFile ) ;
		Messenger<UIScreens>.RemoveListener ( UIEvents.SHOW_SCREEN , OpenScreen ) ; 
		Messenger.RemoveListener ( UIEvents.UI_IN_GAME_REQUEST_PAUSE , ShowPause ) ; 
		Messenger.RemoveListener ( UIEvents.UI_IN_GAME_HIDE_PAUSE , HidePause ) ; 
		Messenger.RemoveListener ( UIEvents.UI_IN_GAME_EXIT_TO_LEVEL_SELECT , ExitToLevelSelect ) ; 
		Messenger.RemoveListener ( UIEvents.UI_IN_GAME_RESTART , Restart ) ; 
		Messenger.RemoveListener ( UIEvents.UI_IN_GAME_RESTART_CHECKPOINT , DoRestartCheckpoint ) ; 
	}
	#endregion

	#region Game Pausing 
	public static bool DialogBlocking ; 

	private void ExitToLevelSelect()
	{
		changeMode (mode.exitMap); 
	}
	
	public void ShowPause()
	{		
		if ( textPanelVisible == false ) 
		{
			Messenger.Broadcast ( UIEvents.UI_IN_GAME_SHOW_PAUSE );
			changeMode ( mode.pauseMenu ) ;
		}
		else 
		{
			Messenger.Broadcast ( UIEvents.UI_IN_GAME_HIDE_DIALOGUE ) ;
		}
	}

	protected virtual void  Start()
	{		
		Messenger<string>.Broadcast ( UIEvents.CHANGE_CHARACTER , SettingsManager.Settings.SelectedCharacter ) ; 
	}

	private void HidePause()
	{		
		changeMode ( mode.playNonEditable ) ;		
	}

	private void Restart ()
	{		
		StartCoroutine ( resetGame () ) ; 		
	}

	protected void DoRestartCheckpoint()
	{		
		StartCoroutine ( RestartCheckpoint() );
	}


	// No checkpoint reached is recorded, so the player goes back to the map's spawn; the time runs on.
	protected virtual IEnumerator RestartCheckpoint ()
	{
		yield return 0 ; 
		playerObject.transform.position = mapData.LevelPlayerSpawnLocation ; 
		UIEventTriggers.InGameHidePause () ; 
	}

	protected virtual IEnumerator resetGame ()
	{
		yield return 0 ; 
		BuildLevel () ; 
		UIEventTriggers.InGameHidePause () ; 
	}

	// While a level plays, its time adds up on the in-game screen and the pause control opens the pause menu.
	void Update ()
	{
		if ( currentMode == mode.playEditable || currentMode == mode.playNonEditable )
		{
			fLevelTime += Time.deltaTime ; 
			UIEventTriggers.InGameSetTime ( fLevelTime ) ; 

			if ( cInput.GetKeyDown ( "pause" ) )
				UIEventTriggers.InGameRequestPause () ; 
		}
	}
	#endregion

	private void  OpenScreen ( UIScreens screen )
	{
		switch ( screen )
		{
			case UIScreens.LogoScreen : 
				changeMode ( mode.logoScreen ) ; 
			break ; 
			
			case UIScreens.MainMenu : 
				changeMode ( mode.frontEnd ) ; 
			break ; 
			
			case UIScreens.LevelSelection : 
				changeMode ( mode.levelSelect ) ; 
			break ; 
		}
	}
	

	//Clears the current level of all data
	public virtual void  ClearLevel ()
	{
		levelGenerator.ClearGeneratedLevel () ; 
	}

	//Saves down the current level data to the cloud on PARSE
	public virtual void  SaveLevelOnline ()
	{
		UISaveToServer.SaveToServer ( mapData ) ; 
	}

	//Saves the current level as local file.
	public virtual void  SaveLevel ()
	{
		mapData.LevelFloorColour = floorWindow.color ; 
		mapData.LevelWallColour = wallsWindow.color ; 
		mapData.LevelLightColour = lightWindow.lightColor ; 
		mapData.LevelLightRotation = lightWindow.lightRotation ; 
		mapData.LevelPlayerSpawnRotation = playerWindow.val ; 
	}

	public virtual void  SetupEditorLevel ( MapObject map )
	{
		mapData = map ; 
		LoadEditorMap () ; 
	}

	public virtual void  changeEditState ( editorState state )
	{		
		floorCursor.SetActive ( state != editorState.metaData ) ; 
		
		// update the current state ID
		for ( int i = 0 ; i < EditorStates.Length ; i ++ )
		{
			// FloorEditor 2.0 - search for current state and mark it
			if ( EditorStates [ i ] == state )
			{
				iCurrentState = i ; 
				break ; 
			}
		}		
		
		switch ( state )
		{

			case editorState.floor : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_FLOORS" ) ; 
			break ; 
			
			case editorState.camera : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_CAMERA" ) ; 
			break ; 
			
			case editorState.light : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_LIGHT" ) ; 
			break ; 
			
			case editorState.load : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_METADATA" ) ; 
			break ; 
			
			case editorState.metaData : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_METADATA" ) ; 
			break ; 
			
			case editorState.NPCs : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_NPC" ) ; 
			break ; 
			
			case editorState.player : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_PLAYER" ) ; 
			break ; 
			
			case editorState.prop : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_PROP" ) ; 
			break ; 
			
			case editorState.textObjects : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_TEXT" ) ; 
			break ; 
			
			case editorState.walls : 
				Messenger<string>.Broadcast ( "SHOW_EDITOR_WINDOW" , "SHOW_WALLS" ) ; 
			break ; 
		}
	}


	// Changes the current mode of the application: 
	public virtual void  changeMode ( mode desiredMode )
	{
		currentMode = desiredMode ; 
		Time.timeScale = ( desiredMode == mode.pauseMenu ) ? 0f : 1f ; 

		switch ( desiredMode )
		{
			case mode.playEditable : 
			case mode.playNonEditable : 
				ShowInGameUI () ; 
			break ; 

			case mode.edit : 
				if ( mapData == null ) 
					metaWindow.ClearLevel () ; 
				else 
					LoadEditorMap () ; 
				ShowEditorUI () ; 
			break ; 

			case mode.exitMap : 
				ClearLevel () ; 
				mapData = null ; 
				ShowLevelSelectScreen () ; 
			break ; 

			case mode.WinMap : 
				ProgressionManager.CheckMapProgression ( mapData , fLevelTime ) ; 
				Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.LevelCompleted ) ; 
			break ; 
		}
	}


protected bool bIsCutomizingCharacter ; 

	public void ShowCustomization() 
	{
		bIsCutomizingCharacter = true ; 		
	}

	private void HideCustomization()
	{		
		bIsCutomizingCharacter = false ; 
	}

	public void ChangeModeEditor() 
	{
		ProgressionManager.EditorDialogueLock = true ;
		changeMode ( mode.edit ) ; 
	}

	// Builds the map in the editor and gives the editor windows its values.
	public virtual void LoadEditorMap() 
	{
		BuildLevel () ; 
		floorWindow.SetInitialValues ( mapData ) ; 
		wallsWindow.SetInitialValues ( mapData ) ; 
		lightWindow.SetInitialValues ( mapData ) ; 
		playerWindow.SetInitialValues ( mapData ) ; 
		metaWindow.ShowData ( mapData ) ; 
	}

	public void SetInitialCharacter ( string newPlayer )
	{
		// first setting
		ChangeCharacter ( newPlayer ) ; 

		// alan materials
		SettingsManager.SettingsData.CharacterCustomization alanCustom = SettingsManager.Settings.GetCharacterCustomization ( "alan" ) ; 
		
		for ( int i = 0 ; i < alanMaterials.Length ; i ++ )
		{
			alanMaterials [ i ].SetColor ( "_ColorOne" , alanCustom.GetColor ( "_ColorOne" ) ) ; 
			alanMaterials [ i ].SetColor ( "_ColorTwo" , alanCustom.GetColor ( "_ColorTwo" ) ) ; 
			alanMaterials [ i ].SetColor ( "_ColorThree" , alanCustom.GetColor ( "_ColorThree" ) ) ; 
			alanMaterials [ i ].SetColor ( "_ColorFour" , alanCustom.GetColor ( "_ColorFour" ) ) ; 
		}		
		
		SettingsManager.SettingsData.CharacterCustomization midgeCustom = SettingsManager.Settings.GetCharacterCustomization ( "midge" ) ; 

		for ( int i = 0 ; i < midgeMaterials.Length ; i ++ )
		{
			midgeMaterials [ i ].SetColor ( "_ColorOne" , midgeCustom.GetColor ( "_ColorOne" ) ) ; 
			midgeMaterials [ i ].SetColor ( "_ColorTwo" , midgeCustom.GetColor ( "_ColorTwo" ) ) ; 
			midgeMaterials [ i ].SetColor ( "_ColorThree" , midgeCustom.GetColor ( "_ColorThree" ) ) ; 
			midgeMaterials [ i ].SetColor ( "_ColorFour" , midgeCustom.GetColor ( "_ColorFour" ) ) ; 
		}
	}

	public static void KillAllAudio()
	{		
		List<AudioObject> myAudio = AudioController.GetPlayingAudioObjects(false) ;  
		
		for(int i = 0 ; i < myAudio.Count ; i ++)
		{
			myAudio[i].Stop ( 1.5f ) ; 			
		}
	}

	//Changes the Player on the level
	public void  ChangeCharacter ( string newPlayer )
	{		
		// Update the player
		
		GameObject objectToInstanstiate = null;
		
		// switch to new guy
		switch ( newPlayer )
		{
		case "locksley" : objectToInstanstiate = locksley ; break ; 		
		case "alan" : objectToInstanstiate = alan ; break ; 		
		case "midge" : objectToInstanstiate = midge ; break ; 		
		case "gisborne" : objectToInstanstiate = gisborne ; break ; 		
		}
		
		if ( objectToInstanstiate != null )
		{
			playerPrefab = objectToInstanstiate ; 
			SetupCharacter() ; 
		}
		else
		{
			Debug.LogError ( "Cannot set the character to : " + newPlayer ) ; 
		}
	}
	
	//Setup the Player on the level
	public virtual void SetupCharacter()
	{
		if ( playerObject != null ) Destroy ( playerObject ) ; 		
		playerObject = Instantiate ( playerPrefab , Vector3.zero , Quaternion.identity ) as GameObject ; 		
	}
	
	//Reads the data of a level from the chosen file
	public virtual void  ReadFile ( MapObject mapData )
	{
		Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.LoadingScreen ) ; 		
		this.mapData = currentMapObject = mapData ; 

		// A story cutscene due before this level plays first, and EndOfCutscene then builds the level.
		if ( ! ProgressionManager.CheckToPlayCutscene ( mapData ) )
			StartCoroutine ( PlayLevel () ) ; 
	}

	// After a moment on the loading screen, builds the level and plays it.
	protected IEnumerator PlayLevel ()
	{
		yield return new WaitForSeconds ( 1f ) ; 
		BuildLevel () ; 
		ProgressionManager.PrepareForNewLevel ( mapData ) ; 
		changeMode ( mode.playNonEditable ) ; 
	}

	// Builds the current map with the player at its spawn, and sets the level time back to 0.
	protected void BuildLevel ()
	{
		levelGenerator.LoadLevel ( mapData , playerObject , cameraObject , GameObject.FindGameObjectWithTag ( "MainLight" ) , SettingsManager.Settings.CheckpointMode ) ; 
		fLevelTime = 0 ; 
	}

	// Sent by ProgressionManager when a story cutscene starts and ends.
	void DisableHeroCam ()
	{
		cameraObject.SetActive ( false ) ; 
	}

	void EndOfCutscene ()
	{
		cameraObject.SetActive ( true ) ; 
		Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.LoadingScreen ) ; 
		StartCoroutine ( PlayLevel () ) ; 
	}
	
	public virtual void  ShowInGameUI ()
	{
		Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.InGameScreen ) ; 		
	}
	
	public virtual void  ShowEditorUI ()
	{
		Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.LevelEditor ) ; 		
		Debug.Log ( "ShowEditorUI" ) ; 
	}
	
	public virtual void ShowLevelSelectScreen()
	{
		Messenger<UIScreens>.Broadcast ( UIEvents.SHOW_SCREEN , UIScreens.LevelSelection ) ; 		
	}
	
	
	public virtual void HandleLightUpdate()
	{
		mapData.LevelLightColour = lightWindow.lightColor ; 
		mapData.LevelLightRotation = lightWindow.lightRotation ; 

		GameObject sceneLight = GameObject.FindGameObjectWithTag ( "MainLight" ) ; 
		sceneLight.GetComponent<Light> ().color = mapData.LevelLightColour ; 
		sceneLight.transform.localRotation = Quaternion.identity ; 
		sceneLight.transform.Rotate ( mapData.LevelLightRotation ) ; 
	}
	
	
	// handles floor cursor changes via the queries
	public virtual void  MoveEditorState ( bool bUp = true )
	{
		iCurrentState += (bUp)? 1 : -1 ; 
		if ( iCurrentState >= EditorStates.Length ) iCurrentState = 0 ; 		
		if ( iCurrentState < 0 ) iCurrentState = EditorStates.Length - 1 ; 
		
		ResetEditorState () ; 
	}
	
	
	// current editor state
	public void ResetEditorState() 
	{		
		if ( iCurrentState > - 1 && iCurrentState < EditorStates.Length )  changeEditState ( EditorStates [ iCurrentState ] ) ; 		
	}
	
	
	// handles the pathfinding scans 
	public void ScanPathfinding ( bool isEditor = false ) 
	{				
		// pathfinding
		pathfinding.astarData.Awake () ;	
		GridNode.gridGraphs = null ; 					
		if ( isEditor ) 
		{			
			GridGraph grid = (GridGraph)pathfinding.graphs[0] ; 			
			grid.collision.heightMask = editorLayerMask ; 			
		}
		else
		{			
			GridGraph grid = (GridGraph)pathfinding.graphs[0] ; 
			grid.collision.heightMask = inGameLayermask ; 			
		}
		
		pathfinding.Scan ();
	}
	

	//Shows the main menu on the UI
	public void  ShowMainMenuScreen ()
	{
		UIEventTriggers.ShowScreen ( UIScreens.MainMenu ) ; 		
	}
	
	//Starts Edit playability
	public void  StartPlayEditMode ()
	{
		SaveLevel () ; 
		changeMode ( mode.playEditable ) ; 		
	}		

	public void  StartPlayNonEditMode ()
	{
		changeMode ( mode.playNonEditable ) ; 		
	}		
	

	public void SetUISelectionToNothing() 
	{	
		#if !UNITY_3_5 
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject ( null ) ; 
		#endif
	}
}

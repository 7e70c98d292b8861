/*
 * Editor screen that steps the controller's edit state with two scroll keys and manages a
 * discard-confirmation panel. BLOCK_INPUT and UNBLOCK_INPUT messages toggle a static flag that
 * suspends cycling, as does an open discard panel. Key presses are rate-limited to one state
 * change per 0.2 seconds. Opening the discard panel blocks the exit button, and hiding it resets
 * the controller's editor state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasEditorScreen : UICanvasScreen 
{	
	/// <summary>
	/// Public and static, so a single flag is shared by every instance.
	/// </summary>
	public static bool bBlockCycling = false;
	
	public GameController controller;
	private float fMenuTimeout;
	public GameObject gDiscardScreen;
	public UICanvasButtonController btnExit;
		
	private void OnEnable()
	{
		Messenger.AddListener("UNBLOCK_INPUT", Unblock);
		Messenger.AddListener("BLOCK_INPUT", Block);
		
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener("UNBLOCK_INPUT", Unblock);
		Messenger.RemoveListener("BLOCK_INPUT", Block);
	}
	
	private void Block()
	{
		bBlockCycling = true;
	}
	
	private void Unblock()
	{
		bBlockCycling = false;
	}
	
	protected override void SetupCommonButtons ()
	{
		HideDiscardScreen();		
		fMenuTimeout = 0;
		base.SetupCommonButtons ();	
		// Each time the screen is set up, it opens on the floor edit state.
		controller.changeEditState(editorState.floor);
		bBlockCycling = false;
		SetupHints(string.Empty, string.Empty, null, null);
	}
	
	void Update()
	{	
		if(bBlockCycling)
		{
			return;
		}
		
		if(gDiscardScreen.activeSelf)
		{
			return;
		}
		
		// Both keys share fMenuTimeout; if both fire in one frame, the first pushes the timeout
		// 0.2 seconds ahead, so the second is skipped.
		if(cInput.GetKeyDown("editSectionScrollRight")  && fMenuTimeout <= Time.time)
		{
			controller.MoveEditorState(true);
			fMenuTimeout = Time.time + 0.2f;
		}
		if(cInput.GetKeyDown("editSectionScrollLeft") && fMenuTimeout <= Time.time)
		{
			controller.MoveEditorState(false);
			fMenuTimeout = Time.time + 0.2f;
		}
	}
	
	public void ShowDiscardScreen()
	{
		gDiscardScreen.SetActive(true);
		btnExit.bIsBlocked = true;
	}
	
	public void HideDiscardScreen()
	{
		gDiscardScreen.SetActive(false);
		controller.ResetEditorState();
		btnExit.bIsBlocked = false;
	}
	
	public void DoSwitchToMainMenu()
	{
		btnExit.bIsBlocked = false;
		controller.ClearLevel();
		controller.mapData = null;
		controller.ShowMainMenuScreen();
	}
}

/*
 * Modal text-entry panel opened by a UI_INPUT_TEXT message that carries a result delegate and the
 * initial text. SetupInput blocks other input, raises DialogBlocking, shows the panel and selects
 * the input field. Done reverses those steps, passes the typed text to the delegate and restores
 * the selection that was current before the panel opened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasInputTextDialog : MonoBehaviour 
{
	public CanvasGroup group;
	
	private TextInputDelegate _delegate;
	
	public VolumeInputField input;
	public GameObject gInitialSelectedButton;
	public GameObject gPreviouslySelectedButton;
	
	public GameObject gBtnDone;
	
	public GameObject gPanel;
	
	private void OnEnable()
	{
		Messenger<TextInputDelegate, string>.AddListener( UIEvents.UI_INPUT_TEXT, SetupInput);
	}
	
	private void OnDisable()
	{
		Messenger<TextInputDelegate, string>.RemoveListener( UIEvents.UI_INPUT_TEXT,  SetupInput);
	}
	
	private void SetupInput(TextInputDelegate del, string sInitial)
	{	
		Messenger.Broadcast("BLOCK_INPUT");
		GameController.DialogBlocking = true;
		gPanel.SetActive(true);
		gPreviouslySelectedButton = EventSystem.current.currentSelectedGameObject;
		// Selection is set to the initial button here and to the input field at the end, so the
		// field is what ends up selected.
		EventSystem.current.SetSelectedGameObject(gInitialSelectedButton);
		_delegate = del;
		input.text = sInitial;
		group.alpha = 1;
		group.interactable = group.blocksRaycasts = true;
		
		EventSystem.current.SetSelectedGameObject(input.gameObject);
	}
	
	public void Done()
	{
		Messenger.Broadcast("UNBLOCK_INPUT");
		GameController.DialogBlocking = false;
		group.alpha = 0;
		group.interactable = group.blocksRaycasts = false;
		gPanel.SetActive(false);
		// Done relies on SetupInput having stored the delegate, and it runs after the panel is
		// already hidden.
		_delegate(input.text);
		EventSystem.current.SetSelectedGameObject(gPreviouslySelectedButton);
		
	}
}

/*
 * Drives a UI element from a named cInput button. Pressing the button selects the GameObject,
 * releasing it submits, and letting go after a highlight deselects it. BLOCK_INPUT and
 * UNBLOCK_INPUT messages toggle a blocked flag while the component is enabled. A button already
 * held when the component enables or unblocks is ignored until it is released, so one press cannot
 * act on two screens in a row.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UICanvasButtonController : MonoBehaviour {

	public string sButton;
	
	/// <summary>
	/// True while a press that began before this component could act is still down; Update waits
	/// for its release instead of reacting to it.
	/// </summary>
	private bool bButtonAlreadyHeld = false;
	public bool bIsBlocked = false;
	public bool bPreventBlock = false;
	private bool bIsHighlighted = false;
	
	public bool bPreventBounce = false;
	public bool IgnoreGlobalOverride = false;

	void OnEnable() {
		Messenger.AddListener("UNBLOCK_INPUT", Unblock);
		Messenger.AddListener("BLOCK_INPUT", Block);
		bIsBlocked = false;
		
		if (cInput.GetButton(sButton)) {
			bButtonAlreadyHeld = true;
			Debug.Log("Set bounce " + sButton);
		}
	}

	void OnDisable() {
		Messenger.RemoveListener("UNBLOCK_INPUT", Unblock);
		Messenger.RemoveListener("BLOCK_INPUT", Block);
	}

	void Block() {
		bIsBlocked = true;
	}
	
	void Unblock() {
		bIsBlocked = false;

		// Unless bPreventBounce is set, a press still held when input is unblocked counts as
		// already handled.
		if (!bPreventBounce && cInput.GetButton(sButton)) {
			bButtonAlreadyHeld = true;
		}
	}

	void Update() {
		// Ignore play button at different times
		if (name == "btnPlay" && EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.name.Contains("btnLevelInfo")) {
			return;
		}
		
		// Ignore these buttons if its a menu click
		if (ProgressionManager.IgnoreMenuAction && !IgnoreGlobalOverride) {
			return;
		}
		
		// Small buffer after closing a dialogue
		if (Time.time - ProgressionManager.LastDialogueHideTime <= 0.2f) {
			return;
		}
		
		// Runs before the block check, so a button released while blocked still loses its
		// highlight.
		if (bIsHighlighted && !cInput.GetButton(sButton)) {
			PointerEventData pData = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(base.gameObject, pData, ExecuteEvents.deselectHandler);
			bIsHighlighted = false;
		}
		
		if ( bIsBlocked && !bPreventBlock) {
			return;
		}
		
		if (bButtonAlreadyHeld) {
			if (!cInput.GetButton(sButton)) {
				bButtonAlreadyHeld = false;
				cInput.ConsumeEvent(sButton); // Consume input in queue, so next state does not think its held
			}
		} else {
			if ( cInput.GetButtonDown(sButton) ) {
				bIsHighlighted = true;

				PointerEventData pData = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(base.gameObject, pData, ExecuteEvents.selectHandler);
			}
			
			if ( cInput.GetButtonUp(sButton) ) {
				bIsHighlighted = false;
				
				PointerEventData pData = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(base.gameObject, pData, ExecuteEvents.submitHandler);
				cInput.ConsumeEvent(sButton);
			}
		}
	}
}

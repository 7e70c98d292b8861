/*
 * Click handler that either broadcasts the editor-open event, or announces an editor window by
 * name and switches the controller to the matching edit state.
 */
using UnityEngine;

public class UIBtnTriggerEvent : MonoBehaviour {

	public string EventToFire;
	public editorState stateToOpen;
	public GameController controller;

	public void OnClick()
	{
		if(EventToFire == "OPEN_EDITOR"){
			Messenger.Broadcast(EventToFire);
		}else{
			Messenger<string>.Broadcast("SHOW_EDITOR_WINDOW", EventToFire);
		    controller.changeEditState(stateToOpen);
		}
	}
}

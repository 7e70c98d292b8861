/*
 * Shows this object's children only while the announced editor window matches the EventToFire of
 * the UIBtnTriggerEvent on the same GameObject.
 */
using UnityEngine;

public class UIEditorButtonArrows : MonoBehaviour {
	private UIBtnTriggerEvent btnTrigger;
	// Use this for initialization
	void OnEnable () {
		btnTrigger = GetComponent<UIBtnTriggerEvent>();

		Messenger<string>.AddListener("SHOW_EDITOR_WINDOW", UpdateArrows);
	}

	void OnDisable() {
		Messenger<string>.RemoveListener("SHOW_EDITOR_WINDOW", UpdateArrows);
	}

	void UpdateArrows(string sEditorWindow) {
		if(sEditorWindow == btnTrigger.EventToFire){
			SetState(true);
		}else{
			SetState(false);
		}
	}
	
	void SetState(bool bActive)
	{
		foreach(Transform t in transform)
		{
			t.gameObject.SetActive(bActive);
		}
	}
}

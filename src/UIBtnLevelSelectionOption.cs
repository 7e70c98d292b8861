/*
 * Adds a click listener to the sibling Button on enable, and removes all of that Button's
 * listeners on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBtnLevelSelectionOption : MonoBehaviour
{
	public UILevelSelectScreen Controller;
	Button btn;

	void OnEnable(){
		if (btn == null)
			btn = GetComponent<Button>();

		btn.onClick.AddListener(BtnClicked);
	}

	void BtnClicked(){
	}

	void OnDisable(){
		btn.onClick.RemoveAllListeners();
	}
}

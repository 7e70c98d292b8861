/*
 * Holds a Button and lets callers attach click listeners to it, fetching the Button from this
 * object when unset; disabling clears every listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBtnCommonOption : MonoBehaviour
{
	public Button btn;

	void OnEnable()
	{
		if (btn == null)
			btn = GetComponent<Button>();
	}

	public void SetButtonAction(UnityAction action)
	{
		if (btn == null)
			btn = GetComponent<Button>();

		if (btn != null)
			btn.onClick.AddListener(action);
	}

	void OnDisable()
	{
		if (btn != null)
		{
			btn.onClick.RemoveAllListeners();
		}
	}

}

// Stand-in for the game's modified NGUI 2.x UIButtonKeys: arrow-key/click navigation between linked buttons; list entries tell their UILevelSelectScreen when selected.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected;
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;
	public int listIndex;
	public UILevelSelectScreen screen;

	void Start() { OnEnable(); }

	void OnEnable()
	{
		GameObject sel = UICamera.selectedObject;
		if (startsSelected && (sel == null || !sel.activeInHierarchy)) UICamera.selectedObject = gameObject;
	}

	void OnKey(KeyCode key)
	{
		if (!enabled) return;
		UIButtonKeys next = key == KeyCode.UpArrow ? selectOnUp : key == KeyCode.DownArrow ? selectOnDown
			: key == KeyCode.LeftArrow ? selectOnLeft : key == KeyCode.RightArrow ? selectOnRight : null;
		if (next != null && next.gameObject.activeInHierarchy) UICamera.selectedObject = next.gameObject;
	}

	void OnClick()
	{
		if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject;
	}

	// Lets the level list scroll so the selected entry stays in view.
	void OnSelect(bool isSelected)
	{
		if (isSelected && screen != null) screen.CheckDrag(listIndex);
	}
}

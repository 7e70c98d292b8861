/*
 * On click, passes iOffset to the window's IncrementValue.
 */
using UnityEngine;

public class UIArrowButton : MonoBehaviour {

	public UITargetWindow window;
	public int iOffset;

	void OnClick() {
		window.IncrementValue (iOffset);
	}
}

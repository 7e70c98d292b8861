/*
 * Places a marker at normalized canvas coordinates and dims or restores it through a CanvasGroup,
 * which OnEnable adds if the object has none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasMarker : MonoBehaviour {
	CanvasGroup group;
	RectTransform CanvasRect;
	RectTransform rectTransform;


	void OnEnable() {

		rectTransform = GetComponent<RectTransform>();
		group = GetComponent<CanvasGroup>();
		if (group == null) { group = gameObject.AddComponent<CanvasGroup>(); }
	}

	public void SetPosition(float x, float y) {
		if (CanvasRect==null) CanvasRect=GameObject.Find("Canvas").GetComponent<RectTransform>();
	
		// Maps 0..1 to an offset from the canvas centre: with width 800, x=0.75 gives 600-400=200.
		Vector2 pos = new Vector2(x * CanvasRect.sizeDelta.x - (CanvasRect.sizeDelta.x * 0.5f),
		 						  y * CanvasRect.sizeDelta.y - (CanvasRect.sizeDelta.y * 0.5f));

		rectTransform.anchoredPosition = pos;
	}

	public void deactivateMarker() {
		group.alpha = 0.3f;
	}

	public void activateMarker() {
		group.alpha = 1f;
	}


	
}

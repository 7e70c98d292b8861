/*
 * Level-select button that shows a map's name, completion marker and star rating, and scrolls its
 * ScrollRect to bring itself into view. Setup must run first, because it stores the map and scroll
 * references that OnSelect and CenterOnItem use. On selection, the button broadcasts the map and
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class UIBtnLevelSelection : Button
{
	public Text mapName;
	public Image[] stars;
	public Sprite filledBox;
	public Sprite emptyBox;
	public MapObject m_map;
	ScrollRect m_scroll;
	RectTransform m_scrollTransform;
	RectTransform m_MaskTransform;
	public GameObject gCompleted;

	public void Setup(MapObject map, ScrollRect scroll, RectTransform scrollTransform, RectTransform MaskTransform, bool bSelect){
		m_map = map;
		m_scroll = scroll;
		m_scrollTransform = scrollTransform;
		m_MaskTransform = MaskTransform;

		base.interactable = true;
		if (base.interactable){
			// A name containing #### is shown as its translation, prefixed with the number before
			// the first dash plus one; a name starting "3-" displays "4-".
			if (map.MapName.Contains("####")){
				int n = int.Parse(map.MapName.Substring(0, map.MapName.IndexOf('-'))) + 1;

				mapName.text = n + "-" + LanguagesDatabase.GetLanguageValue(map.MapName);
			} else {
				mapName.text = map.MapName;
			}
		} else
			mapName.text = "???????";

        mapName.text = mapName.text.Truncate(25);

		gCompleted.SetActive(ProgressionManager.IsMapComplete(map));

		// Activate stars
		for (int i = 0; i < 5; i++){
			// Core levels hide all five stars. Other levels fill stars up to MapStarRating, so a
			// rating of 3 fills the first three.
			if (map.IsCoreLevel){
				stars[i].gameObject.SetActive(false);
			}
			else
				stars[i].sprite = (map.MapStarRating < (i + 1)) ? emptyBox : filledBox;
		}

		// Selecting through the event system runs OnSelect, so the broadcast happens as it does
		// for user selection.
		if (bSelect) {
			CenterOnItem ((RectTransform)this.transform);
			PointerEventData pointer = new PointerEventData (UnityEngine.EventSystems.EventSystem.current); 
			ExecuteEvents.Execute (this.gameObject, pointer, ExecuteEvents.selectHandler);
		}
	}

	void SetRating(float rating){
		for (int i = 0; i < 5; i++) {
			stars [i].sprite = ((int)(0.5f + rating) < (i + 1)) ? emptyBox : filledBox;
		}
	}

	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		// Recentering is skipped while the left mouse button is held.
		if (!Input.GetMouseButton (0))
		{
			CenterOnItem ((RectTransform)this.transform);
		}

		Messenger<MapObject, UIBtnLevelSelection>.Broadcast(UIEvents.UI_LEVEL_SELECTION, m_map, this);
		base.OnSelect(eventData);
	}

	public void CenterOnItem (RectTransform target)
	{
		Vector2 maskSize = m_MaskTransform.rect.size * 0.5f;
		Vector2 viewportSize = m_scrollTransform.rect.size;

		// The target position, in the scroll transform's space and nudged by a quarter of the
		// target's size, is divided by the viewport size less half the mask. The result is then
		// offset by the mask's share of the viewport and clamped to 0–1.
		Vector2 pos = m_scrollTransform.InverseTransformPoint (target.position);

		// Local coordinates in content space
		Vector3 localPosition = pos;

		// Force to right to allow for the button to center on screen
		localPosition += (new Vector3 (target.rect.size.x, target.rect.size.y, 0) * 0.25f);

		// The delta position
		Vector2 centered = new Vector2(
			Mathf.Clamp01(localPosition.x / (viewportSize.x - maskSize.x)), 
			1 - Mathf.Clamp01(localPosition.y / -(viewportSize.y - maskSize.y)));

		Vector2 maskRatio = new Vector2(maskSize.x / viewportSize.x, maskSize.y / viewportSize.y);

		centered.x = centered.x - ((1 - centered.x) * maskRatio.x);
		centered.y = centered.y +  centered.y * maskRatio.y;

		// Limit positions to not scroll over bounds
		centered.x = Mathf.Clamp01(centered.x);
		centered.y = Mathf.Clamp01(centered.y);

		m_scroll.normalizedPosition = centered;
	}

	float Transtale01RangeToMinus11Range(float value){
		return value + ((1 - value) * -1);
	}
}

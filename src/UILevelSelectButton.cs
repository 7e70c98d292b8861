/*
 * Labels a level button from a map, points its key navigation at the play button, and on click
 * passes the map to the screen, so Setup must run first.
 */
using UnityEngine;

public class UILevelSelectButton : MonoBehaviour {
	
	public UILabel labelObj;
	public UILevelSelectScreen levelSelectScreen;
	
	
	private MapObject m_map;
	private int myIndex;
	
	// Use this for initialization
	public void Setup (MapObject map, UILevelSelectScreen uiScreen) {
		labelObj.text = DisplayName(map);
		m_map = map;
		levelSelectScreen = uiScreen;
		
		UIButtonKeys keys = GetComponent<UIButtonKeys>();
		// Only an unset right neighbour is filled, so links assigned in the editor stay.
		if(keys.selectOnRight == null){
			GameObject transitionButton = GameObject.Find("btnPlay");
			keys.selectOnRight = transitionButton.GetComponent<UIButtonKeys>();
			keys.selectOnClick = keys.selectOnRight; 
		}
	}
	
	// A core level's name is its number from one and its translated title.
	public static string DisplayName (MapObject map) {
		// For MapName "2-####x" the prefix "2" becomes 3, giving "3-" plus the translation looked
		// up by the whole name.
		return map.MapName.Contains("####") ? (int.Parse(map.MapName.Substring(0, map.MapName.IndexOf('-'))) + 1) + "-" + LanguagesDatabase.GetLanguageValue(map.MapName) : map.MapName;
	}
	
	void OnClick () {
		levelSelectScreen.ShowDescription(this, m_map);	
	}
	
}

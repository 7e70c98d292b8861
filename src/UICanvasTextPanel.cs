/*
 * Shows a modal dialogue panel in response to messenger show and hide events; while it is open,
 * play is paused, input is blocked and the cursor is visible. Text containing "####" is looked up
 * in the language database. DoText replaces each {TOKEN} with either a key name or a seven-space
 * gap, lets the text lay out again, and puts an action icon into each gap. Hiding the panel undoes
 * the pause and input block, then asks the progression manager whether to play more dialogue.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICanvasTextPanel : MonoBehaviour {

	public CanvasGroup group;
	public Text textArea;
	public GameController controller;
	public GameObject gBtn;
	float _openTime;
	List<GameObject> _icons;
	public GameObject gPanel;
	public float[] IconOffsets;
	public float IconCharScalar= 0.87f;
	public float IconLineheight = -10f;


	void OnEnable() {
		controller.textPanelVisible=false;
		group.alpha = 0;
		_openTime = Time.time;
		group.blocksRaycasts =  group.interactable = false;
		gPanel.SetActive (false);

		Messenger<string>.AddListener(UIEvents.UI_IN_GAME_SHOW_DIALOGUE,ShowTextPanel);
		Messenger.AddListener(UIEvents.UI_IN_GAME_HIDE_DIALOGUE, HideTextPanel);
	}

	void OnDisable() {
		Messenger<string>.RemoveListener(UIEvents.UI_IN_GAME_SHOW_DIALOGUE,ShowTextPanel);
		Messenger.RemoveListener(UIEvents.UI_IN_GAME_HIDE_DIALOGUE, HideTextPanel);
	}
	void ShowTextPanel(string sText) {
		// A second show while the panel is open is ignored; HideTextPanel clears this shared flag.
		if (controller.textPanelVisible==true) { return; }
		ProgressionManager.IgnoreMenuAction = true;
		_openTime = Time.time;
		controller.textPanelVisible = true;

		Cursor.visible = true;
		Messenger.Broadcast("BLOCK_INPUT", MessengerMode.DONT_REQUIRE_LISTENER);
		gPanel.SetActive (true);
		// DoText still runs under timeScale 0 because it only yields single frames and never waits
		// on scaled time.
		Time.timeScale=0;

		if (sText.Contains("####")) { textArea.text = LanguagesDatabase.GetLanguageValue(sText); } else { textArea.text = sText;}

		StartCoroutine (DoText (sText, textArea.text));

		group.alpha = 1;
		group.blocksRaycasts =  group.interactable = true;
		ProgressionManager.InterruptDialogue();

	}

	IEnumerator DoText( string original, string sTutorialText) {
		Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		this.textArea.text = sTutorialText;
		// Waits one frame so cachedTextGenerator reflects the new text's line breaks.
		yield return null;
		 
		if (_icons == null) { _icons = new List<GameObject>(); }

		string textcache = sTutorialText;
		foreach (var go in _icons) { Destroy(go); }
		_icons.Clear();

		List<string> markers = new List<string>();

		TextGenerator info = textArea.cachedTextGenerator;

		for (int i = 0; i < info.lineCount; ++i) {

			info = textArea.cachedTextGenerator;
			string strChunk ;
			// Each line's chunk runs from its start index to the next line's start; the last line
			// takes the rest.
			if (i < info.lineCount-1) {
				strChunk = textcache.Substring(info.lines[i].startCharIdx, info.lines[i + 1].startCharIdx - info.lines[i].startCharIdx);
			} else {strChunk = textcache.Substring(info.lines[i].startCharIdx); }

			MatchCollection matches = Regex.Matches(strChunk, @"{[A-Z]+}");

            foreach (Match match in matches)
            {
	            // Only tokens that became gaps are recorded, in order, so the second pass can pair
	            // each gap with its token through mPointer.
	            if (ProcessIcon(match.Value, ref textcache,ref strChunk,i,info)) {
	            	markers.Add(match.Value);
	            }
            }


		}


		if (markers.Count==0) {
			textArea.lineSpacing = 1;
			yield break;
		}
		textArea.lineSpacing = 1.2f;





		textArea.text = textcache;
		yield return null;

		int mPointer = 0;
		info = textArea.cachedTextGenerator;
		textcache = textArea.text;
		float estLength = 0;
		int markerIndex = 0;
		for (int i = 0; i < info.lineCount; ++i) {
			string strChunk ;
			if (i < info.lineCount-1) {
				strChunk = textcache.Substring(info.lines[i].startCharIdx, info.lines[i + 1].startCharIdx - info.lines[i].startCharIdx);
			} else {strChunk = textcache.Substring(info.lines[i].startCharIdx); }

			// A run of seven spaces marks a gap; each gap on the line is found in turn.
			int index = strChunk.IndexOf("       ");

			while (index !=-1) {
				markerIndex = info.lines[i].startCharIdx + index;
				estLength=0;
				// Adds up glyph widths from the line start through the gap's first space, then
				// divides by the canvas scale factor to get canvas units.
				for (int ii = info.lines[i].startCharIdx; ii<= markerIndex;ii++) {
					estLength+=(info.characters[ii].charWidth/canvas.scaleFactor); 
				}

				GameObject icon  = ProgressionManager.GetSpriteForAction(markers[mPointer]);

				if (icon!=null) {
					icon.transform.parent = textArea.transform;
					// Each icon sits 12 units past the summed width; y drops 22 units per line
					// below an offset of -11.
					icon.transform.localPosition = new Vector3(estLength+8+4,-11-(i*22),0);

					// At a screen height of 800 the scale factor is 0.8, and at 1080 it is 1.08.
					icon.transform.localScale *= ((((float)Screen.height)/800)*0.8f);
					
					_icons.Add(icon);
				}

				mPointer++;
				index = strChunk.IndexOf("       ", index + 7);
			}
		}

		yield return null;
	}

	/// <summary>
	/// After each replacement the whole text is rewritten, the line's chunk becomes its replacement
	/// for the next token on the line, and the canvas is forced to update, so the line indices
	/// match the new text. Returns true when a gap was left for an icon, which
	/// happens always with a gamepad, or on keyboard when the action is bound to the mouse;
	/// otherwise the keyboard key name is inserted.
	/// </summary>
	bool ProcessIcon(string rep,ref string strBase,ref string strChunk,int lineIndex,TextGenerator info) {
		if (ProgressionManager.GamePadActive==false) {
			if (ProgressionManager.IsActionBoundToMouse(rep)) {
				string sub = strChunk.Replace(rep, "       ");
				strBase = strBase.Replace(strChunk, sub);
				strChunk = sub;
				textArea.text = strBase;
				Canvas.ForceUpdateCanvases();
				return true;
			} 
			string strSub = strChunk.Replace(rep, ProgressionManager.GetKBActionForThing(rep));
			strBase = strBase.Replace(strChunk, strSub);
			strChunk = strSub;
			textArea.text = strBase;
			Canvas.ForceUpdateCanvases();
			return false;
		}

		string subconst = strChunk.Replace(rep, "       ");
		strBase = strBase.Replace(strChunk, subconst);
		strChunk = subconst;
		textArea.text = strBase;
		Canvas.ForceUpdateCanvases();
		return true;
	}

    public void HideTextPanel() {
		if (controller.textPanelVisible==false) { return; }
    	ProgressionManager.IgnoreMenuAction = false;
		Cursor.visible = false;
		Messenger.Broadcast("UNBLOCK_INPUT", MessengerMode.DONT_REQUIRE_LISTENER);
		gPanel.SetActive (false);
		controller.textPanelVisible=false;
		Time.timeScale=1;
		group.alpha = 0;
		group.blocksRaycasts =  group.interactable = false;
    	textArea.text = string.Empty;

    	ProgressionManager.CheckToPlayDialogue (0,(controller.currentMode == mode.playEditable));

    }
}

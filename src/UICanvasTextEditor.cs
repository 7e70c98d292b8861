/*
 * Lets the player edit the text object at the floor cursor's map position. TriggerText broadcasts
 * a text-input request with the current text and TextUpdated as its callback. TextUpdated writes
 * the result back and, when none exists there, first adds a new TextData at that position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICanvasTextEditor : UIEditorWindow
{
	public virtual void TriggerText() 
	{
		Messenger<TextInputDelegate, string>.Broadcast(UIEvents.UI_INPUT_TEXT,  TextUpdated, GetText());
	}

	protected virtual void ResetButton()
	{
		Debug.Log( "Set button  " + InitialSelectedButton );
		// Clearing the selection first makes the next call select the button afresh even if it was
		// already selected.
		EventSystem.current.SetSelectedGameObject( null );
		EventSystem.current.SetSelectedGameObject( InitialSelectedButton );
	}

	// Where the floor cursor stands on the map, and the text object placed there, if any.
	Vector3 CursorPosition
	{
		get
		{
			Vector3 cursor = GameController.Instance.floorCursor.transform.position;
			// Height is dropped, so a cursor at (3, 1.5, 4) matches text stored at (3, 0, 4).
			return new Vector3(cursor.x, 0, cursor.z);
		}
	}

	TextData CursorText
	{
		get
		{
			Vector3 position = CursorPosition;
			return GameController.Instance.mapData.LevelTextObjects.Find((TextData t) => { return t.vTextPosition == position; });
		}
	}

	protected virtual string GetText() 
	{
		TextData text = CursorText;
		return text == null ? string.Empty : text.sText;
	}

	protected virtual void TextUpdated(string sText)
	{
		TextData text = CursorText;
		if(text == null)
		{
			text = new TextData();
			text.vTextPosition = CursorPosition;
			GameController.Instance.mapData.LevelTextObjects.Add(text);
		}
		text.sText = sText;
	}
}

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
		EventSystem.current.SetSelectedGameObject( null );
		EventSystem.current.SetSelectedGameObject( InitialSelectedButton );
	}

	protected virtual string GetText() 
	{
		return string.Empty;
	}

	protected virtual void TextUpdated(string sText)
	{}
}

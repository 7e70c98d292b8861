/*
 * Holds per-controller sets of named button icons and picks the active set each frame from the
 * first connected joystick name. Instance lazily finds the scene object and calls Setup, which
 * defaults to the set at index 1. GetSprite searches the active set by exact name and returns null
 * when nothing matches.
 */
using UnityEngine;
using System;


[System.Serializable]
public class IconDefinition
{
	public string Name;
	public Sprite Sprite;
}

[System.Serializable]

public class SystemIconDefintion
{
	public string ControllerName;
	public IconDefinition[] Definitions;
}

public class UICanvasIcons : MonoBehaviour 
{
	private static UICanvasIcons _instance;
	
	public SystemIconDefintion[] Definitions;
	
	private SystemIconDefintion m_currentDefiniton;
	
	private string m_sCurrentController;
	
	public static UICanvasIcons Instance 
	{
	    get 
	    {
            if(_instance == null)
		    {
			    _instance = FindObjectOfType<UICanvasIcons>();
			    _instance.Setup();
		    }
		 	
		    return _instance;
	    }
	}
	
	public void Setup()
	{
		m_currentDefiniton = Definitions[1];
	}
	
	
	void Update()
	{
		string[] names = Input.GetJoystickNames ();
		if (names.Length > 0)
		{
			ProgressionManager.GamePadActive = false;
			foreach(SystemIconDefintion sid in Definitions)
			{
				// Matching is a case-insensitive substring test against the first joystick only;
				// the first set whose name matches wins.
				if(names[0].ToLower ().Contains(sid.ControllerName.ToLower ()))
				{
					ProgressionManager.GamePadActive = true;
					m_currentDefiniton = sid;
					return;
				}	
			}
			
			// An unmatched joystick name leaves the previously active set in place, with
			// GamePadActive left false.
			m_sCurrentController = names[0];
			return;
		}
		
		// With no joystick connected, the set at index 0 is used.
		m_currentDefiniton = Definitions[0];
		ProgressionManager.GamePadActive = false;
	}
	
	public Sprite GetSprite(string sButtonType)
	{
		foreach(IconDefinition id in m_currentDefiniton.Definitions)
		{
			if(id.Name == sButtonType)
			{
				return id.Sprite;
			}
		}
		return null;
	}
}

/*
 * Base class for the UI screens. ShowScreen activates the object, selects its initial button and
 * starts DoAnimateIn, which fires the in animation and waits one frame before calling
 * SetupCommonButtons. HideScreen clears the shared left and right buttons, starts the out
 * animation and returns AnimateOutTime, which the caller can use to time DoHide. Buttons and hints
 * are not drawn here; they are broadcast as Messenger events for a listener elsewhere to apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasScreen : MonoBehaviour
{	
	public UIScreens ScreenType;
	
	public float AnimateOutTime;
	
	public GameObject InitialSelectedButton;
	
	public Animator animator;

	public virtual void ShowScreen()
	{
		gameObject.SetActive(true);
		if(InitialSelectedButton != null)
		{
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
		}
		
		StartCoroutine(DoAnimateIn());
	}

	protected virtual IEnumerator DoAnimateIn()
	{
		if(animator != null)
		{
			animator.SetTrigger("AnimateIn");
		}
		
		// SetupCommonButtons runs one frame after activation, so subclass setup placed in it
		// happens after their OnEnable.
		yield return 0;
		SetupCommonButtons ();
	}
	
	
	public virtual void DoHide()
	{
		gameObject.SetActive(false);
	}

	public float HideScreen()
	{
		SetupLeftButton(null, null, false);
		SetupRightButton(null, null, false);
		if(animator != null)
		{
			animator.SetTrigger("AnimateOut");
		}
		return AnimateOutTime;
	}
	
	protected virtual void SetupCommonButtons()
	{
		// Default hints are scroll on the left and interact on the right; subclasses that call
		// base and then SetupHints replace them.
		SetupHints(LanguagesDatabase.GetLanguageValue("UI_HINT_SCROLL"), 
				   LanguagesDatabase.GetLanguageValue ("UI_INTERACT"), 
				   UICanvasIcons.Instance.GetSprite("Vertical"), 
				   UICanvasIcons.Instance.GetSprite("contextAction"));
	}
	
	protected virtual void SetupLeftButton(bool bIsActive)
	{ 
		// The bool-only overloads broadcast a null action and text, showing or hiding the button
		// without binding anything to it.
		SetupLeftButton(null, null, bIsActive);
	}
	
	protected virtual void SetupLeftButton(UnityEngine.Events.UnityAction action, string text, bool bIsActive = true)
	{
		Messenger<UnityEngine.Events.UnityAction, string, bool>.Broadcast(UIEvents.SETUP_COMMON_LEFT, action, text, bIsActive);
	}
	
	protected virtual void SetupRightButton(bool bIsActive)
	{
		SetupRightButton(null, null, bIsActive);
	}
	
	protected virtual void SetupRightButton(UnityEngine.Events.UnityAction action, string text, bool bIsActive = true)
	{
		Messenger<UnityEngine.Events.UnityAction, string, bool>.Broadcast(UIEvents.SETUP_COMMON_RIGHT, action, text, bIsActive);
	}	
	
	protected virtual void SetupHints(string sLeftHint, string sRightHint, Sprite leftIcon, Sprite rightIcon)
	{
		Messenger<string, string>.Broadcast(UIEvents.SETUP_COMMON_HINTS, sLeftHint, sRightHint);
		Messenger<Sprite, Sprite>.Broadcast(UIEvents.SETUP_COMMON_HINTS_ICONS, leftIcon, rightIcon);
	}
}

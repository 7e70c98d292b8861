/*
 * Fades an unlock notice in over about a second, holds it about a second, fades it out and then
 * destroys its object. Setup fills the title and description, resolving strings containing "####"
 * through LanguagesDatabase and showing others as given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UICanvasUnlock : MonoBehaviour 
{
	public CanvasGroup group; 
	public Text title;
	public Text description;

	IEnumerator Start()
	{
		group.alpha = 0;
		while(group.alpha < 1)
		{
			group.alpha += Time.deltaTime;
			yield return 0;
		}

		float fTime = 1.0f;
		while(fTime > 0)
		{
			fTime -= Time.deltaTime;
			yield return 0;
		}

		while(group.alpha > 0)
		{
			group.alpha -= Time.deltaTime;
			yield return 0;
		}

		Destroy( this.gameObject );
	}

	public void Setup(string sTitle, string sDescription)
	{
		if(sTitle.Contains("####"))
		{
			title.text = LanguagesDatabase.GetLanguageValue(sTitle);
		}
		else
		{
			title.text = sTitle;
		}

		if(sDescription.Contains("####"))
		{
			description.text = LanguagesDatabase.GetLanguageValue(sDescription);
		}
		else
		{
			description.text = sDescription;
		}
	}
}

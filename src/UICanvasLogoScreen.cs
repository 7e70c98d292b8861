/*
 * Logo screen that keeps the base setup but then clears both hint labels and icons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class UICanvasLogoScreen : UICanvasScreen
{		
	protected override void SetupCommonButtons ()
	{
		base.SetupCommonButtons ();
		SetupHints(string.Empty, string.Empty, null, null);
	}	
}

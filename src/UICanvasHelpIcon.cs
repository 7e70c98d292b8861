/*
 * Sets its Image sprite on each enable to the icon named by sButtonListner in the currently active
 * controller icon set.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICanvasHelpIcon :  MonoBehaviour
{
	private Image img;
	
	public string sButtonListner;
	
	
	void OnEnable ()
	{
		if(img == null)
		{
			img = GetComponent<Image>();
		}
		
		img.sprite = UICanvasIcons.Instance.GetSprite(sButtonListner);	
	}
	
	
	
}

/*
 * Opens the character customization panel through its static ShowPanel call when clicked.
 */
using UnityEngine; 

public class UIBtnStartCustomization : MonoBehaviour
{
	void OnClick()
	{
		UICharacterCustomizationPanel.ShowPanel();
	}
}

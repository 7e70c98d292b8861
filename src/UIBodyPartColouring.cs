/*
 * Keeps one body-part colour in sync across a row of swatch buttons, a set of materials and the
 * saved character customization. SetInitial reads the saved colour for the controller's player
 * prefab, or a fixed default, applies it to every target material and marks the matching swatch as
 * selected. Selected only previews a swatch colour on the materials. Save commits that colour as
 * the previous colour, and Discard puts the previous colour back on the materials. Highlight and
 * UnHighlight only swap status sprites, and the selected swatch always keeps its selected sprite.
 */
using System; 
using UnityEngine; 
using static SettingsManager; 

public class UIBodyPartColouring : MonoBehaviour {
	public UICanvasCustomizationButton[] Colors;
	/// <summary>
	/// Swatch whose colour is applied now; the sprite methods compare against it by reference.
	/// </summary>
	UICanvasCustomizationButton currentlySelectedColor;
	public Sprite selectedSprite;
	public Sprite highlightedSprite;
	public Sprite normalSprite;
	public Material[] targetMaterials;
	public string targetShaderProp;
	
	/// <summary>
	/// Last committed colour; Discard reverts to it and Save overwrites it.
	/// </summary>
	Color m_previousColor;
	Color m_selectedColor;

	public GameController controller;


	public void SetInitial ()
	{
		//get the saved color
		var customization = Settings.GetCharacterCustomization(controller.playerPrefab.name);
		m_previousColor = customization.GetColor(targetShaderProp); 
		// Color.clear is treated as no saved value, so the default colour is used instead.
		if (m_previousColor == Color.clear)
		{
			m_previousColor = new Color(211/255f,210/255f,226/255f); 
		}
		m_selectedColor = m_previousColor;

		for (int i = 0; i < targetMaterials.Length; ++i)
		{
			targetMaterials[i].SetColor(targetShaderProp,m_selectedColor); 
		}

		Debug.Log(controller.playerPrefab.name + " : " + targetShaderProp + " : " + m_selectedColor); 

		for (int i = 0; i < Colors.Length; ++i)
		{
			var colorButton = Colors[i]; 
			// Uses exact Color equality, so if no swatch matches, none is marked and
			// currentlySelectedColor keeps its old value, which is null on first use.
			if (colorButton.ColorPanel.color == m_selectedColor)
			{
				Selected(colorButton); 
				break; 
			}
		}
	}

	public void Highlight (UICanvasCustomizationButton button)
	{
		for (int i = 0; i < Colors.Length; ++i)
		{
			var colorButton = Colors[i]; 
			if (colorButton == button)
			{
				// A hovered swatch that is already selected keeps the selected sprite.
				if (currentlySelectedColor != colorButton)
					colorButton.StatusPanel.sprite = highlightedSprite; 
			}
			else
			{
				if (currentlySelectedColor != colorButton)
					colorButton.StatusPanel.sprite = normalSprite; 
				else
					colorButton.StatusPanel.sprite = selectedSprite; 
			}
		}
	}

	public void Selected (UICanvasCustomizationButton button)
	{
		for (int i = 0; i < Colors.Length; ++i)
		{
			var colorButton = Colors [i]; 
			
			if (colorButton == button)
			{
				m_selectedColor = colorButton.ColorPanel.color; 
				for (int j = 0; j < targetMaterials.Length; ++j)
				{
					targetMaterials[j].SetColor(targetShaderProp,m_selectedColor); 
				}
				colorButton.StatusPanel.sprite = selectedSprite; 
				currentlySelectedColor = colorButton; 
			}
			else
			{
				colorButton.StatusPanel.sprite = normalSprite; 
			}
		}
	}

	public void UnHighlight (UICanvasCustomizationButton button)
	{
		if (currentlySelectedColor != button)
		{
			button.StatusPanel.sprite = normalSprite; 
		}
		else
			button.StatusPanel.sprite = selectedSprite; 
	}

	Color GetColor (string sValue)
	{
		string[] values = sValue.Split(','); 
		float r = float.Parse (values [0]); 
		float g = float.Parse (values [1]); 
		float b = float.Parse (values [2]); 
		float a = float.Parse (values [3]); 
		return GetColor (r, g, b, a); 
	}

	Color GetColor (float r, float g, float b, float a)
	{
		return new Color (r, g, b, a); 
	}

	public void Save ()
	{		 
		m_previousColor = m_selectedColor; 
		// Stored under the prefab name and shader property, so each body-part panel keeps its own
		// entry.
		var customization = Settings.GetCharacterCustomization(controller.playerPrefab.name);
		customization.SetColor(targetShaderProp, m_previousColor); 
	}

	public void Discard () {
		// When targetMaterials is null, nothing is reverted and m_selectedColor stays unchanged.
		if (targetMaterials != null) {
			for (int i = 0; i < targetMaterials.Length; ++i) {
				targetMaterials [i].SetColor (targetShaderProp, m_previousColor); 
			}
			m_selectedColor = m_previousColor; 
		}
	}
}

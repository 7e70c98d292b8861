/*
 * Sends a swatch button's focus and pointer events to its UIBodyPartColouring panel before the
 * base Button handling runs. Hover or focus highlights the swatch, leaving or losing focus
 * unhighlights it, and a click or submit selects its colour. Gaining focus also scrolls the
 * ScrollRect so the button comes into view.
 */
using UnityEngine; 
using UnityEngine.UI;

/// <summary>
/// Customization button on character customization panel.
/// </summary>
public class UICanvasCustomizationButton : Button
{
	public UIBodyPartColouring			colouringPanel;

	public Image						ColorPanel;
	public Image						StatusPanel;

	public ScrollRect					m_scroll;
	public RectTransform				m_scrollTransform;
	public RectTransform				m_MaskTransform;

	public override void OnDeselect (UnityEngine.EventSystems.BaseEventData eventData)
	{
		colouringPanel.UnHighlight (this);
		base.OnDeselect (eventData);
	}

	public override void OnSelect (UnityEngine.EventSystems.BaseEventData eventData)
	{
		CenterOnItem(transform as RectTransform); 
		colouringPanel.Highlight (this);
		base.OnSelect (eventData);
		
	}

	public override void OnSubmit (UnityEngine.EventSystems.BaseEventData eventData)
	{
		colouringPanel.Selected (this); 
		base.OnSubmit (eventData);
	}

	public override void OnPointerEnter (UnityEngine.EventSystems.PointerEventData eventData)
	{
		colouringPanel.Highlight (this);
		base.OnPointerEnter (eventData);
	}

	public override void OnPointerExit (UnityEngine.EventSystems.PointerEventData eventData)
	{
		colouringPanel.UnHighlight (this);
		base.OnPointerExit (eventData);
	}

	public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		colouringPanel.Selected (this);
		base.OnPointerClick (eventData);
	}

	public void CenterOnItem(RectTransform target)
	{
		Vector2 maskSize = m_MaskTransform.rect.size * 0.5f;
		Vector2 viewportSize = m_scrollTransform.rect.size;
		// Gets the button's position in the scroll transform's local space. Content below the top
		// has a negative y.
		var targetPosition = m_scrollTransform.InverseTransformPoint( target.position);
		//adjust for half size of the target
		targetPosition += new Vector3( target.rect.size.x, target.rect.size.y, 0) * 0.25f;

		// Worked example: viewport width 1000 and mask width 400 give a span of 800, so x = 400
		// maps to 0.5. The y value is divided by a negative span and then flipped, because a
		// normalized y of 1 is the top.
		Vector2 nPos = new Vector2(
			Mathf.Clamp01( targetPosition.x / (viewportSize.x - maskSize.x)),
			1f - Mathf.Clamp01( targetPosition.y / -(viewportSize.y - maskSize.y)));
		// With mask half-width 200 and viewport 1000, offset.x is 0.2, so nPos.x of 0.5 becomes
		// 0.5 - 0.5 * 0.2 = 0.4.
		Vector2 offset = new Vector2( maskSize.x / viewportSize.x, maskSize.y / viewportSize.y);
		nPos.x -= (1f - nPos.x) * offset.x;
		nPos.y += nPos.y * offset.y;


		// Clamped again because the offset shift can push y above 1.
		nPos.x = Mathf.Clamp01( nPos.x);
		nPos.y = Mathf.Clamp01( nPos.y);
		
		m_scroll.normalizedPosition = nPos;
	}

	float Transtale01RangeToMinus11Range (float value)
	{
		return value + (1 - value) * -1;
	}
}

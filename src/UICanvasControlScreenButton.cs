/*
 * Button that scrolls its ScrollRect when selected so that it comes into view. Setup must supply
 * the scroll view, its content and its mask before the first selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasControlScreenButton : Button
{
	private ScrollRect m_scroll;
	private RectTransform m_scrollTransform;
	private RectTransform m_MaskTransform;

	public void Setup(ScrollRect scroll, RectTransform scrollTransform, RectTransform maskTransform)
	{
		m_scroll = scroll;
		m_scrollTransform = scrollTransform;
		m_MaskTransform = maskTransform;
	}

	public override void OnSelect(BaseEventData eventData)
	{
		CenterOnItem(transform as RectTransform);
		base.OnSelect(eventData);
	}

	public void CenterOnItem(RectTransform target)
	{
		Vector2 _vMaskSize = m_MaskTransform.rect.size * 0.5f;
		Vector2 _vScrollSize = m_scrollTransform.rect.size;
		Vector3 _vScrollPosition = m_scrollTransform.InverseTransformPoint(target.position);
		_vScrollPosition += new Vector3(target.rect.size.x, target.rect.size.y, 0) * 0.25f;

		// The position inside the content, divided by content size less half the mask, gives a
		// 0..1 ratio. The y ratio is negated and then flipped, since normalized y of 1 is the top.
		// Example: with content 1000 high, mask 400 and offset y -390, the ratio is 390/800 =
		// 0.4875. Flipped, that is 0.5125, and adding 0.5125 × 0.2 gives 0.615.
		Vector2 _vMovePosition = new Vector2(Mathf.Clamp01(_vScrollPosition.x / (_vScrollSize.x - _vMaskSize.x)),
		                                     1.0f - Mathf.Clamp01(_vScrollPosition.y / -(_vScrollSize.y - _vMaskSize.y)));

		Vector2 _vPercentageMask = new Vector2(_vMaskSize.x / _vScrollSize.x, _vMaskSize.y / _vScrollSize.y);

		_vMovePosition.x -= (1.0f - _vMovePosition.x) * _vPercentageMask.x;
		_vMovePosition.y += (_vMovePosition.y) * _vPercentageMask.y;

		_vMovePosition.x = Mathf.Clamp01(_vMovePosition.x);
		_vMovePosition.y = Mathf.Clamp01(_vMovePosition.y);

		m_scroll.normalizedPosition = _vMovePosition;
	}

	private float Transtale01RangeToMinus11Range(float value)
	{
		return value + (1 - value) * -1;
	}
}

/*
 * Gives a separate label object colour tweens alongside the button's own. Enabling snaps the label
 * to the default colour. State changes choose the default or disabled colour. Hover and press fade
 * toward their colours only while the component is enabled, then defer to the base button.
 */
using UnityEngine;

//*** This thing lets you set the tweening properties of a button's LABEL

public class UIButtonTextColor : UIButton
{
	public Color txtHover;
	public Color txtPressed;
	public Color txtDefaultColor;
	public Color txtDisabledColor;

	public GameObject txtTarget;
	
	protected override void OnEnable ()
	{
		base.OnEnable();

		var tw = TweenColor.Begin(txtTarget, 0.15f, txtDefaultColor);
		// Setting the colour and disabling the tween just started makes the change instant instead
		// of a fade.
		tw.color = txtDefaultColor;
		tw.enabled = false;
	}
	
	// Update the button's state
	public override void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (txtTarget)
		{
			Color toColor = shouldBeEnabled ? txtDefaultColor : txtDisabledColor;

			var tw = TweenColor.Begin(txtTarget, 0.15f, toColor);
			if (immediate)
			{
				tw.color = toColor;
				tw.enabled = false;
			}
		}
		base.UpdateColor(shouldBeEnabled, immediate);
	}
	
	public override void OnHover (bool isOver)
	{
		Color toColor = isOver ? txtHover : txtDefaultColor;

		if (base.enabled)
		{
			TweenColor.Begin(txtTarget, duration, toColor);
			
			mHighlighted = isOver;
		}
		
		base.OnHover(isOver);
	}
 

	public override void OnPress (bool isPressed)
	{
		// On release, the label returns to the hover colour if the pointer is still over the
		// button, otherwise to the default colour.
		Color pressed = isPressed ? txtPressed : UICamera.IsHighlighted(gameObject) ? txtHover : txtDefaultColor;


		if (base.enabled)
		{
			TweenColor.Begin(txtTarget, duration, pressed);

		}

		base.OnPress(isPressed);
	}
}

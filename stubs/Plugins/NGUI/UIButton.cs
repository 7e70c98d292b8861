// Stand-in for NGUI 2.x UIButtonColor and UIButton: hover/press/disabled colour tweens on the target widget (UpdateColor virtual, as the game needs).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.grey;
	public float duration = 0.2f;
	protected Color mColor;
	protected bool mStarted;
	protected bool mHighlighted;
	bool mInit;

	// The colour the target had when the button started.
	public Color defaultColor { get { Init(); return mColor; } set { Init(); mColor = value; } }

	protected void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mColor = w.color;
	}

	protected virtual void Start()
	{
		mStarted = true;
		Init();
	}

	protected virtual void OnEnable()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

	// Snap the target back to its default colour.
	protected virtual void OnDisable()
	{
		if (!mStarted || tweenTarget == null) return;
		TweenColor tc = tweenTarget.GetComponent<TweenColor>();
		if (tc == null) return;
		tc.color = mColor;
		tc.enabled = false;
	}

	public virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : UICamera.IsHighlighted(gameObject) ? hover : mColor);
	}

	// Keyboard/controller selection highlights like hovering.
	protected virtual void OnSelect(bool isSelected)
	{
		OnHover(isSelected);
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;
	bool mDisabled;

	/// <summary>
	/// The enabled state is a private flag here, and every set recolours; in NGUI it is the
	/// collider's enabled flag, so a button without a collider reads as disabled, and the colour
	/// changes only when the state does.
	/// </summary>
	public bool isEnabled
	{
		get { return !mDisabled; }
		set
		{
			mDisabled = !value;
			UpdateColor(value, false);
		}
	}

	protected override void OnEnable()
	{
		if (isEnabled) base.OnEnable();
		else UpdateColor(false, true);
	}

	public override void OnHover(bool isOver)
	{
		if (isEnabled) base.OnHover(isOver);
	}

	public override void OnPress(bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	public virtual void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		Color c = shouldBeEnabled ? mColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (!immediate) return;
		tc.color = c;
		tc.enabled = false;
	}
}

// Stand-in for NGUI 2.x UITweener, TweenAlpha, TweenColor and the game's TweenAlphaRecursive: linear tweens on unscaled time.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);
	public OnFinished onFinished;
	public float duration = 1f;
	public float tweenFactor;
	int mDir = 1;

	protected void Update()
	{
		tweenFactor = duration > 0f ? Mathf.Clamp01(tweenFactor + mDir * Time.unscaledDeltaTime / duration) : (mDir > 0 ? 1f : 0f);
		OnUpdate(tweenFactor);
		// Only the play-once style exists here, so each run ends and disables itself; NGUI also
		// has loop and ping-pong styles, which keep running.
		if (mDir > 0 ? tweenFactor >= 1f : tweenFactor <= 0f)
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
		}
	}

	protected abstract void OnUpdate(float factor);

	public void Play(bool forward)
	{
		mDir = forward ? 1 : -1;
		enabled = true;
	}

	// Adds or reuses the tween on go and restarts it forward from factor 0.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		t.duration = duration;
		t.tweenFactor = 0f;
		t.Play(true);
		return t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	// Drives the widget on this object, else its UIPanel.
	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			UIPanel p = GetComponent<UIPanel>();
			return w != null ? w.alpha : p != null ? p.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			UIPanel p = GetComponent<UIPanel>();
			if (w != null) w.alpha = value;
			else if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.alpha;
		t.to = alpha;
		return t;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	Color mColor = Color.white;

	/// <summary>
	/// Only a UIWidget is recoloured here; NGUI's TweenColor falls back to a renderer's material
	/// colour or a light's colour when there is no widget.
	/// </summary>
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor t = Begin<TweenColor>(go, duration);
		t.from = t.color;
		t.to = color;
		return t;
	}
}

// Fades every widget under the object (inactive ones too) from its own alpha to one target alpha.
public class TweenAlphaRecursive : UITweener
{
	public float to = 1f;
	UIWidget[] mWidgets = new UIWidget[0];
	float[] mFrom = new float[0];

	protected override void OnUpdate(float factor)
	{
		for (int i = 0; i < mWidgets.Length; i++)
			if (mWidgets[i] != null) mWidgets[i].alpha = Mathf.Lerp(mFrom[i], to, factor);
	}

	public static TweenAlphaRecursive Begin(GameObject go, float duration, float alpha)
	{
		TweenAlphaRecursive t = Begin<TweenAlphaRecursive>(go, duration);
		t.to = alpha;
		t.mWidgets = go.GetComponentsInChildren<UIWidget>(true);
		t.mFrom = Array.ConvertAll(t.mWidgets, w => w.alpha);
		return t;
	}
}

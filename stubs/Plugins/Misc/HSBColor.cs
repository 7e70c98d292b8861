// Stand-in for the community HSBColor helper: a colour as hue, saturation, brightness and alpha (all 0..1),
// converted to and from RGB.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a = 1f) { this.h = h; this.s = s; this.b = b; this.a = a; }

	public static HSBColor FromColor(Color c)
	{
		float max = System.Math.Max(c.r, System.Math.Max(c.g, c.b)), min = System.Math.Min(c.r, System.Math.Min(c.g, c.b)), d = max - min;
		float hue = 0f;
		if (d > 0f)
		{
			if (max == c.r) hue = (c.g - c.b) / d;
			else if (max == c.g) hue = 2f + (c.b - c.r) / d;
			else hue = 4f + (c.r - c.g) / d;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? d / max : 0f, max, c.a);
	}

	public Color ToColor()
	{
		// Hue wraps round, so 1 is red again.
		float hh = (h - (float)System.Math.Floor(h)) * 6f, f = hh - (int)hh;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch ((int)hh)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}

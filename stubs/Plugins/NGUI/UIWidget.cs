// Stand-in for NGUI 2.x UIWidget, UILabel, UISprite and UIPanel: widget colour/alpha, label text, sprite name, panel alpha and clip range.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// Own alpha times the alpha of every UIPanel from this object up to the root.
	public float finalAlpha
	{
		get
		{
			float a = color.a;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) a *= p.alpha;
			}
			return a;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	// Clip region: centre x, centre y, width, height in the panel's local space.
	public Vector4 clipRange;
}

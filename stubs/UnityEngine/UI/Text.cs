// Stand-in for UnityEngine.UI.Text, Font, TextAnchor and TextGenerator: a plain fixed-width layout (each character fontSize*0.5 wide, word wrap at the rect width).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Font : Object
	{
		public Font() { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	public struct UICharInfo
	{
		public Vector2 cursorPos;
		public float charWidth;
	}

	// Lines and characters in pixels (canvas units times pixelsPerUnit); one UICharInfo per character, newlines included (zero width).
	public sealed class TextGenerator
	{
		readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
		readonly List<UICharInfo> m_Chars = new List<UICharInfo>();

		public IList<UILineInfo> lines { get { return m_Lines; } }
		public IList<UICharInfo> characters { get { return m_Chars; } }
		public int lineCount { get { return m_Lines.Count; } }

		internal void Populate(string text, int fontSize, float lineSpacing, TextAnchor anchor, Rect rect, float ppu)
		{
			m_Lines.Clear();
			m_Chars.Clear();
			float cw = fontSize * 0.5f * ppu, lh = fontSize * lineSpacing * ppu, maxW = rect.width * ppu;
			// Line starts: after each '\n'; a non-space character that would overflow moves the line's last word (or itself) down.
			var starts = new List<int> { 0 };
			int ls = 0, sp = -1;
			float x = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\n') { starts.Add(ls = i + 1); x = 0; sp = -1; continue; }
				if (c != ' ' && maxW > 0 && x + cw > maxW && i > ls)
				{
					starts.Add(ls = sp >= ls ? sp + 1 : i);
					x = (i - ls) * cw;
					sp = -1;
				}
				if (c == ' ') sp = i;
				x += cw;
			}
			int col = (int)anchor % 3, row = (int)anchor / 3;
			float top = rect.yMax * ppu - (rect.height * ppu - starts.Count * lh) * row / 2;
			for (int k = 0; k < starts.Count; k++)
			{
				int s = starts[k], e = k + 1 < starts.Count ? starts[k + 1] : text.Length, v = e;
				while (v > s && (text[v - 1] == '\n' || text[v - 1] == ' ')) v--;
				float y = top - k * lh, x0 = rect.xMin * ppu + (maxW - (v - s) * cw) * col / 2;
				m_Lines.Add(new UILineInfo { startCharIdx = s });
				for (int i = s; i < e; i++)
					m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x0 + (i - s) * cw, y), charWidth = text[i] == '\n' ? 0 : cw });
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] protected string m_Text = "";
		readonly TextGenerator m_Cache = new TextGenerator();

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value)) value = "";
				if (m_Text == value) return;
				m_Text = value;
				SetAllDirty();
			}
		}
		public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; SetAllDirty(); } }
		float pixelsPerUnit { get { var c = canvas; return c ? c.scaleFactor : 1f; } }

		// The layout of the current text in the current rect (brought up to date if a rebuild is pending).
		public TextGenerator cachedTextGenerator { get { if (dirty) Rebuild(); return m_Cache; } }

		// Lays the text out, then one quad per character (six stream vertices each, as mesh effects expect).
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			var rt = rectTransform;
			float ppu = pixelsPerUnit;
			m_Cache.Populate(m_Text, m_FontSize, m_LineSpacing, m_Alignment, rt ? rt.rect : new Rect(), ppu);
			foreach (var c in m_Cache.characters)
				AddQuad(vh, c.cursorPos.x / ppu, c.cursorPos.y / ppu - m_FontSize, (c.cursorPos.x + c.charWidth) / ppu, c.cursorPos.y / ppu);
		}
	}
}

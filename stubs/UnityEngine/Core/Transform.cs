// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local/world pose, anchors and rects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		internal Transform() { }

		// RectTransform derives the local x/y from its anchors.
		internal virtual Vector3 LocalPos { get { return lp; } set { lp = value; } }

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == par) return;
			for (var t = parent; t != null; t = t.par) if (t == this) { Debug.LogError("Cannot make a transform its own ancestor."); return; }
			Vector3 pos = position, sc = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (par != null) par.kids.Remove(this);
			par = parent;
			if (parent != null) parent.kids.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				localScale = parent == null ? sc : Div(sc, parent.lossyScale);
			}
			bool now = go.activeInHierarchy;
			if (was != now) { if (now) Behaviour.Activate(go); else Behaviour.Deactivate(go); }
			Changed();
		}
		internal virtual void Changed() { }

		public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= kids.Count) throw new UnityException("Transform child out of bounds");
			return kids[index];
		}
		// Name or path "a/b"; inactive children are found too.
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var k in t.kids) if (k.go.name == part) { next = k; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// Enumerates a copy of the child list taken at this call, so reparenting or destroying
		/// children inside a foreach neither skips nor repeats any, unlike Unity, whose enumerator
		/// reads GetChild by index as it goes.
		/// </summary>
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

		List<Transform> Siblings()
		{
			if (par != null) return par.kids;
			var r = new List<Transform>();
			foreach (var g in EngineHost.Objects()) if (g.tr.par == null && g.assetRoot == go.assetRoot) r.Add(g.tr);
			return r;
		}
		public int GetSiblingIndex() { return Siblings().IndexOf(this); }

		public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; } }
		public Vector3 position
		{
			get { return par == null ? LocalPos : par.TransformPoint(LocalPos); }
			set { LocalPos = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = LocalPos + lr * Vector3.Scale(ls, p);
			return par == null ? v : par.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - LocalPos), ls);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }

		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f);
		Vector2 lastSize;
		static int screenW, screenH;

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; Changed(); } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; Changed(); } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; Changed(); } }
		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		// A root (a canvas) is sized by the screen, and its sizeDelta is that size.
		public Vector2 sizeDelta { get { return par == null ? rect.size : m_SizeDelta; } set { m_SizeDelta = value; Changed(); } }
		public Vector2 offsetMin
		{
			get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set { var d = value - offsetMin; m_SizeDelta -= d; m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); Changed(); }
		}
		public Vector2 offsetMax
		{
			get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set { var d = value - offsetMax; m_SizeDelta += d; m_AnchoredPosition += Vector2.Scale(d, m_Pivot); Changed(); }
		}

		// Size = sizeDelta + anchor span of the parent rect; a root takes the screen size. Origin at -pivot.
		public Rect rect
		{
			get
			{
				var p = par as RectTransform;
				var s = p == null ? new Vector2(Screen.width, Screen.height) : m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, p.rect.size);
				return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
			}
		}

		// The pivot sits at anchoredPosition from the anchor reference point in the parent's rect.
		internal override Vector3 LocalPos
		{
			get { var a = AnchorRef(); return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, lp.z); }
			set { lp.z = value.z; var a = AnchorRef(); m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y); }
		}
		Vector2 AnchorRef()
		{
			var p = par as RectTransform;
			if (p == null) return Vector2.zero;
			var r = p.rect;
			var f = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
			return r.position + Vector2.Scale(f, r.size);
		}

		// Sends OnRectTransformDimensionsChange to this object's behaviours and on down the children whose size changed.
		internal override void Changed()
		{
			var s = rect.size;
			if (s != lastSize)
			{
				lastSize = s;
				if (go.activeInHierarchy) SendDimensionsChange();
			}
			foreach (var k in kids.ToArray()) k.Changed();
		}

		internal void SendDimensionsChange()
		{
			foreach (var c in go.comps.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.awoken && !b.m_Destroyed) b.Call(Messages.For(b.GetType()).OnRectTransformDimensionsChange);
			}
		}

		// Called once a frame: a new screen size changes every root rect.
		internal static void CheckScreen()
		{
			if (Screen.width == screenW && Screen.height == screenH) return;
			screenW = Screen.width; screenH = Screen.height;
			foreach (var g in EngineHost.Objects()) if (g.tr.par == null && g.tr is RectTransform) g.tr.Changed();
		}

		internal void CopyFrom(RectTransform o)
		{
			m_AnchorMin = o.m_AnchorMin; m_AnchorMax = o.m_AnchorMax; m_Pivot = o.m_Pivot;
			m_AnchoredPosition = o.m_AnchoredPosition; m_SizeDelta = o.m_SizeDelta;
			lastSize = rect.size;
		}
		internal void Init(Vector3 local) { LocalPos = local; lastSize = rect.size; }
	}
}

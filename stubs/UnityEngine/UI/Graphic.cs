// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, LayoutElement and the mesh pipeline (UIVertex, VertexHelper, IMeshModifier, BaseMeshEffect).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Only position is kept here, whereas Unity's UIVertex also carries color, normal, tangent and
	/// texture coordinates.
	/// </summary>
	public struct UIVertex
	{
		public Vector3 position;
	}
}

namespace UnityEngine.UI
{
	// Mesh under construction: vertices plus triangle indices.
	public class VertexHelper
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		public void AddTriangle(int a, int b, int c) { m_Indices.Add(a); m_Indices.Add(b); m_Indices.Add(c); }

		public void AddUIVertexQuad(UIVertex[] quad)
		{
			int n = m_Verts.Count;
			m_Verts.AddRange(quad);
			AddTriangle(n, n + 1, n + 2);
			AddTriangle(n + 2, n + 3, n);
		}

		// One vertex per triangle corner (six per quad).
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices) stream.Add(m_Verts[i]);
		}

		// The mesh becomes the given triangle stream (it replaces the current content).
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			Clear();
			for (int i = 0; i < verts.Count; i++) { m_Verts.Add(verts[i]); m_Indices.Add(i); }
		}
	}

	public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		Graphic m_Graphic;
		protected BaseMeshEffect() { }
		protected Graphic graphic { get { return m_Graphic ? m_Graphic : (m_Graphic = GetComponent<Graphic>()); } }
		protected override void OnEnable() { base.OnEnable(); if (graphic) graphic.SetVerticesDirty(); }
		protected override void OnDisable() { if (graphic) graphic.SetVerticesDirty(); base.OnDisable(); }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public abstract class Graphic : UIBehaviour
	{
		// Graphics waiting for a rebuild; Canvas.ForceUpdateCanvases (or a reader needing fresh data) rebuilds them.
		static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		bool m_Dirty = true;
		VertexHelper m_Mesh;

		public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual Texture mainTexture { get { return null; } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { m_Dirty = true; if (IsActive()) s_Dirty.Add(this); }

		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
		protected override void OnDisable() { s_Dirty.Remove(this); base.OnDisable(); }
		protected override void OnRectTransformDimensionsChange() { SetAllDirty(); }

		internal bool dirty { get { return m_Dirty; } }

		// Regenerates the mesh: OnPopulateMesh, then every IMeshModifier on the object.
		internal void Rebuild()
		{
			m_Dirty = false;
			s_Dirty.Remove(this);
			if (m_Mesh == null) m_Mesh = new VertexHelper();
			m_Mesh.Clear();
			OnPopulateMesh(m_Mesh);
			foreach (var c in GetComponents<Component>())
				if (c is IMeshModifier) ((IMeshModifier)c).ModifyMesh(m_Mesh);
		}

		// Default mesh: one quad over the rect.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var rt = rectTransform;
			if (rt == null) return;
			var r = rt.rect;
			AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax);
		}

		internal static void AddQuad(VertexHelper vh, float x0, float y0, float x1, float y1)
		{
			var q = new UIVertex[4];
			q[0].position = new Vector3(x0, y1);
			q[1].position = new Vector3(x1, y1);
			q[2].position = new Vector3(x1, y0);
			q[3].position = new Vector3(x0, y0);
			vh.AddUIVertexQuad(q);
		}

		internal static void RebuildDirty()
		{
			foreach (var g in new List<Graphic>(s_Dirty)) if (g) g.Rebuild();
			s_Dirty.Clear();
		}

		internal static void DirtyUnder(Canvas c)
		{
			foreach (var g in c.GetComponentsInChildren<Graphic>()) g.SetVerticesDirty();
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		/// <summary>
		/// Unity's Image.Type also has Sliced and Tiled, so Filled has a different numeric value
		/// there, and Unity's FillMethod also has Radial90 and Radial180.
		/// </summary>
		public enum Type { Simple, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial360 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; SetVerticesDirty(); } }

		// A filled horizontal/vertical image covers only fillAmount of its rect; radial fills keep the full quad.
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			var rt = rectTransform;
			if (rt == null) return;
			var r = rt.rect;
			float x1 = r.xMax, y1 = r.yMax;
			// Fills here always grow from the left or bottom edge, and radial fills are not cut,
			// whereas Unity's Image honours fillOrigin and cuts radial fills into a wedge.
			if (m_Type == Type.Filled && m_FillMethod == FillMethod.Horizontal) x1 = r.xMin + r.width * m_FillAmount;
			if (m_Type == Type.Filled && m_FillMethod == FillMethod.Vertical) y1 = r.yMin + r.height * m_FillAmount;
			if (m_Type != Type.Filled || m_FillAmount > 0) AddQuad(vh, r.xMin, r.yMin, x1, y1);
		}
	}

	public class RawImage : MaskableGraphic
	{
		/// <summary>
		/// This RawImage has no uvRect, unlike Unity's.
		/// </summary>
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
		public override Texture mainTexture { get { return m_Texture; } }
	}

	// Layout hints for layout groups (-1 = not set).
	public class LayoutElement : UIBehaviour
	{
		/// <summary>
		/// Setting these here marks no layout for rebuild, and Unity's flexible sizes, ignoreLayout
		/// and layoutPriority are absent.
		/// </summary>
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1;

		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}
}

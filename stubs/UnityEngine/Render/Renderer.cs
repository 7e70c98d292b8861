// Stand-in for UnityEngine.Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Light and Rendering.ShadowCastingMode: data holders with Unity's instancing rules (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Only Off and On exist here; Unity also defines TwoSided and ShadowsOnly.
	/// </summary>
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true, m_Receive = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] ShadowCastingMode m_Cast = ShadowCastingMode.On;
		[NonSerialized] bool instanced;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		// Set by the frame loop's render phase.
		public bool isVisible { get; internal set; }
		public ShadowCastingMode shadowCastingMode { get { return m_Cast; } set { m_Cast = value; } }
		public bool receiveShadows { get { return m_Receive; } set { m_Receive = value; } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); instanced = false; } }
		// First access replaces the shared materials with copies owned by this renderer.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
					instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; instanced = true; }
		}
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) { m_Materials = new[] { new Material(Shader.Find("Standard")) }; instanced = true; }
				return materials[0];
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] bool owned;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; owned = false; } }
		// Reading gives a copy owned by this filter (made once), as Unity does; assigning makes the mesh this filter's own.
		public Mesh mesh
		{
			get
			{
				if (!owned) { m_Mesh = m_Mesh != null ? m_Mesh.Copy(m_Mesh.name + " Instance") : new Mesh(); owned = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; owned = true; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		Vector2[] uv0 = new Vector2[0];
		Color[] col = new Color[0];
		int[] tri = new int[0];
		public int vertexCount { get { return v.Length; } }
		public Vector3[] vertices
		{
			get { return (Vector3[])v.Clone(); }
			set
			{
				v = (Vector3[])value.Clone();
				if (uv0.Length != v.Length) uv0 = new Vector2[0];
				if (col.Length != v.Length) col = new Color[0];
				RecalculateBounds();
			}
		}
		public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { if (Fits(value.Length, "uv")) uv0 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])col.Clone(); } set { if (Fits(value.Length, "colors")) col = (Color[])value.Clone(); } }
		public int[] triangles
		{
			get { return (int[])tri.Clone(); }
			set
			{
				if (value.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
				foreach (var i in value)
					if (i < 0 || i >= v.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
				tri = (int[])value.Clone();
			}
		}
		bool Fits(int len, string what)
		{
			if (len == 0 || len == v.Length) return true;
			Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
			return false;
		}
		public void Clear() { v = new Vector3[0]; uv0 = new Vector2[0]; col = new Color[0]; tri = new int[0]; }
		// A mesh here keeps no normals or bounds (nothing reads them back), so there is nothing to recalculate.
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		// A member-wise copy: the arrays are never written in place, so sharing them is safe.
		internal Mesh Copy(string newName)
		{
			var m = (Mesh)CloneAsset();
			m.name = newName;
			return m;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader, cached so that the same name always gives the same object;
		/// Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Vector4> vecs = new Dictionary<string, Vector4>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; vecs["_Color"] = Color.white; }
		public Material(Material source) { name = source.name; CopyFrom(source); }
		void CopyFrom(Material s)
		{
			shader = s.shader;
			vecs = new Dictionary<string, Vector4>(s.vecs);
		}
		internal override Object CloneAsset() { var m = (Material)base.CloneAsset(); m.CopyFrom(this); return m; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color c) { vecs[propertyName] = c; }
		public Color GetColor(string propertyName) { Vector4 v; return vecs.TryGetValue(propertyName, out v) ? (Color)v : new Color(0, 0, 0, 0); }
		public void SetVector(string propertyName, Vector4 v) { vecs[propertyName] = v; }
		public Vector4 GetVector(string propertyName) { Vector4 v; vecs.TryGetValue(propertyName, out v); return v; }
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] LightShadows m_Shadows;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
	}
}

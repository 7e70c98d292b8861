// Stand-in for Vectrosity's VectorLine, VectorManager and enums: lines keep their data and build a mesh of quads in the scene; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Points }
	public enum Joins { Fill }
	public enum EndCap { }

	public class VectorLine
	{
		// With no camera to size them, 3D lines take one pixel of width as one centimetre.
		const float WorldPerPixel = 0.01f;

		public string name;
		public List<Vector3> points3;
		public List<Vector2> points2;
		public float lineWidth;
		public LineType lineType;
		public Material material;
		public GameObject vectorObject;
		Color lineColor = Color.white;
		Mesh mesh;

		// Joins only change how segment ends meet on screen; the quads here are the same for all.
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins) : this(name, material, width, lineType)
		{
			points3 = new List<Vector3>(points);
		}

		// The bool only marks the point-line constructors (VectorPoints): they make a quad per point.
		protected VectorLine(bool usePoints, string name, Vector2[] points, Material material, float width) : this(name, material, width, LineType.Points)
		{
			points2 = new List<Vector2>(points);
		}

		protected VectorLine(bool usePoints, string name, List<Vector2> points, Material material, float width) : this(name, material, width, LineType.Points)
		{
			points2 = points;
		}

		protected VectorLine(bool usePoints, string name, Vector3[] points, Material material, float width) : this(name, material, width, LineType.Points)
		{
			points3 = new List<Vector3>(points);
		}

		protected VectorLine(bool usePoints, string name, List<Vector3> points, Material material, float width) : this(name, material, width, LineType.Points)
		{
			points3 = points;
		}

		VectorLine(string name, Material material, float width, LineType lineType)
		{
			this.name = name;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
		}

		// Lines in world space, the points moved by the transform when one is given.
		public void Draw3D(Transform transform = null)
		{
			Build(transform);
		}

		public void SetColor(Color c)
		{
			lineColor = c;
			if (mesh != null) mesh.colors = Colors(mesh.vertexCount);
		}

		public static void Destroy(ref VectorLine line)
		{
			if (line == null) return;
			if (line.vectorObject != null) Object.Destroy(line.vectorObject);
			line = null;
		}

		void Build(Transform t)
		{
			int n = points3 != null ? points3.Count : points2.Count;
			Vector3[] p = new Vector3[n];
			for (int i = 0; i < n; i++)
			{
				Vector3 v = points3 != null ? points3[i] : (Vector3)points2[i];
				if (t != null) v = t.TransformPoint(v);
				p[i] = v;
			}
			// Quads lie flat and face upwards.
			Vector3 normal = Vector3.up;
			float half = lineWidth * 0.5f * WorldPerPixel;
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			if (lineType == LineType.Points)
				foreach (Vector3 v in p) Quad(verts, tris, v - Vector3.right * half, v + Vector3.right * half, normal, half);
			else
				for (int i = 0; i + 1 < n; i++) Quad(verts, tris, p[i], p[i + 1], normal, half);

			if (vectorObject == null)
			{
				vectorObject = new GameObject("Vector " + name);
				mesh = new Mesh();
				mesh.name = name;
				vectorObject.AddComponent<MeshFilter>().sharedMesh = mesh;
				vectorObject.AddComponent<MeshRenderer>().sharedMaterial = material;
			}
			mesh.Clear();
			mesh.vertices = verts.ToArray();
			mesh.triangles = tris.ToArray();
			mesh.colors = Colors(verts.Count);
			mesh.RecalculateBounds();
		}

		static void Quad(List<Vector3> verts, List<int> tris, Vector3 a, Vector3 b, Vector3 normal, float half)
		{
			Vector3 side = Vector3.Cross(b - a, normal).normalized * half;
			int i = verts.Count;
			verts.Add(a - side);
			verts.Add(a + side);
			verts.Add(b + side);
			verts.Add(b - side);
			tris.AddRange(new int[] { i, i + 1, i + 2, i, i + 2, i + 3 });
		}

		Color[] Colors(int count)
		{
			Color[] c = new Color[count];
			for (int i = 0; i < count; i++) c[i] = lineColor;
			return c;
		}
	}

	// Lines tied to transforms; a line's number (a shared RefInt) moves down when an earlier line is removed.
	public static class VectorManager
	{
		static List<VectorLine> lines = new List<VectorLine>();
		static List<Transform> transforms = new List<Transform>();
		static List<RefInt> numbers = new List<RefInt>();

		public static void VisibilitySetup(Transform transform, VectorLine line, out RefInt objectNumber)
		{
			objectNumber = new RefInt(lines.Count);
			lines.Add(line);
			transforms.Add(transform);
			numbers.Add(objectNumber);
		}

		public static void DrawArrayLine2(int i)
		{
			lines[i].Draw3D(transforms[i]);
		}

		public static void VisibilityRemove(int i)
		{
			lines.RemoveAt(i);
			transforms.RemoveAt(i);
			numbers.RemoveAt(i);
			for (int j = i; j < numbers.Count; j++) numbers[j].i--;
		}
	}
}

// Stand-in for UnityEngine.Physics raycasts, RaycastHit, Collider, BoxCollider, MeshCollider and Rigidbody: rays against the boxes of
// active, enabled BoxColliders and the triangles of MeshColliders.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Cast(Ray r, float max, out RaycastHit hit) { hit = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center, m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		// World axis-aligned box around the (possibly rotated) scaled box.
		public override Bounds bounds
		{
			get
			{
				var t = transform;
				var q = t.rotation;
				var e = Vector3.Scale(m_Size, t.lossyScale) * 0.5f;
				Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward, ext = Vector3.zero;
				for (int i = 0; i < 3; i++) ext[i] = Math.Abs(ax[i] * e.x) + Math.Abs(ay[i] * e.y) + Math.Abs(az[i] * e.z);
				return new Bounds(t.TransformPoint(m_Center), ext * 2);
			}
		}
		// The ray is taken into the box's own space, so rotated boxes are hit exactly; a ray starting inside misses, as in Unity.
		internal override bool Cast(Ray r, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			var t = transform;
			var q = Quaternion.Inverse(t.rotation);
			var s = t.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			var inv = new Vector3(1 / s.x, 1 / s.y, 1 / s.z);
			Vector3 o = Vector3.Scale(q * (r.origin - t.position), inv), d = Vector3.Scale(q * r.direction, inv);
			Vector3 lo = m_Center - m_Size * 0.5f, hi = m_Center + m_Size * 0.5f;
			float t0 = 0, t1 = max;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				if (a > b) { var x = a; a = b; b = x; }
				if (a > t0) { t0 = a; axis = i; }
				if (b < t1) t1 = b;
				if (t0 > t1) return false;
			}
			if (axis < 0) return false;
			hit.distance = t0;
			hit.point = r.GetPoint(t0);
			return true;
		}
	}

	// Its mesh is the one its object's MeshFilter holds at the time of the ray, as a generated mesh replaces the last.
	public class MeshCollider : Collider
	{
		internal override bool Cast(Ray r, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null || filter.sharedMesh == null) return false;
			Vector3[] v = filter.sharedMesh.vertices;
			int[] tri = filter.sharedMesh.triangles;
			bool found = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = transform.TransformPoint(v[tri[i]]), e1 = transform.TransformPoint(v[tri[i + 1]]) - a, e2 = transform.TransformPoint(v[tri[i + 2]]) - a;
				Vector3 p = Vector3.Cross(r.direction, e2), s = r.origin - a, q = Vector3.Cross(s, e1);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(r.direction, q) / det, d = Vector3.Dot(e2, q) / det;
				if (u < 0 || w < 0 || u + w > 1 || d < 0 || d > max) continue;
				max = d;
				found = true;
				hit.distance = d;
				hit.point = r.GetPoint(d);
			}
			return found;
		}
	}

	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		// Nearest hit among enabled colliders on active objects whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			if (ray.direction == Vector3.zero) return false;
			bool any = false;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit h;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Cast(ray, maxDistance, out h)) continue;
				if (!any || h.distance < hitInfo.distance) hitInfo = h;
				any = true;
			}
			return any;
		}
	}
}

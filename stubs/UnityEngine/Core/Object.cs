// Stand-in for UnityEngine.Object: identity, name, Unity's null semantics (a destroyed object equals null), Instantiate/Destroy/Find statics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only two of Unity's HideFlags names are defined here, with Unity's values (HideInInspector
	/// 2, HideAndDontSave 61); names such as None, DontSave or HideInHierarchy do not exist in this
	/// stub.
	/// </summary>
	[Flags]
	public enum HideFlags { HideInInspector = 2, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		int m_Id = ++nextId;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_Id; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { var o = other as Object; return ((object)o != null || other == null) && Same(this, o); }
		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool Same(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return x.m_Destroyed;
			if (xn) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator ==(Object x, Object y) { return Same(x, y); }
		public static bool operator !=(Object x, Object y) { return !Same(x, y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_Destroyed; }

		// Destruction proper (components and GameObjects add their life-cycle calls).
		internal virtual void DestroyNow() { m_Destroyed = true; }

		// Instantiate of a plain asset (material, mesh, ...): a member-wise copy with a new identity.
		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c.m_Id = ++nextId;
			c.m_Name = m_Name + "(Clone)";
			return c;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EngineHost.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		// Active scene objects only, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			if (type == typeof(GameObject) || type == typeof(Object))
				foreach (var g in EngineHost.Objects()) if (g.activeInHierarchy) r.Add(g);
			if (type != typeof(GameObject))
				foreach (var c in EngineHost.ComponentsOf(type)) if (c.go.activeInHierarchy) r.Add(c);
			return r.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var a = FindObjectsOfType(typeof(T));
			var r = new T[a.Length];
			Array.Copy(a, r, a.Length);
			return r;
		}
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}

// Stand-in for UnityEngine.GameObject: components, activation, tags/layers, SendMessage and the static Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool assetRoot, dontDestroy;
		internal bool m_Active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			assetRoot = asset;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			EngineHost.Register(this);
			EngineHost.Register(tr);
		}

		public Transform transform { get { return tr; } }
		/// <summary>
		/// This stub accepts any string; Unity throws for a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub takes any int; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_Active; } }

		// Prefab assets (and clones under construction) are outside the scene: never active in hierarchy.
		public bool activeInHierarchy
		{
			get
			{
				for (var t = tr; ; t = t.par)
				{
					if (!t.go.m_Active) return false;
					if (t.par == null) return !t.go.assetRoot && !m_Destroyed;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (activeInHierarchy != was) { if (was) Behaviour.Deactivate(this); else Behaviour.Activate(this); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.requiredComponent) == null) AddComponent(r.requiredComponent);
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (!componentType.IsInstanceOfType(tr)) ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
				return tr;
			}
			var c = Component.Create(componentType, this);
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			comps.Add(c);
			EngineHost.Register(c);
			var b = c as Behaviour;
			if (b != null && activeInHierarchy) b.Wake();
		}

		// RectTransform takes the place of the plain Transform, keeping pose, parent and children.
		internal void ReplaceTransform(Transform n)
		{
			var o = tr;
			n.go = this; n.lp = o.lp; n.lr = o.lr; n.ls = o.ls; n.par = o.par;
			var rt = n as RectTransform;
			if (rt != null) rt.Init(o.lp);
			if (o.par != null) o.par.kids[o.par.kids.IndexOf(o)] = n;
			n.kids.AddRange(o.kids);
			foreach (var k in n.kids) k.par = n;
			o.kids.Clear();
			o.m_Destroyed = true;
			comps[0] = tr = n;
			EngineHost.Register(n);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { var r = new List<Component>(); Collect(type, false, true, r); return r.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var r = new List<Component>();
			Collect(type, true, includeInactive, r);
			return r.Count > 0 ? r[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { var r = new List<Component>(); Collect(type, true, includeInactive, r); return r.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.par)
				if (t.go.activeInHierarchy) { var c = t.go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// Depth first, this object first; inactive objects are skipped unless includeInactive.
		void Collect(Type type, bool deep, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in comps) if (type.IsInstanceOfType(c)) r.Add(c);
			if (deep) foreach (var k in tr.kids) k.go.Collect(type, true, includeInactive, r);
		}
		static T[] Cast<T>(Component[] a) { var r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in comps.ToArray())
				if (!c.m_Destroyed && Messages.Send(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			if (rooted) name = name.Substring(1);
			int s = name.IndexOf('/');
			string first = s < 0 ? name : name.Substring(0, s);
			foreach (var g in EngineHost.Objects())
			{
				if (g.name != first || rooted && g.tr.par != null || !g.activeInHierarchy) continue;
				if (s < 0) return g;
				var t = g.tr.Find(name.Substring(s + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// In this stub an undefined tag just finds nothing; Unity throws for it.
			foreach (var g in EngineHost.Objects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			foreach (var g in EngineHost.Objects()) if (g.tag == tag && g.activeInHierarchy) r.Add(g);
			return r.ToArray();
		}

		// Disable, then OnDestroy, the whole hierarchy; then detach and forget it.
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (activeInHierarchy) Behaviour.Deactivate(this);
			var all = new List<GameObject>();
			Flatten(all);
			foreach (var g in all)
				foreach (var c in g.comps.ToArray()) { var b = c as Behaviour; if (b != null) b.Destroyed(); }
			if (tr.par != null) { tr.par.kids.Remove(tr); tr.par = null; }
			foreach (var g in all)
			{
				g.m_Destroyed = true;
				foreach (var c in g.comps) c.m_Destroyed = true;
			}
		}
		internal void Flatten(List<GameObject> r) { r.Add(this); foreach (var k in tr.kids) k.go.Flatten(r); }
	}
}

// Stand-in for Unity's Instantiate: deep copy of a GameObject hierarchy using Unity's serialization rules for component fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal sealed class Cloner
	{
		enum Kind { None, Plain, Ref, Array, List, Fields, Delegate }
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Kind> kinds = new Dictionary<Type, Kind>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();
			var c = new Cloner();
			var root = c.Tree(src, null);
			root.name = src.name + "(Clone)";
			root.tr.position = position ?? src.tr.position;
			root.tr.rotation = rotation ?? src.tr.rotation;
			foreach (var p in c.map)
				if (p.Key is Component && !(p.Key is Transform)) c.CopyFields(p.Key, p.Value, p.Key.GetType(), false, 0);
			root.assetRoot = false;
			if (root.activeInHierarchy) Behaviour.Activate(root);
			return c.map[original];
		}

		// The copy is built outside the scene (an asset root) so nothing wakes before all fields are in place.
		GameObject Tree(GameObject s, Transform parent)
		{
			var g = new GameObject(s.name, parent == null);
			g.tag = s.tag; g.layer = s.layer; g.hideFlags = s.hideFlags; g.m_Active = s.m_Active;
			if (parent != null) { g.tr.par = parent; parent.kids.Add(g.tr); }
			var srt = s.tr as RectTransform;
			if (srt != null) { g.ReplaceTransform(new RectTransform()); ((RectTransform)g.tr).CopyFrom(srt); }
			g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
			map[s] = g; map[s.tr] = g.tr;
			for (int i = 1; i < s.comps.Count; i++)
			{
				var n = Component.Create(s.comps[i].GetType(), g);
				g.comps.Add(n);
				EngineHost.Register(n);
				map[s.comps[i]] = n;
			}
			foreach (var k in s.tr.kids) Tree(k.go, g.tr);
			return g;
		}

		// Public and [SerializeField] fields; every field of a serializable stand-in (UnityEngine) class.
		static FieldInfo[] Fields(Type t, bool all)
		{
			FieldInfo[] r;
			if (fields.TryGetValue(t, out r)) return r;
			var l = new List<FieldInfo>();
			for (var b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (var f in b.GetFields(Flags))
					if (!f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || all || f.IsDefined(typeof(SerializeField), false)) && KindOf(f.FieldType) != Kind.None)
						l.Add(f);
			return fields[t] = l.ToArray();
		}

		static Kind KindOf(Type t)
		{
			Kind k;
			if (kinds.TryGetValue(t, out k)) return k;
			kinds[t] = Kind.None;
			if (typeof(Object).IsAssignableFrom(t)) k = Kind.Ref;
			else if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) k = Kind.Plain;
			else if (typeof(Delegate).IsAssignableFrom(t)) k = Kind.Delegate;
			else if (t.IsArray) k = t.GetArrayRank() == 1 && KindOf(t.GetElementType()) != Kind.None ? Kind.Array : Kind.None;
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) k = KindOf(t.GetGenericArguments()[0]) != Kind.None ? Kind.List : Kind.None;
			else if (StandIn(t) || typeof(UnityEventBase).IsAssignableFrom(t)
				|| (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System"))
			{
				k = Kind.Fields;
				if (t.IsValueType)
				{
					k = Kind.Plain;
					foreach (var f in Fields(t, StandIn(t))) if (KindOf(f.FieldType) != Kind.Plain) k = Kind.Fields;
				}
			}
			return kinds[t] = k;
		}
		static bool StandIn(Type t) { return t.Assembly == typeof(Object).Assembly && (t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0); }

		void CopyFields(object src, object dst, Type t, bool all, int depth)
		{
			foreach (var f in Fields(t, all)) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, depth));
		}

		object Copy(object v, Type t, int depth)
		{
			// In this stub a null stays null; Unity's serializer gives a null field of a
			// serializable class, array or list a new empty value in the copy.
			if (v == null) return null;
			switch (KindOf(t))
			{
				case Kind.Ref:
					Object m;
					return map.TryGetValue((Object)v, out m) ? m : v;
				case Kind.Array:
					var e = t.GetElementType();
					var a = (Array)v;
					if (KindOf(e) == Kind.Plain) return a.Clone();
					var na = Array.CreateInstance(e, a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), e, depth + 1), i);
					return na;
				case Kind.List:
					var le = t.GetGenericArguments()[0];
					var nl = (IList)Activator.CreateInstance(t);
					foreach (var x in (IList)v) nl.Add(Copy(x, le, depth + 1));
					return nl;
				case Kind.Fields:
					if (depth > 7) return null;
					// The copy keeps the value's runtime class; Unity's serializer rebuilds it as
					// the field's declared type unless the field uses SerializeReference.
					var rt = KindOf(v.GetType()) == Kind.Fields ? v.GetType() : t;
					object n;
					try { n = Activator.CreateInstance(rt, true); }
					catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(rt); }
					CopyFields(v, n, rt, StandIn(rt), depth + 1);
					return n;
				// Unity does not serialize plain delegate fields, so its clone keeps whatever its
				// constructor set; this stub copies each delegate field, re-bound to the copies.
				case Kind.Delegate:
					return Rebind((Delegate)v);
				default:
					return v;
			}
		}

		// Calls on objects of the copied hierarchy are re-bound to their copies.
		Delegate Rebind(Delegate d)
		{
			Delegate r = null;
			foreach (var x in d.GetInvocationList())
			{
				var o = x.Target as Object;
				Object m;
				r = Delegate.Combine(r, (object)o != null && map.TryGetValue(o, out m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x);
			}
			return r;
		}
	}
}

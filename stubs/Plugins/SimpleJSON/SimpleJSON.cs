// Stand-in for the SimpleJSON library: JSONNode, JSONClass, JSONData, JSONLazyCreator, JSONBinaryTag;
// JSONArray is the game's own file. Writes text, and writes and reads the binary (Base64) form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}

	public abstract class JSONNode
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>
		/// Reading by index or key gives a JSONLazyCreator here, where SimpleJSON's base node gives
		/// null; both equal null, but here .Value reads "" and a write through it is dropped, since
		/// this base Add does nothing.
		/// </summary>
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this); } set { } }
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }
		public virtual string Value { get { return ""; } set { SetData(value, JSONBinaryTag.Value); } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public override string ToString() { return ToString(""); }
		public virtual string ToString(string aPrefix) { return ""; }
		public virtual void Serialize(BinaryWriter aWriter) { }
		// Typed writes: JSONData stores the text and its tag, a lazy creator first creates the value.
		internal virtual void SetData(string aData, JSONBinaryTag aTag) { }

		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }
		public virtual double AsDouble
		{
			get { return double.TryParse(Value, NumberStyles.Float, Inv, out double v) ? v : 0; }
			set { SetData(value.ToString("R", Inv), JSONBinaryTag.DoubleValue); }
		}
		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { SetData(value.ToString("R", Inv), JSONBinaryTag.FloatValue); }
		}
		public virtual int AsInt
		{
			// Text such as "3.7" gives 3 here through the double fallback; SimpleJSON returns 0
			// when int parsing fails.
			get { return int.TryParse(Value, NumberStyles.Integer, Inv, out int v) ? v : (int)AsDouble; }
			set { SetData(value.ToString(Inv), JSONBinaryTag.IntValue); }
		}
		public virtual bool AsBool
		{
			// Anything but "true" reads false here; SimpleJSON reads any other non-empty text as
			// true.
			get { return bool.TryParse(Value, out bool v) && v; }
			set { SetData(value ? "true" : "false", JSONBinaryTag.BoolValue); }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		/// <summary>
		/// A missing key converts to "" here, because the is-null test bypasses the overloaded ==,
		/// which treats a lazy creator as null; SimpleJSON tests with == and so gives null.
		/// </summary>
		public static implicit operator string(JSONNode d) { return d is null ? null : d.Value; }
		// A missing key reads as a JSONLazyCreator, which equals null.
		public static bool operator ==(JSONNode a, object b)
		{
			if (b is null)
				return a is null || a is JSONLazyCreator;
			if (a is null)
				return b is JSONLazyCreator;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string s)
		{
			var sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		public string SaveToBase64()
		{
			var ms = new MemoryStream();
			Serialize(new BinaryWriter(ms));
			return Convert.ToBase64String(ms.ToArray());
		}

		public static JSONNode LoadFromBase64(string aBase64)
		{
			return Deserialize(new BinaryReader(new MemoryStream(Convert.FromBase64String(aBase64))));
		}

		public static JSONNode Deserialize(BinaryReader aReader)
		{
			var tag = (JSONBinaryTag)aReader.ReadByte();
			switch (tag)
			{
				case JSONBinaryTag.Array:
				{
					int n = aReader.ReadInt32();
					var a = new JSONArray();
					for (int i = 0; i < n; i++)
						a.Add(Deserialize(aReader));
					return a;
				}
				case JSONBinaryTag.Class:
				{
					int n = aReader.ReadInt32();
					var o = new JSONClass();
					for (int i = 0; i < n; i++)
					{
						string key = aReader.ReadString();
						o.Add(key, Deserialize(aReader));
					}
					return o;
				}
				case JSONBinaryTag.Value: return new JSONData(aReader.ReadString());
				case JSONBinaryTag.IntValue: return new JSONData(aReader.ReadInt32());
				case JSONBinaryTag.DoubleValue: return new JSONData(aReader.ReadDouble());
				case JSONBinaryTag.BoolValue: return new JSONData(aReader.ReadBoolean());
				case JSONBinaryTag.FloatValue: return new JSONData(aReader.ReadSingle());
				default: throw new Exception("Error deserializing JSON. Unknown tag: " + tag);
			}
		}
	}

	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { return m_Dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey); }
			set { m_Dict[aKey] = value; }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_Dict.Count ? null : m_Dict.GetAt(aIndex).Value; }
			set
			{
				if (aIndex >= 0 && aIndex < m_Dict.Count)
					m_Dict.SetAt(aIndex, value);
			}
		}
		public override int Count { get { return m_Dict.Count; } }

		// An item added without a key gets a unique one.
		public override void Add(string aKey, JSONNode aItem)
		{
			m_Dict[string.IsNullOrEmpty(aKey) ? Guid.NewGuid().ToString() : aKey] = aItem;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			JSONNode n = m_Dict.GetAt(aIndex).Value;
			m_Dict.RemoveAt(aIndex);
			return n;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			foreach (var kv in m_Dict)
			{
				if (ReferenceEquals(kv.Value, aNode))
				{
					m_Dict.Remove(kv.Key);
					return aNode;
				}
			}
			return null;
		}

		public override IEnumerable<JSONNode> Childs { get { return m_Dict.Values.ToList(); } }

		public override string ToString()
		{
			return "{" + string.Join(", ", m_Dict.Select(kv => "\"" + Escape(kv.Key) + "\" : " + kv.Value.ToString())) + "}";
		}

		public override string ToString(string aPrefix)
		{
			string p = aPrefix + "   ";
			return "{" + string.Join(",", m_Dict.Select(kv => "\n" + p + "\"" + Escape(kv.Key) + "\" : " + kv.Value.ToString(p))) + "\n" + aPrefix + "}";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach (var kv in m_Dict)
			{
				aWriter.Write(kv.Key);
				kv.Value.Serialize(aWriter);
			}
		}
	}

	public class JSONData : JSONNode
	{
		string m_Data;
		JSONBinaryTag m_Tag;

		public JSONData(string aData) { m_Data = aData ?? ""; m_Tag = JSONBinaryTag.Value; }
		public JSONData(float aData) { AsFloat = aData; }
		public JSONData(double aData) { AsDouble = aData; }
		public JSONData(bool aData) { AsBool = aData; }
		public JSONData(int aData) { AsInt = aData; }

		public override string Value { get { return m_Data; } set { SetData(value ?? "", JSONBinaryTag.Value); } }

		internal override void SetData(string aData, JSONBinaryTag aTag)
		{
			m_Data = aData;
			m_Tag = aTag;
		}

		// Numbers and booleans print bare (NaN and infinities quoted); strings quoted and escaped.
		public override string ToString()
		{
			// SimpleJSON quotes every value in text output, numbers and booleans included; this
			// stub writes them bare.
			bool bare = m_Tag == JSONBinaryTag.IntValue || m_Tag == JSONBinaryTag.BoolValue || (m_Tag != JSONBinaryTag.Value && double.IsFinite(AsDouble));
			return bare ? m_Data : "\"" + Escape(m_Data) + "\"";
		}

		public override string ToString(string aPrefix) { return ToString(); }

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)m_Tag);
			switch (m_Tag)
			{
				case JSONBinaryTag.IntValue: aWriter.Write(AsInt); break;
				case JSONBinaryTag.DoubleValue: aWriter.Write(AsDouble); break;
				case JSONBinaryTag.BoolValue: aWriter.Write(AsBool); break;
				case JSONBinaryTag.FloatValue: aWriter.Write(AsFloat); break;
				default: aWriter.Write(m_Data); break;
			}
		}
	}

	// Placeholder for a missing child: equals null, reads as ""/0/false, and writing through it creates the child
	// (and any missing parents) in the node it came from.
	public class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Node;
		readonly string m_Key;
		JSONNode m_Made;

		public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

		T Make<T>(T aVal) where T : JSONNode
		{
			if (m_Made is T made)
				return made;
			if (m_Key == null)
				m_Node.Add(aVal);
			else
				m_Node.Add(m_Key, aVal);
			m_Made = aVal;
			return aVal;
		}

		public override JSONNode this[int aIndex]
		{
			get { return m_Made is not null ? m_Made[aIndex] : new JSONLazyCreator(this); }
			set { Make(new JSONArray()).Add(value); }
		}
		public override JSONNode this[string aKey]
		{
			get { return m_Made is not null ? m_Made[aKey] : new JSONLazyCreator(this, aKey); }
			set { Make(new JSONClass())[aKey] = value; }
		}
		public override void Add(JSONNode aItem) { Make(new JSONArray()).Add(aItem); }
		public override void Add(string aKey, JSONNode aItem) { Make(new JSONClass()).Add(aKey, aItem); }
		/// <summary>
		/// Only writes create the child here; in SimpleJSON, reading AsInt, AsFloat, AsDouble or
		/// AsBool through a missing key also adds it with a default value.
		/// </summary>
		internal override void SetData(string aData, JSONBinaryTag aTag) { Make(new JSONData("")).SetData(aData, aTag); }
		public override JSONArray AsArray { get { return Make(new JSONArray()); } }
		public override JSONClass AsObject { get { return Make(new JSONClass()); } }
		public override string ToString(string aPrefix) { return "\"\""; }
		// Stored as a child by mistake (copying a missing key), it is written as an empty string.
		public override void Serialize(BinaryWriter aWriter) { new JSONData("").Serialize(aWriter); }
	}
}

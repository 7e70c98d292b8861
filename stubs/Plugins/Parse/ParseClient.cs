// Stand-in for the Parse SDK client and its errors, plus the local "server": each class is one JSON file
// (System.Text.Json) and each file a plain file, in a folder on this machine. The network is never used.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public class Configuration
		{
			public string ApplicationId { get; set; }
			public string WindowsKey { get; set; }
			public string Server { get; set; }
		}

		// The keys and the server URL are not checked: the local folder stands for the server.
		public static void Initialize(Configuration configuration)
		{
			Directory.CreateDirectory(ParseStore.Dir);
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ObjectNotFound = 101,
		}

		public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause)
		{
			Code = code;
		}

		public ErrorCode Code { get; }
	}

	static class ParseStore
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// Resolved on every use, so a changed setting or data path takes effect at once.
		internal static string Dir
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("PARSE_DATA_DIR");
				return Path.GetFullPath(string.IsNullOrEmpty(d) ? Path.Combine(Application.persistentDataPath ?? "", "ParseServer") : d);
			}
		}

		static string ClassFile(string cls) { return Path.Combine(Dir, cls + ".json"); }

		internal static JsonArray Load(string cls)
		{
			string p = ClassFile(cls);
			return File.Exists(p) ? JsonNode.Parse(File.ReadAllText(p)).AsArray() : new JsonArray();
		}

		// Written to a temporary file and moved, so another process never reads half a file.
		internal static void Save(string cls, JsonArray rows)
		{
			Directory.CreateDirectory(Dir);
			string p = ClassFile(cls);
			File.WriteAllText(p + ".tmp", rows.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			File.Move(p + ".tmp", p, true);
		}

		internal static JsonObject Find(JsonArray rows, string id)
		{
			return id == null ? null : rows.Select(r => r.AsObject()).FirstOrDefault(r => (string)r["objectId"] == id);
		}

		internal static string NewId()
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, 10).Select(_ => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
		}

		internal static string Iso(DateTime t) { return t.ToUniversalTime().ToString("o", Inv); }
		internal static DateTime FromIso(JsonNode n) { return DateTime.Parse((string)n, Inv, DateTimeStyles.RoundtripKind); }

		internal static Exception Wrap(Exception e)
		{
			return e as ParseException ?? new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e);
		}

		internal static bool IsNum(object o)
		{
			return o is sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal;
		}

		internal static JsonNode Encode(object v)
		{
			switch (v)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case float or double or decimal: return JsonValue.Create(Convert.ToDouble(v, Inv));
				case DateTime t: return new JsonObject { ["__type"] = "Date", ["iso"] = Iso(t) };
				case ParseFile f:
					if (f.Url == null)
						throw new ParseException(ParseException.ErrorCode.OtherCause, "Unable to encode an unsaved ParseFile.");
					return new JsonObject { ["__type"] = "File", ["name"] = f.Name };
				case IEnumerable e: return new JsonArray(e.Cast<object>().Select(Encode).ToArray());
			}
			if (IsNum(v))
				return JsonValue.Create(Convert.ToInt64(v, Inv));
			throw new ArgumentException("Invalid type for value: " + v.GetType());
		}

		// Whole numbers come back as long, others as double, arrays as List<object>.
		internal static object Decode(JsonNode n)
		{
			switch (n)
			{
				case null: return null;
				case JsonArray a: return a.Select(Decode).ToList();
				case JsonObject o: return (string)o["__type"] == "File" ? new ParseFile((string)o["name"]) : (object)FromIso(o["iso"]);
			}
			var v = n.AsValue();
			switch (v.GetValueKind())
			{
				case JsonValueKind.String: return v.GetValue<string>();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return v.TryGetValue(out long l) ? (object)l : v.GetValue<double>();
			}
		}

		// A list field equals a single value when one of its items does (as on the real service).
		internal static bool Eq(object a, object b)
		{
			if (a is IList l && !(b is IList))
				return l.Cast<object>().Any(x => Eq(x, b));
			if (a == null || b == null)
				return a == b;
			if (IsNum(a) && IsNum(b))
				return Convert.ToDouble(a, Inv) == Convert.ToDouble(b, Inv);
			if (a is ParseFile fa && b is ParseFile fb)
				return fa.Name == fb.Name;
			return a.Equals(b);
		}

		// Null when the two values cannot be ordered against each other.
		internal static int? Cmp(object a, object b)
		{
			if (IsNum(a) && IsNum(b))
				return Convert.ToDouble(a, Inv).CompareTo(Convert.ToDouble(b, Inv));
			if (a is string sa && b is string sb)
				return string.CompareOrdinal(sa, sb);
			if (a is DateTime da && b is DateTime db)
				return da.CompareTo(db);
			if (a is bool ba && b is bool bb)
				return ba.CompareTo(bb);
			return null;
		}

		// Sort order across types: missing/null, numbers, strings, other, booleans, dates.
		internal static int Order(object a, object b)
		{
			int ra = Rank(a), rb = Rank(b);
			return ra != rb ? ra.CompareTo(rb) : Cmp(a, b) ?? 0;
		}

		static int Rank(object o)
		{
			return o == null ? 0 : IsNum(o) ? 1 : o is string ? 2 : o is bool ? 4 : o is DateTime ? 5 : 3;
		}
	}
}

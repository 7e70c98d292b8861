// Stand-in for Parse.ParseObject: a record of a class on the local Parse server (see ParseClient.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; }
		public string ObjectId { get; private set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public object this[string key]
		{
			get { return data[key]; }
			set { data[key] = value; }
		}

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		// Stored numbers convert to any numeric type, lists to List<X>/IList<X> of any convertible item type.
		public T Get<T>(string key) { return (T)Convert(data[key], typeof(T)); }

		static object Convert(object v, Type t)
		{
			if (v == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v))
				return v;
			if (v is IConvertible && !(v is string) && typeof(IConvertible).IsAssignableFrom(t))
				return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			if (v is IEnumerable e && !(v is string) && t.IsGenericType)
			{
				Type item = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (object x in e)
					list.Add(Convert(x, item));
				if (t.IsInstanceOfType(list))
					return list;
			}
			throw new InvalidCastException(string.Format("Cannot convert {0} to {1}", v.GetType(), t));
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		// The first save gives the object its id; later saves write all its current fields over the stored record.
		public Task SaveAsync()
		{
			try
			{
				// Encoding fails for field types the local store has no form for, such as a
				// ParseObject, which the real service saves as a pointer; the failure comes back
				// as a faulted task carrying a ParseException.
				var fields = data.ToDictionary(kv => kv.Key, kv => ParseStore.Encode(kv.Value));
				JsonArray rows = ParseStore.Load(ClassName);
				JsonObject row = ParseStore.Find(rows, ObjectId);
				DateTime now = DateTime.UtcNow;
				if (ObjectId == null)
				{
					string id;
					do
						id = ParseStore.NewId();
					while (ParseStore.Find(rows, id) != null);
					row = new JsonObject { ["objectId"] = id, ["createdAt"] = ParseStore.Iso(now) };
					rows.Add(row);
					ObjectId = id;
					CreatedAt = now;
				}
				else if (row == null)
					throw NotFound();
				foreach (var kv in fields)
					row[kv.Key] = kv.Value;
				row["updatedAt"] = ParseStore.Iso(now);
				UpdatedAt = now;
				ParseStore.Save(ClassName, rows);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(ParseStore.Wrap(e));
			}
		}

		public Task DeleteAsync()
		{
			try
			{
				JsonArray rows = ParseStore.Load(ClassName);
				JsonObject row = ParseStore.Find(rows, ObjectId);
				if (row == null)
					throw NotFound();
				rows.Remove(row);
				ParseStore.Save(ClassName, rows);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(ParseStore.Wrap(e));
			}
		}

		// Objects here always hold their data (made locally or read whole by a query), so nothing needs fetching.
		public Task FetchIfNeededAsync() { return Task.CompletedTask; }

		static ParseException NotFound() { return new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found."); }

		internal static ParseObject FromRow(string className, JsonObject row)
		{
			var o = new ParseObject(className);
			o.Fill(row);
			return o;
		}

		void Fill(JsonObject row)
		{
			data.Clear();
			foreach (var kv in row)
			{
				switch (kv.Key)
				{
					case "objectId": ObjectId = (string)kv.Value; break;
					case "createdAt": CreatedAt = ParseStore.FromIso(kv.Value); break;
					case "updatedAt": UpdatedAt = ParseStore.FromIso(kv.Value); break;
					default: data[kv.Key] = ParseStore.Decode(kv.Value); break;
				}
			}
		}

		// Query access, including the built-in keys.
		internal bool TryField(string key, out object v)
		{
			switch (key)
			{
				case "objectId": v = ObjectId; return true;
				case "createdAt": v = CreatedAt; return true;
				case "updatedAt": v = UpdatedAt; return true;
				default: return data.TryGetValue(key, out v);
			}
		}
	}
}

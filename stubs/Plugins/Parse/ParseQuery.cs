// Stand-in for Parse.ParseQuery<T>: an immutable query run against the local Parse server's class file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string cls;
		readonly Func<ParseObject, bool> where;
		readonly string orderKey;
		readonly bool descending;
		readonly int skip, limit;

		public ParseQuery(string className) : this(className, o => true, null, false, 0, 100) { }

		ParseQuery(string c, Func<ParseObject, bool> w, string ok, bool desc, int s, int l)
		{
			cls = c;
			where = w;
			orderKey = ok;
			descending = desc;
			skip = s;
			limit = l;
		}

		// Every constraint must hold; "missing" is the answer for an object without the key.
		ParseQuery<T> Where(string key, Func<object, bool> test, bool missing = false)
		{
			var w = where;
			return new ParseQuery<T>(cls, o => w(o) && (o.TryField(key, out object v) ? test(v) : missing), orderKey, descending, skip, limit);
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return Where(key, v => ParseStore.Eq(v, value), value == null); }
		public ParseQuery<T> WhereNotEqualTo(string key, object value) { return Where(key, v => !ParseStore.Eq(v, value), value != null); }
		public ParseQuery<T> WhereLessThan(string key, object value) { return Where(key, v => ParseStore.Cmp(v, value) < 0); }
		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Where(key, v => ParseStore.Cmp(v, value) <= 0); }
		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Where(key, v => ParseStore.Cmp(v, value) >= 0); }
		public ParseQuery<T> WhereContains(string key, string substring) { return Where(key, v => v is string s && s.Contains(substring, StringComparison.Ordinal)); }

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var vs = values.Cast<object>().ToList();
			return Where(key, v => vs.Any(x => ParseStore.Eq(v, x)), vs.Contains(null));
		}

		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var vs = values.Cast<object>().ToList();
			return Where(key, v => !vs.Any(x => ParseStore.Eq(v, x)), !vs.Contains(null));
		}

		public ParseQuery<T> OrderBy(string key) { return new ParseQuery<T>(cls, where, key, false, skip, limit); }
		public ParseQuery<T> OrderByDescending(string key) { return new ParseQuery<T>(cls, where, key, true, skip, limit); }
		public ParseQuery<T> Skip(int count) { return new ParseQuery<T>(cls, where, orderKey, descending, count, limit); }
		public ParseQuery<T> Limit(int count) { return new ParseQuery<T>(cls, where, orderKey, descending, skip, count); }

		// Objects matching this query or any of the others (constraints only; order, skip and limit start fresh).
		public ParseQuery<T> Or(params ParseQuery<T>[] others)
		{
			if (others.Any(q => q.cls != cls))
				throw new ArgumentException("All of the queries in an or query must be on the same class.");
			var all = others.Select(q => q.where).Prepend(where).ToList();
			return new ParseQuery<T>(cls, o => all.Any(w => w(o)), null, false, 0, 100);
		}

		IEnumerable<ParseObject> Matches()
		{
			return ParseStore.Load(cls).Select(r => ParseObject.FromRow(cls, r.AsObject())).Where(where).ToList();
		}

		List<T> Page()
		{
			IEnumerable<ParseObject> found = Matches();
			if (orderKey != null)
			{
				Comparison<ParseObject> cmp = (a, b) => ParseStore.Order(a.TryField(orderKey, out object x) ? x : null, b.TryField(orderKey, out object y) ? y : null);
				found = descending ? found.OrderByDescending(o => o, Comparer<ParseObject>.Create(cmp)) : found.OrderBy(o => o, Comparer<ParseObject>.Create(cmp));
			}
			return found.Skip(skip).Take(limit).Cast<T>().ToList();
		}

		public Task<IEnumerable<T>> FindAsync() { return Run<IEnumerable<T>>(Page); }
		public Task<T> FirstOrDefaultAsync() { return Run(() => Page().FirstOrDefault()); }
		public Task<int> CountAsync() { return Run(() => Matches().Count()); }

		public Task<T> FirstAsync()
		{
			return Run(() => Page().FirstOrDefault() ?? throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
		}

		/// <summary>
		/// Each query reads the whole class file and runs before returning, so the task is already
		/// complete or faulted; any failure, such as a malformed file, arrives as a ParseException
		/// with OtherCause unless it already is one.
		/// </summary>
		static Task<R> Run<R>(Func<R> f)
		{
			try
			{
				return Task.FromResult(f());
			}
			catch (Exception e)
			{
				return Task.FromException<R>(ParseStore.Wrap(e));
			}
		}
	}
}

// Stand-in for the Parse SDK's ParseQuery<T>: runs the query for real over the local store (filters,
// ordering, skip and limit; Parse's default limit of 100). Each call returns a new query, as in Parse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<Dictionary<string, object>, bool>> filters = new List<Func<Dictionary<string, object>, bool>>();
		readonly List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>();
		int limit = 100;
		int skip;

		public ParseQuery(string className)
		{
			this.className = className;
		}

		ParseQuery<T> With(Action<ParseQuery<T>> change)
		{
			var copy = new ParseQuery<T>(className) { limit = limit, skip = skip };
			copy.filters.AddRange(filters);
			copy.order.AddRange(order);
			change(copy);
			return copy;
		}

		ParseQuery<T> Where(string key, Func<object, bool> test)
		{
			return With(q => q.filters.Add(record => record.ContainsKey(key) && test(record[key])));
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(key, stored => Compare(stored, value) == 0);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var list = values.Cast<object>().ToList();
			return Where(key, stored => list.Any(v => Compare(stored, v) == 0));
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			return Where(key, stored => Compare(stored, value) >= 0);
		}

		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			return Where(key, stored => Compare(stored, value) <= 0);
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return With(q => { q.order.Clear(); q.order.Add(new KeyValuePair<string, bool>(key, false)); });
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return With(q => { q.order.Clear(); q.order.Add(new KeyValuePair<string, bool>(key, true)); });
		}

		public ParseQuery<T> ThenBy(string key)
		{
			return With(q => q.order.Add(new KeyValuePair<string, bool>(key, false)));
		}

		public ParseQuery<T> ThenByDescending(string key)
		{
			return With(q => q.order.Add(new KeyValuePair<string, bool>(key, true)));
		}

		public ParseQuery<T> Limit(int count)
		{
			return With(q => q.limit = count);
		}

		public ParseQuery<T> Skip(int count)
		{
			return With(q => q.skip = count);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Run(() => (IEnumerable<T>)Matches().Skip(skip).Take(limit).Select(Make).ToList());
		}

		/// <summary>Faults with ObjectNotFound when nothing matches.</summary>
		public Task<T> FirstAsync()
		{
			return Run(() =>
			{
				var first = Matches().Skip(skip).FirstOrDefault();
				if (first == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				return Make(first);
			});
		}

		public Task<T> GetAsync(string objectId)
		{
			return Run(() =>
			{
				var record = ParseStore.Load(className, objectId);
				if (record == null || !filters.All(f => f((Dictionary<string, object>)ParseStore.ToPlain(record))))
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + className + " " + objectId);
				return Make(record);
			});
		}

		static Task<TResult> Run<TResult>(Func<TResult> work)
		{
			try
			{
				return Task.FromResult(work());
			}
			catch (Exception e)
			{
				return Task.FromException<TResult>(e);
			}
		}

		IEnumerable<JObject> Matches()
		{
			var rows = ParseStore.LoadAll(className)
				.Select(record => new KeyValuePair<JObject, Dictionary<string, object>>(record, (Dictionary<string, object>)ParseStore.ToPlain(record)))
				.Where(row => filters.All(f => f(row.Value)));
			IOrderedEnumerable<KeyValuePair<JObject, Dictionary<string, object>>> sorted = null;
			foreach (var o in order)
			{
				var key = o.Key;
				Func<KeyValuePair<JObject, Dictionary<string, object>>, object> value = row => row.Value.ContainsKey(key) ? row.Value[key] : null;
				var comparer = Comparer<object>.Create(Compare);
				if (sorted == null)
					sorted = o.Value ? rows.OrderByDescending(value, comparer) : rows.OrderBy(value, comparer);
				else
					sorted = o.Value ? sorted.ThenByDescending(value, comparer) : sorted.ThenBy(value, comparer);
			}
			return (sorted ?? rows).Select(row => row.Key).ToList();
		}

		T Make(JObject record)
		{
			var obj = new ParseObject(className);
			obj.Read(record);
			return (T)obj;
		}

		/// <summary>Numbers by value, dates in UTC, strings ordinally; null sorts first.</summary>
		static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is DateTime da && b is DateTime db)
				return da.ToUniversalTime().CompareTo(db.ToUniversalTime());
			if (a is string sa && b is string sb)
				return string.CompareOrdinal(sa, sb);
			return Equals(a, b) ? 0 : string.CompareOrdinal(a.ToString(), b.ToString());
		}

		static bool IsNumber(object value)
		{
			return value is long || value is int || value is double || value is float || value is short || value is decimal || value is byte;
		}
	}
}

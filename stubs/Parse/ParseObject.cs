// Stand-in for the Parse SDK's ParseObject, backed by a small local store: each object is a JSON file
// <persistentDataPath>/parse/<ClassName>/<objectId>.json. Saves write only the changed keys and apply
// increments to the stored values, as the Parse server does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, object> data = new Dictionary<string, object>();
		readonly HashSet<string> changed = new HashSet<string>();
		readonly Dictionary<string, double> increments = new Dictionary<string, double>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public object this[string key]
		{
			get { return data[key]; }
			set
			{
				data[key] = value;
				changed.Add(key);
				increments.Remove(key);
			}
		}

		public T Get<T>(string key)
		{
			return ParseStore.Convert<T>(this[key]);
		}

		public void Increment(string key, long amount = 1)
		{
			Increment(key, (double)amount);
		}

		/// <summary>
		/// Only recorded here; the object's own value stays as it was until SaveAsync, so reading
		/// the key right after Increment gives the old value, or throws if the key was never set,
		/// whereas the Parse SDK applies the increment to the object's value at once.
		/// </summary>
		public void Increment(string key, double amount)
		{
			double sum;
			increments.TryGetValue(key, out sum);
			increments[key] = sum + amount;
		}

		/// <summary>
		/// The file is written before this returns and the task is already completed or faulted,
		/// unlike the SDK, whose task finishes only after the server answers.
		/// </summary>
		public Task SaveAsync()
		{
			try
			{
				ParseStore.Save(this);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			return new ParseObject(className) { ObjectId = objectId };
		}

		internal void Write(JObject record)
		{
			if (ObjectId == null)
			{
				ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
				CreatedAt = DateTime.UtcNow;
			}
			foreach (var key in changed)
				record[key] = ParseStore.ToJson(data[key]);
			foreach (var increment in increments)
			{
				var old = record[increment.Key];
				// A stored value that is not a number counts as 0 here, so incrementing a string
				// field overwrites it with the sum, where the Parse server rejects the increment.
				double sum = (old != null && old.Type == JTokenType.Float ? old.Value<double>() : old != null && old.Type == JTokenType.Integer ? old.Value<long>() : 0) + increment.Value;
				record[increment.Key] = sum == Math.Floor(sum) && Math.Abs(sum) < 9e15 ? new JValue((long)sum) : new JValue(sum);
			}
			UpdatedAt = DateTime.UtcNow;
			record["objectId"] = ObjectId;
			record["createdAt"] = ParseStore.ToJson(CreatedAt ?? ParseStore.Convert<DateTime>(ParseStore.ToPlain(record["createdAt"])));
			record["updatedAt"] = ParseStore.ToJson(UpdatedAt.Value);
			// After a save the object holds every key of the stored record, including keys saved
			// through other ParseObject instances, whereas the SDK merges only what the server
			// returns for this save.
			Read(record);
		}

		internal void Read(JObject record)
		{
			changed.Clear();
			increments.Clear();
			data.Clear();
			foreach (var property in record.Properties())
			{
				switch (property.Name)
				{
					case "objectId": ObjectId = (string)property.Value; break;
					case "createdAt": CreatedAt = (DateTime)ParseStore.ToPlain(property.Value); break;
					case "updatedAt": UpdatedAt = (DateTime)ParseStore.ToPlain(property.Value); break;
					default: data[property.Name] = ParseStore.ToPlain(property.Value); break;
				}
			}
		}
	}

	/// <summary>The files behind ParseObject and ParseQuery, and the JSON form of their values.</summary>
	internal static class ParseStore
	{
		static readonly object gate = new object();

		static string Folder(string className)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "parse", className);
		}

		public static void Save(ParseObject obj)
		{
			lock (gate)
			{
				var record = new JObject();
				if (obj.ObjectId != null)
				{
					record = Load(obj.ClassName, obj.ObjectId);
					if (record == null)
						throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + obj.ClassName + " " + obj.ObjectId);
				}
				obj.Write(record);
				Directory.CreateDirectory(Folder(obj.ClassName));
				File.WriteAllText(Path.Combine(Folder(obj.ClassName), obj.ObjectId + ".json"), record.ToString());
			}
		}

		public static JObject Load(string className, string objectId)
		{
			lock (gate)
			{
				var path = Path.Combine(Folder(className), objectId + ".json");
				return File.Exists(path) ? Parse(File.ReadAllText(path)) : null;
			}
		}

		public static List<JObject> LoadAll(string className)
		{
			lock (gate)
			{
				var records = new List<JObject>();
				if (Directory.Exists(Folder(className)))
					foreach (var path in Directory.GetFiles(Folder(className), "*.json"))
						records.Add(Parse(File.ReadAllText(path)));
				return records;
			}
		}

		static JObject Parse(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return JObject.Load(reader);
		}

		/// <summary>Dates are kept as {"__type": "Date", "iso": ...}; lists and dictionaries nest.</summary>
		public static JToken ToJson(object value)
		{
			if (value == null)
				return JValue.CreateNull();
			if (value is DateTime date)
				return new JObject { ["__type"] = "Date", ["iso"] = date.ToUniversalTime().ToString("o") };
			if (value is string || value.GetType().IsPrimitive || value is decimal)
				return new JValue(value);
			if (value is IDictionary dictionary)
			{
				var obj = new JObject();
				foreach (DictionaryEntry entry in dictionary)
					obj[entry.Key.ToString()] = ToJson(entry.Value);
				return obj;
			}
			if (value is IEnumerable list)
			{
				var array = new JArray();
				foreach (var item in list)
					array.Add(ToJson(item));
				return array;
			}
			return JToken.FromObject(value);
		}

		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long, other numbers double.</summary>
		public static object ToPlain(JToken token)
		{
			if (token == null)
				return null;
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = (JObject)token;
					if ((string)obj["__type"] == "Date")
						return DateTime.Parse((string)obj["iso"], null, System.Globalization.DateTimeStyles.RoundtripKind);
					var dictionary = new Dictionary<string, object>();
					foreach (var property in obj.Properties())
						dictionary[property.Name] = ToPlain(property.Value);
					return dictionary;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (var item in token)
						list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer: return token.Value<long>();
				case JTokenType.Float: return token.Value<double>();
				case JTokenType.Null: return null;
				default: return ((JValue)token).Value;
			}
		}

		public static T Convert<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T same)
				return same;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
				return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return JToken.FromObject(value).ToObject<T>();
		}
	}
}

// Stand-in for the Parse client SDK, the game's server (ParseObject, ParseQuery, ParseConfig).
// A local store, written from how ConfigManager and PlayerDataSyncManager call it:
// - objects are saved as JSON files <PARSE_DATA_DIR, or Application.persistentDataPath/parse>/<ClassName>/<objectId>.json
//   (a save sends only the changed keys, so keys that another client wrote stay); queries read them back by field;
//   a ParseObject value is stored as a pointer and must be fetched (FetchIfNeededAsync) before use.
// - the config is <Application.persistentDataPath>/parse-config.json, one JSON object of keys (absent: an empty
//   config); the last fetched config is kept in <store>/currentConfig.json for CurrentConfig on later starts.
// - JSON values come back as the client hands them over: whole numbers as long, others as double, objects as
//   Dictionary<string, object>, arrays as List<object>, {"__type":"Date"} as DateTime; Get<T>/TryGetValue<T>
//   convert numbers to the type asked for.
// Threading decision: every task here is complete when returned, and its ContinueWith runs the continuation at
// once on the caller's thread. A plain completed Task would queue the continuation on the thread pool, where
// ConfigManager's 6-second (virtual) wait could time out before it ran, and where PlayerDataSyncManager's
// continuations would call PlayerPrefs and fill its non-thread-safe action queue from another thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseException : Exception
	{
		public const int ObjectNotFound = 101;
		public int Code { get; private set; }
		public ParseException(int code, string message) : base(message) { Code = code; }
	}

	/// <summary>A Task that is already complete; ContinueWith runs on the calling thread.</summary>
	public class ParseTask<T> : Task<T>
	{
		/// <summary>
		/// RunSynchronously runs the work on the calling thread before the constructor returns, so
		/// a failed lookup or file error leaves the task faulted rather than being thrown from the
		/// call; the SDK's tasks finish later, after a server round trip.
		/// </summary>
		internal ParseTask(Func<T> work) : base(work) { RunSynchronously(); }

		public new Task ContinueWith(Action<Task<T>> continuation)
		{
			return ParseTask.Continue(() => continuation(this));
		}
	}

	public class ParseTask : Task
	{
		internal ParseTask(Action work) : base(work) { RunSynchronously(); }

		public new Task ContinueWith(Action<Task> continuation)
		{
			return Continue(() => continuation(this));
		}

		internal static Task Continue(Action run)
		{
			try
			{
				run();
				// The task handed back is already complete when ContinueWith returns, unlike
				// Task.ContinueWith, whose task may still be pending.
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				// A continuation's exception faults the returned task, as with Task.ContinueWith.
				Console.WriteLine("[Parse] continuation failed: " + e);
				return Task.FromException(e);
			}
		}
	}

	public class ParseObject
	{
		readonly string m_className;
		string m_objectId;
		bool m_dataAvailable;
		readonly Dictionary<string, object> m_data = new Dictionary<string, object>();
		readonly HashSet<string> m_dirty = new HashSet<string>();

		public ParseObject(string className)
		{
			m_className = className;
			m_dataAvailable = true;
		}

		internal ParseObject(string className, string objectId, Dictionary<string, object> data)
		{
			m_className = className;
			m_objectId = objectId;
			m_dataAvailable = data != null;
			if (data != null)
				foreach (var kv in data) m_data[kv.Key] = kv.Value;
		}

		public string ClassName { get { return m_className; } }
		public string ObjectId { get { return m_objectId; } }

		public object this[string key]
		{
			get
			{
				CheckData();
				object v;
				if (!m_data.TryGetValue(key, out v))
					throw new KeyNotFoundException("ParseObject " + m_className + " has no key '" + key + "'");
				return v;
			}
			set
			{
				m_data[key] = value;
				m_dirty.Add(key);
			}
		}

		public T Get<T>(string key)
		{
			return ParseStore.ConvertTo<T>(this[key]);
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			object v;
			if (m_dataAvailable && m_data.TryGetValue(key, out v) && ParseStore.TryConvert(v, out result))
				return true;
			result = default(T);
			return false;
		}

		public bool ContainsKey(string key) { CheckData(); return m_data.ContainsKey(key); }
		public bool IsKeyDirty(string key) { return m_dirty.Contains(key); }

		public void Remove(string key)
		{
			m_data.Remove(key);
			m_dirty.Add(key);
		}

		public ParseTask SaveAsync()
		{
			return new ParseTask(() => ParseStore.Save(this, new HashSet<ParseObject>()));
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className, new List<KeyValuePair<string, object>>());
		}

		internal bool IsDataAvailable { get { return m_dataAvailable; } }
		internal bool IsNew { get { return m_objectId == null; } }
		internal bool IsDirty { get { return m_dirty.Count > 0; } }
		internal IEnumerable<object> Values { get { return m_data.Values; } }

		void CheckData()
		{
			if (!m_dataAvailable)
				throw new InvalidOperationException("ParseObject " + m_className + "/" + m_objectId + " has no data: fetch it first");
		}

		// Writes the changed keys into the stored fields; clears the dirty set.
		internal void ApplyDirty(Dictionary<string, object> stored, Func<object, object> encode)
		{
			foreach (string key in m_dirty)
			{
				object v;
				if (m_data.TryGetValue(key, out v)) stored[key] = encode(v);
				else stored.Remove(key);
			}
		}

		internal void SavedAs(string objectId)
		{
			m_objectId = objectId;
			m_dirty.Clear();
		}

		internal void Fill(Dictionary<string, object> data)
		{
			m_data.Clear();
			foreach (var kv in data) m_data[kv.Key] = kv.Value;
			m_dirty.Clear();
			m_dataAvailable = true;
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string m_className;
		readonly List<KeyValuePair<string, object>> m_equals;

		internal ParseQuery(string className, List<KeyValuePair<string, object>> equals)
		{
			m_className = className;
			m_equals = equals;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var equals = new List<KeyValuePair<string, object>>(m_equals);
			equals.Add(new KeyValuePair<string, object>(key, value));
			return new ParseQuery<T>(m_className, equals);
		}

		/// <summary>Faults with ParseException (ObjectNotFound) when nothing matches.</summary>
		public ParseTask<T> FirstAsync()
		{
			return new ParseTask<T>(() =>
			{
				ParseObject found = ParseStore.FindFirst(m_className, m_equals);
				if (found == null)
					throw new ParseException(ParseException.ObjectNotFound, "no results found for query");
				return (T)found;
			});
		}
	}

	public static class ParseExtensions
	{
		public static ParseTask<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject
		{
			return new ParseTask<T>(() =>
			{
				if (!obj.IsDataAvailable)
				{
					Dictionary<string, object> data = ParseStore.Load(obj.ClassName, obj.ObjectId);
					if (data == null)
						throw new ParseException(ParseException.ObjectNotFound, "object not found: " + obj.ClassName + "/" + obj.ObjectId);
					obj.Fill(data);
				}
				return obj;
			});
		}
	}

	public class ParseConfig
	{
		static ParseConfig s_current;
		readonly Dictionary<string, object> m_params;

		ParseConfig(Dictionary<string, object> values) { m_params = values; }

		/// <summary>The last config fetched, kept across starts; empty before any fetch.</summary>
		public static ParseConfig CurrentConfig
		{
			get
			{
				if (s_current == null)
				{
					Dictionary<string, object> cached = null;
					try { cached = ParseStore.ReadObject(ParseStore.CachedConfigPath); } catch (Exception) { }
					s_current = new ParseConfig(cached ?? new Dictionary<string, object>());
				}
				return s_current;
			}
		}

		public static ParseTask<ParseConfig> GetAsync()
		{
			return new ParseTask<ParseConfig>(() =>
			{
				string path = Path.Combine(UnityEngine.Application.persistentDataPath, "parse-config.json");
				Dictionary<string, object> values = File.Exists(path) ? ParseStore.ReadObject(path) : new Dictionary<string, object>();
				if (values == null)
					throw new ParseException(1, "parse-config.json is not a JSON object");
				ParseStore.WriteObject(ParseStore.CachedConfigPath, values);
				s_current = new ParseConfig(values);
				return s_current;
			});
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			object v;
			if (m_params.TryGetValue(key, out v) && ParseStore.TryConvert(v, out result))
				return true;
			result = default(T);
			return false;
		}
	}

	/// <summary>The files of the local store and the JSON form of values.</summary>
	static class ParseStore
	{
		static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PARSE_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(UnityEngine.Application.persistentDataPath, "parse");
				return dir;
			}
		}

		internal static string CachedConfigPath { get { return Path.Combine(Root, "currentConfig.json"); } }

		static string PathOf(string className, string objectId) { return Path.Combine(Root, className, objectId + ".json"); }

		internal static void Save(ParseObject obj, HashSet<ParseObject> visiting)
		{
			if (!visiting.Add(obj)) return;
			// Objects held in fields are saved first, fetched or not, so the pointers written below have ids
			// and their changes reach the store; one with no changes is left as it is.
			foreach (object v in obj.Values) SaveChildren(v, visiting);
			if (!obj.IsNew && !obj.IsDirty) return;

			// The id, createdAt and updatedAt are made here when the file is written, where the
			// SDK takes them from the server's reply; a new id is the first 10 hex digits of a
			// fresh GUID.
			string id = obj.ObjectId ?? Guid.NewGuid().ToString("N").Substring(0, 10);
			string path = PathOf(obj.ClassName, id);
			Dictionary<string, object> stored = (File.Exists(path) ? ReadRaw(path) : null) ?? new Dictionary<string, object>();
			string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
			stored["objectId"] = id;
			if (!stored.ContainsKey("createdAt")) stored["createdAt"] = now;
			stored["updatedAt"] = now;
			obj.ApplyDirty(stored, v => v);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, Encode(stored));
			obj.SavedAs(id);
		}

		static void SaveChildren(object v, HashSet<ParseObject> visiting)
		{
			if (v is ParseObject) Save((ParseObject)v, visiting);
			else if (v is IDictionary) { foreach (object c in ((IDictionary)v).Values) SaveChildren(c, visiting); }
			else if (v is IEnumerable && !(v is string)) { foreach (object c in (IEnumerable)v) SaveChildren(c, visiting); }
		}

		internal static Dictionary<string, object> Load(string className, string objectId)
		{
			string path = PathOf(className, objectId);
			if (objectId == null || !File.Exists(path)) return null;
			return Fields(ReadRaw(path));
		}

		internal static ParseObject FindFirst(string className, List<KeyValuePair<string, object>> equals)
		{
			string dir = Path.Combine(Root, className);
			if (!Directory.Exists(dir)) return null;
			var candidates = new List<Dictionary<string, object>>();
			foreach (string file in Directory.GetFiles(dir, "*.json"))
			{
				Dictionary<string, object> raw = ReadRaw(file);
				if (raw != null) candidates.Add(raw);
			}
			candidates.Sort((a, b) => string.CompareOrdinal(a.ContainsKey("createdAt") ? a["createdAt"] as string : "", b.ContainsKey("createdAt") ? b["createdAt"] as string : ""));
			foreach (Dictionary<string, object> raw in candidates)
			{
				bool match = true;
				foreach (var cond in equals)
				{
					object v;
					if (!raw.TryGetValue(cond.Key, out v) || !SameValue(v, cond.Value)) { match = false; break; }
				}
				if (match) return new ParseObject(className, raw["objectId"] as string, Fields(raw));
			}
			return null;
		}

		static Dictionary<string, object> Fields(Dictionary<string, object> raw)
		{
			var data = new Dictionary<string, object>(raw);
			data.Remove("objectId");
			data.Remove("createdAt");
			data.Remove("updatedAt");
			return data;
		}

		static bool SameValue(object stored, object wanted)
		{
			if (stored == null || wanted == null) return stored == null && wanted == null;
			if (wanted is ParseObject && stored is ParseObject)
				return ((ParseObject)wanted).ObjectId == ((ParseObject)stored).ObjectId;
			if (IsNumber(stored) && IsNumber(wanted))
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			return Equals(stored, wanted);
		}

		static bool IsNumber(object v)
		{
			return v is long || v is int || v is short || v is byte || v is double || v is float || v is decimal || v is uint || v is ulong;
		}

		// ---- conversion to the type the caller asks for ----

		internal static T ConvertTo<T>(object v)
		{
			T result;
			if (TryConvert(v, out result)) return result;
			throw new InvalidCastException("cannot convert " + (v == null ? "null" : v.GetType().Name) + " to " + typeof(T).Name);
		}

		internal static bool TryConvert<T>(object v, out T result)
		{
			object converted;
			bool ok = TryConvert(v, typeof(T), out converted);
			result = ok ? (T)converted : default(T);
			return ok;
		}

		static bool TryConvert(object v, Type type, out object result)
		{
			result = null;
			if (v == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			if (type.IsInstanceOfType(v)) { result = v; return true; }
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (IsNumber(v) && (target.IsPrimitive || target == typeof(decimal)) && target != typeof(bool) && target != typeof(char))
			{
				try { result = Convert.ChangeType(v, target); return true; } catch (Exception) { return false; }
			}
			if (target.IsEnum && IsNumber(v)) { result = Enum.ToObject(target, Convert.ToInt64(v)); return true; }
			if (target.IsGenericType && v is IList)
			{
				Type def = target.GetGenericTypeDefinition();
				if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(ICollection<>))
				{
					Type item = target.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
					foreach (object e in (IList)v)
					{
						object c;
						if (!TryConvert(e, item, out c)) return false;
						list.Add(c);
					}
					result = list;
					return true;
				}
			}
			if (target.IsGenericType && v is IDictionary)
			{
				Type def = target.GetGenericTypeDefinition();
				if ((def == typeof(Dictionary<,>) || def == typeof(IDictionary<,>)) && target.GetGenericArguments()[0] == typeof(string))
				{
					Type item = target.GetGenericArguments()[1];
					IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), item));
					foreach (DictionaryEntry e in (IDictionary)v)
					{
						object c;
						if (!TryConvert(e.Value, item, out c)) return false;
						dict[e.Key.ToString()] = c;
					}
					result = dict;
					return true;
				}
			}
			return false;
		}

		// ---- JSON ----

		internal static Dictionary<string, object> ReadObject(string path)
		{
			if (!File.Exists(path)) return null;
			return ReadRaw(path);
		}

		internal static void WriteObject(string path, Dictionary<string, object> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, Encode(values));
		}

		static Dictionary<string, object> ReadRaw(string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				return Decode(doc.RootElement) as Dictionary<string, object>;
			}
		}

		static object Decode(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonElement type;
					if (e.TryGetProperty("__type", out type) && type.ValueKind == JsonValueKind.String)
					{
						if (type.GetString() == "Date")
							return DateTime.Parse(e.GetProperty("iso").GetString(), null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
						if (type.GetString() == "Pointer")
							return new ParseObject(e.GetProperty("className").GetString(), e.GetProperty("objectId").GetString(), null);
					}
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Decode(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement c in e.EnumerateArray()) list.Add(Decode(c));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static string Encode(object value)
		{
			using (var stream = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					Write(w, value);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string) w.WriteStringValue((string)v);
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is double || v is float || v is decimal) w.WriteNumberValue(Convert.ToDouble(v));
			else if (IsNumber(v)) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is DateTime)
			{
				w.WriteStartObject();
				w.WriteString("__type", "Date");
				w.WriteString("iso", ((DateTime)v).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
				w.WriteEndObject();
			}
			else if (v is ParseObject)
			{
				ParseObject o = (ParseObject)v;
				if (o.ObjectId == null) throw new InvalidOperationException("a ParseObject in a field has not been saved");
				w.WriteStartObject();
				w.WriteString("__type", "Pointer");
				w.WriteString("className", o.ClassName);
				w.WriteString("objectId", o.ObjectId);
				w.WriteEndObject();
			}
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object c in (IEnumerable)v) Write(w, c);
				w.WriteEndArray();
			}
			else throw new ArgumentException("Parse cannot store a value of type " + v.GetType().Name);
		}
	}
}

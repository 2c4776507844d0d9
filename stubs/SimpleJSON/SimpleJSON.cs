// Stand-in for the SimpleJSON library (namespace SimpleJSON), written from how LobbyScreen, NotificationManager
// and SlotGame.DailyBonusAndNotifications use it: JSONNode.Parse, JSONClass, key indexers that create the path on write, Value,
// AsInt/AsBool/AsFloat (read, and AsInt written), string <-> node conversions, and ToString() writing JSON back.
// A key that is missing reads as an empty node that compares equal to null and whose Value is "";
// assigning through it adds it (and any missing parents) to the tree. Parsing is done by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONLazy(this, key); }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual int Count { get { return 0; } }

		public virtual int AsInt
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
			set { SetValue(value.ToString(CultureInfo.InvariantCulture), true); }
		}

		public virtual float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
			set { SetValue(value.ToString(CultureInfo.InvariantCulture), true); }
		}

		public virtual bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				return !string.IsNullOrEmpty(Value) && Value != "0";
			}
			set { SetValue(value ? "true" : "false", true); }
		}

		internal virtual void SetValue(string v, bool bare) { Value = v; }

		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return From(doc.RootElement);
			}
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
					return obj;
				case JsonValueKind.Array:
					var arr = new JSONArray();
					foreach (JsonElement c in e.EnumerateArray()) arr.Add(From(c));
					return arr;
				case JsonValueKind.String: return new JSONData(e.GetString(), false);
				case JsonValueKind.Number: return new JSONData(e.GetRawText(), true);
				case JsonValueKind.True: return new JSONData("true", true);
				case JsonValueKind.False: return new JSONData("false", true);
				default: return new JSONData("null", true);
			}
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s, false); }
		public static implicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a is JSONLazy;
			if (b == null || b is JSONLazy) return aNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append(JsonSerializer.Serialize(s ?? string.Empty));
		}
	}

	/// <summary>An object: keys in the order they were added.</summary>
	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> m_items = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key)
		{
			for (int i = 0; i < m_items.Count; i++)
				if (m_items[i].Key == key) return i;
			return -1;
		}

		public override JSONNode this[string key]
		{
			get
			{
				int i = IndexOf(key);
				return i >= 0 ? m_items[i].Value : new JSONLazy(this, key);
			}
			set
			{
				JSONNode node = ReferenceEquals(value, null) ? new JSONData("null", true) : value;
				int i = IndexOf(key);
				if (i >= 0) m_items[i] = new KeyValuePair<string, JSONNode>(key, node);
				else m_items.Add(new KeyValuePair<string, JSONNode>(key, node));
			}
		}

		public override int Count { get { return m_items.Count; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < m_items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Quote(sb, m_items[i].Key);
				sb.Append(':');
				m_items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>
	/// This array can only be filled and written out: it has no int indexer or enumeration, unlike
	/// SimpleJSON's JSONArray, which has both.
	/// </summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_items = new List<JSONNode>();

		public void Add(JSONNode node) { m_items.Add(node); }
		public override int Count { get { return m_items.Count; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				m_items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A value: text, or a number/true/false/null written without quotes.</summary>
	public class JSONData : JSONNode
	{
		string m_value;
		bool m_bare;

		public JSONData(string value) : this(value, false) { }
		internal JSONData(string value, bool bare) { m_value = value; m_bare = bare; }

		public override string Value
		{
			get { return m_value; }
			set { m_value = value; m_bare = false; }
		}

		internal override void SetValue(string v, bool bare) { m_value = v; m_bare = bare; }

		internal override void Write(StringBuilder sb)
		{
			if (m_bare) sb.Append(m_value);
			else Quote(sb, m_value);
		}
	}

	/// <summary>A key that is not there yet: reads as empty, and joins its parent when written to.</summary>
	class JSONLazy : JSONNode
	{
		readonly JSONNode m_parent;
		readonly string m_key;

		public JSONLazy(JSONNode parent, string key) { m_parent = parent; m_key = key; }

		void Attach(JSONNode node)
		{
			if (m_parent is JSONLazy) ((JSONLazy)m_parent).Container()[m_key] = node;
			else m_parent[m_key] = node;
		}

		JSONClass m_made;
		JSONNode Container()
		{
			if (m_made == null)
			{
				m_made = new JSONClass();
				Attach(m_made);
			}
			return m_made;
		}

		public override JSONNode this[string key]
		{
			get { return m_made != null ? m_made[key] : new JSONLazy(this, key); }
			set { Container()[key] = value; }
		}

		public override string Value
		{
			get { return string.Empty; }
			set { Attach(new JSONData(value, false)); }
		}

		internal override void SetValue(string v, bool bare) { Attach(new JSONData(v, bare)); }

		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}

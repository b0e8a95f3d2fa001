// Stand-in for the SimpleJSON library: the node classes (JSONNode, JSONClass, JSONArray, JSONData).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Base of every JSON node. Reading a key or index that a node does not hold gives a
	/// "missing" node, which compares equal to null and reads as "", 0 and false.
	/// </summary>
	public abstract class JSONNode
	{
		/// <summary>Parses JSON text; null for empty or blank text, FormatException when malformed.</summary>
		public static JSONNode Parse(string text)
		{
			return JSONParser.Parse(text);
		}

		public virtual JSONNode this[string key]
		{
			get { return JSONMissing.Instance; }
			set { throw new InvalidOperationException("Cannot set key \"" + key + "\" on a JSON " + KindName); }
		}

		public virtual JSONNode this[int index]
		{
			get { return JSONMissing.Instance; }
			set { throw new InvalidOperationException("Cannot set index " + index + " on a JSON " + KindName); }
		}

		/// <summary>The text of a string, number or boolean; "" for null, missing and containers.</summary>
		public virtual string Value
		{
			get { return string.Empty; }
		}

		/// <summary>True for a missing key or index and for a JSON null.</summary>
		internal virtual bool IsNullLike
		{
			get { return false; }
		}

		internal abstract string KindName { get; }

		internal abstract void Write(StringBuilder sb);

		public JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public double AsDouble
		{
			get
			{
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d;
				return 0.0;
			}
		}

		public int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					return i;
				double d = AsDouble;
				if (double.IsNaN(d))
					return 0;
				if (d >= int.MaxValue)
					return int.MaxValue;
				if (d <= int.MinValue)
					return int.MinValue;
				return (int)d;
			}
		}

		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b))
					return b;
				return AsDouble != 0.0;
			}
		}

		/// <summary>The node written as compact JSON.</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? JSONData.NewNull() : new JSONData(s);
		}

		/// <summary>null for a null reference, a missing node or a JSON null; otherwise Value.</summary>
		public static implicit operator string(JSONNode node)
		{
			if ((object)node == null || node.IsNullLike)
				return null;
			return node.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aNull = (object)a == null || a.IsNullLike;
			JSONNode bNode = b as JSONNode;
			bool bNull = b == null || ((object)bNode != null && bNode.IsNullLike);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return IsNullLike ? 0 : base.GetHashCode();
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < 0x20)
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>A JSON object: keys in the order they were first set.</summary>
	public class JSONClass : JSONNode
	{
		private readonly OrderedDictionary<string, JSONNode> members = new OrderedDictionary<string, JSONNode>();

		/// <summary>The member of that key, or a missing node. Setting adds or replaces it.</summary>
		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				if (key != null && members.TryGetValue(key, out node))
					return node;
				return JSONMissing.Instance;
			}
			set
			{
				if (key == null)
					throw new ArgumentNullException("key");
				members[key] = (object)value == null ? JSONData.NewNull() : value;
			}
		}

		public IEnumerable<string> Keys
		{
			get { return members.Keys; }
		}

		internal override string KindName
		{
			get { return "object"; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> pair in members)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, pair.Key);
				sb.Append(':');
				pair.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>A JSON array. foreach over it gives its elements as JSONNode.</summary>
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>The element at that index, or a missing node. Setting past the end appends.</summary>
		public override JSONNode this[int index]
		{
			get
			{
				if (index < 0 || index >= items.Count)
					return JSONMissing.Instance;
				return items[index];
			}
			set
			{
				JSONNode node = (object)value == null ? JSONData.NewNull() : value;
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				if (index >= items.Count)
					items.Add(node);
				else
					items[index] = node;
			}
		}

		public IEnumerable<JSONNode> Childs
		{
			get { return items; }
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		internal void Add(JSONNode node)
		{
			items.Add(node);
		}

		internal override string KindName
		{
			get { return "array"; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A leaf value: a string, a number, true/false or null.</summary>
	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }

		private readonly string text;
		private readonly Kind kind;

		public JSONData(string value)
		{
			text = value ?? string.Empty;
			kind = Kind.String;
		}

		internal JSONData(string literal, Kind kind)
		{
			text = literal;
			this.kind = kind;
		}

		internal static JSONData NewNull()
		{
			return new JSONData(string.Empty, Kind.Null);
		}

		public override string Value
		{
			get { return text; }
		}

		internal override bool IsNullLike
		{
			get { return kind == Kind.Null; }
		}

		internal override string KindName
		{
			get { return kind.ToString().ToLowerInvariant(); }
		}

		internal override void Write(StringBuilder sb)
		{
			switch (kind)
			{
			case Kind.String: WriteString(sb, text); break;
			case Kind.Null: sb.Append("null"); break;
			default: sb.Append(text); break;
			}
		}
	}

	/// <summary>What reading an absent key or index gives: equal to null, reads as "", 0, false.</summary>
	internal sealed class JSONMissing : JSONNode
	{
		internal static readonly JSONMissing Instance = new JSONMissing();

		private JSONMissing()
		{
		}

		internal override bool IsNullLike
		{
			get { return true; }
		}

		internal override string KindName
		{
			get { return "missing value"; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append("null");
		}
	}
}

// Stand-in for the SimpleJSON library (its old API, with JSONClass), written from the game's calls: parses and writes JSON
// with the old rules the code relies on. A missing key gives a lazy node that equals null and adds itself when assigned
// into; scalars are kept as text; a JSON null is the text "null"; an empty or non-JSON body parses to null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public class JSONNode
	{
		// Missing entries read as a lazy node; assigning into one adds it to this node.
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { Add(aKey, value); } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { Add(value); } }
		public virtual int Count { get { return 0; } }

		public virtual string Value { get { return ""; } set { SetText(value, false); } }

		// Containers ignore scalar writes; JSONData stores them; a lazy node turns into one.
		internal virtual void SetText(string text, bool literal) { }

		internal virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add("", aItem); }

		public int AsInt
		{
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { SetText(value.ToString(CultureInfo.InvariantCulture), true); }
		}

		public float AsFloat
		{
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { SetText(value.ToString("R", CultureInfo.InvariantCulture), true); }
		}

		public bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
			set { SetText(value ? "true" : "false", true); }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s, false); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		// Old SimpleJSON equality: a lazy node equals null, otherwise identity.
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		internal virtual void Write(StringBuilder sb) { }

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s ?? "")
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
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// Returns null for an empty body, anything that is not an object or array, or malformed JSON.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON)) return null;
			var p = new Parser(aJSON);
			try
			{
				p.SkipWs();
				if (p.Peek() != '{' && p.Peek() != '[') return null;
				JSONNode root = p.ReadValue();
				p.SkipWs();
				return p.AtEnd ? root : null;
			}
			catch (FormatException) { return null; }
		}

		sealed class Parser
		{
			readonly string s;
			int i;
			public Parser(string text) { s = text; }
			public bool AtEnd { get { return i >= s.Length; } }
			public char Peek() { return i < s.Length ? s[i] : '\0'; }
			public void SkipWs() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
			void Expect(char c) { SkipWs(); if (Peek() != c) throw new FormatException(); i++; }

			public JSONNode ReadValue()
			{
				SkipWs();
				char c = Peek();
				if (c == '{')
				{
					i++;
					var obj = new JSONClass();
					SkipWs();
					if (Peek() == '}') { i++; return obj; }
					while (true)
					{
						SkipWs();
						if (Peek() != '"') throw new FormatException();
						string key = ReadString();
						Expect(':');
						obj[key] = ReadValue();
						SkipWs();
						if (Peek() == ',') { i++; continue; }
						Expect('}');
						return obj;
					}
				}
				if (c == '[')
				{
					i++;
					var arr = new JSONArray();
					SkipWs();
					if (Peek() == ']') { i++; return arr; }
					while (true)
					{
						arr.Add(ReadValue());
						SkipWs();
						if (Peek() == ',') { i++; continue; }
						Expect(']');
						return arr;
					}
				}
				if (c == '"') return new JSONData(ReadString(), false);
				int start = i;
				while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
				string token = s.Substring(start, i - start);
				double d;
				if (token == "true" || token == "false" || token == "null"
					|| (token.Length > 0 && (token[0] == '-' || char.IsDigit(token[0]))
						&& double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
					return new JSONData(token, true);
				throw new FormatException();
			}

			string ReadString()
			{
				i++; // opening quote
				var sb = new StringBuilder();
				while (true)
				{
					if (i >= s.Length) throw new FormatException();
					char c = s[i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (i >= s.Length) throw new FormatException();
					char e = s[i++];
					switch (e)
					{
						case '"': case '\\': case '/': sb.Append(e); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							if (i + 4 > s.Length) throw new FormatException();
							sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							i += 4;
							break;
						default: throw new FormatException();
					}
				}
			}
		}
	}

	internal class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value; else Add(value); }
		}
		public override int Count { get { return list.Count; } }
		internal override void Add(string aKey, JSONNode aItem) { list.Add(aItem); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int n = 0; n < list.Count; n++)
			{
				if (n > 0) sb.Append(',');
				if (list[n] is null) sb.Append("null"); else list[n].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key)
		{
			for (int n = 0; n < items.Count; n++) if (items[n].Key == key) return n;
			return -1;
		}

		public override JSONNode this[string aKey]
		{
			get { int n = IndexOf(aKey); return n >= 0 ? items[n].Value : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex].Value : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = new KeyValuePair<string, JSONNode>(items[aIndex].Key, value); else Add(value); }
		}
		public override int Count { get { return items.Count; } }

		internal override void Add(string aKey, JSONNode aItem)
		{
			if (string.IsNullOrEmpty(aKey)) { items.Add(new KeyValuePair<string, JSONNode>(Guid.NewGuid().ToString(), aItem)); return; }
			int n = IndexOf(aKey);
			var kv = new KeyValuePair<string, JSONNode>(aKey, aItem);
			if (n >= 0) items[n] = kv; else items.Add(kv);
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int n = 0; n < items.Count; n++)
			{
				if (n > 0) sb.Append(',');
				WriteString(sb, items[n].Key);
				sb.Append(':');
				if (items[n].Value is null) sb.Append("null"); else items[n].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	internal class JSONData : JSONNode
	{
		string data;
		bool literal; // a number, true, false or null token (written without quotes)

		internal JSONData(string aData, bool isLiteral) { data = aData ?? ""; literal = isLiteral; }

		public override string Value { get { return data; } set { SetText(value, false); } }
		internal override void SetText(string text, bool isLiteral) { data = text ?? ""; literal = isLiteral; }

		internal override void Write(StringBuilder sb)
		{
			if (literal) sb.Append(data); else WriteString(sb, data);
		}
	}

	// What a missing key or index reads as: equals null, reads as empty, and joins its parent once assigned into.
	internal class JSONLazyCreator : JSONNode
	{
		JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

		void Set(JSONNode node)
		{
			if (parent is null) return;
			if (key == null) parent.Add(node); else parent.Add(key, node);
			parent = null;
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { var c = new JSONClass(); c.Add(aKey, value); Set(c); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this, null); }
			set { var a = new JSONArray(); a.Add(value); Set(a); }
		}
		internal override void Add(string aKey, JSONNode aItem)
		{
			JSONNode container;
			if (string.IsNullOrEmpty(aKey)) container = new JSONArray(); else container = new JSONClass();
			container.Add(aKey, aItem);
			Set(container);
		}
		internal override void SetText(string text, bool literal) { Set(new JSONData(text, literal)); }
		public override string ToString() { return ""; }
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}

// Stand-in for the SimpleJSON library: JSON.Parse and the parser behind it.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>Parses JSON text; null for empty or blank text, FormatException when malformed.</summary>
		public static JSONNode Parse(string text)
		{
			return JSONParser.Parse(text);
		}
	}

	/// <summary>A strict recursive-descent parser for RFC 8259 JSON.</summary>
	internal sealed class JSONParser
	{
		private readonly string s;
		private int pos;

		private JSONParser(string text)
		{
			s = text;
		}

		internal static JSONNode Parse(string text)
		{
			if (text == null)
				return null;
			JSONParser p = new JSONParser(text);
			p.SkipWhitespace();
			if (p.pos >= text.Length)
				return null;
			JSONNode root = p.ParseValue();
			p.SkipWhitespace();
			// Text after the root value throws a FormatException here. The SimpleJSON library's
			// parser ignores such trailing text, apart from extra closing brackets, and the
			// exceptions it throws are plain Exception, not FormatException.
			if (p.pos < text.Length)
				throw p.Error("unexpected text after the JSON value");
			return root;
		}

		private FormatException Error(string message)
		{
			return new FormatException("JSON parse error at position " + pos + ": " + message);
		}

		private void SkipWhitespace()
		{
			while (pos < s.Length)
			{
				char c = s[pos];
				if (c == ' ' || c == '\t' || c == '\n' || c == '\r' || (c == '\uFEFF' && pos == 0))
					pos++;
				else
					break;
			}
		}

		private void Expect(char c)
		{
			if (pos >= s.Length || s[pos] != c)
				throw Error("expected '" + c + "'");
			pos++;
		}

		private JSONNode ParseValue()
		{
			if (pos >= s.Length)
				throw Error("unexpected end of text");
			char c = s[pos];
			switch (c)
			{
			case '{': return ParseObject();
			case '[': return ParseArray();
			case '"': return new JSONData(ParseString());
			case 't': ParseWord("true"); return new JSONData("true", JSONData.Kind.Bool);
			case 'f': ParseWord("false"); return new JSONData("false", JSONData.Kind.Bool);
			case 'n': ParseWord("null"); return JSONData.NewNull();
			default:
				if (c == '-' || (c >= '0' && c <= '9'))
					return new JSONData(ParseNumber(), JSONData.Kind.Number);
				// Any other character throws here. The SimpleJSON library's parser instead
				// collects characters outside quotes as an unquoted token and turns that token
				// into a value, so it does not check this grammar.
				throw Error("unexpected character '" + c + "'");
			}
		}

		private void ParseWord(string word)
		{
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
				throw Error("expected '" + word + "'");
			pos += word.Length;
		}

		private JSONClass ParseObject()
		{
			JSONClass obj = new JSONClass();
			pos++; // '{'
			SkipWhitespace();
			if (pos < s.Length && s[pos] == '}')
			{
				pos++;
				return obj;
			}
			while (true)
			{
				SkipWhitespace();
				if (pos >= s.Length || s[pos] != '"')
					throw Error("expected a string key");
				string key = ParseString();
				SkipWhitespace();
				Expect(':');
				SkipWhitespace();
				obj[key] = ParseValue();
				SkipWhitespace();
				if (pos < s.Length && s[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect('}');
				return obj;
			}
		}

		private JSONArray ParseArray()
		{
			JSONArray arr = new JSONArray();
			pos++; // '['
			SkipWhitespace();
			if (pos < s.Length && s[pos] == ']')
			{
				pos++;
				return arr;
			}
			while (true)
			{
				SkipWhitespace();
				arr.Add(ParseValue());
				SkipWhitespace();
				if (pos < s.Length && s[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect(']');
				return arr;
			}
		}

		private string ParseString()
		{
			pos++; // opening quote
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (pos >= s.Length)
					throw Error("unterminated string");
				char c = s[pos++];
				if (c == '"')
					return sb.ToString();
				if (c < 0x20)
					throw Error("control character in string");
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= s.Length)
					throw Error("unterminated escape");
				char e = s[pos++];
				switch (e)
				{
				case '"': sb.Append('"'); break;
				case '\\': sb.Append('\\'); break;
				case '/': sb.Append('/'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					int code;
					if (pos + 4 > s.Length ||
					    !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						throw Error("bad \\u escape");
					sb.Append((char)code);
					pos += 4;
					break;
				default:
					throw Error("bad escape '\\" + e + "'");
				}
			}
		}

		/// <summary>Checks the JSON number grammar and gives the number's text as written.</summary>
		private string ParseNumber()
		{
			int start = pos;
			if (s[pos] == '-')
				pos++;
			if (pos < s.Length && s[pos] == '0')
				pos++;
			else if (!SkipDigits())
				throw Error("bad number");
			if (pos < s.Length && s[pos] == '.')
			{
				pos++;
				if (!SkipDigits())
					throw Error("bad number: no digits after '.'");
			}
			if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
			{
				pos++;
				if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
					pos++;
				if (!SkipDigits())
					throw Error("bad number: no digits in exponent");
			}
			return s.Substring(start, pos - start);
		}

		private bool SkipDigits()
		{
			int start = pos;
			while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9')
				pos++;
			return pos > start;
		}
	}
}

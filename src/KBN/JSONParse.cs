/*
 * Parses JSON text into a HashObject tree by recursive descent, and writes such a tree back as
 * JSON. A parse keeps the text and a read position in the instance's fields. Parse resets them,
 * and ParseValue picks a reader by the next character. The object, array and string readers move
 * pos past what they consume, use Expect to require each delimiter, and throw FormatException on
 * anything else. ToJson walks a tree recursively and uses no instance state.
 */
using System.Collections;
using System.Globalization;
using System.Text;

namespace KBN
{
	// Reads the server's JSON answers into a HashObject tree: objects become tables, arrays become
	// tables keyed "a0", "a1", ..., strings and numbers are kept as text, true/false as bool.
	public class JSONParse
	{
		private static JSONParse inst;

		private string text;
		private int pos;

		public static JSONParse defaultInst()
		{
			if (inst == null)
			{
				inst = new JSONParse();
			}
			return inst;
		}

		public HashObject Parse(string json)
		{
			if (json == null)
			{
				return null;
			}
			text = json;
			pos = 0;
			SkipSpace();
			// Input that is null or only whitespace gives null instead of an exception.
			if (pos >= text.Length)
			{
				return null;
			}
			HashObject result = ParseValue();
			text = null;
			return result;
		}

		public HashObject Parse(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			return Parse(Encoding.UTF8.GetString(bytes));
		}

		private void SkipSpace()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
			{
				pos++;
			}
		}

		private HashObject ParseValue()
		{
			SkipSpace();
			if (pos >= text.Length)
			{
				throw new System.FormatException("JSON: unexpected end");
			}
			char c = text[pos];
			if (c == '{')
			{
				return ParseObject();
			}
			if (c == '[')
			{
				return ParseArray();
			}
			if (c == '"')
			{
				return new HashObject(ParseString());
			}
			if (text.Length - pos >= 4 && string.CompareOrdinal(text, pos, "true", 0, 4) == 0)
			{
				pos += 4;
				return new HashObject(true);
			}
			if (text.Length - pos >= 5 && string.CompareOrdinal(text, pos, "false", 0, 5) == 0)
			{
				pos += 5;
				return new HashObject(false);
			}
			if (text.Length - pos >= 4 && string.CompareOrdinal(text, pos, "null", 0, 4) == 0)
			{
				pos += 4;
				// A JSON null becomes a node holding null, not a null reference.
				return new HashObject(null);
			}
			// Numbers are kept as the text of their characters, so -1.5e3 is stored as the string
			// "-1.5e3". A character that starts no value, such as a letter, throws with its
			// position.
			int start = pos;
			while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
			{
				pos++;
			}
			if (start == pos)
			{
				throw new System.FormatException("JSON: unexpected '" + c + "' at " + pos);
			}
			return new HashObject(text.Substring(start, pos - start));
		}

		private HashObject ParseObject()
		{
			HashObject obj = new HashObject();
			pos++;
			SkipSpace();
			if (pos < text.Length && text[pos] == '}')
			{
				pos++;
				return obj;
			}
			while (true)
			{
				SkipSpace();
				// Keys must be quoted, so a trailing comma before } fails here. When a key
				// repeats, its last value is kept.
				string key = ParseString();
				SkipSpace();
				Expect(':');
				HashObject val = ParseValue();
				obj.Table[key] = val;
				SkipSpace();
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect('}');
				return obj;
			}
		}

		private HashObject ParseArray()
		{
			HashObject obj = new HashObject();
			pos++;
			SkipSpace();
			if (pos < text.Length && text[pos] == ']')
			{
				pos++;
				return obj;
			}
			int i = 0;
			while (true)
			{
				// Elements are keyed by index: [5,"x"] gives a0 = "5" and a1 = "x".
				obj.Table["a" + i] = ParseValue();
				i++;
				SkipSpace();
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect(']');
				return obj;
			}
		}

		private void Expect(char c)
		{
			if (pos >= text.Length || text[pos] != c)
			{
				throw new System.FormatException("JSON: expected '" + c + "' at " + pos);
			}
			pos++;
		}

		private string ParseString()
		{
			Expect('"');
			StringBuilder sb = new StringBuilder();
			while (pos < text.Length)
			{
				char c = text[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				char e = text[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw new System.FormatException("JSON: unterminated string");
		}

		// Writes a HashObject tree back as JSON (tables keyed a0..aN are written as arrays).
		public static string ToJson(HashObject node)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, node);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, HashObject node)
		{
			if (node == null)
			{
				sb.Append("null");
				return;
			}
			if (!node.IsTable)
			{
				WriteLeaf(sb, node.Value);
				return;
			}
			Hashtable table = node.Table;
			// A table is written as an array only if its keys are exactly a0 to a(Count-1). Keys
			// a0 and a1 give an array, while a0 and x give an object. An empty table is written as
			// {}, so a parsed [] is written back as {}.
			bool isArray = true;
			for (int i = 0; i < table.Count; i++)
			{
				if (!table.ContainsKey("a" + i))
				{
					isArray = false;
					break;
				}
			}
			if (isArray && table.Count > 0)
			{
				sb.Append('[');
				for (int i = 0; i < table.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					Write(sb, table["a" + i] as HashObject);
				}
				sb.Append(']');
				return;
			}
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in table)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value as HashObject);
			}
			sb.Append('}');
		}

		private static void WriteLeaf(StringBuilder sb, object v)
		{
			if (v == null)
			{
				sb.Append("null");
			}
			else if (v is bool)
			{
				sb.Append((bool)v ? "true" : "false");
			}
			else if (v is string)
			{
				// Parsed numbers are stored as strings, so a 5 read by Parse is written back as
				// "5" in quotes.
				WriteString(sb, (string)v);
			}
			else if (v is System.IFormattable)
			{
				// The invariant culture keeps a point as the decimal mark, whatever the device's
				// locale.
				sb.Append(((System.IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(sb, v.ToString());
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}

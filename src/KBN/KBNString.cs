using System.Collections;
using System.IO;
using System.Text;

namespace KBN
{
	// The localized strings table: a JSON object read from the strings file. Nested objects are
	// joined with dots ("Common": {"OK": "OK"} gives key "Common.OK"); the entry "config" keeps its
	// JSON text (version and flags of the file).
	public class KBNString
	{
		private Hashtable strings = new Hashtable();

		public void Init(byte[] bytes)
		{
			Init(Encoding.UTF8.GetString(bytes));
		}

		public void Init(FileInfo file)
		{
			Init(File.ReadAllBytes(file.FullName));
		}

		public void Init(string text)
		{
			strings = new Hashtable();
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				text = text.Substring(1);
			}
			HashObject root = new JSONParse().Parse(text);
			if (root == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in root.Table)
			{
				string key = entry.Key.ToString();
				HashObject node = entry.Value as HashObject;
				if (key == "config" && node != null && node.IsTable)
				{
					strings[key] = JSONParse.ToJson(node);
					continue;
				}
				Add(key, node);
			}
		}

		private void Add(string path, HashObject node)
		{
			if (node == null)
			{
				return;
			}
			if (!node.IsTable)
			{
				strings[path] = _Global.GetString(node.Value);
				return;
			}
			foreach (DictionaryEntry entry in node.Table)
			{
				Add(path + "." + entry.Key, entry.Value as HashObject);
			}
		}

		public int Count
		{
			get
			{
				return strings.Count;
			}
		}

		public bool Contains(string key)
		{
			return key != null && strings.ContainsKey(key);
		}

		public string this[string key]
		{
			get
			{
				if (key == null)
				{
					return null;
				}
				return strings[key] as string;
			}
		}
	}
}

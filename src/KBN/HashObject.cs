/*
 * Builds and reads the client's JSON tree. The Value setter turns a dictionary or list into a
 * table of wrapped children, so the indexers can walk nested keys and return null where a key is
 * missing. Nodes can be compared with plain values by their text, and ToString turns a table back
 * into JSON.
 */
using System.Collections;

namespace KBN
{
	// A node of the JSON tree the client reads server answers with: either a table of named
	// children (a JSON object; a JSON array becomes a table keyed "a0", "a1", ...) or a leaf Value.
	public class HashObject
	{
		private Hashtable table;
		private object value;

		public HashObject()
		{
			table = new Hashtable();
		}

		public HashObject(object v)
		{
			// Goes through the Value setter, so a plain value leaves table null and the node is a
			// leaf.
			Value = v;
		}

		public Hashtable Table
		{
			get
			{
				// Reading Table on a leaf creates an empty table, after which IsTable is true and
				// ToString gives JSON instead of the leaf's value.
				if (table == null)
				{
					table = new Hashtable();
				}
				return table;
			}
		}

		public object Value
		{
			get
			{
				return value;
			}
			set
			{
				HashObject other = value as HashObject;
				// ReferenceEquals is used because the overloaded == would compare by text. Copying
				// from another node shares its Hashtable, so later changes through either node are
				// seen by both.
				if (!object.ReferenceEquals(other, null))
				{
					this.value = other.value;
					table = other.table;
					return;
				}
				IDictionary dict = value as IDictionary;
				if (dict != null)
				{
					this.value = null;
					table = new Hashtable();
					foreach (DictionaryEntry entry in dict)
					{
						// Keys are stored as text, so an int key 3 is read back as "3".
						table[entry.Key.ToString()] = Wrap(entry.Value);
					}
					return;
				}
				IList list = value as IList;
				if (list != null && !(value is string))
				{
					// a script's Array stays readable as one (Value as Array), as the game's lists read it
					this.value = value is UnityScript.Lang.Array ? value : null;
					table = new Hashtable();
					for (int i = 0; i < list.Count; i++)
					{
						// A list [x, y] becomes the children "a0" and "a1", in list order.
						table["a" + i] = Wrap(list[i]);
					}
					return;
				}
				table = null;
				this.value = value;
			}
		}

		private static HashObject Wrap(object v)
		{
			HashObject h = v as HashObject;
			if (!object.ReferenceEquals(h, null))
			{
				return h;
			}
			return new HashObject(v);
		}

		public HashObject this[string key]
		{
			get
			{
				if (table == null || key == null)
				{
					return null;
				}
				// An entry that is not a HashObject reads as null, the same as a missing key.
				return table[key] as HashObject;
			}
			set
			{
				// Assigning null removes the key instead of storing a null child.
				if (value == null)
				{
					Table.Remove(key);
				}
				else
				{
					Table[key] = value;
				}
			}
		}

		public HashObject this[object key]
		{
			get
			{
				return key == null ? null : this[key.ToString()];
			}
			set
			{
				this[key.ToString()] = value;
			}
		}

		public bool IsTable
		{
			get
			{
				return table != null;
			}
		}

		public void Remove(string key)
		{
			if (table != null)
			{
				table.Remove(key);
			}
		}

		public bool Contains(string key)
		{
			return table != null && table.ContainsKey(key);
		}

		public string[] Keys
		{
			get
			{
				if (table == null)
				{
					return new string[0];
				}
				string[] keys = new string[table.Count];
				table.Keys.CopyTo(keys, 0);
				return keys;
			}
		}

		public HashObject Clone()
		{
			HashObject copy = new HashObject();
			if (table == null)
			{
				copy.table = null;
				copy.value = value;
				return copy;
			}
			foreach (DictionaryEntry entry in table)
			{
				HashObject child = entry.Value as HashObject;
				// Copies the tree deeply; a leaf's own value object is shared, not copied.
				copy.table[entry.Key] = object.ReferenceEquals(child, null) ? null : child.Clone();
			}
			return copy;
		}

		// Leaves convert to and from plain values, as the UnityScript code used them.
		public static implicit operator string(HashObject h)
		{
			if (h == null)
			{
				return null;
			}
			return h.ToString();
		}

		public static implicit operator HashObject(string s)
		{
			return new HashObject(s);
		}

		public static implicit operator HashObject(int v)
		{
			return new HashObject(v);
		}

		public static implicit operator HashObject(long v)
		{
			return new HashObject(v);
		}

		public static implicit operator HashObject(bool v)
		{
			return new HashObject(v);
		}

		// == compares tables by reference, and leaves (or a leaf and a plain value) by their text.
		public static bool operator ==(HashObject a, HashObject b)
		{
			return SameNode(a, b);
		}

		public static bool operator !=(HashObject a, HashObject b)
		{
			return !SameNode(a, b);
		}

		private static bool SameNode(HashObject a, HashObject b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// A table equals nothing but itself, even another table with the same content.
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null) || a.IsTable || b.IsTable)
			{
				return false;
			}
			// Leaves match by their text, so 5 and "5", or true and "true", are equal.
			return a.ToString() == b.ToString();
		}

		public static bool operator ==(HashObject a, object b)
		{
			return Same(a, b);
		}

		public static bool operator !=(HashObject a, object b)
		{
			return !Same(a, b);
		}

		public static bool operator ==(object a, HashObject b)
		{
			return Same(b, a);
		}

		public static bool operator !=(object a, HashObject b)
		{
			return !Same(b, a);
		}

		private static bool Same(HashObject a, object b)
		{
			if (b is HashObject)
			{
				return SameNode(a, (HashObject)b);
			}
			if (b == null || object.ReferenceEquals(a, null))
			{
				return object.ReferenceEquals(a, b);
			}
			if (a.IsTable)
			{
				return false;
			}
			if (b is string)
			{
				return a.ToString() == (string)b;
			}
			// A plain value such as int 5 is wrapped so it compares by its text, like a leaf.
			return SameNode(a, new HashObject(b));
		}

		public override bool Equals(object obj)
		{
			// Equals and GetHashCode use identity, unlike ==, so hashed collections treat two
			// equal-text leaves as different keys.
			return object.ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			if (table != null)
			{
				return JSONParse.ToJson(this);
			}
			// Bools give lowercase "true" or "false", matching the text the == operators compare
			// against.
			return value == null ? string.Empty : (value is bool ? ((bool)value ? "true" : "false") : value.ToString());
		}
	}
}

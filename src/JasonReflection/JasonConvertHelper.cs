/*
 * Fills objects from a server JSON tree (HashObject) by reflection. ParseToObjectOnce takes the
 * class's own [JasonData] attribute and hands it to parse, which walks the fields and then the
 * properties. For each member, keyOf picks the JSON key, or none, and ConvertMember turns the node
 * into the member's type. Convert recurses through arrays, lists and dictionaries. For any other
 * class it calls ParseToObjectOnce again, so nested objects are filled the same way. Each
 * conversion gets the member's current value, so an existing nested object or dictionary is
 * refilled in place rather than replaced.
 */
using System;
using System.Collections;
using System.Reflection;
using KBN;

namespace JasonReflection
{
	// Fills an object's [JasonData] members from a HashObject tree (a JSON answer).
	public class JasonConvertHelper
	{
		// Sets each member of target that the tree has a key for; members whose key is missing keep their value.
		// A [JasonData] class maps its public fields (SearchInfo Field) or properties (Property) by name.
		// False when there is no target or the tree is not a table (nothing was read).
		public static bool ParseToObjectOnce(object target, HashObject data)
		{
			// ReferenceEquals tests the reference itself, so no equality operator that HashObject
			// may define takes part in this null test.
			if (target == null || object.ReferenceEquals(data, null) || !data.IsTable)
			{
				return false;
			}
			// Because inherit is true, an attribute on a base class counts too. Only the first
			// attribute found is used.
			object[] attrs = target.GetType().GetCustomAttributes(typeof(JasonDataAttribute), true);
			// Without a class attribute, neither fieldsByName nor propertiesByName is set, so only
			// members that carry their own [JasonData] are read.
			parse(target, data, attrs.Length > 0 ? (JasonDataAttribute)attrs[0] : null, false);
			return true;
		}

		// ParseToObjectOnce called on a helper instance.
		public void ParseToObject(object target, HashObject data)
		{
			ParseToObjectOnce(target, data);
		}

		// The same for a row whose public fields all take the keys of their names (game-data rows).
		public static void ParseAllFields(object target, HashObject data)
		{
			if (target == null)
			{
				return;
			}
			// Null or non-table data is not checked here; it is dropped silently in parse.
			parse(target, data, null, true);
		}

		private static void parse(object target, HashObject data, JasonDataAttribute classAttr, bool allFields)
		{
			if (object.ReferenceEquals(data, null) || !data.IsTable)
			{
				return;
			}
			Type type = target.GetType();
			// SearchInfo defaults to Field, so a bare [JasonData] on a class maps all its public
			// fields by name.
			bool fieldsByName = allFields || (classAttr != null && classAttr.SearchInfo == JasonDataAttribute.SearchType.Field);
			bool propertiesByName = classAttr != null && classAttr.SearchInfo == JasonDataAttribute.SearchType.Property;
			// Non-public fields are listed too, but keyOf gives them a key only through their own
			// attribute.
			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				JasonDataAttribute attr = attrOf(field);
				string key = keyOf(field, attr, fieldsByName && field.IsPublic);
				if (key == null || data[key] == null)
				{
					continue;
				}
				// The current value is passed so that a nested object or dictionary already held
				// by the field is filled in place.
				field.SetValue(target, ConvertMember(data[key], field.FieldType, field.GetValue(target), attr));
			}
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i < properties.Length; i++)
			{
				PropertyInfo property = properties[i];
				JasonDataAttribute attr = attrOf(property);
				string key = keyOf(property, attr, propertiesByName);
				// Read-only properties and indexers are skipped. So is any member whose key is
				// absent, which keeps its old value.
				if (key == null || !property.CanWrite || property.GetIndexParameters().Length > 0 || data[key] == null)
				{
					continue;
				}
				// A write-only property has no current value, so a nested object for it is always
				// created anew.
				object current = property.CanRead ? property.GetValue(target, null) : null;
				property.SetValue(target, ConvertMember(data[key], property.PropertyType, current, attr), null);
			}
		}

		// The member's own attribute.
		private static JasonDataAttribute attrOf(MemberInfo member)
		{
			object[] attrs = member.GetCustomAttributes(typeof(JasonDataAttribute), true);
			if (attrs.Length > 0)
			{
				return (JasonDataAttribute)attrs[0];
			}
			return null;
		}

		/// <summary>
		/// Examples: no attribute and byDefault false gives null, and the member is skipped.
		/// [JasonData] with no key gives the member's name. [JasonData("lv")] gives "lv".
		/// </summary>
		private static string keyOf(MemberInfo member, JasonDataAttribute attr, bool byDefault)
		{
			if (attr == null)
			{
				return byDefault ? member.Name : null;
			}
			return string.IsNullOrEmpty(attr.Key) ? member.Name : attr.Key;
		}

		private static object ConvertMember(HashObject node, Type type, object current, JasonDataAttribute attr)
		{
			// A Hashtable member is built key by key only when its attribute names MapKey or
			// MapValue.
			if (attr != null && type == typeof(Hashtable) && (attr.MapKey != null || attr.MapValue != null))
			{
				Hashtable table = new Hashtable();
				string[] keys = _Global.GetObjectKeys(node);
				for (int i = 0; i < keys.Length; i++)
				{
					object k = keys[i];
					if (attr.MapKey != null && attr.MapKey != typeof(string))
					{
						// Leading 'a', 'i', 'c', 'u' and 's' characters are stripped before the
						// key is read as a number. For example, "a123" with MapKey int becomes
						// 123.
						k = System.Convert.ChangeType(_Global.INT64(keys[i].TrimStart('a', 'i', 'c', 'u', 's')), attr.MapKey);
					}
					// With no MapValue, values go through the object case: tables stay HashObject,
					// and leaves give their raw Value.
					table[k] = Convert(node[keys[i]], attr.MapValue == null ? typeof(object) : attr.MapValue, null);
				}
				return table;
			}
			return Convert(node, type, current);
		}

		// The value of a node as the given type.
		public static object Convert(HashObject node, Type type, object current)
		{
			// Exact types are tested before the collection and object cases. Enums are read as
			// their int value.
			if (type == typeof(HashObject))
			{
				return node;
			}
			if (type == typeof(int))
			{
				return _Global.INT32(node);
			}
			if (type == typeof(long))
			{
				return _Global.INT64(node);
			}
			if (type == typeof(float))
			{
				return _Global.FLOAT(node);
			}
			if (type == typeof(double))
			{
				return _Global.DOULBE64(node);
			}
			if (type == typeof(bool))
			{
				return _Global.GetBoolean(node);
			}
			if (type == typeof(string))
			{
				return _Global.GetString(node);
			}
			if (type == typeof(object))
			{
				// A table node is returned as the HashObject itself. A leaf node gives its stored
				// value.
				return node.IsTable ? (object)node : node.Value;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, _Global.INT32(node));
			}
			// Arrays and lists take the node's values in the order GetObjectValues returns them.
			// Their keys are dropped.
			object[] values = _Global.GetObjectValues(node);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, values.Length);
				for (int i = 0; i < values.Length; i++)
				{
					// A value that is not a HashObject reaches Convert as null.
					array.SetValue(Convert(values[i] as HashObject, element, null), i);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				for (int i = 0; i < values.Length; i++)
				{
					list.Add(Convert(values[i] as HashObject, element, null));
				}
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.Dictionary<,>))
			{
				Type keyType = type.GetGenericArguments()[0];
				Type valueType = type.GetGenericArguments()[1];
				// An existing dictionary is cleared and reused, so any other holder of it sees the
				// new contents. Arrays and lists are always new.
				IDictionary dict = current as IDictionary;
				if (dict == null)
				{
					dict = (IDictionary)Activator.CreateInstance(type);
				}
				else
				{
					dict.Clear();
				}
				string[] keys = _Global.GetObjectKeys(node);
				for (int i = 0; i < keys.Length; i++)
				{
					string k = keys[i].ToString();
					// Non-string keys are read as at the Hashtable case: "i7" becomes 7, which is
					// then changed to keyType.
					object key = keyType == typeof(string) ? (object)k : System.Convert.ChangeType(_Global.INT64(k.TrimStart('a', 'i', 'c', 'u', 's')), keyType);
					dict[key] = Convert(node[k], valueType, null);
				}
				return dict;
			}
			// Any other type is treated as a [JasonData] object. CreateInstance(type, true) also
			// accepts a non-public parameterless constructor. If the node is not a table, the
			// object comes back unfilled.
			object target = current;
			if (target == null)
			{
				target = Activator.CreateInstance(type, true);
			}
			ParseToObjectOnce(target, node);
			return target;
		}
	}
}

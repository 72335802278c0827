using System;

namespace JasonReflection
{
	// Marks a class whose fields are read from a server JSON tree, or a field/property and the
	// JSON key it is read from (the member's own name when no key is given).
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class JasonDataAttribute : Attribute
	{
		// On a class: which members take the keys of their own names (Field: every public field).
		public enum SearchType
		{
			Attributed,
			Field,
			Property
		}

		private string key;
		private SearchType searchInfo = SearchType.Field;
		private Type mapKey;
		private Type mapValue;

		public JasonDataAttribute()
		{
		}

		public JasonDataAttribute(string key)
		{
			this.key = key;
		}

		public string Key
		{
			get
			{
				return key;
			}
		}

		public SearchType SearchInfo
		{
			get
			{
				return searchInfo;
			}
			set
			{
				searchInfo = value;
			}
		}

		// For a Hashtable member: the types its keys and values are read as.
		public Type MapKey
		{
			get
			{
				return mapKey;
			}
			set
			{
				mapKey = value;
			}
		}

		public Type MapValue
		{
			get
			{
				return mapValue;
			}
			set
			{
				mapValue = value;
			}
		}
	}
}

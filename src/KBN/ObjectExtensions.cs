using System;

namespace KBN
{
	// UnityScript's truth test on any value, as the code converted from it calls it (param.ToBool()).
	public static class ObjectExtensions
	{
		// null, false, 0 and "" are false; any other value or object is true.
		public static bool ToBool(this object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is string)
			{
				return ((string)value).Length > 0;
			}
			if (value is int || value is long || value is short || value is byte)
			{
				return Convert.ToInt64(value) != 0;
			}
			if (value is float || value is double || value is decimal)
			{
				return Convert.ToDouble(value) != 0;
			}
			HashObject h = value as HashObject;
			if (h != null && !h.IsTable)
			{
				return h.Value.ToBool();
			}
			return true;
		}
	}
}

using System;

namespace KBN
{
	// Unboxing that tolerates the shapes JSON values come in (boxed int, long, double, string, null).
	public static class SafeObject
	{
		public static int UnboxInt32(object value)
		{
			if (value == null)
			{
				return 0;
			}
			if (value is int)
			{
				return (int)value;
			}
			return _Global.INT32(value);
		}
	}
}

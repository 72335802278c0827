using System.Collections;

namespace KBN
{
	// The gear screens' emptiness test.
	public class Global
	{
		// True for null, and for an array or collection with nothing in it.
		public static bool IsEmpty(object value)
		{
			if (value == null)
			{
				return true;
			}
			ICollection collection = value as ICollection;
			if (collection != null)
			{
				return collection.Count == 0;
			}
			string text = value as string;
			if (text != null)
			{
				return text.Length == 0;
			}
			return false;
		}
	}
}

using System;

namespace KBN
{
	// Helpers the client adds to UnityScript's Array.
	public static class ArrayExtensions
	{
		// A new array holding selector(item) for each item of the array (items read as HashObject), in order.
		public static UnityScript.Lang.Array SelectArray(this UnityScript.Lang.Array array, Func<HashObject, HashObject> selector)
		{
			UnityScript.Lang.Array result = new UnityScript.Lang.Array();
			for (int i = 0; i < array.length; i++)
			{
				result.Add(selector(array[i] as HashObject));
			}
			return result;
		}
	}
}

// Stand-in for UnityScript.Lang.Extensions (UnityScript runtime): the 'length' of built-in arrays and strings.
using System;

namespace UnityScript.Lang
{
	public class Extensions
	{
		public static int get_length(System.Array a)
		{
			return a.Length;
		}

		public static int get_length(string s)
		{
			return s.Length;
		}
	}
}

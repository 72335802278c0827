// Stand-in for Boo.Lang.Builtins (Boo runtime, used by UnityScript): the built-in functions.
using System;

namespace Boo.Lang
{
	public class Builtins
	{
		public static void print(object o)
		{
			Console.Out.WriteLine(o);
		}
	}
}

// Stand-in for Boo.Lang.Hash (Boo runtime, used by UnityScript): the Hashtable behind UnityScript's { key: value } literals.
using System;
using System.Collections;

namespace Boo.Lang
{
	[Serializable]
	public class Hash : Hashtable
	{
		public Hash()
		{
		}
	}
}

// Stand-in for Boo.Lang.GenericGenerator<T> (Boo runtime, used by UnityScript): the base of the classes
// the UnityScript compiler makes for coroutines and generators; GetEnumerator() starts a new run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

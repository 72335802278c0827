// Stand-in for Boo.Lang.GenericGeneratorEnumerator<T> (Boo runtime, used by UnityScript): the base of the
// state machines the UnityScript compiler makes for generators. A subclass's MoveNext() runs to its next
// yield and reports the value through Yield/YieldDefault, or ends the run through the return of false.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public GenericGeneratorEnumerator()
		{
			_state = 0;
		}

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public abstract bool MoveNext();

		public virtual void Reset()
		{
			_state = 0;
			_current = default(T);
		}

		public virtual void Dispose()
		{
		}

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

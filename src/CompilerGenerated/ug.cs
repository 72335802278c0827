using System;
using Boo.Lang;

namespace CompilerGenerated
{
	// Adapter from the UnityScript compiler: a function without arguments as an ICallable.
	public class ug : ICallable
	{
		private Action action;

		public ug(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}

		public void Invoke()
		{
			action();
		}

		// Where a delegate is expected (Button.OnClick ...), the function itself.
		public static implicit operator MulticastDelegate(ug u)
		{
			return u == null ? null : new Action(u.Invoke);
		}
	}
}

using System;

namespace CompilerGenerated
{
	// Adapter from the UnityScript compiler: a function without arguments where a one-argument
	// callback is expected.
	public static class wf
	{
		public static Action<object> Adapt(Action action)
		{
			return delegate(object arg)
			{
				action();
			};
		}
	}
}

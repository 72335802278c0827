using System;
using Boo.Lang;
using KBN;

namespace CompilerGenerated
{
	// Adapter from the UnityScript compiler: a server answer handler (HashObject) as an ICallable.
	public class uh : ICallable
	{
		private Action<HashObject> handler;

		public uh(Action<HashObject> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler(args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}

		public void Invoke(HashObject result)
		{
			handler(result);
		}
	}
}

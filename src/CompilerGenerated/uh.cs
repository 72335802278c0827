using System;
using Boo.Lang;
using KBN;

namespace CompilerGenerated
{
	// Adapter from the UnityScript compiler: a server answer handler (HashObject) as an ICallable.
	// It offers itself to the next request that UnityNet sends in this frame (see
	// KBN.UnityNet.offerCallback), since the request methods take ICallables.
	public class uh : ICallable
	{
		private Action<HashObject> handler;

		public uh(Action<HashObject> handler)
		{
			this.handler = handler;
			KBN.UnityNet.offerCallback(this, false);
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

using System;
using Boo.Lang;

namespace CompilerGenerated
{
	// Adapter from the UnityScript compiler: a server error handler (message, error code) as an ICallable.
	public class ur : ICallable
	{
		private Action<string, string> handler;

		public ur(Action<string, string> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			string msg = args.Length > 0 && args[0] != null ? args[0].ToString() : null;
			string code = args.Length > 1 && args[1] != null ? args[1].ToString() : null;
			handler(msg, code);
			return null;
		}

		public void Invoke(string msg, string code)
		{
			handler(msg, code);
		}
	}
}

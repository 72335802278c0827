using System;

// The handler the castle's tax change calls when the server took the new rate
// (Castle.changeTaxModal takes a script callable; OverviewContent hands it a method).
public partial class Castle
{
	public class ChangeTaxCallback : Boo.Lang.ICallable
	{
		private Action<HashObject> handler;

		public ChangeTaxCallback(Action<HashObject> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}
}

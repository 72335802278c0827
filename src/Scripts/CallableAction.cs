/*
 * Adapts a .NET delegate to Boo's ICallable: Call passes the first argument, or null when there is
 * none, and always returns null.
 */
using System;

public class CallableAction : Boo.Lang.ICallable
{
	private Action<object> action;

	public CallableAction(Action<object> action)
	{
		this.action = action;
	}

	public CallableAction(Action action)
	{
		this.action = delegate(object arg) { action(); };
	}

	public object Call(object[] args)
	{
		action(args != null && args.Length > 0 ? args[0] : null);
		return null;
	}
}

/*
 * Wraps an Action<object[]> as a Boo ICallable; Call runs it when set and returns null.
 */
using System;

public class CallableDelegate : Boo.Lang.ICallable
{
	private Action<object[]> handler;

	public CallableDelegate(Action<object[]> handler)
	{
		this.handler = handler;
	}

	public object Call(object[] args)
	{
		if (handler != null)
			handler(args);
		return null;
	}
}

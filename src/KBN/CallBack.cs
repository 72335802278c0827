using System;
using Boo.Lang;

namespace KBN
{
	// A parameterless callback that both kinds of callers take: a button's click delegate
	// (OnClick) and a Boo ICallable that a dialog calls when it is confirmed.
	public class CallBack : ICallable
	{
		private Action action;

		public CallBack(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			if (action != null)
				action();
			return null;
		}

		public static implicit operator CallBack(Action action)
		{
			return action == null ? null : new CallBack(action);
		}

		public static implicit operator MulticastDelegate(CallBack callBack)
		{
			return callBack == null ? null : callBack.action;
		}
	}
}

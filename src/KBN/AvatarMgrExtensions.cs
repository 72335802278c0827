using System;
using Boo.Lang;

namespace KBN
{
	// Lets callers hand the avatar manager plain delegates where it takes callables
	// (MyItems passes its answer delegates to RequestChangeAvatar).
	public static class AvatarMgrExtensions
	{
		private class DelegateCallable : ICallable
		{
			private readonly Delegate target;

			public DelegateCallable(Delegate target)
			{
				this.target = target;
			}

			public object Call(object[] args)
			{
				return UnityNet.invoke(target, args != null ? args : new object[0]);
			}
		}

		public static void RequestChangeAvatar(this global::AvatarMgr mgr, string avatar, MulticastDelegate succFunc, MulticastDelegate failFunc)
		{
			mgr.RequestChangeAvatar(avatar, succFunc == null ? null : new DelegateCallable(succFunc), failFunc == null ? null : new DelegateCallable(failFunc));
		}
	}
}

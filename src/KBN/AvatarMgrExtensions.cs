using System;

namespace KBN
{
	// Lets callers hand the avatar manager plain delegates where it takes callables
	// (MyItems passes its answer delegates to RequestChangeAvatar).
	public static class AvatarMgrExtensions
	{
		public static void RequestChangeAvatar(this global::AvatarMgr mgr, string avatar, MulticastDelegate succFunc, MulticastDelegate failFunc)
		{
			mgr.RequestChangeAvatar(avatar, succFunc == null ? null : new Boo.Lang.Runtime.DelegateCallable(succFunc), failFunc == null ? null : new Boo.Lang.Runtime.DelegateCallable(failFunc));
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// Base of the error manager (the global ErrorMgr component derives from it): it queues
	// the error dialogs that the game pushes and draws the one on show above the menus.
	// The subclass registers itself as the singleton in its Init.
	[Serializable]
	public abstract class ErrorMgr : MonoBehaviour
	{
		// An error waiting in the queue while another is on show.
		public class Error
		{
			public string title;
			public string errorMsg;
			public bool closeAble;
			public string btnName;
			public MulticastDelegate action;
			public Rect rect;
		}

		public static ErrorMgr singleton;

		public static ErrorMgr instance()
		{
			return singleton;
		}

		public void PushError(string title, string errorMsg, bool closeAble, string btnName)
		{
			PushError(title, errorMsg, closeAble, btnName, null);
		}

		// The button action as an ICallable (or any delegate): the dialog runs it on its button.
		public void PushError(string title, string errorMsg, bool closeAble, string btnName, object action)
		{
			MulticastDelegate del = action as MulticastDelegate;
			Boo.Lang.ICallable callable = action as Boo.Lang.ICallable;
			if (del == null && callable != null)
			{
				del = new Action(delegate
				{
					callable.Call(new object[0]);
				});
			}
			PushError(title, errorMsg, closeAble, btnName, del);
		}

		public abstract object IsShowError();
		public abstract bool IsShow();
		public abstract void Init();
		public abstract void PushError(string title, string errorMsg);
		public abstract void PushError(string title, string errorMsg, bool closeAble);
		public abstract void PushError(string title, string errorMsg, bool closeAble, string btnName, MulticastDelegate action);
		public abstract void PushError(string title, string errorMsg, bool closeAble, string btnName, MulticastDelegate action, Rect contentRect);
		public abstract void ForcePushError(string title, string errorMsg);
		public abstract void PopError();
		public abstract void FixedUpdate();
		public abstract void OpenNoMoneyDialog(int needMoney);
		public abstract void Draw();
	}
}

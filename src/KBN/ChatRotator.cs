using System;
using UnityEngine;

namespace KBN
{
	// The pop-up of the chat's sale notices: it shows one notice at a time (starting with the one
	// it is opened with), the arrows turn to the others, and "View" follows the notice's link
	// (the global ChatRotator says how).
	[Serializable]
	public abstract class ChatRotator : PopMenu
	{
		[NonSerialized] protected Notice curNotice;
		[NonSerialized] protected int curIndex;

		protected abstract void View(Notice notice);

		public Notice CurNotice
		{
			get { return curNotice; }
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			curNotice = param as Notice;
			curIndex = Math.Max(0, ChatNotices.instance().GetNoticesList().IndexOf(curNotice));
			if (curNotice == null)
				curNotice = ChatNotices.instance().GetCurrentNotice();
		}

		private void turn(int step)
		{
			System.Collections.Generic.List<Notice> list = ChatNotices.instance().GetNoticesList();
			if (list.Count == 0)
				return;
			curIndex = ((curIndex + step) % list.Count + list.Count) % list.Count;
			curNotice = list[curIndex];
		}

		public override void DrawItem()
		{
			if (curNotice == null)
				return;
			GUI.Label(new Rect(40, 100, 520, 50), curNotice.Title);
			GUI.Label(new Rect(40, 160, 520, 300), curNotice.Detail);
			if (GUI.Button(new Rect(40, 480, 80, 60), "<"))
				turn(-1);
			if (GUI.Button(new Rect(480, 480, 80, 60), ">"))
				turn(1);
			if (GUI.Button(new Rect(200, 480, 200, 60), Datas.getArString("Common.View")))
				View(curNotice);
		}
	}
}

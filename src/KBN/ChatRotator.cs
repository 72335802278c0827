using System;

namespace KBN
{
	// The pop-up of the chat's sale notices: it shows one notice at a time (starting with the one
	// it is opened with), the arrows turn to the others, and "View" follows the notice's link
	// (the global ChatRotator says how).
	[Serializable]
	public abstract class ChatRotator : PopMenu
	{
		// the notice's title and text, the arrows and View (laid out by its view)
		public Label noticeTitle;
		public Label noticeDetail;
		public Button btnLeft;
		public Button btnRight;
		public Button btnView;

		[NonSerialized] protected Notice curNotice;
		[NonSerialized] protected int curIndex;

		protected abstract void View(Notice notice);

		public Notice CurNotice
		{
			get { return curNotice; }
		}

		public override void Init()
		{
			base.Init();
			btnLeft.txt = "<";
			btnLeft.OnClick = new Action(delegate() { turn(-1); });
			btnRight.txt = ">";
			btnRight.OnClick = new Action(delegate() { turn(1); });
			btnView.txt = Datas.getArString("Common.View");
			btnView.OnClick = new Action(delegate() { View(curNotice); });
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
			noticeTitle.txt = curNotice.Title;
			noticeTitle.Draw();
			noticeDetail.txt = curNotice.Detail;
			noticeDetail.Draw();
			btnLeft.Draw();
			btnRight.Draw();
			btnView.Draw();
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// Shown over everything while the server is in maintenance (PopupMgr pushes it with the
	// maintenance notice, a PopupInfor): the notice and the time the server comes back.
	// The back key leaves the game.
	[Serializable]
	public class MaintainanceChatMenu : Menu
	{
		// the notice's title, its message and the time the server comes back (laid out by its view)
		public Label noticeTitle;
		public Label noticeMessage;
		public Label timeLeft;

		protected PopupInfor notice;

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0)
			{
				rect = new Rect(0, 0, 640, 960);
			}
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			notice = param as PopupInfor;
		}

		public override bool OnBackButton()
		{
			Application.Quit();
			return true;
		}

		public override void Update()
		{
			if (!PopupMgr.getInstance().getMaintanceFlag())
			{
				MenuMgr.getInstance().PopMenu(menuName);
			}
		}

		public override void DrawItem()
		{
			string title = notice != null && !string.IsNullOrEmpty(notice.title) ? notice.title : KBN.Datas.getArString("Common.Maintenance");
			string message = notice != null ? notice.message : string.Empty;
			noticeTitle.txt = title;
			noticeTitle.Draw();
			noticeMessage.txt = message;
			noticeMessage.Draw();
			if (notice != null && notice.endTime > 0)
			{
				long left = notice.endTime - GameMain.unixtime();
				timeLeft.txt = _Global.timeFormatShortStr(left > 0 ? left : 0, true);
				timeLeft.Draw();
			}
		}
	}
}

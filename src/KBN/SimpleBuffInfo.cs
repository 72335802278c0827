using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// One buff's info in a pop-up, for a buff shown outside the buff list (the campaign and chapter
	// maps' luck buff). The caller hands the buff's type, id, icon, des1 (said while it runs), des2
	// (while it does not) and endTime; the pop-up shows the icon, the description and, while the buff
	// runs, its time left (as BuffMenu's page of a buff).
	[Serializable]
	public class SimpleBuffInfo : PopMenu
	{
		public Label icon;
		public Label desc;
		public Label leftTime;

		[NonSerialized] private string runningDesc;
		[NonSerialized] private string idleDesc;
		[NonSerialized] private long endTime;
		[NonSerialized] private long lastTick;

		public override void Init()
		{
			base.Init();
			icon.Init();
			desc.Init();
			leftTime.Init();
			title.txt = Datas.getArString("BuffDescription.Title");
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			Hashtable data = param as Hashtable;
			icon.useTile = true;
			icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(data["icon"] as string);
			runningDesc = data["des1"] as string;
			idleDesc = data["des2"] as string;
			endTime = _Global.INT64(data["endTime"]);
			lastTick = 0;
			Update();
		}

		public override void Update()
		{
			long now = GameMain.unixtime();
			if (now == lastTick)
			{
				return;
			}
			lastTick = now;
			long left = endTime - now;
			desc.txt = left > 0 ? runningDesc : idleDesc;
			leftTime.txt = left > 0 ? _Global.timeFormatStr(left) : string.Empty;
			leftTime.SetVisible(left > 0);
		}

		public override void DrawItem()
		{
			icon.Draw();
			desc.Draw();
			leftTime.Draw();
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// A row of the watchtower's incoming-attack list (an AttackInfo): who attacks, which city or
	// tile, and the time left before the march arrives. Its button opens the attack's detail in
	// the menu that shows the list (ComposedMenu.ClickAttackItem).
	[Serializable]
	public class AttackItem : ListItem
	{
		public Label timeLeft;

		private AttackInfo info;

		public override void Init()
		{
			base.Init();
			if (btnSelect != null)
			{
				btnSelect.OnClick = new Action<object>(onSelect);
			}
		}

		public override void SetRowData(object data)
		{
			info = data as AttackInfo;
			if (info == null)
			{
				return;
			}
			if (title != null)
			{
				title.txt = string.IsNullOrEmpty(info.allianceName) ? info.attackerName : info.attackerName + " (" + info.allianceName + ")";
			}
			if (description != null)
			{
				string target = string.IsNullOrEmpty(info.toTileName) ? info.cityName : info.toTileName;
				description.txt = target + " (" + info.toTileX + "," + info.toTileY + ")";
			}
			if (btnSelect != null)
			{
				btnSelect.txt = Datas.getArString("Common.View");
			}
			showTimeLeft();
		}

		public override void Update()
		{
			showTimeLeft();
		}

		private void showTimeLeft()
		{
			if (timeLeft == null || info == null)
			{
				return;
			}
			timeLeft.txt = info.showTime ? _Global.timeFormatStr(info.timeRemaining) : string.Empty;
		}

		public override void DrawItem()
		{
			base.DrawItem();
			if (timeLeft != null)
			{
				timeLeft.Draw();
			}
		}

		private void onSelect(object param)
		{
			if (info == null)
			{
				return;
			}
			ComposedMenu menu = MenuMgr.getInstance().GetCurMenu() as ComposedMenu;
			if (menu != null)
			{
				menu.ClickAttackItem(info);
			}
		}
	}
}

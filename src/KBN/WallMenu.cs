using System;
using UnityEngine;

namespace KBN
{
	// The city wall's menu: tab 0 the defenses the city has, tab 1 the defenses to train with
	// their stats. The barracks' train notice switches it to the train list.
	[Serializable]
	public class WallMenu : Menu
	{
		public ToolBar toolBar;
		public Label titleLabel;

		public override void Init()
		{
			base.Init();
			if (toolBar == null)
			{
				toolBar = new ToolBar();
			}
			if (titleLabel == null)
			{
				titleLabel = new Label();
			}
			if (rect.width <= 0)
			{
				rect = new Rect(0, 0, 640, 960);
			}
			toolBar.Init();
			toolBar.toolbarStrings = new string[] { KBN.Datas.getArString("Common.Overview"), KBN.Datas.getArString("Common.Train") };
			toolBar.rect = new Rect(20, 90, 600, 50);
			titleLabel.rect = new Rect(0, 20, 640, 50);
			titleLabel.txt = KBN.Datas.getArString("buildingName.b19");
			btnClose = btnClose != null ? btnClose : new Button();
			btnClose.rect = new Rect(560, 20, 60, 50);
			btnClose.txt = "X";
			btnClose.OnClick = new Action(delegate { MenuMgr.getInstance().PopMenu(menuName); });
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			toolBar.selectedIndex = 0;
		}

		public void SwitchToTrainList()
		{
			toolBar.SelectTab(1);
		}

		public override void Update()
		{
			toolBar.Update();
		}

		public override void DrawItem()
		{
			titleLabel.Draw();
			btnClose.Draw();
			toolBar.Draw();
			UnityScript.Lang.Array troops = Walls.instance().GetTroopListInCurCity();
			float y = 160;
			for (int i = 0; troops != null && i < troops.length; i++)
			{
				global::Walls.TroopInfo info = troops[i] as global::Walls.TroopInfo;
				if (info == null || toolBar.selectedIndex == 0 && info.owned <= 0)
				{
					continue;
				}
				string line = info.troopName + "  " + _Global.NumFormat(info.owned);
				if (toolBar.selectedIndex == 1)
				{
					line += "  " + KBN.Datas.getArString("Common.Attack") + " " + info.attack + "  " + KBN.Datas.getArString("Common.Health") + " " + info.health + (info.bLocked ? "  (" + KBN.Datas.getArString("Common.Locked") + ")" : string.Empty);
				}
				GUI.Label(new Rect(40, y, 560, 40), line);
				y += 45;
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's profile menu: tab 0 the player (name, level, might, title), tab 1 the
	// cities with their state. ViewCity opens the cities tab on one city. Param: null, or a table
	// with "avatar_selector" (an avatar change: the avatar picker opens over it).
	[Serializable]
	public class PlayerInfo : Menu
	{
		public ToolBar titleTab;
		public Label titleLabel;

		protected int selectedCitySequence = -1;

		public override void Init()
		{
			base.Init();
			if (titleTab == null)
			{
				titleTab = new ToolBar();
			}
			if (titleLabel == null)
			{
				titleLabel = new Label();
			}
			if (rect.width <= 0)
			{
				rect = new Rect(0, 0, 640, 960);
			}
			titleTab.Init();
			titleTab.toolbarStrings = new string[] { KBN.Datas.getArString("Common.Player"), KBN.Datas.getArString("Common.City") };
			titleTab.rect = new Rect(20, 90, 600, 50);
			titleTab.selectedIndex = 0;
			titleLabel.rect = new Rect(0, 20, 640, 50);
			titleLabel.txt = KBN.Datas.getArString("Common.PlayerInfo");
			btnClose = btnClose != null ? btnClose : new Button();
			btnClose.rect = new Rect(560, 20, 60, 50);
			btnClose.txt = "X";
			btnClose.OnClick = new Action(delegate { MenuMgr.getInstance().PopMenu(menuName); });
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			selectedCitySequence = -1;
			titleTab.selectedIndex = 0;
			// MyItems.ChangeAvatar: the player's page with the avatar picker over it
			Hashtable context = param as Hashtable;
			if (context != null && context["avatar_selector"] != null)
			{
				MenuMgr.getInstance().PushMenu("AvatarSelector", null, "trans_zoomComp");
			}
		}

		public void ViewCity(int citySequence)
		{
			selectedCitySequence = citySequence;
			titleTab.SelectTab(1);
		}

		public override void Update()
		{
			titleTab.Update();
		}

		public override void DrawItem()
		{
			titleLabel.Draw();
			btnClose.Draw();
			titleTab.Draw();
			if (titleTab.selectedIndex == 0)
			{
				DrawPlayer();
			}
			else
			{
				DrawCities();
			}
		}

		private void DrawPlayer()
		{
			GameMain gameMain = GameMain.instance();
			float y = 160;
			GUI.Label(new Rect(40, y, 560, 40), gameMain.getUserName());
			GUI.Label(new Rect(40, y + 45, 560, 40), KBN.Datas.getArString("Common.Level") + " " + gameMain.getPlayerLevel());
			GUI.Label(new Rect(40, y + 90, 560, 40), KBN.Datas.getArString("Common.Might") + " " + _Global.NumFormat(gameMain.getPlayerMight()));
			HashObject seed = gameMain.getSeed();
			if (seed != null && seed["player"] != null)
			{
				GUI.Label(new Rect(40, y + 135, 560, 40), KBN.Datas.getArString("Common.Title") + " " + _Global.GetString(seed["player"]["title"]));
			}
		}

		private void DrawCities()
		{
			List<KBN.City> cities = CityQueue.instance().Cities;
			float y = 160;
			for (int i = 0; cities != null && i < cities.Count; i++)
			{
				KBN.City city = cities[i];
				string state = city.state == KBN.City.STATE_VALID ? city.cityName : KBN.Datas.getArString(city.state == KBN.City.STATE_LOCKED ? "PlayerInfo.CityLocked" : "PlayerInfo.AddCityButton");
				string mark = city.citySequence == selectedCitySequence ? "> " : string.Empty;
				GUI.Label(new Rect(40, y, 560, 40), mark + state + (city.state == KBN.City.STATE_VALID ? " (" + city.x + "," + city.y + ")" : string.Empty));
				y += 50;
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's profile menu: tab 0 the player (name, level, might), tab 1 the
	// cities with their state. ViewCity opens the cities tab on one city. Param: null, or a table
	// with "avatar_selector" (an avatar change: the avatar picker opens over it).
	[Serializable]
	public class PlayerInfo : Menu
	{
		public ToolBar titleTab;
		// the player's tab: name, level, might
		public Label playerName;
		public Label playerLevel;
		public Label playerMight;
		// the cities tab: a row a city (its rect the first row's), rowHeight apart
		public Label cityRow;
		public float rowHeight;
		// a new name for the player (tab 0) or the city (tab 1), and the button that asks for it;
		// on the cities tab they stand renameGap under the last row
		public InputText nameInput;
		public Button btnRename;
		public float renameGap;

		protected int selectedCitySequence = -1;
		private Rect nameInputRect;
		private Rect btnRenameRect;

		public override void Init()
		{
			base.Init();
			titleTab.Init();
			titleTab.toolbarStrings = new string[] { KBN.Datas.getArString("Common.Player"), KBN.Datas.getArString("Common.City") };
			titleTab.selectedIndex = 0;
			title.txt = KBN.Datas.getArString("Common.PlayerInfo");
			btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
			btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down", TextureType.BUTTON);
			nameInput.Init();
			nameInput.maxChar = 15;
			nameInputRect = nameInput.rect;
			btnRenameRect = btnRename.rect;
			btnRename.OnClick = new Action(priv_rename);
			titleTab.indexChangedFunc = new Action<int>(delegate(int index) { priv_fillName(); });
		}

		// The name the input starts from: the player's, or the city's on the cities tab.
		private void priv_fillName()
		{
			InputText.closeActiveInput();
			KBN.City city = priv_renamedCity();
			nameInput.txt = titleTab.selectedIndex == 0 ? GameMain.instance().getUserName() : (city != null ? city.cityName : string.Empty);
			btnRename.txt = KBN.Datas.getArString(titleTab.selectedIndex == 0 ? "itemName.i922" : "itemName.i923");
		}

		// The city the cities tab renames: the one viewed, else the current city.
		private KBN.City priv_renamedCity()
		{
			List<KBN.City> cities = CityQueue.instance().Cities;
			for (int i = 0; cities != null && i < cities.Count; i++)
			{
				if (cities[i].state == KBN.City.STATE_VALID && (cities[i].citySequence == selectedCitySequence || (selectedCitySequence < 0 && cities[i].cityId == GameMain.instance().getCurCityId())))
				{
					return cities[i];
				}
			}
			return null;
		}

		// The game's renames (MyItems): the player's name with a Name Change (bought on the way when
		// the player has none), a city's with a City Rename.
		private void priv_rename()
		{
			InputText.closeActiveInput();
			string name = nameInput.txt == null ? string.Empty : nameInput.txt.Trim();
			if (titleTab.selectedIndex == 0)
			{
				if (MyItems.instance().countForItem(922) > 0)
				{
					MyItems.instance().changeNameDo(name);
				}
				else
				{
					MyItems.instance().changeNameBuyAndDo(name);
				}
				return;
			}
			KBN.City city = priv_renamedCity();
			if (city != null)
			{
				MyItems.instance().setNewCityName(name, city.cityId);
			}
		}

		public override void handleNotification(string type, object body)
		{
			if (type == "ChangeName" || type == "RenameCity")
			{
				priv_fillName();
			}
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			selectedCitySequence = -1;
			titleTab.selectedIndex = 0;
			priv_fillName();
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
			priv_fillName();
		}

		public override void Update()
		{
			titleTab.Update();
		}

		public override void DrawItem()
		{
			title.Draw();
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
			playerName.txt = gameMain.getUserName();
			playerLevel.txt = KBN.Datas.getArString("Common.Level") + " " + gameMain.getPlayerLevel();
			playerMight.txt = KBN.Datas.getArString("Common.Might") + " " + _Global.NumFormat(gameMain.getPlayerMight());
			playerName.Draw();
			playerLevel.Draw();
			playerMight.Draw();
			nameInput.rect = nameInputRect;
			btnRename.rect = btnRenameRect;
			nameInput.Draw();
			btnRename.Draw();
		}

		private void DrawCities()
		{
			List<KBN.City> cities = CityQueue.instance().Cities;
			Rect first = cityRow.rect;
			float y = first.y;
			for (int i = 0; cities != null && i < cities.Count; i++)
			{
				KBN.City city = cities[i];
				string state = city.state == KBN.City.STATE_VALID ? city.cityName : KBN.Datas.getArString(city.state == KBN.City.STATE_LOCKED ? "PlayerInfo.CityLocked" : "PlayerInfo.AddCityButton");
				string mark = city.citySequence == selectedCitySequence ? "> " : string.Empty;
				cityRow.txt = mark + state + (city.state == KBN.City.STATE_VALID ? " (" + city.x + "," + city.y + ")" : string.Empty);
				cityRow.rect = new Rect(first.x, y, first.width, first.height);
				cityRow.Draw();
				y += rowHeight;
			}
			cityRow.rect = first;
			// a City Rename renames the city viewed
			if (MyItems.instance().countForItem(923) > 0 && priv_renamedCity() != null)
			{
				nameInput.rect = new Rect(nameInputRect.x, y + renameGap, nameInputRect.width, nameInputRect.height);
				btnRename.rect = new Rect(btnRenameRect.x, y + renameGap, btnRenameRect.width, btnRenameRect.height);
				nameInput.Draw();
				btnRename.Draw();
			}
		}
	}
}

/*
 * Lets the player pick a hero for the HeroSlot passed on push. Only heroes HeroManager reports as
 * unlocked and serving no city are listed. A row's Assign button sends RequestAssign for that
 * slot, and Details opens the shared hero-detail submenu. "hero_assigned" closes the menu, while
 * other hero notices redraw the existing rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The choice of a hero for an empty place of the hero house (menu "HeroAssign", pushed with the
	// HeroSlot): the heroes that serve no city, each with its details and an Assign button.
	[Serializable]
	public class HeroAssign : ComposedMenu, IEventHandler
	{
		public ComposedUIObj menuMain;
		public global::HeroDetail menuHeroDetail;
		public Label description;
		public Label nodata;
		public HeroListItem heroTemplate;
		public ScrollList heroList;

		private HeroSlot slot;

		public override void Init()
		{
			base.Init(false);
			menuHeroDetail.Init();
			menuHead.setTitle(Datas.getArString("HeroHouse.Assign_Title"));
			description.txt = Datas.getArString("HeroHouse.Assign_Desc");
			nodata.txt = Datas.getArString("HeroHouse.Assign_NoHero");
			menuMain.component = new UIObject[] { description, nodata, heroList };
			tabArray = new UIObject[] { menuMain };
			heroList.Init(heroTemplate);
			heroList.itemDelegate = this;
		}

		public override void Update()
		{
			base.Update();
			menuHead.Update();
			heroList.Update();
		}

		public override void DrawBackground()
		{
			menuHead.Draw();
			DrawMiddleBg();
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			// If the push parameter is not a HeroSlot, slot stays null and Assign actions are
			// ignored in handleItemAction.
			slot = param as HeroSlot;
			menuHead.leftHandler = null;
			Refresh();
		}

		public override void OnPopOver()
		{
			heroList.Clear();
			base.OnPopOver();
		}

		private void Refresh()
		{
			List<HeroInfo> free = HeroManager.Instance.GetUnassignedHeroes();
			// The "no hero" text shows only for an empty list, for example when every unlocked
			// hero already serves a city.
			nodata.SetVisible(free.Count == 0);
			heroList.SetData(free.ToArray());
			heroList.ResetPos();
		}

		public override void handleNotification(string type, object param)
		{
			base.handleNotification(type, param);
			switch (type)
			{
				case "hero_assigned":
					// This menu closes itself once the server confirms the assignment.
					MenuMgr.instance.PopMenu("HeroAssign");
					break;
				case "hero_info_list_updated":
				case "hero_boosted":
				case "Hero_Elevate_OK_FromAssignAndDetailMenu":
					// UpdateData only redraws the rows already in the list. A hero that becomes
					// free is not added until Refresh runs.
					heroList.UpdateData();
					break;
			}
		}

		public override void handleItemAction(string action, object param)
		{
			HeroInfo hero = param as HeroInfo;
			if (hero == null)
				return;
			if (action == HeroListItem.ACTION_ASSIGN && slot != null)
			{
				HeroManager.Instance.RequestAssign(hero.Id, slot);
			}
			else if (action == HeroListItem.ACTION_DETAIL)
			{
				// While details are open, the header's back action returns here through
				// GoBackMenu.
				menuHead.leftHandler = new Action(GoBackMenu);
				menuHead.setTitle(Datas.getArString("HeroHouse.Detail_Title"));
				Boo.Lang.Hash p = new Boo.Lang.Hash();
				p["from"] = "assign";
				p["hero"] = hero;
				PushSubMenu(menuHeroDetail, p);
			}
		}

		// Back from a hero's details to the choice.
		public override void GoBackMenu()
		{
			menuHead.leftHandler = null;
			menuHead.setTitle(Datas.getArString("HeroHouse.Assign_Title"));
			PopSubMenu();
			// The list is rebuilt because the detail screen may have changed which heroes are
			// unassigned.
			Refresh();
		}
	}
}

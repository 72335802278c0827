/*
 * Lists every hero the player has, locked ones included. Details opens the shared hero-detail
 * submenu with "from" set to "collect". Hero notices, assignment changes among them, redraw the
 * existing rows. The PopSubMenu override restores the header and rows once the last submenu is
 * gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The hero collection (menu "HeroCollect", from the hero house): every hero of the player,
	// those still locked too; a hero's details open over the list.
	[Serializable]
	public class HeroCollect : ComposedMenu, IEventHandler
	{
		public ComposedUIObj menuMain;
		public global::HeroDetail menuHeroDetail;
		public Label description;
		public HeroListItem heroTemplate;
		public ScrollList heroList;

		public override void Init()
		{
			base.Init(false);
			menuHeroDetail.Init();
			menuHead.setTitle(Datas.getArString("HeroHouse.Collect_Title"));
			description.txt = Datas.getArString("HeroHouse.Collect_Desc");
			menuMain.component = new UIObject[] { description, heroList };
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
			// Copying into a new list gives ScrollList its own array, but the rows still point at
			// the same HeroInfo objects, so later Fill calls show up through UpdateData.
			heroList.SetData(new List<HeroInfo>(HeroManager.Instance.Heroes).ToArray());
			heroList.ResetPos();
		}

		public override void handleNotification(string type, object param)
		{
			base.handleNotification(type, param);
			switch (type)
			{
				case "hero_info_list_updated":
				case "hero_boosted":
				case "hero_assigned":
				case "hero_unassigned":
				case "Hero_Elevate_OK_FromCollectAndDetailMenu":
					heroList.UpdateData();
					break;
			}
		}

		public override void handleItemAction(string action, object param)
		{
			HeroInfo hero = param as HeroInfo;
			// Assign actions are ignored here. HeroListItem shows its assign button only when its
			// handler is a HeroAssign.
			if (action == HeroListItem.ACTION_DETAIL && hero != null)
			{
				// The header's back action goes through the PopSubMenu override below.
				menuHead.leftHandler = new Action(PopSubMenu);
				menuHead.setTitle(Datas.getArString("HeroHouse.Detail_Title"));
				Boo.Lang.Hash p = new Boo.Lang.Hash();
				p["from"] = "collect";
				p["hero"] = hero;
				PushSubMenu(menuHeroDetail, p);
			}
		}

		public override void PopSubMenu()
		{
			base.PopSubMenu();
			// The title and back handler are restored only when the stack is empty. For example,
			// if details pushed one more submenu, the first back press pops just that one.
			if (subMenuStack.Count == 0)
			{
				menuHead.leftHandler = null;
				menuHead.setTitle(Datas.getArString("HeroHouse.Collect_Title"));
				heroList.UpdateData();
			}
		}
	}
}

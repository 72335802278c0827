using System;
using UnityEngine;

namespace KBN
{
	// A row of the hero collection and of the hero choice for a place: the hero's portrait, name,
	// level and state, and one button whose action (ActionName) goes to the list's handler with
	// the hero.
	[Serializable]
	public class HeroListItem : ListItem
	{
		public const string ACTION_DETAIL = "hero_detail";
		public const string ACTION_ASSIGN = "hero_assign";

		public Label headBack;
		public Label head;
		public Label level;
		public Label status;
		public Button btnDetail;

		private HeroInfo hero;

		public override void Init()
		{
			btnSelect.OnClick = new Action(OnSelect);
			btnDetail.OnClick = new Action(OnDetail);
			btnDetail.txt = Datas.getArString("Common.Details");
		}

		public override void SetRowData(object data)
		{
			hero = data as HeroInfo;
			if (hero == null)
				return;
			headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(hero.HeadBack);
			head.tile = TextureMgr.instance().GetHeroSpt().GetTile(hero.Head);
			title.txt = hero.Name;
			bool known = hero.Status != HeroStatus.Hero_Status_Locked;
			level.txt = known ? string.Format(Datas.getArString("HeroHouse.Gift_HeroLv"), hero.Level) : string.Empty;
			status.txt = StatusText(hero);
			btnSelect.txt = Datas.getArString("HeroHouse.AssignButton");
			btnSelect.SetVisible(known && hero.CityId == 0 && handlerDelegate is HeroAssign);
		}

		// The hero's level and state again, after a gift, an elevation or an assignment changed them.
		public override void UpdateData()
		{
			SetRowData(hero);
		}

		private static string StatusText(HeroInfo hero)
		{
			switch (hero.Status)
			{
				case HeroStatus.Hero_Status_Locked:
					return Datas.getArString("HeroHouse.HeroState0");
				case HeroStatus.Hero_Status_Marching:
					return Datas.getArString("HeroHouse.HeroState3");
				case HeroStatus.Hero_Status_Sleep:
					return Datas.getArString("HeroHouse.HeroState2");
			}
			if (hero.CityId == 0)
				return Datas.getArString("HeroHouse.HeroState4");
			return string.Format(Datas.getArString("HeroHouse.HeroState1"), GameMain.instance().getCityNameById(hero.CityId));
		}

		public override int Draw()
		{
			if (hero == null)
				return 0;
			GUI.BeginGroup(rect);
			headBack.Draw();
			head.Draw();
			title.Draw();
			level.Draw();
			status.Draw();
			btnDetail.Draw();
			btnSelect.Draw();
			GUI.EndGroup();
			return -1;
		}

		private void OnSelect()
		{
			if (handlerDelegate != null)
				handlerDelegate.handleItemAction(ACTION_ASSIGN, hero);
		}

		private void OnDetail()
		{
			if (handlerDelegate != null)
				handlerDelegate.handleItemAction(ACTION_DETAIL, hero);
		}
	}
}

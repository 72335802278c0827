/*
 * Shows a hero's stats, renown progress and the gift items that can be fed to it, and redraws them
 * after each boost. OnPush takes the HeroInfo, snapshots its level and renown, and fills the
 * labels and the list. A "hero_boosted" notification refreshes both and, once the hero can no
 * longer level up, swaps this menu for the level-max menu. RefreshHeroData compares the new level
 * and renown with the snapshot to pick a renown bar animation. isPlayingAnimation blocks
 * RequestBoost until that animation's timed callbacks finish.
 */
using System;
using UnityEngine;
using KBN;
using System.Collections.Generic;

[Serializable]
public class HeroGift : PopMenu 
{
	[SerializeField] private Label description = null;
	[SerializeField] private Label heroName = null;
	[SerializeField] private Label level = null;
	[SerializeField] private Label renownText = null;
	[SerializeField] private Label might = null;
	[SerializeField] private Label attack = null;
	[SerializeField] private Label health = null;
	[SerializeField] private Label load = null;
	[SerializeField] private Label nextLevel = null;
	[SerializeField] private Label addMight = null;
	[SerializeField] private Label addAttack = null;
	[SerializeField] private Label addHealth = null;
	[SerializeField] private Label addLoad = null;
	[SerializeField] private PercentBar renown = null;
	[SerializeField] private Label lineTop = null;
	[SerializeField] private Label lineBottom = null;
	[SerializeField] private HeroGiftItem giftItem = null;
	[SerializeField] private ScrollList giftList = null;
	[SerializeField] private Label nodata = null;
	
	/// <summary>
	/// Set in OnPush from the push parameter; every other method reads it.
	/// </summary>
	private HeroInfo heroInfo;
	/// <summary>
	/// True from the start of a renown bar animation until FinishAnimation runs; while it is set,
	/// boost requests are dropped.
	/// </summary>
	private bool isPlayingAnimation;
	/// <summary>
	/// lastLevel and lastRenown hold the values from the previous refresh. RefreshHeroData compares
	/// against them to decide whether the bar animates, then overwrites them at the end of each
	/// refresh.
	/// </summary>
	private int lastLevel;
	private int lastRenown;
	
	public override void Init ()
	{
		base.Init ();
		giftList.Init(giftItem);
		attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
		health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
		load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
		title.txt = Datas.getArString("HeroHouse.Gift_ChooseItemTitle");
		description.txt = Datas.getArString("HeroHouse.Gift_ChooseItemTip");
		nodata.txt = Datas.getArString("HeroHouse.Gift_NoItem");
		nextLevel.txt = Datas.getArString("HeroHouse.Gift_NextLvText");
	}
	
	public override void Update ()
	{
		base.Update();
		// Lets the bar and the list advance their own per-frame state, which updateWithAnimation
		// relies on to progress.
		renown.Update();
		giftList.Update();
	}
	
	public override void DrawItem()
	{
		description.Draw();
		heroName.Draw();
		level.Draw();
		might.Draw();
		attack.Draw();
		health.Draw();
		load.Draw();
		
		// The upgrade preview is drawn only for these four statuses. The same four-status test is
		// repeated in RefreshHeroData, so a change to the set must be made in every copy.
		if (heroInfo.Status == HeroStatus.STAND || heroInfo.Status == HeroStatus.GROUP || heroInfo.Status == HeroStatus.CITY_DEFENSE || heroInfo.Status == HeroStatus.EXPLORE)
		{
			nextLevel.Draw();
			addMight.Draw();
			addAttack.Draw();
			addHealth.Draw();
			addLoad.Draw();
		}
		
		renown.Draw();
		renownText.Draw();
		lineTop.Draw();
		lineBottom.Draw();
		nodata.Draw();
		giftList.Draw();
	}
	
	public override void OnPush (object param)
	{
		base.OnPush (param);
		heroInfo = param as HeroInfo;
		heroName.txt = heroInfo.Name;
		// Snapshotting before RefreshHeroData means the first refresh sees no change, so opening
		// the menu sets the bar directly without animating it.
		lastLevel = heroInfo.Level;
		lastRenown = heroInfo.Renown;
		// The bar runs on a 0–10000 scale using integer math. For example, renown 250 of 1000
		// gives 2500, a quarter full. A NextRenown of zero or less shows an empty bar instead of
		// dividing by zero.
		renown.Init(heroInfo.NextRenown <= 0 ? 0 : 10000 * heroInfo.Renown / heroInfo.NextRenown, 10000, true);
		RefreshHeroData();
		// true resets the list to its start on open; refreshes after a boost pass false and only
		// re-lay it out.
		RefreshHeroGiftList(true);
	}

	public override void OnPushOver()
	{
		base.OnPushOver();
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		giftList.Clear();
		base.OnPopOver();
	}
	
	public override void handleNotification(string type, object param)
	{
		switch (type)
		{
		case "hero_boosted":
			RefreshHeroData();
			RefreshHeroGiftList(false);
			SoundMgr.instance().PlayEffect("kbn_hero_renown_growth", "Audio/Hero/");
			
			// A hero that can no longer level after this boost is shown the level-max menu in
			// place of this one.
			if (!heroInfo.CanLevelup)
			{
				MenuMgr.getInstance().PopMenu("HeroGift");
				MenuMgr.getInstance().PushMenu("HeroLevelMax", heroInfo, "trans_zoomComp");
			}
			break;
		}
	}
	
	public override void RequestBoost(int heroItemType)
	{
		RequestBoost(heroItemType, 1);
	}
	
	public override void RequestBoost(int heroItemType, int times)
	{
		// Boosts made while the renown bar animates are ignored, not queued.
		if (isPlayingAnimation)
		{
			return;
		}
		
		KBN.HeroManager.Instance.RequestBoost(heroInfo.Id, heroItemType, times);
	}
	
	public override bool HeroCanUseLevelUpItem(InventoryInfo heroItem)
	{
		return KBN.HeroManager.HeroCanUseLevelUpItem(heroInfo, heroItem);
	}
	
	//--------------------------------------------------------------------------
	
	private void RefreshHeroData()
	{
		// Level and might show "???" for any status outside the four that get the upgrade preview.
		level.txt = string.Format(Datas.getArString("HeroHouse.Gift_HeroLv"), heroInfo.Status == HeroStatus.STAND || heroInfo.Status == HeroStatus.GROUP || heroInfo.Status == HeroStatus.CITY_DEFENSE || heroInfo.Status == HeroStatus.EXPLORE ? heroInfo.Level.ToString() : "???");
		renownText.txt = string.Format("{0}/{1}", heroInfo.Renown.ToString(), heroInfo.NextRenown.ToString());
		might.txt = string.Format(Datas.getArString("HeroHouse.Gift_HeroMight"), heroInfo.Status == HeroStatus.STAND || heroInfo.Status == HeroStatus.GROUP || heroInfo.Status == HeroStatus.CITY_DEFENSE || heroInfo.Status == HeroStatus.EXPLORE ? heroInfo.Might.ToString() : "???");
		attack.txt = heroInfo.Attack.ToString();
		health.txt = heroInfo.Health.ToString();
		load.txt = heroInfo.Load.ToString();
		
		// The Level + 1 row is looked up only while CanLevelup is true.
		if (heroInfo.CanLevelup)
		{
			if (heroInfo.Status == HeroStatus.STAND || heroInfo.Status == HeroStatus.GROUP || heroInfo.Status == HeroStatus.CITY_DEFENSE || heroInfo.Status == HeroStatus.EXPLORE)
			{
				int curAddAttack = KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level + 1).ATTACK - KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level).ATTACK;
				int curAddHealth = KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level + 1).LIFE - KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level).LIFE;
				int curAddLoad = KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level + 1).TROOP_NUM - KBN.GameMain.GdsManager.GetGds<GDS_HeroLevel>().GetItemById(heroInfo.Type, heroInfo.Level).TROOP_NUM;
				// Might gain is 20 per point of the three gains combined: attack +3, health +5 and
				// load +2 give 20 × 10 = +200.
				addMight.txt = string.Format("+{0}", 20 * (curAddAttack + curAddHealth + curAddLoad));
				addAttack.txt = string.Format("+{0}", curAddAttack);
				addHealth.txt = string.Format("+{0}", curAddHealth);
				addLoad.txt = string.Format("+{0}", curAddLoad);
			}
		}
		
		// A level-up first fills the bar to the end, and NextLevelAnimation then restarts it from
		// zero. Invoke finds the method by its string name, so renaming it breaks the call without
		// a compile error.
		if (heroInfo.Level > lastLevel)
		{
			renown.updateWithAnimation(10000);
			isPlayingAnimation = true;
			this.Invoke("NextLevelAnimation", 1f);
		}
		else if (heroInfo.Renown > lastRenown)
		{
			renown.updateWithAnimation(heroInfo.NextRenown <= 0 ? 0 : 10000 * heroInfo.Renown / heroInfo.NextRenown);
			isPlayingAnimation = true;
			this.Invoke("FinishAnimation", 1f);
		}
		
		lastLevel = heroInfo.Level;
		lastRenown = heroInfo.Renown;
	}
	
	private void NextLevelAnimation()
	{
		// Second half of the level-up animation: the bar restarts empty and animates to the new
		// level's ratio. Boosts are accepted again about two seconds after the boost that caused
		// the level-up.
		renown.Init(0, 10000, true);
		renown.updateWithAnimation(heroInfo.NextRenown <= 0 ? 0 : 10000 * heroInfo.Renown / heroInfo.NextRenown);
		this.Invoke("FinishAnimation", 1f);
	}
	
	private void FinishAnimation()
	{
		isPlayingAnimation = false;
	}
	
	private void RefreshHeroGiftList(bool needResetPos)
	{
		List<InventoryInfo> heroItemList = HeroManager.Instance().GetHeroItemList(heroInfo);
		// The empty-list label shows only when the hero has no usable items.
		nodata.SetVisible(heroItemList.Count <= 0);
		
		foreach (InventoryInfo item in heroItemList)
		{
			// Stamps each item with this hero's id before the list is handed to the scroll list.
			item.customParam1 = (int)heroInfo.Id;
		}
		
		giftList.SetData(heroItemList);
		if (needResetPos)
		{
			giftList.ResetPos();
		}
		else
		{
			giftList.AutoLayout();
		}
	}
}

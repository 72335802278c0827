/*
 * Shows a read-only popup of one hero: portrait, stats, status icons and skills, fates and legend
 * tabs, with no action buttons or elevate effects. OnPush takes the KBN.HeroInfo itself as its
 * param, resets to the skills tab and fills every text through RefreshHeroDetail.
 * handleNotification reruns RefreshHeroDetail on "hero_boosted" and "hero_status_updated". Renown
 * is a single formatted label rather than a bar. Tab content is loaded on demand by
 * OnSkillBarChanged, which both tab switches and RefreshHeroDetail call. Update and DrawItem read
 * heroInfo without a null check, so OnPush must have run first.
 */
using UnityEngine;

[System.Serializable]
public class HeroDetailView : PopMenu
{
	[SerializeField]
	private Label line;
	[SerializeField]
	private Label heroName;
	[SerializeField]
	private Label headBack;
	[SerializeField]
	private Label head;
	[SerializeField]
	private Label headAlpha;
	[SerializeField]
	private Label frame;
	[SerializeField]
	private Label level;
	[SerializeField]
	private Label attack;
	[SerializeField]
	private Label health;
	[SerializeField]
	private Label load;
	[SerializeField]
	private Label sleepStatus;
	[SerializeField]
	private Label sleepTime;
	[SerializeField]
	private Label marchStatus;
	[SerializeField]
	private Label might;
	[SerializeField]
	private Label renown;
	[SerializeField]
	private Label unlockDescription;
	[SerializeField]
	private ToolBar skillBar;
	[SerializeField]
	private HeroSkillViewItem skillItem;
	[SerializeField]
	private ScrollList skillList;
	[SerializeField]
	private ScrollList fateList;
	[SerializeField]
	private Label legend;
	private KBN.HeroInfo heroInfo;

	public HeroDetailView()
	{
	}

	public override void Init()
	{
		base.Init();

		title.txt = KBN.Datas.getArString("HeroHouse.Detail_Title");
		sleepStatus.txt = KBN.Datas.getArString("HeroHouse.HeroState2");
		marchStatus.txt = KBN.Datas.getArString("HeroHouse.HeroState3");

		frame.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_heroframe1");
		level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe");
		attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
		health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
		load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
		marchStatus.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_march");
		sleepStatus.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_sleep");
		sleepTime.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_time");
		skillBar.Init();
		string subTitle1 = KBN.Datas.getArString("HeroHouse.Detail_SubTitle1");
		string subTitle2 = KBN.Datas.getArString("HeroHouse.Detail_SubTitle2");
		string subTitle3 = KBN.Datas.getArString("HeroHouse.Detail_SubTitle3");
		skillBar.toolbarStrings = new string[] { subTitle1, subTitle2, subTitle3 };
		skillBar.indexChangedFunc = new System.Action<int>(OnSkillBarChanged);
		// Both lists share one row template, and no itemDelegate is set, so row actions are not
		// routed to this popup.
		skillList.Init(skillItem);
		fateList.Init(skillItem);
	}

	public override void Update()
	{
		base.Update();
		skillList.Update();
		fateList.Update();
		// The countdown text is refreshed each frame, but only while the hero sleeps.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Sleep)
			sleepTime.txt = heroInfo.SleepTimeDescripiton;
	}

	public override void DrawItem()
	{
		line.Draw();
		heroName.Draw();
		headBack.Draw();
		head.Draw();
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Locked || heroInfo.Status == KBN.HeroStatus.Hero_Status_DisApproved)
			headAlpha.Draw();
		frame.Draw();
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_DisApproved)
			level.Draw();

		// Locked heroes show the unlock text in place of stats; disapproved heroes keep their
		// stats but get the overlay and lose the level badge.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Locked)
		{
			unlockDescription.Draw();
		}
		else
		{
			attack.Draw();
			health.Draw();
			load.Draw();
			might.Draw();
			renown.Draw();
		}

		switch (heroInfo.Status)
		{
			case KBN.HeroStatus.Hero_Status_Idle:
				break;
			case KBN.HeroStatus.Hero_Status_Marching:
				marchStatus.Draw();
				break;
			case KBN.HeroStatus.Hero_Status_Sleep:
				sleepStatus.Draw();
				sleepTime.Draw();
				break;
		}

		skillBar.Draw();

		// Only the selected tab's content is drawn.
		switch (skillBar.selectedIndex)
		{
			case 0:
				skillList.Draw();
				break;
			case 1:
				fateList.Draw();
				break;
			case 2:
				legend.Draw();
				break;
		}
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// The param must be a KBN.HeroInfo; anything else leaves heroInfo null and the next line
		// fails.
		heroInfo = param as KBN.HeroInfo;
		headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.HeadBack);
		head.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.Head);
		// Starts on the skills tab so that RefreshHeroDetail loads skill data.
		skillBar.selectedIndex = 0;
		RefreshHeroDetail();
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
		// Drops the list data once the pop transition is over.
		skillList.Clear();
		fateList.Clear();
		base.OnPopOver();
	}

	public override void handleNotification(string type, object param)
	{
		switch (type)
		{
			case "hero_boosted":		// hero info changed
				RefreshHeroDetail();
				break;
			case "hero_status_updated":	// hero status changed
				RefreshHeroDetail();
				break;
		}
	}

	private void OnSkillBarChanged(int index)
	{
		switch (index)
		{
			case 0:
				RefreshHeroSkillList();
				break;
			case 1:
				RefreshHeroFateList();
				break;
			case 2:
				RefreshHeroLegend();
				break;
		}
	}

	/// <summary>
	/// Might shows "???" for locked or disapproved heroes.
	/// </summary>
	private void RefreshHeroDetail()
	{
		heroName.txt = heroInfo.Name;
		level.txt = heroInfo.Level.ToString();
		attack.txt = heroInfo.Attack.ToString();
		health.txt = heroInfo.Health.ToString();
		load.txt = heroInfo.Load.ToString();
		string mightText = "???";
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_DisApproved)
			mightText = heroInfo.Might.ToString();
		might.txt = string.Format(KBN.Datas.getArString("HeroHouse.Detail_Might"), mightText);
		// Renown shows current/next only while the hero can level up; in every other state,
		// including one where elevation is possible, the max text is shown.
		if (heroInfo.CanLevelup)
			renown.txt = string.Format(KBN.Datas.getArString("HeroHouse.Gift_HeroRenown"), heroInfo.Renown.ToString(), heroInfo.NextRenown.ToString());
		else
			renown.txt = KBN.Datas.getArString("HeroHouse.HeroRenownMax_Text");
		unlockDescription.txt = heroInfo.UnlockDescription;
		// Reloads the selected tab so that its content matches the refreshed hero.
		OnSkillBarChanged(skillBar.selectedIndex);
	}

	private void RefreshHeroSkillList()
	{
		// Assumes Skill is a List of KBN.HeroSkill, copies it to an array, and scrolls back to the
		// start.
		skillList.SetData((heroInfo.Skill as System.Collections.Generic.List<KBN.HeroSkill>).ToArray());
		skillList.ResetPos();
	}

	private void RefreshHeroFateList()
	{
		// Same as the skill list, but reads the Fate collection.
		fateList.SetData((heroInfo.Fate as System.Collections.Generic.List<KBN.HeroSkill>).ToArray());
		fateList.ResetPos();
	}

	private void RefreshHeroLegend()
	{
		legend.txt = heroInfo.Legend;
	}
}

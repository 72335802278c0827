/*
 * Shows one hero's portrait, stats, renown, status and a three-tab panel of skills, fates and
 * legend, and offers gift or elevate, unassign and speed-up actions. OnPush reads a Hashtable with
 * "hero" and "from" keys. The "from" value decides which parent menu GoBackMenu returns to and
 * which elevate-success name is passed to HeroElevateMenu. RefreshHeroDetail rewrites texts,
 * button styles and the gift action from heroInfo, and handleNotification reruns it when hero
 * events arrive. After an elevate succeeds, two tweens move a light point; when they end, a frame
 * animation plays, and its end swaps the level frame tile.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;

[System.Serializable]
public class HeroDetail : SubMenu, IEventHandler
{
	/// <summary>
	/// Records which menu opened this detail view, chosen in OnPush from the "from" key.
	/// </summary>
	[System.Serializable]
	private enum HeroDetailStatus
	{
		FromMain,
		FromAssign,
		FromCollect
	}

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
	private Label renownTitle;
	[SerializeField]
	private Label renownText;
	[SerializeField]
	private PercentBar renown;
	[SerializeField]
	private Button gift;
	[SerializeField]
	private Button unassign;
	[SerializeField]
	private Button speedup;
	[SerializeField]
	private Label unlockDescription;
	[SerializeField]
	private Label skillBackground;
	[SerializeField]
	private ToolBar skillBar;
	[SerializeField]
	private HeroSkillItem skillItem;
	[SerializeField]
	private ScrollList skillList;
	[SerializeField]
	private ScrollList fateList;
	[SerializeField]
	private Label legend;
	[SerializeField]
	private ErrorTipsBar infoTipsBar;
	[SerializeField]
	private Label elevateFlash;
	/// <summary>
	/// Multiplier on real time inside the sine that pulses elevateFlash's alpha in Update; larger
	/// values pulse faster.
	/// </summary>
	[SerializeField]
	private float flashSpeed;
	[SerializeField]
	private Label elevateLightPoint;
	/// <summary>
	/// Name handed to AnimationCurveGeneratorFactory for the X tween; if this or the Y name is
	/// empty, StartElevateLightAnim does nothing.
	/// </summary>
	[SerializeField]
	private string elevateLightPointAnimParam_X;
	/// <summary>
	/// Non-null while the X tween exists; StartElevateLightAnim refuses to start again until
	/// StopElevateLightAnim clears it.
	/// </summary>
	private Tweener elevateLightAnimation_X;
	[SerializeField]
	private string elevateLightPointAnimParam_Y;
	[SerializeField]
	private float elevateAnimRadius;
	private Tweener elevateLightAnimation_Y;
	[SerializeField]
	private AnimationLabel animLabel;
	/// <summary>
	/// Position that StopElevateLightAnim restores to elevateLightPoint after the tweens have moved
	/// it.
	/// </summary>
	[SerializeField]
	private float Orign_X;
	[SerializeField]
	private float Orign_Y;
	/// <summary>
	/// Kept unchanged by OnPush when "from" matches none of the three known strings.
	/// </summary>
	private HeroDetailStatus status = HeroDetailStatus.FromMain;
	private KBN.HeroInfo heroInfo;

	public HeroDetail()
	{
	}

	public override void Init()
	{
		base.Init();
		setDefautlFrame = true;
		// Moves the top frame down to y 70, the same offset DrawBackground uses for bgStartY.
		frameTop.rect = new Rect(0, 70, frameTop.rect.width, frameTop.rect.height);
		infoTipsBar.Init();
		infoTipsBar.StopTime = 1f;
		speedup.txt = KBN.Datas.getArString("Common.Speedup");
		unassign.txt = KBN.Datas.getArString("HeroHouse.UnAssignButton");
		sleepStatus.txt = KBN.Datas.getArString("HeroHouse.HeroState2");
		marchStatus.txt = KBN.Datas.getArString("HeroHouse.HeroState3");
		gift.changeToBlueNew();
		unassign.changeToBlueNew();
		speedup.changeToGreenNew();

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
		// Switching tabs calls OnSkillBarChanged, which reloads only the newly selected tab's
		// content.
		skillBar.indexChangedFunc = new System.Action<int>(OnSkillBarChanged);
		skillList.Init(skillItem);
		fateList.Init(skillItem);
		// Routes actions raised by list rows to handleItemAction.
		skillList.itemDelegate = this;
		fateList.itemDelegate = this;

		// The gift button gets no handler here; RefreshHeroDetail assigns OnGiftClick or OnElevate
		// depending on the hero's state.
		unassign.OnClick = new System.Action<object>(OnUnassignClick);
		speedup.OnClick = new System.Action<object>(OnSpeedUpClick);

		elevateFlash.setBackground("ui_hero_collect_hlight", TextureType.BUTTON);
		elevateFlash.SetVisible(false);

		elevateLightPoint.setBackground("ui_elevate_ef_light", TextureType.DECORATION);
		elevateLightPoint.SetVisible(false);
	}

	public override void Update()
	{
		base.Update();
		infoTipsBar.Update();
		skillList.Update();
		fateList.Update();
		// Alpha stays in 0..1, for example 0 when the sine is -1 and 1 when it is 1. It is driven
		// by realtimeSinceStartup, so the pulse is not affected by Time.timeScale.
		elevateFlash.alpha = 0.5f * (1 + Mathf.Sin(Time.realtimeSinceStartup * flashSpeed));
		// The countdown text is refreshed every frame, but only while the hero sleeps.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Sleep)
			sleepTime.txt = heroInfo.SleepTimeDescripiton;
	}

	public override void DrawBackground()
	{
		bgStartY = 70;
		DrawMiddleBg();
		frameTop.Draw();
	}

	public override void DrawItem()
	{
		heroName.Draw();
		headBack.Draw();
		head.Draw();
		// Locked and disapproved heroes get a translucent overlay on the head and no level badge.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Locked || heroInfo.Status == KBN.HeroStatus.Hero_Status_DisApproved)
			headAlpha.Draw();
		frame.Draw();
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_DisApproved)
			level.Draw();

		// Only locked heroes swap the stats for the unlock text; disapproved heroes still show
		// stats.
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
			renownTitle.Draw();
			renown.Draw();
			renownText.Draw();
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

		// The gift/elevate button and its flash are hidden for locked and marching heroes.
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_Marching)
		{
			elevateFlash.Draw();
			gift.Draw();
		}

		// A sleeping hero always shows speed-up. Otherwise unassign is shown only when the view
		// was opened from the main menu, which matches the guard in OnUnassignClick.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Sleep)
			speedup.Draw();
		else if (status == HeroDetailStatus.FromMain)
			unassign.Draw();

		skillBackground.Draw();
		skillBar.Draw();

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

		// Drawn every frame but invisible unless StartElevateLightAnim has shown it.
		elevateLightPoint.Draw();
		animLabel.Draw();
		infoTipsBar.Draw();
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// A param that is not a Hashtable leaves hash null, so the following lookup fails.
		System.Collections.Hashtable hash = param as System.Collections.Hashtable;
		heroInfo = hash["hero"] as KBN.HeroInfo;

		string from = hash["from"] as string;
		switch (from)
		{
			case "main":
				status = HeroDetailStatus.FromMain;
				break;
			case "assign":
				status = HeroDetailStatus.FromAssign;
				break;
			case "collect":
				status = HeroDetailStatus.FromCollect;
				break;
		}

		headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.HeadBack);
		head.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.Head);
		// Resets to the skills tab before RefreshHeroDetail, which loads the selected tab through
		// OnSkillBarChanged.
		skillBar.selectedIndex = 0;
		RefreshHeroDetail();
		UpdateLevelFrame();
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
		// Drops the list data only after the pop transition has finished.
		skillList.Clear();
		fateList.Clear();
		base.OnPopOver();
	}

	public override void handleNotification(string type, object param)
	{
		switch (type)
		{
			case "hero_boosted":
				RefreshHeroDetail();
				break;
			// Leaves through the menu that opened this view, then posts a message naming the hero
			// passed as param.
			case "hero_unassigned":
				GoBackMenu();
				MenuMgr.getInstance().PushMessage(string.Format(KBN.Datas.getArString("Common.HeroUnAssignDesc"), (param as KBN.HeroInfo).Name));
				break;
			case "hero_status_updated":
				RefreshHeroDetail();
				break;
			// All three elevate-success names are handled alike. The light effect starts first,
			// then texts and both lists are refreshed.
			case "Hero_Elevate_OK_FromDetail":
			case "Hero_Elevate_OK_FromCollectAndDetailMenu":
			case "Hero_Elevate_OK_FromAssignAndDetailMenu":
				StartElevateLightAnim();
				RefreshHeroDetail();
				RefreshHeroSkillList();
				RefreshHeroFateList();
				break;
			// RefreshAtb updates only the numbers, leaving the renown bar and button states as
			// they were.
			case "Hero_SkillLevelUp_OK":
				RefreshAtb();
				RefreshHeroSkillList();
				RefreshHeroFateList();
				break;
		}
	}

	/// <summary>
	/// If the parent menu is not found, nothing happens and this view stays open.
	/// </summary>
	private void GoBackMenu()
	{
		switch (status)
		{
			case HeroDetailStatus.FromMain:
			{
				HeroMenu menu = MenuMgr.getInstance().getMenu("HeroMenu") as HeroMenu;
				if (menu != null)
					menu.GoBackMenu();
				break;
			}
			case HeroDetailStatus.FromAssign:
			{
				HeroAssign menu = MenuMgr.getInstance().getMenu("HeroAssign") as HeroAssign;
				if (menu != null)
					menu.GoBackMenu();
				break;
			}
			case HeroDetailStatus.FromCollect:
			{
				HeroCollect menu = MenuMgr.getInstance().getMenu("HeroCollect") as HeroCollect;
				if (menu != null)
					menu.PopSubMenu();
				break;
			}
		}
	}

	private void OnGiftClick(object param)
	{
		MenuMgr.getInstance().PushMenu("HeroGift", heroInfo, "trans_zoomComp");
	}

	private void OnElevate(object param)
	{
		// Each origin passes a "from" string equal to one of the elevate-success cases in
		// handleNotification.
		if (status == HeroDetailStatus.FromCollect)
			MenuMgr.getInstance().PushMenu("HeroElevateMenu", new System.Collections.Hashtable { { "from", "Hero_Elevate_OK_FromCollectAndDetailMenu" }, { "hero", heroInfo } }, "trans_zoomComp");
		else if (status == HeroDetailStatus.FromMain)
			MenuMgr.getInstance().PushMenu("HeroElevateMenu", new System.Collections.Hashtable { { "from", "Hero_Elevate_OK_FromDetail" }, { "hero", heroInfo } }, "trans_zoomComp");
		else if (status == HeroDetailStatus.FromAssign)
			MenuMgr.getInstance().PushMenu("HeroElevateMenu", new System.Collections.Hashtable { { "from", "Hero_Elevate_OK_FromAssignAndDetailMenu" }, { "hero", heroInfo } }, "trans_zoomComp");
	}

	private void OnUnassignClick(object param)
	{
		// Unassign is only possible when the view was opened from the main menu.
		if (status != HeroDetailStatus.FromMain)
			return;

		int cityId = GameMain.instance().getCurCityId();
		KBN.HeroManager.Instance.RequestUnassign(heroInfo.Id, cityId);
	}

	private void OnSpeedUpClick(object param)
	{
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Sleep)
			return;

		// Returns quietly when no speed-up data exists for the hero.
		QueueItem info = HeroManager.Instance().GetNewHeroSpeedUpData(heroInfo);
		if (info == null)
			return;

		MenuMgr.getInstance().PushMenu("SpeedUpMenu", info, "trans_zoomComp");
	}

	private void OnSkillBarChanged(int index)
	{
		switch (index)
		{
			case 0:
				// Assumes Skill is a List of KBN.HeroSkill, copies it to an array for the list,
				// and ResetPos returns the scroll to its start.
				skillList.SetData((heroInfo.Skill as System.Collections.Generic.List<KBN.HeroSkill>).ToArray());
				skillList.ResetPos();
				break;
			case 1:
				fateList.SetData((heroInfo.Fate as System.Collections.Generic.List<KBN.HeroSkill>).ToArray());
				fateList.ResetPos();
				break;
			case 2:
				RefreshHeroLegend();
				break;
		}
	}

	private void RefreshHeroDetail()
	{
		// The unassign button is blue only for idle heroes, and speed-up is green only for
		// sleeping ones.
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Idle)
			unassign.changeToBlueNew();
		else
			unassign.changeToGreyNew();
		if (heroInfo.Status == KBN.HeroStatus.Hero_Status_Sleep)
			speedup.changeToGreenNew();
		else
			speedup.changeToGreyNew();

		heroName.txt = heroInfo.Name;
		level.txt = heroInfo.Level.ToString();
		attack.txt = heroInfo.Attack.ToString();
		health.txt = heroInfo.Health.ToString();
		load.txt = heroInfo.Load.ToString();
		// Might shows as "???" for locked or disapproved heroes.
		string mightText = "???";
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_DisApproved)
			mightText = heroInfo.Might.ToString();
		might.txt = string.Format(KBN.Datas.getArString("HeroHouse.Detail_Might"), mightText);
		renownTitle.txt = KBN.Datas.getArString("HeroHouse.Detail_Renown");
		// Renown has three modes: a level-up bar with Renown/NextRenown, an elevate mode, or a max
		// mode with grey gift.
		if (heroInfo.CanLevelup)
		{
			elevateFlash.SetVisible(false);
			renown.changeThumbBG("ui_hero_bar", TextureType.DECORATION);
			renownText.txt = string.Format("{0}/{1}", heroInfo.Renown.ToString(), heroInfo.NextRenown.ToString());
			renown.Init(heroInfo.Renown, heroInfo.NextRenown);
			gift.txt = KBN.Datas.getArString("HeroHouse.GiftButton");
			gift.changeToBlueNew();
			gift.OnClick = new System.Action<object>(OnGiftClick);
		}
		else if (heroInfo.CanElevate)
		{
			elevateFlash.SetVisible(true);
			renown.changeThumbBG("ui_hero_bar_elevate", TextureType.DECORATION);
			// Shows progress inside the current level. For example, with Level 5,
			// GetRenownOfLevel(4)=1000, GetRenownOfLevel(5)=1500 and CurTotalRenown 1500, the text
			// is "500/500". Init(1,1) then draws the bar full.
			renownText.txt = string.Format("{0}/{1}", heroInfo.CurTotalRenown - heroInfo.GetRenownOfLevel(heroInfo.Level - 1), heroInfo.GetRenownOfLevel(heroInfo.Level) - heroInfo.GetRenownOfLevel(heroInfo.Level - 1));
			renown.Init(1, 1);
			gift.txt = KBN.Datas.getArString("Hero.Elevate");
			gift.changeToBlueNew();
			gift.OnClick = new System.Action<object>(OnElevate);
		}
		else
		{
			elevateFlash.SetVisible(false);
			renown.changeThumbBG("ui_hero_bar", TextureType.DECORATION);
			renownText.txt = KBN.Datas.getArString("Common.Max");
			renown.Init(1, 1);
			gift.txt = KBN.Datas.getArString("HeroHouse.GiftButton");
			gift.changeToGreyNew();
		}

		unlockDescription.txt = heroInfo.UnlockDescription;
		// Reloads the selected tab so that list or legend content matches the refreshed hero.
		OnSkillBarChanged(skillBar.selectedIndex);
	}

	private void RefreshHeroSkillList()
	{
		skillList.UpdateData();
	}

	private void RefreshHeroFateList()
	{
		fateList.UpdateData();
	}

	private void RefreshHeroLegend()
	{
		legend.txt = heroInfo.Legend;
	}

	public override void handleItemAction(string action, object param)
	{
		switch (action)
		{
			case "Hero_Marching":
				// A row's "Hero_Marching" action shows the level-up toaster text in the tip bar.
				infoTipsBar.setInfoContent(KBN.Datas.getArString("HeroSkill.LevelUp_Toaster"));
				infoTipsBar.Show();
				break;
		}
	}

	private void StartElevateLightAnim()
	{
		if (string.IsNullOrEmpty(elevateLightPointAnimParam_X) || string.IsNullOrEmpty(elevateLightPointAnimParam_Y))
			return;

		// Prevents stacking tweens when several elevate notifications arrive.
		if (elevateLightAnimation_X != null || elevateLightAnimation_Y != null)
			return;
		IAnimationCurveGenerator generator_X = AnimationCurveGeneratorFactory.GetGenerator(elevateLightPointAnimParam_X);
		IAnimationCurveGenerator generator_Y = AnimationCurveGeneratorFactory.GetGenerator(elevateLightPointAnimParam_Y);
		if (generator_X == null || generator_Y == null)
			return;

		AnimationCurveInfo curveInfo_X = generator_X.Generate();
		AnimationCurveInfo curveInfo_Y = generator_Y.Generate();

		TweenParms tParms_X = new TweenParms();
		TweenParms tParms_Y = new TweenParms();

		// Each tween moves its property by elevateAnimRadius relative to the start value, eased
		// along the generated curve.
		tParms_X.Prop("ElevateLightPointX", new PlugFloat(elevateAnimRadius, curveInfo_X.curve, true));
		tParms_Y.Prop("ElevateLightPointY", new PlugFloat(elevateAnimRadius, curveInfo_Y.curve, true));

		// Only the Y tween has a completion callback, and that callback stops both tweens, so the
		// Y duration sets when the effect ends.
		tParms_Y.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(OnHOTweenAnimOnComplete));

		// HOTween drives the ElevateLightPointX and ElevateLightPointY properties below by name on
		// this object.
		elevateLightAnimation_X = HOTween.To(this, curveInfo_X.duration, tParms_X.Loops(1));
		elevateLightAnimation_Y = HOTween.To(this, curveInfo_Y.duration, tParms_Y.Loops(1));
		elevateLightPoint.SetVisible(true);
	}

	/// <summary>
	/// Setters for the tweens; each writes straight into the light point's rect.
	/// </summary>
	public override float ElevateLightPointX
	{
		get { return elevateLightPoint.rect.x; }
		set { elevateLightPoint.rect.x = value; }
	}

	public override float ElevateLightPointY
	{
		get { return elevateLightPoint.rect.y; }
		set { elevateLightPoint.rect.y = value; }
	}

	private void StopElevateLightAnim()
	{
		// Returns only if both tweens are null; otherwise both are killed and cleared before the
		// position is reset.
		if (elevateLightAnimation_X == null && elevateLightAnimation_Y == null)
			return;

		elevateLightAnimation_X.Kill();
		elevateLightAnimation_X = null;

		elevateLightAnimation_Y.Kill();
		elevateLightAnimation_Y = null;

		elevateLightPoint.rect.x = Orign_X;
		elevateLightPoint.rect.y = Orign_Y;
		elevateLightPoint.SetVisible(false);
	}

	private void OnHOTweenAnimOnComplete()
	{
		StopElevateLightAnim();

		animLabel.OnAnimationOver = new System.Action(OnFrameAnimComplete);
		// Plays a 6-frame sequence once; its end calls OnFrameAnimComplete.
		animLabel.Init("lizisankai_000", 6, TextureType.DECORATION, KBN.AnimationLabel.LABEL_STATE.ONCE);
		animLabel.SetVisible(true);
	}

	private void OnFrameAnimComplete()
	{
		animLabel.SetVisible(false);
		animLabel.Stop();
		// The level frame changes only after the effect, so the new elevate tile appears when the
		// animation ends.
		UpdateLevelFrame();
	}

	private void UpdateLevelFrame()
	{
		if (heroInfo != null)
		{
			// Elevate 0 uses the plain tile; any other value appends the number, for example 2
			// gives "ui_hero_lvframe2".
			if (heroInfo.Elevate == 0)
				level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe");
			else
				level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe" + heroInfo.Elevate);
		}
	}

	/// <summary>
	/// Refreshes level, stats, might and the renown title only, without touching buttons, the
	/// renown bar or the lists.
	/// </summary>
	private void RefreshAtb()
	{
		level.txt = heroInfo.Level.ToString();
		attack.txt = heroInfo.Attack.ToString();
		health.txt = heroInfo.Health.ToString();
		load.txt = heroInfo.Load.ToString();
		string mightText = "???";
		if (heroInfo.Status != KBN.HeroStatus.Hero_Status_Locked && heroInfo.Status != KBN.HeroStatus.Hero_Status_DisApproved)
			mightText = heroInfo.Might.ToString();
		might.txt = string.Format(KBN.Datas.getArString("HeroHouse.Detail_Might"), mightText);
		renownTitle.txt = KBN.Datas.getArString("HeroHouse.Detail_Renown");
	}
}

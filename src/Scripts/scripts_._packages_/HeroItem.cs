/*
 * Renders one hero slot row in one of three modes, locked, empty or holding a hero, and routes its
 * buttons to the matching menus. SetRowData binds a HeroSlot and calls UpdateData, which maps the
 * slot status to the item's own status. For an occupied slot it also fills the name, level, stats,
 * skill labels, renown bar and button states. Update refreshes the resting countdown and the gift
 * flash each frame, and Draw chooses which controls to show from the item status and the hero's
 * status. When a bound hero's elevate value changes to a non-zero value, HOTween moves a light
 * point through the ElevateLightPointX and ElevateLightPointY properties, then a one-shot frame
 * animation plays and the level frame is swapped when it ends.
 */
using System;
using KBN;
using Boo.Lang.Runtime;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

[Serializable]
public class HeroItem : ListItem
{
	[SerializeField]
	private float flashSpeed;
	
	[SerializeField]
	private Label panelBack;
	
	[SerializeField]
	private Label frame;
	
	[SerializeField]
	private Label level;
	
	[SerializeField]
	private PercentBar renown;
	
	[SerializeField]
	private Label giftBack;
	
	[SerializeField]
	private Label locked;
	
	[SerializeField]
	private Button @lock;
	
	[SerializeField]
	private Label lockedDescription;
	
	[SerializeField]
	private Button free;
	
	[SerializeField]
	private Label freeDescription;
	
	[SerializeField]
	private Button assign;
	
	[SerializeField]
	private Label headBack;
	
	[SerializeField]
	private Label head;
	
	[SerializeField]
	private Label info;
	
	[SerializeField]
	private Label statusBack;
	
	[SerializeField]
	private Label statusBack2;
	
	[SerializeField]
	private Label sleepStatus;
	
	[SerializeField]
	private Label sleepTime;
	
	[SerializeField]
	private Label marchStatus;
	
	[SerializeField]
	private Button detail;
	
	[SerializeField]
	private Label heroName;
	
	[SerializeField]
	private Label attack;
	
	[SerializeField]
	private Label health;
	
	[SerializeField]
	private Label load;
	
	[SerializeField]
	private Label[] skillName;
	
	[SerializeField]
	private Button speedup;
	
	[SerializeField]
	private Button explore;
	
	[SerializeField]
	private Label exlporeDecorationTop;
	
	[SerializeField]
	private Label exlporeDecorationBottom;
	
	[SerializeField]
	private Label exploreTime;
	
	[SerializeField]
	private Label exploreTips;
	
	[SerializeField]
	private Button gift;
	
	[SerializeField]
	private Label giftFlash;
	
	[SerializeField]
	private Label elevateLightPoint;
	
	/// <summary>
	/// Name passed to AnimationCurveGeneratorFactory to build the curve and duration of the
	/// horizontal light tween. If this or the vertical name is empty, the elevate light animation
	/// is skipped.
	/// </summary>
	[SerializeField]
	private string elevateLightPointAnimParam_X;
	
	/// <summary>
	/// Non-null while the horizontal tween runs. While either tween is set, StartElevateLightAnim
	/// does not start another animation.
	/// </summary>
	private Tweener elevateLightAnimation_X;
	
	[SerializeField]
	private string elevateLightPointAnimParam_Y;
	
	/// <summary>
	/// End value for both light tweens. The plugs are created as relative, so the point moves by
	/// this amount along the generated curves from where it stands.
	/// </summary>
	[SerializeField]
	private float elevateAnimRadius;
	
	private Tweener elevateLightAnimation_Y;
	
	[SerializeField]
	private AnimationLabel animLabel;
	
	/// <summary>
	/// Selects which of the three drawing modes Draw uses. It starts as Locked and is then set only
	/// by UpdateData, from the slot status.
	/// </summary>
	private HeroItem.HeroItemStatus status;
	
	private HeroSlot heroSlot;
	
	/// <summary>
	/// Elevate value last seen for the bound hero, compared in UpdateData to detect an elevate
	/// change.
	/// </summary>
	private int oldElevate;
	
	public HeroItem()
	{
		status = HeroItemStatus.Locked;
	}
	
	public override void Init()
	{
		assign.txt = Datas.getArString("HeroHouse.AssignButton");
		speedup.txt = Datas.getArString("Common.Speedup");
		explore.txt = Datas.getArString("HeroHouse.ExploreButton");
		exploreTips.txt = Datas.getArString("HeroHouse.ExploreNoTime");
		sleepStatus.txt = Datas.getArString("HeroHouse.HeroState2");
		marchStatus.txt = Datas.getArString("HeroHouse.HeroState3");
		assign.changeToBlueNew();
		explore.changeToBlueNew();
		speedup.changeToGreenNew();
		frame.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_heroframe1");
		level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe");
		locked.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lock");
		attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
		health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
		load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
		marchStatus.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_march");
		sleepStatus.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_sleep");
		sleepTime.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_time");
		info.mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
		elevateLightPoint.setBackground("ui_elevate_ef_light", TextureType.DECORATION);
		// The free button shares OnAssignClick with assign, so clicking either one opens
		// HeroAssign for an empty slot.
		assign.OnClick = OnAssignClick;
		free.OnClick = OnAssignClick;
		detail.OnClick = OnDetailClick;
		@lock.OnClick = OnLockClick;
		speedup.OnClick = OnSpeedUpClick;
		explore.OnClick = OnExploreClick;
		gift.OnClick = OnGiftClick;
		// The light point stays hidden until an elevate animation starts.
		elevateLightPoint.SetVisible(false);
	}
	
	public override void Update()
	{
		// The resting countdown text is re-read every frame. Status becomes Assigned only in
		// UpdateData's occupied branch, after the slot and its hero were read.
		if (status == HeroItemStatus.Assigned && heroSlot.AssignedHero.Status == HeroStatus.RESTING)
		{
			sleepTime.txt = heroSlot.AssignedHero.SleepTimeDescripiton;
		}
		// Alpha swings between 0 and 1: sin 0 gives 0.5 and sin 1 gives 1. Real time since startup
		// keeps the pulse independent of the time scale.
		giftFlash.alpha = 0.5f * (1 + Mathf.Sin(Time.realtimeSinceStartup * flashSpeed));
	}
	
	public override int Draw()
	{
		int result;
		// Returns 0 with nothing drawn until a slot is bound, and -1 after drawing.
		if (RuntimeServices.EqualityOperator(heroSlot, null))
		{
			result = 0;
		}
		else
		{
			GUI.BeginGroup(rect);
			panelBack.Draw();
			{
				// Controls are drawn in call order, so later ones appear over earlier ones. The
				// lock, free and assign buttons belong only to the first two modes, and the hero
				// details only to the third.
				object switchValue_ = status;
				if (object.Equals(switchValue_, HeroItemStatus.Locked))
				{
					locked.Draw();
					renown.Draw();
					frame.Draw();
					level.Draw();
					lockedDescription.Draw();
					@lock.Draw();
					giftBack.Draw();
				}
				else if (object.Equals(switchValue_, HeroItemStatus.Unassigned))
				{
					free.Draw();
					renown.Draw();
					frame.Draw();
					level.Draw();
					freeDescription.Draw();
					assign.Draw();
					giftBack.Draw();
				}
				else if (object.Equals(switchValue_, HeroItemStatus.Assigned))
				{
					headBack.Draw();
					head.Draw();
					info.Draw();
					giftBack.Draw();
					gift.Draw();
					giftFlash.Draw();
					{
						// By the hero's own status: free shows the explore controls; moving adds
						// the march badge over them; resting replaces the explore button with
						// speed-up and the sleep countdown. Any other status shows none of these.
						object switchValue__1 = heroSlot.AssignedHero.Status;
						if (object.Equals(switchValue__1, HeroStatus.FREE))
						{
							explore.Draw();
							exlporeDecorationTop.Draw();
							exlporeDecorationBottom.Draw();
							exploreTime.Draw();
							exploreTips.Draw();
						}
						else if (object.Equals(switchValue__1, HeroStatus.MOVING))
						{
							statusBack.Draw();
							marchStatus.Draw();
							explore.Draw();
							exlporeDecorationTop.Draw();
							exlporeDecorationBottom.Draw();
							exploreTime.Draw();
							exploreTips.Draw();
						}
						else if (object.Equals(switchValue__1, HeroStatus.RESTING))
						{
							statusBack.Draw();
							statusBack2.Draw();
							sleepStatus.Draw();
							sleepTime.Draw();
							speedup.Draw();
							exploreTime.Draw();
							exploreTips.Draw();
						}
					}
					detail.Draw();
					renown.Draw();
					frame.Draw();
					level.Draw();
					heroName.Draw();
					attack.Draw();
					health.Draw();
					load.Draw();
					// The light point and the frame animation are drawn after the frame and level,
					// so the effects sit on top of them.
					elevateLightPoint.Draw();
					animLabel.Draw();
					for (int i = 0; i < skillName.Length; i++)
					{
						skillName[i].Draw();
					}
				}
			}
			GUI.EndGroup();
			result = -1;
		}
		return result;
	}
	
	public override void SetRowData(object data)
	{
		// oldElevate is taken from the newly bound hero before UpdateData runs. Rebinding the item
		// to another hero therefore does not count as an elevate change and does not start the
		// animation.
		heroSlot = (data as HeroSlot);
		HeroInfo assignedHero = heroSlot.AssignedHero;
		if (!RuntimeServices.EqualityOperator(assignedHero, null))
		{
			oldElevate = assignedHero.Elevate;
		}
		UpdateData();
	}
	
	/// <summary>
	/// Chooses the level frame tile by elevate value. With no hero or elevate 0 it uses
	/// "ui_hero_lvframe"; elevate 2 gives "ui_hero_lvframe2". Called at the end of UpdateData and
	/// again when the elevate frame animation ends.
	/// </summary>
	private void UpdateLevelFrame()
	{
		HeroInfo assignedHero = heroSlot.AssignedHero;
		if (!RuntimeServices.EqualityOperator(assignedHero, null))
		{
			if (assignedHero.Elevate == 0)
			{
				level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe");
			}
			else
			{
				level.tile = TextureMgr.instance().GetHeroSpt().GetTile(RuntimeServices.op_Addition("ui_hero_lvframe", assignedHero.Elevate));
			}
		}
		else
		{
			level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_lvframe");
		}
	}
	
	public override void UpdateData()
	{
		if (RuntimeServices.EqualityOperator(heroSlot, null))
		{
			return;
		}
		// This local shadows the status field, so the field is written as this.status below.
		HeroSlotStatus status = heroSlot.Status;
		object switchValue_ = status;
		if (object.Equals(switchValue_, HeroSlotStatus.Locked))
		{
			this.status = HeroItemStatus.Locked;
			level.txt = string.Empty;
			renown.Init(0f, 1f);
			lockedDescription.txt = heroSlot.ActiveMessage;
		}
		else if (object.Equals(switchValue_, HeroSlotStatus.Empty))
		{
			this.status = HeroItemStatus.Unassigned;
			level.txt = string.Empty;
			renown.Init(0f, 1f);
			freeDescription.txt = Datas.getArString("HeroHouse.Slot_Empty_Text");
		}
		else if (object.Equals(switchValue_, HeroSlotStatus.Occupied))
		{
			HeroInfo assignedHero = heroSlot.AssignedHero;
			// The light animation starts only if this item was already showing an assigned hero
			// and the elevate value differs from the last one seen and is non-zero. oldElevate is
			// updated first, so the same change does not fire twice.
			if (this.status == HeroItemStatus.Assigned && this.oldElevate != assignedHero.Elevate && assignedHero.Elevate != 0)
			{
				this.oldElevate = assignedHero.Elevate;
				StartElevateLightAnim();
			}
			if (assignedHero.Status == HeroStatus.RESTING)
			{
				speedup.changeToGreenNew();
			}
			else
			{
				speedup.changeToGreyNew();
			}
			// Explore is blue only for a free hero with explores left: Explored 2 of MaxExplore 3
			// is blue, but 3 of 3 turns grey and the tips replace the explore time.
			if (assignedHero.Status == HeroStatus.FREE && assignedHero.Explored < assignedHero.MaxExplore)
			{
				explore.changeToBlueNew();
			}
			else
			{
				explore.changeToGreyNew();
			}
			if (assignedHero.Explored < assignedHero.MaxExplore)
			{
				exploreTime.SetVisible(true);
				exploreTips.SetVisible(false);
			}
			else
			{
				exploreTime.SetVisible(false);
				exploreTips.SetVisible(true);
			}
			heroName.txt = assignedHero.Name;
			level.txt = assignedHero.Level.ToString();
			headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(assignedHero.HeadBack);
			head.tile = TextureMgr.instance().GetHeroSpt().GetTile(assignedHero.Head);
			// A hero that can still level up shows renown against the next threshold. Otherwise
			// the bar is shown full, with the elevate art when elevating is possible.
			if (assignedHero.CanLevelup)
			{
				renown.changeThumbBG("ui_hero_bar", TextureType.DECORATION);
				renown.Init(assignedHero.Renown, assignedHero.NextRenown);
			}
			else
			{
				if (assignedHero.CanElevate)
				{
					renown.changeThumbBG("ui_hero_bar_elevate", TextureType.DECORATION);
				}
				else
				{
					renown.changeThumbBG("ui_hero_bar", TextureType.DECORATION);
				}
				renown.Init(1, 1);
			}
			attack.txt = assignedHero.Attack.ToString();
			health.txt = assignedHero.Health.ToString();
			load.txt = assignedHero.Load.ToString();
			// Skill labels are filled from skills first, then fates, and the rest are blanked.
			// With three labels, one skill and one fate, they read skill, fate, empty. Active
			// entries are yellow and the others light brown.
			int j = 0;
			int l = 0;
			for (int k = 0; k < skillName.Length; k++)
			{
				if (j < assignedHero.Skill.Count)
				{
					skillName[k].txt = assignedHero.Skill[j].Name;
					skillName[k].SetNormalTxtColor((!assignedHero.Skill[j].Actived) ? FontColor.LIGHTBROWN : FontColor.YELLOW);
					j++;
				}
				else
				{
					if (l < assignedHero.Fate.Count)
					{
						skillName[k].txt = assignedHero.Fate[l].Name;
						skillName[k].SetNormalTxtColor((!assignedHero.Fate[l].Actived) ? FontColor.LIGHTBROWN : FontColor.YELLOW);
						l++;
					}
					else
					{
						skillName[k].txt = string.Empty;
					}
				}
			}
			// The format receives explores left and the maximum, so MaxExplore 5 with Explored 2
			// passes 3 and 5.
			exploreTime.txt = string.Format(Datas.getArString("HeroHouse.ExploreTime"), assignedHero.MaxExplore - assignedHero.Explored, assignedHero.MaxExplore);
			// The gift button is hidden while the hero is moving. When both level-up and elevate
			// hold, the level-up art wins.
			gift.SetVisible((assignedHero.CanLevelup || assignedHero.CanElevate) && assignedHero.Status != HeroStatus.MOVING);
			if (assignedHero.CanLevelup)
			{
				gift.setNorAndActBG("ui_hero_lvup1", "ui_hero_lvup2");
				giftFlash.setBackground("ui_hero_lvup2", TextureType.BUTTON);
			}
			else if (assignedHero.CanElevate)
			{
				gift.setNorAndActBG("ui_hero_lvup4", "ui_hero_lvup5");
				giftFlash.setBackground("ui_hero_lvup5", TextureType.BUTTON);
			}
			// When the hero is not moving, the flash always shows for elevate, but for level-up
			// only when HeroManager's gift flash flag for this hero is set.
			giftFlash.SetVisible(assignedHero.Status != HeroStatus.MOVING && ((assignedHero.CanLevelup && HeroManager.Instance().GetHeroGiftFlash(assignedHero)) || assignedHero.CanElevate));
			this.status = HeroItemStatus.Assigned;
			// Set again here, so later comparisons use the current value even when no animation
			// was started.
			this.oldElevate = assignedHero.Elevate;
		}
		// Runs for every slot status, so a slot without a hero falls back to the plain frame tile.
		UpdateLevelFrame();
	}
	
	private void OnDetailClick(object param)
	{
		HeroMenu heroMenu = MenuMgr.getInstance().getMenu("HeroMenu") as HeroMenu;
		if (heroMenu == null)
		{
			return;
		}
		if (heroSlot.Status != HeroSlotStatus.Occupied)
		{
			return;
		}
		heroMenu.OpenHeroDetail(heroSlot.AssignedHero);
	}
	
	private void OnAssignClick(object param)
	{
		// HeroAssign opens only for an empty slot and receives the slot itself.
		if (heroSlot.Status != HeroSlotStatus.Empty)
		{
			return;
		}
		MenuMgr.getInstance().PushMenu("HeroAssign", heroSlot);
	}
	
	private void OnLockClick(object param)
	{
		SoundMgr.instance().PlayEffect("kbn_hero_lockedslot", "Audio/Hero/");
	}
	
	private void OnSpeedUpClick(object param)
	{
		// Speed-up acts only on a resting hero, and only when HeroManager returns a queue item to
		// speed up.
		if (heroSlot.Status != HeroSlotStatus.Occupied || RuntimeServices.EqualityOperator(heroSlot.AssignedHero, null) || heroSlot.AssignedHero.Status != HeroStatus.RESTING)
		{
			return;
		}
		QueueItem newHeroSpeedUpData = HeroManager.Instance().GetNewHeroSpeedUpData(heroSlot.AssignedHero);
		if (RuntimeServices.EqualityOperator(newHeroSpeedUpData, null))
		{
			return;
		}
		MenuMgr.getInstance().PushMenu("SpeedUpMenu", newHeroSpeedUpData, "trans_zoomComp");
	}
	
	private void OnExploreClick(object param)
	{
		if (heroSlot.Status != HeroSlotStatus.Occupied || RuntimeServices.EqualityOperator(heroSlot.AssignedHero, null) || heroSlot.AssignedHero.Status != HeroStatus.FREE)
		{
			return;
		}
		MenuMgr.getInstance().PushMenu("HeroExplore", heroSlot.AssignedHero);
	}
	
	private void OnGiftClick(object param)
	{
		if (heroSlot.Status != HeroSlotStatus.Occupied || RuntimeServices.EqualityOperator(heroSlot.AssignedHero, null))
		{
			return;
		}
		// Level-up takes precedence and opens HeroGift with the hero. Only a hero that cannot
		// level up but can elevate gets HeroElevateMenu, which receives a hash with a "from" tag
		// and the hero.
		if (heroSlot.AssignedHero.CanLevelup)
		{
			MenuMgr.getInstance().PushMenu("HeroGift", heroSlot.AssignedHero, "trans_zoomComp");
		}
		else
		{
			if (heroSlot.AssignedHero.CanElevate)
			{
				Boo.Lang.Hash elevateParam = new Boo.Lang.Hash();
				elevateParam["from"] = "Hero_Elevate_OK_FromHeroMenu";
				elevateParam["hero"] = heroSlot.AssignedHero;
				MenuMgr.getInstance().PushMenu("HeroElevateMenu", elevateParam, "trans_zoomComp");
			}
		}
	}
	
	private void StartElevateLightAnim()
	{
		// Skips when either curve name is empty, either tween is still running or either generator
		// is missing, so each item runs at most one light animation at a time.
		if (string.IsNullOrEmpty(elevateLightPointAnimParam_X) || string.IsNullOrEmpty(elevateLightPointAnimParam_Y))
		{
			return;
		}
		if (!RuntimeServices.EqualityOperator(this.elevateLightAnimation_X, null) || !RuntimeServices.EqualityOperator(this.elevateLightAnimation_Y, null))
		{
			return;
		}
		IAnimationCurveGenerator generator = AnimationCurveGeneratorFactory.GetGenerator(elevateLightPointAnimParam_X);
		IAnimationCurveGenerator generator2 = AnimationCurveGeneratorFactory.GetGenerator(elevateLightPointAnimParam_Y);
		if (RuntimeServices.EqualityOperator(generator, null) || RuntimeServices.EqualityOperator(generator2, null))
		{
			return;
		}
		AnimationCurveInfo animationCurveInfo = generator.Generate();
		AnimationCurveInfo animationCurveInfo2 = generator2.Generate();
		TweenParms tweenParms = new TweenParms();
		TweenParms tweenParms2 = new TweenParms();
		tweenParms.Prop("ElevateLightPointX", new PlugFloat(elevateAnimRadius, animationCurveInfo.curve, true));
		tweenParms2.Prop("ElevateLightPointY", new PlugFloat(elevateAnimRadius, animationCurveInfo2.curve, true));
		// Only the vertical tween's completion is hooked, so the follow-up runs when that tween
		// ends and StopElevateLightAnim then kills the horizontal one.
		tweenParms2.OnComplete(OnHOTweenAnimOnComplete);
		// HOTween sets the named properties on this item at each step, which is why
		// ElevateLightPointX and ElevateLightPointY exist as properties over the light point's
		// rect.
		elevateLightAnimation_X = HOTween.To(this, animationCurveInfo.duration, tweenParms.Loops(1));
		elevateLightAnimation_Y = HOTween.To(this, animationCurveInfo2.duration, tweenParms2.Loops(1));
		elevateLightPoint.SetVisible(true);
	}
	
	/// <summary>
	/// Horizontal tween target; reads and writes the light point's rect x inside the row group.
	/// </summary>
	public override float ElevateLightPointX
	{
		get
		{
			return elevateLightPoint.rect.x;
		}
		set
		{
			elevateLightPoint.rect.x = value;
		}
	}
	
	public override float ElevateLightPointY
	{
		get
		{
			return elevateLightPoint.rect.y;
		}
		set
		{
			elevateLightPoint.rect.y = value;
		}
	}
	
	/// <summary>
	/// Rest position restored to the light point when the animation stops.
	/// </summary>
	private static float Orign_X = 10;
	
	private static float Orign_Y = 235;
	
	/// <summary>
	/// Kills both tweens and clears them so a later animation can start, then puts the light point
	/// back at its rest position and hides it.
	/// </summary>
	private void StopElevateLightAnim()
	{
		if (RuntimeServices.EqualityOperator(elevateLightAnimation_X, null) && RuntimeServices.EqualityOperator(elevateLightAnimation_Y, null))
		{
			return;
		}
		elevateLightAnimation_X.Kill();
		elevateLightAnimation_X = null;
		elevateLightAnimation_Y.Kill();
		elevateLightAnimation_Y = null;
		elevateLightPoint.rect.x = Orign_X;
		elevateLightPoint.rect.y = Orign_Y;
		elevateLightPoint.SetVisible(false);
	}
	
	/// <summary>
	/// Chains a one-shot frame animation after the light point stops. When it ends,
	/// OnFrameAnimComplete hides it and refreshes the level frame for the new elevate value.
	/// </summary>
	private void OnHOTweenAnimOnComplete()
	{
		StopElevateLightAnim();
		animLabel.OnAnimationOver = OnFrameAnimComplete;
		animLabel.Init("lizisankai_000", 6, TextureType.DECORATION, AnimationLabel.LABEL_STATE.PlayOnce);
		animLabel.SetVisible(true);
	}
	
	private void OnFrameAnimComplete()
	{
		animLabel.SetVisible(false);
		animLabel.Stop();
		UpdateLevelFrame();
	}
	
	/// <summary>
	/// Drawing mode. Locked and Unassigned mirror the slot statuses Locked and Empty, and Assigned
	/// stands for an occupied slot.
	/// </summary>
	[Serializable]
	private enum HeroItemStatus
	{
		Locked,
		Unassigned,
		Assigned,
	}
}

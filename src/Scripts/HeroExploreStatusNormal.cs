/*
 * Runs the exploring step of HeroExplore. Init wires the explore, finish and head buttons once.
 * Enter shows the current strength and turns the explore buttons and their glow on, and Leave
 * turns them off. A step request keeps them off until the status is entered again: HeroExplore
 * moves to ShowFirst on "hero_explore_process", or back to Normal on a refused step, and each
 * ChangeStatus calls Leave and then Enter.
 */
using System;
using UnityEngine;
using KBN;

// The player explores: an explore button takes a step (HeroManager.RequestProcessHeroExplore) while
// the hero has strength left, else offers to refill it (HeroExploreBuy); finish ends the exploration
// (HeroExploreEnd); the hero's head shows the help again.
[Serializable]
public class HeroExploreStatusNormal : HeroExploreStatus
{
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	private HeroExplore.HeroExploreAnimation[] exploreAnimation;

	public HeroExploreStatusNormal(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument, HeroExplore.HeroExploreAnimation[] exploreAnimation)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
		this.exploreAnimation = exploreAnimation;
	}

	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Normal;
	}

	public override void Init()
	{
		// Every explore button shares the same handler, so each path asks the server for a step
		// the same way.
		foreach (Button item in control.explore)
		{
			item.txt = Datas.getArString("HeroHouse.Explore_Path");
			item.OnClick = new Action<object>(OnExploreClick);
		}
		control.finish.txt = Datas.getArString("HeroHouse.Explore_Finish");
		control.finish.OnClick = new Action<object>(OnFinishClick);
		control.headButton.OnClick = new Action<object>(OnHeadClick);
	}

	public override void Enter()
	{
		control.number.txt = string.Format("x {0}", KBN.HeroManager.Instance.GetCurrentExploreStrength().ToString());
		control.description.txt = Datas.getArString("HeroHouse.Explore_Desc");
		SetExploreEnabled(true);
	}

	public override void Update()
	{
	}

	public override void Leave()
	{
		SetExploreEnabled(false);
	}

	/// <summary>
	/// The parts are drawn in layer order: item backgrounds, then tiles, then frames, then item
	/// buttons, with the map and controls above them.
	/// </summary>
	public override void Draw()
	{
		foreach (Label item in control.itemBackground)
		{
			item.Draw();
		}
		foreach (Label item in control.itemTile)
		{
			item.Draw();
		}
		foreach (Label item in control.itemFrame)
		{
			item.Draw();
		}
		foreach (Button item in control.item)
		{
			item.Draw();
		}
		control.bottomBackground.Draw();
		control.map.Draw();
		foreach (Button item in control.explore)
		{
			item.Draw();
		}
		control.headBack.Draw();
		control.head.Draw();
		control.headFrame.Draw();
		control.headButton.Draw();
		control.number.Draw();
		control.message.Draw();
		control.lineBottom.Draw();
		control.description.Draw();
		control.finish.Draw();
	}

	/// <summary>
	/// Turns on the glow only while the buttons are enabled; HeroExploreAnimation resets its time
	/// when animActive is false.
	/// </summary>
	private void SetExploreEnabled(bool enabled)
	{
		foreach (Button item in control.explore)
		{
			item.SetDisabled(!enabled);
		}
		if (exploreAnimation != null)
		{
			foreach (HeroExplore.HeroExploreAnimation item in exploreAnimation)
			{
				item.animActive = enabled;
			}
		}
	}

	private void OnExploreClick(object param)
	{
		if (main.HeroInfo == null)
			return;
		// With strength left a step is requested; at zero the refill menu opens instead and the
		// buttons stay enabled.
		if (KBN.HeroManager.Instance.GetCurrentExploreStrength() > 0)
		{
			// Disabling before the request stops a second tap from sending another step while the
			// first is still waiting for an answer.
			SetExploreEnabled(false);
			KBN.HeroManager.Instance.RequestProcessHeroExplore(main.HeroInfo.Id, KBN.HeroManager.Instance.GetCurrentExploreId(), 0, 0);
		}
		else
		{
			MenuMgr.getInstance().PushMenu("HeroExploreBuy", main.HeroInfo);
		}
	}

	private void OnFinishClick(object param)
	{
		MenuMgr.getInstance().PushMenu("HeroExploreEnd", main.HeroInfo);
	}

	private void OnHeadClick(object param)
	{
		// Help goes back to Normal once Explored is true, so the head only shows the help and then
		// returns here.
		main.ChangeStatus(HeroExploreStatusType.Help);
	}
}

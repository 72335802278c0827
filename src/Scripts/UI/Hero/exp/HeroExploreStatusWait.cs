/*
 * Wait state of the HeroExplore screen. It covers the view with the blank panel, sets the explore
 * controller to status 3 and asks HeroManager to start an explore for the current hero, city and
 * controller speed. Without a hero it goes straight to ShowFirst; with one, nothing in this class
 * leaves the state.
 */
using System;
using KBN;

[Serializable]
public class HeroExploreStatusWait : HeroExploreStatus
{		
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	
	public HeroExploreStatusWait(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}
	
	//--------------------------------------------------------------------------
	
	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Wait;
	}
	
	public override void Init()
	{
	}
	
	public override void Enter()
	{
		// Full alpha leaves the blank panel as the only thing on screen, since it is all Draw
		// renders.
		control.blankPanel.alpha = 1f;
		GameMain.instance().getHeroExploreController().ChangeStatus(3);
		
		if (main.HeroInfo != null)
		{
			int cityId = GameMain.instance().getCurCityId();
			int speedLevel = GameMain.instance().getHeroExploreController().GetSpeed();
			KBN.HeroManager.Instance.RequestInitHeroExplore(main.HeroInfo.Id, cityId, speedLevel);
		}
		else
		{
			main.ChangeStatus(HeroExploreStatusType.ShowFirst);
		}
	}
	
	public override void Update()
	{
	}
	
	public override void Leave()
	{
	}
	
	public override void Draw()
	{
		control.blankPanel.Draw();
	}
}

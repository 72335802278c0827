using System;
using UnityEngine;
using KBN;

// The orb game before an exploration: the scene's orb is ready (HeroExploreController state 0); the
// first press starts it (state 1: rubbing lights its fires) and the bar counts down argument.gameTime
// seconds; then Timeout shows the result and Wait sends the fires lit as the exploration's speed.
[Serializable]
public class HeroExploreStatusGame : HeroExploreStatus
{
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	private bool started;
	private float time;
	private float fullWidth;

	public HeroExploreStatusGame(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}

	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Game;
	}

	public override void Init()
	{
		fullWidth = control.gameProgress.rect.width;
	}

	public override void Enter()
	{
		started = false;
		time = 0;
		control.gameProgress.rect.width = fullWidth;
		control.npcTitle.alpha = 1f;
		control.npcHead.alpha = 1f;
		control.npcBall.alpha = 1f;
		control.npcName.alpha = 1f;
		control.npcMessage.alpha = 1f;
		control.npcMessage.txt = Datas.getArString("HeroHouse.Explore_Rub");
		control.gameProgressText.txt = string.Format(Datas.getArString("HeroHouse.Explore_TimeLeft"), Mathf.CeilToInt(argument.gameTime));
		GameMain.instance().getHeroExploreController().ChangeStatus(0);
	}

	public override void Update()
	{
		if (!started)
		{
			if (Input.GetMouseButtonDown(0))
			{
				started = true;
				GameMain.instance().getHeroExploreController().ChangeStatus(1);
			}
			return;
		}
		time += Time.deltaTime;
		float left = Mathf.Max(0, argument.gameTime - time);
		control.gameProgress.rect.width = argument.gameTime > 0 ? fullWidth * left / argument.gameTime : 0;
		control.gameProgressText.txt = string.Format(Datas.getArString("HeroHouse.Explore_TimeLeft"), Mathf.CeilToInt(left));
		if (left <= 0)
		{
			main.ChangeStatus(HeroExploreStatusType.Timeout);
		}
	}

	public override void Leave()
	{
	}

	public override void Draw()
	{
		control.npcTitle.Draw();
		control.npcHead.Draw();
		control.npcBall.Draw();
		control.npcName.Draw();
		control.npcMessage.Draw();
		control.gameProgress.Draw();
		control.gameProgressText.Draw();
	}
}

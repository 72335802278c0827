using System;
using UnityEngine;
using KBN;

// After Merlin's talk (Teach), or the hero's head while exploring: Merlin tells how exploring works;
// a tap starts the orb game (Game), or goes back to exploring (Normal) once the exploration runs.
[Serializable]
public class HeroExploreStatusHelp : HeroExploreStatus
{
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;

	public HeroExploreStatusHelp(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}

	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Help;
	}

	public override void Init()
	{
	}

	public override void Enter()
	{
		control.npcMessage.txt = Datas.getArString("HeroHouse.Explore_Help");
		main.Animation.AddAlphaAnimation(control.npcMessage, 0.2f, null, null, 0f, 1f);
	}

	public override void Update()
	{
		if (control.npcMessage.alpha > 0.99f && Input.GetMouseButtonDown(0))
		{
			main.ChangeStatus(main.Explored ? HeroExploreStatusType.Normal : HeroExploreStatusType.Game);
		}
	}

	public override void Leave()
	{
	}

	public override void Draw()
	{
		control.npcTitle.Draw();
		control.blackPanel.Draw();
		control.npcHead.Draw();
		control.npcBall.Draw();
		control.npcName.Draw();
		control.npcMessage.Draw();
	}
}

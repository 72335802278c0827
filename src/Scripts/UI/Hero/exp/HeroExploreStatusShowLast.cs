/*
 * State of the HeroExplore screen that shows the items in their final slots and then returns to
 * Normal. Enter snaps frames and tiles to argument.itemEnd, then fades in the alpha labels and the
 * explore buttons. The first alpha label's fade starts a callback chain: the tip fades in, waits
 * itemAlphaTipsDelay, fades out, and then the state switches to Normal. Leave re-enables the
 * explore buttons and reactivates the explore animations. main, control and argument come in
 * through the constructor and are shared with the other states.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroExploreStatusShowLast : HeroExploreStatus
{		
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	private HeroExplore.HeroExploreAnimation[] exploreAnimation;
	
	public HeroExploreStatusShowLast(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument, HeroExplore.HeroExploreAnimation[] exploreAnimation)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
		this.exploreAnimation = exploreAnimation;
	}
	
	//--------------------------------------------------------------------------
	
	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.ShowLast;
	}
	
	public override void Init()
	{
	}
	
	public override void Enter()
	{
		int index = 0;
		
		// itemEnd is indexed by position, so it needs at least as many entries as itemFrame and
		// itemTile.
		foreach (Label item in control.itemFrame)
		{
			item.rect.x = argument.itemEnd[index].x;
			item.rect.y = argument.itemEnd[index].y;
			index++;
		}
		
		index = 0;
		
		foreach (Label item in control.itemTile)
		{
			item.rect.x = argument.itemEnd[index].x;
			// Tiles sit 5 units below their frames, the same offset ShowNext uses.
			item.rect.y = argument.itemEnd[index].y + 5;
			index++;
		}
		
		index = 0;
		
		foreach (Label item in control.itemAlpha)
		{
			// Only the first alpha label's fade carries the callback, so the tip chain and the
			// move to Normal hang off it. With an empty itemAlpha array, nothing in this class
			// leaves the state.
			if (index == 0)
			{
				main.Animation.AddAlphaAnimation(item, 1f, ShowAlphaTips, null, 0f, 1f);
			}
			else
			{
				main.Animation.AddAlphaAnimation(item, 1f, null, null, 0f, 1f);
			}
			
			index++;
		}
		
		foreach (Button item in control.explore)
		{
			main.Animation.AddAlphaAnimation(item, 1f, null, null, 0f, 1f);
		}
	}
	
	public override void Update()
	{
	}
	
	public override void Leave()
	{
		// Re-enabling the buttons and reactivating exploreAnimation happen only on leaving, after
		// the tip chain has ended.
		foreach(Button item in control.explore)
		{
			item.SetDisabled(false);
		}
		
		foreach (HeroExplore.HeroExploreAnimation item in exploreAnimation)
		{
			item.animActive = true;
		}
	}
	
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
		
		foreach (Label item in control.itemAlpha)
		{
			item.Draw();
		}
		
		control.itemAlphaTips.Draw();
		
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
	
	//--------------------------------------------------------------------------
	
	private void ShowAlphaTips(object userData)
	{
		main.Animation.AddAlphaAnimation(control.itemAlphaTips, 1f, WaitAlphaTips, null, 0f, 1f);
	}
	
	private void WaitAlphaTips(object userData)
	{
		main.Animation.AddDelayAnimation(control.itemAlphaTips, argument.itemAlphaTipsDelay, HideAlphaTips, null);
	}
	
	private void HideAlphaTips(object userData)
	{
		// Fading from 1 to 0 hides the tip, and the completion of this fade is what changes the
		// state.
		main.Animation.AddAlphaAnimation(control.itemAlphaTips, 1f, NextStatus, null, 1f, 0f);
	}
	
	private void NextStatus(object userData)
	{
		main.ChangeStatus(HeroExploreStatusType.Normal);
	}
}

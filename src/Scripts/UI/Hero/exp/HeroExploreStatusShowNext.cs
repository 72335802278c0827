/*
 * State of the HeroExplore screen that slides the next items into place one after another. Enter
 * hides the alpha labels, puts frames and tiles at argument.itemNext and fades the blank panel
 * out. When that fade completes, it calls PlayItemAnimation with index 0. Each item's move
 * completes by calling PlayItemAnimation with the next index, and after the last item it switches
 * to ShowLast. Meanwhile Update keeps every tile pinned 5 units below its frame as the frames
 * move.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroExploreStatusShowNext : HeroExploreStatus
{		
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	
	public HeroExploreStatusShowNext(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}
	
	//--------------------------------------------------------------------------
	
	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.ShowNext;
	}
	
	public override void Init()
	{
	}
	
	public override void Enter()
	{
		foreach (Label item in control.itemAlpha)
		{
			item.alpha = 0;
		}
		
		Label[] curItemFrame = control.itemFrame;
		int index = 0;
		
		foreach (Label item in curItemFrame)
		{
			item.rect.x = argument.itemNext[index].x;
			item.rect.y = argument.itemNext[index].y;
			index++;
		}
		
		index = 0;
		
		foreach (Label item in control.itemTile)
		{
			item.rect.x = argument.itemNext[index].x;
			item.rect.y = argument.itemNext[index].y + 5;
			index++;
		}
		
		// The userdata 0 becomes the first index passed to PlayItemAnimation.
		main.Animation.AddAlphaAnimation(control.blankPanel, 1f, PlayItemAnimation, 0, 1f, 0f);
	}
	
	public override void Update()
	{
		for (int i = 0; i < control.itemFrame.Length; i++)
		{
			// Only frames are animated; copying their positions to the tiles every frame makes the
			// tiles follow them.
			control.itemTile[i].rect.x = control.itemFrame[i].rect.x;
			control.itemTile[i].rect.y = control.itemFrame[i].rect.y + 5;
		}
	}
	
	public override void Leave()
	{
	}
	
	public override void Draw()
	{
		foreach (Label item in control.itemBackground)
		{
			item.Draw();
		}
		
		control.bottomBackground.Draw();
		
		control.map.Draw();
		
		control.headBack.Draw();
		control.head.Draw();
		control.headFrame.Draw();
		control.headButton.Draw();
		
		control.number.Draw();
		control.message.Draw();
		
		control.lineBottom.Draw();
		control.description.Draw();
		control.finish.Draw();
		
		control.blankPanel.Draw();
		
		foreach (Label item in control.itemTile)
		{
			item.Draw();
		}
		
		foreach (Label item in control.itemFrame)
		{
			item.Draw();
		}
	}
	
	//--------------------------------------------------------------------------
	
	private void PlayItemAnimation(int index)
	{
		// With three frames, indices 0, 1 and 2 each move for 0.2 s in turn with a swish sound.
		// Index 3 then switches to ShowLast, about 0.6 s after the panel fade.
		if (index < control.itemFrame.Length)
		{
			main.Animation.AddMoveAnimation(control.itemFrame[index], 0.2f, PlayItemAnimation, index + 1, argument.itemNext[index], argument.itemEnd[index]);
			
			SoundMgr.instance().PlayEffect("kbn_hero_propswish", "Audio/Hero/");
		}
		else
		{
			main.ChangeStatus(HeroExploreStatusType.ShowLast);
		}
	}
}

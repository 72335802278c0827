/*
 * A 320×320 action button that draws an arrow in its lower-right area and swings the arrow
 * horizontally on a two-second cycle. Update advances the timer and computes the arrow's x, and
 * Draw renders the base button and then the arrow inside the button's group.
 */
using UnityEngine;
using System;

[Serializable]
public class FTENPCNextButton : FTEActionButton
{
	protected Texture2D texture;
	protected double	dtime;
	protected int tX;
	protected int tY;
	private float shakeTime;
		
	public FTENPCNextButton()
	{
	}

	public override void setshakeTime( float time )
	{
		shakeTime = time;
	}

	public override void Init()
	{
		rect.width = 320f;
		rect.height = 320f;
		
		texture = TextureMgr.instance().LoadTexture("arrow1", TextureType.FTE);
		dtime = 0;
		// Sits the arrow flush with the button's bottom edge.
		tY = (int)(rect.height-texture.height);
		
	}


	public override void Update()
	{
		dtime += Time.deltaTime;
		// Subtracting 2 keeps the leftover time, so the cycle doesn't jump.
		if(dtime>2)
			dtime-=2;
		tX = (int)(rect.width-texture.width);
		// The arrow starts 20 left of the right edge, reaches the edge at 1 second and returns to
		// 20 left at 2 seconds.
		if(dtime<1)
			tX = (int)(tX + (dtime-1)*20);
		else
			tX = (int)(tX - (dtime-1)*20);
	}

	public override void FixedUpdate()
	{
	}
	
	public override int Draw()
	{
		if(!visible)
			return 0;
		
		base.Draw();
		GUI.BeginGroup(rect);
		drawTexture(texture, tX, tY);
		GUI.EndGroup();
		return 0;
	}
}

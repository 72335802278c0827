/*
 * Draws a black overlay with adjustable alpha over a 640x960 layout, and can leave a rectangular
 * hole set by drillRect. The fade methods set a target alpha and a direction flag. FixedUpdate
 * then steps alpha by 0.05 per fixed frame until it reaches the target. The static globalAlpha
 * holds the last alpha value, and each fade start reads it, so a new fade continues from where the
 * previous one left off.
 */
using UnityEngine;
using System;


[Serializable]
public class FTEMask : SimpleUIElement
{
	public string	stepStr = string.Empty;
	
	[NonSerialized]
	public static float		globalAlpha = 0.5f;
	
	protected Texture2D texture;
	protected int 		TW = 640;
	protected int		TH = 960;
	protected Rect		dRect;
	protected FTEBlueNextButton bn;
	/// <summary>
	/// 0 means idle, 1 means fading up and 2 means fading down.
	/// </summary>
	protected int flag = 0;

	protected float destAlpha;
	
	public FTEMask()
	{
	}

	public override void Init()
	{
		base.Init();
		alpha = 0.5f;
		
		mystyle.normal.background = texture = (Texture2D)Resources.Load("Textures/UI/background/square_black");
		mystyle.normal.textColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f);
		mystyle.alignment = TextAnchor.MiddleCenter;
		dRect = new Rect(0, 0, 0, 0);

		bn = new FTEBlueNextButton();
		bn.Sys_Constructor();
		bn.txt = "SkipTo 1301";
		bn.OnClick = delegate(object clickParam) {
			KBN.FTEMgr.getInstance().Debug_SkipTo(1301);
		};
		
	}

	public override void FixedUpdate()
	{
		switch(flag)
		{
		// Fading up clamps at destAlpha and returns to idle.
		case 1:
			alpha += 0.05f;
			if(alpha >= destAlpha)
			{
				flag = 0;
				alpha = destAlpha;
			}
			globalAlpha = alpha;
			break;
		case 2:
			alpha -= 0.05f;
			if(alpha <= destAlpha)
			{
				alpha = destAlpha;
				flag = 0;
				// A fade that ends fully transparent also hides the mask, so Draw returns -1
				// afterwards.
				if(destAlpha <= 0f)
					visible = false;
			}
			globalAlpha = alpha;
			break;
		}
	}

	/// <summary>
	/// The direction comes from comparing the current shared alpha with the target. If they are
	/// equal, flag is 1 and the next step clamps at once.
	/// </summary>
	public override void startFadeInToAlpha(float dalpha)
	{
		destAlpha = dalpha;
		alpha = globalAlpha;
		if(alpha > dalpha)
			flag = 2;
		else
			flag = 1;
	}
	
	public override void startFadeIn()
	{
		flag = 1;
		alpha = globalAlpha;
		destAlpha = 0.5f;
	}
	
	public override void startFadeOut()
	{
		flag = 2;
		alpha = globalAlpha;
		destAlpha = 0f;
	}

	public override void drillRect(Rect rect)
	{
		dRect = rect;
	}

	public override int Draw()
	{
		if(!visible)
			return -1;
		
		SetFont();
		SetNormalTxtColor();
		GUI.BeginGroup(rect);
		Color oldc = GUI.color;

		GUI.color = new Color(0, 0, 0, alpha);
		// Four strips surround dRect to cut out the hole. For dRect (100,200,50,40) they are top
		// (0,0,640,200), left (0,200,100,40), bottom (0,240,640,720) and right (150,200,490,40).
		if(dRect.width > 0 && dRect.height > 0)
		{
			drawByRect(new Rect(0, 0, TW, dRect.y));
			drawByRect(new Rect(0, dRect.y, dRect.x, dRect.height));
			drawByRect(new Rect(0, dRect.y+dRect.height, TW, TH-dRect.y-dRect.height));
			drawByRect(new Rect(dRect.x+dRect.width, dRect.y, TW-dRect.x-dRect.width, dRect.height));
		}
		else
			drawByRect(rect);

		GUI.color = oldc;

		GUI.EndGroup();
		
		return 0;
	}

	protected override void drawByRect(Rect rect)
	{
		GUI.Label(rect, string.Empty, mystyle);
	}
}

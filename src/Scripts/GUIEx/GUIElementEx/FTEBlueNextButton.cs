/*
 * Sets up a blue next button. Sys_Constructor gives it blue normal and pressed backgrounds, white
 * text, centred alignment, borders and padding, and a default size of 120×59. Init then makes the
 * button report the Next action and places it from the value object.
 */
using UnityEngine;
using System;



[Serializable]
public class FTEBlueNextButton : SimpleButton
{
	public FTEBlueNextButton()
	{
	}
	
	public override void Sys_Constructor()
	{
		base.Sys_Constructor();
		
		mystyle.normal.background = (Texture2D)Resources.Load("Textures/UI/button/button_35_blue_normal");
		mystyle.normal.textColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f);
		
		mystyle.active.background = (Texture2D)Resources.Load("Textures/UI/button/button_35_blue_down");
		mystyle.active.textColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f);
		
		mystyle.alignment = TextAnchor.MiddleCenter;
		mystyle.border.left = 25;
		mystyle.border.right = 30;
		// Negative padding pulls the label up and left within the background.
		mystyle.padding.left = -8;
		mystyle.padding.top = -5;
		
		rect.width = 120f;
		rect.height = 59f;
	}
	
	public override void Init(ElementVO evo)
	{
		clickParam = FTEConstant.Action.Next;
		rect.x = (float)((FTEBaseVO)evo).getInt("rect.x");
		rect.y = (float)((FTEBaseVO)evo).getInt("rect.y");
		// Width and height replace the defaults only when the value is positive, so 0 keeps
		// 120×59.
		if(((FTEBaseVO)evo).getInt("rect.width") > 0)
			rect.width = (float)((FTEBaseVO)evo).getInt("rect.width");
		if(((FTEBaseVO)evo).getInt("rect.height") > 0)
			rect.height = (float)((FTEBaseVO)evo).getInt("rect.height");
	}
}

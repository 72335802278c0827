/*
 * Draws a texture along the bottom of a 960-unit-tall area and slides it horizontally from fromX
 * to toX. Init reads the timing and positions from the value object, and setting texturePath loads
 * the texture and sizes the rect to it. doEffect moves rect.x as percent changes.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectTexture2D : EffectElement
{
	
	public	int fromX;
	public	int toX;
	
	protected Texture2D texture;
	
	public EffectTexture2D()
	{
	}


	public override void Init(ElementVO evo)
	{
		startTime = ((FTEBaseVO)evo).getFloat("startTime");
		endTime = ((FTEBaseVO)evo).getFloat("endTime");
		fromX = ((FTEBaseVO)evo).getInt("fromX");
		toX = ((FTEBaseVO)evo).getInt("toX");
		totalTime = endTime;
		
		rect.x = (float)fromX;
		texturePath = ((FTEBaseVO)evo).getString("texturePath");
		// The texture is loaded before this check, so a nonzero height overrides the texture's own
		// height; 0 keeps it.
		if(((FTEBaseVO)evo).getInt("height") != 0)
			rect.height = (float)((FTEBaseVO)evo).getInt("height");
		// Bottom-aligns the image, e.g. height 200 gives y 760.
		rect.y = 960f - rect.height;
	}

	public override int Draw()
	{
		GUI.DrawTexture(rect, texture);
		return 0;
	}

	public override object texturePath {
		set {
			texture = TextureMgr.instance().LoadTexture((string)Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(string)), TextureType.FTE);
			if(texture)
			{
				rect.width = (float)texture.width;
				rect.height = (float)texture.height;
			}
		}
	}
	
	protected override void doEffect(float percent)
	{
		// Linear interpolation, e.g. fromX 0, toX 100, percent 0.25 gives x 25.
		rect.x = fromX*(1-percent) + toX*(percent);
	}
}

/*
 * Draws a texture loaded through TextureMgr across its rect; setting texturePath sizes rect to the
 * texture, and setWH overrides only positive dimensions.
 */
using UnityEngine;

[System.Serializable]
public class SimpleTexture2D : UIElement
{
	protected Texture2D texture;
	
	public override int Draw ()
	{
		if (texture)
			GUI.DrawTexture(rect,texture);
		
		return 0;
	}
	
	public override object texturePath
	{
		set{
			texture = TextureMgr.instance().LoadTexture(value as string,TextureType.FTE);
			if (texture)
			{	
				rect.width = texture.width;
				rect.height = texture.height;
			}
		}
	}
	
	public override void setWH (int w, int h)
	{
		if (w > 0)
			rect.width = w;
		if (h > 0)
			rect.height = h;
	}
	
}

// Stand-in for NGUI's UISprite (NGUI plug-in): a widget showing a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

// Stand-in for NGUI's UITexture (NGUI plug-in): a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

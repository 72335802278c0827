// Stand-in for NGUI's UIWidget (NGUI plug-in): a drawn NGUI element with its size in pixels.
using UnityEngine;

public class UIWidget : UIRect
{
	int mWidth = 100;
	int mHeight = 100;

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}
}

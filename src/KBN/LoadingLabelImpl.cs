using System;
using UnityEngine;

namespace KBN
{
	// A waiting sign made in code: a turning loading image centred on a point, over a dark
	// mask of the screen when asked.
	public class LoadingLabelImpl
	{
		protected LoadingLabel label;
		protected Label mask;

		public LoadingLabelImpl(bool withMask, Vector2 center)
		{
			label = new LoadingLabel();
			label.rect = new Rect(center.x - 40, center.y - 40, 80, 80);
			label.Init();
			if (withMask)
			{
				mask = new Label();
				mask.rect = new Rect(0, 0, 640, 960);
				mask.setBackground("square_black2", TextureType.DECORATION);
				mask.Init();
			}
		}

		// Without a mask, in the middle of the 640x960 screen.
		public LoadingLabelImpl() : this(false, new Vector2(320, 480))
		{
		}

		public void Update()
		{
			label.Update();
		}

		public void Draw()
		{
			if (mask != null)
			{
				mask.Draw();
			}
			label.Draw();
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// The star level of a piece of gear: Level stars side by side in the rect, each as high as the rect.
	[Serializable]
	public class StarLevel : UIObject
	{
		public Texture2D starTexture;

		private int level;

		public int Level
		{
			get { return level; }
			set { level = value < 0 ? 0 : value; }
		}

		public override void Init()
		{
			base.Init();
			if (starTexture == null)
			{
				starTexture = TextureMgr.instance().LoadTexture("gear_star", TextureType.GEAR);
			}
		}

		protected override void prot_drawItems()
		{
			float size = rect.height;
			for (int i = 0; i < level; i++)
			{
				Rect r = new Rect(i * size, 0, size, size);
				if (starTexture != null)
				{
					GUI.DrawTexture(r, starTexture);
				}
				else
				{
					GUI.Label(r, "*");
				}
			}
		}

		public override void OnPopOver()
		{
			level = 0;
			base.OnPopOver();
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// A gem price that may be on sale: shows the price, or during a sale the old price crossed out,
	// the sale price and the time the sale has left.
	public class SaleComponent : UIObject
	{
		public GUIStyle priceStyle = new GUIStyle();
		public GUIStyle oldPriceStyle = new GUIStyle();
		public GUIStyle timeStyle = new GUIStyle();
		public Texture2D gemIcon;
		public float iconSize = 24;

		[NonSerialized]
		public bool isShowSale;

		private int price;
		private int salePrice;
		private long startTime;
		private long endTime;
		private int isShow;
		private bool showTimeLeft = true;

		public override void Init()
		{
			base.Init();
			if (gemIcon == null)
			{
				gemIcon = TextureMgr.instance().LoadTexture("resource_icon_gems", TextureType.ICON);
			}
		}

		public void setData(int price, int salePrice, long startTime, long endTime, int isShow)
		{
			setData(price, salePrice, startTime, endTime, isShow, true);
		}

		// isShow: the kind of sale (0: none); showTimeLeft: whether the time the sale has left is shown.
		public void setData(int price, int salePrice, long startTime, long endTime, int isShow, bool showTimeLeft)
		{
			this.price = price;
			this.salePrice = salePrice;
			this.startTime = startTime;
			this.endTime = endTime;
			this.isShow = isShow;
			this.showTimeLeft = showTimeLeft;
			checkSale();
		}

		private void checkSale()
		{
			long now = GameMain.unixtime();
			isShowSale = isShow > 0 && salePrice != price && now >= startTime && now < endTime;
		}

		public bool gethasCutSale()
		{
			return isShowSale;
		}

		// The sale's remaining time is not shown any more (the menu shows it elsewhere).
		public void cutTimeLeftLabel()
		{
			showTimeLeft = false;
		}

		public override void Update()
		{
			base.Update();
			checkSale();
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			GUI.BeginGroup(rect);
			float x = 0;
			if (gemIcon != null)
			{
				GUI.DrawTexture(new Rect(0, 0, iconSize, iconSize), gemIcon);
				x = iconSize + 4;
			}
			if (isShowSale)
			{
				string old = price.ToString();
				GUI.Label(new Rect(x, 0, rect.width / 3, iconSize), old, oldPriceStyle);
				GUI.Label(new Rect(x, iconSize / 2, rect.width / 3, 1), "-", oldPriceStyle);
				GUI.Label(new Rect(x + rect.width / 3, 0, rect.width / 3, iconSize), salePrice.ToString(), priceStyle);
				if (showTimeLeft)
				{
					long left = endTime - GameMain.unixtime();
					GUI.Label(new Rect(0, iconSize, rect.width, rect.height - iconSize), _Global.timeFormatStr(left < 0 ? 0 : left), timeStyle);
				}
			}
			else
			{
				GUI.Label(new Rect(x, 0, rect.width - x, iconSize), price.ToString(), priceStyle);
			}
			GUI.EndGroup();
			return 0;
		}
	}
}

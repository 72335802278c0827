using System;
using UnityEngine;

namespace KBN
{
	// How many of an item to use at once (menu "BatchUseAndBuyDialog", pushed with a
	// BatchBuyAndUseParam): the item, how many the player owns, the count (1 up to what is owned or
	// to upperBoundsNumber) with -, + and Max, and Use, which hands the count to myDelegateOnUse
	// (useDelegateOnUse) or uses the items through MyItems.
	[Serializable]
	public class BatchUseAndBuyDialog : PopMenu
	{
		public class BatchBuyAndUseParam
		{
			public int itemId;
			public bool mayGropGear;
			public bool isBuy;
			public bool useDelegateOnUse;
			public Action<int> myDelegateOnUse;
			public int upperBoundsNumber;
		}

		public Label itemIcon;
		public Label itemName;
		public Label itemDesc;
		public Label owned;
		public Label countText;
		public Button btnMinus;
		public Button btnPlus;
		public Button btnMax;
		public Button btnUse;

		private BatchBuyAndUseParam param;
		private int count = 1;

		public override void Init()
		{
			base.Init();
			btnMinus.txt = "-";
			btnPlus.txt = "+";
			btnMax.txt = Datas.getArString("Common.Max");
			btnMinus.OnClick = new Action(OnMinus);
			btnPlus.OnClick = new Action(OnPlus);
			btnMax.OnClick = new Action(OnMax);
			btnUse.OnClick = new Action(OnUse);
			btnClose.OnClick = new Action(OnCloseClick);
		}

		public override void OnPush(object p)
		{
			base.OnPush(p);
			param = p as BatchBuyAndUseParam;
			if (param == null)
				return;
			count = 1;
			title.txt = Datas.getArString("BatchPurchase.Title");
			itemIcon.useTile = true;
			itemIcon.tile = TextureMgr.instance().LoadTileOfItem(param.itemId);
			itemName.txt = MyItems.GetItemName(param.itemId);
			itemDesc.txt = Datas.getArString("itemDesc.i" + param.itemId);
			btnUse.txt = Datas.getArString(param.isBuy ? "Common.BuyAndUse_button" : "Common.Use_button");
			Refresh();
		}

		// The most the player may use now: what is owned (unless buying), within upperBoundsNumber.
		private int MaxCount()
		{
			int max = param.isBuy ? int.MaxValue : (int)MyItems.instance().countForItem(param.itemId);
			if (param.upperBoundsNumber > 0 && param.upperBoundsNumber < max)
				max = param.upperBoundsNumber;
			return max;
		}

		private void Refresh()
		{
			int max = MaxCount();
			if (count > max)
				count = max;
			if (count < 1)
				count = max > 0 ? 1 : 0;
			owned.txt = Datas.getArString("Common.Own") + ": " + MyItems.instance().countForItem(param.itemId);
			countText.txt = count.ToString();
			if (count > 0)
				btnUse.changeToBlueNew();
			else
				btnUse.changeToGreyNew();
		}

		public override void DrawItem()
		{
			if (param == null)
				return;
			itemIcon.Draw();
			itemName.Draw();
			itemDesc.Draw();
			owned.Draw();
			btnMinus.Draw();
			countText.Draw();
			btnPlus.Draw();
			btnMax.Draw();
			btnUse.Draw();
		}

		private void OnMinus()
		{
			count--;
			Refresh();
		}

		private void OnPlus()
		{
			count++;
			Refresh();
		}

		private void OnMax()
		{
			count = MaxCount();
			Refresh();
		}

		private void OnUse()
		{
			if (count <= 0)
				return;
			int times = count;
			BatchBuyAndUseParam p = param;
			MenuMgr.instance.PopMenu("BatchUseAndBuyDialog");
			if (p.useDelegateOnUse && p.myDelegateOnUse != null)
				p.myDelegateOnUse(times);
			else
				MyItems.instance().Use(p.itemId, times, true);
		}

		private void OnCloseClick()
		{
			MenuMgr.instance.PopMenu("BatchUseAndBuyDialog");
		}
	}
}

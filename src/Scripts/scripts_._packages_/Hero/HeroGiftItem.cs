/*
 * Shows one inventory item in a hero gift list and spends it on a hero when its button is clicked.
 * SetRowData binds an InventoryInfo and fills the icon, title and description, then UpdateData
 * sets the button colour, the button label and the owned count. On click, ids from 34000 to 39999
 * go straight to the HeroGift menu's boost request after a usability check. Ids from 30000 to
 * 33999 open a batch-use dialog capped by GetMaxAvailableNumber, and the dialog's callback boosts
 * with the chosen count.
 */
using System;
using KBN;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HeroGiftItem : ListItem
{
	[SerializeField]
	private Label line;
	
	[SerializeField]
	private Label owned;
	
	private InventoryInfo heroItem;
	
	public HeroGiftItem()
	{
	}
	
	public override void Init()
	{
		btnSelect.txt = Datas.getArString("BatchPurchase.Usebutton");
		btnSelect.OnClick = OnSelectClick;
	}
	
	public override void Update()
	{
	}
	
	public override int Draw()
	{
		int result;
		// Until a row is bound, nothing is drawn and 0 is returned; otherwise the parts are drawn
		// in order inside the row rect and -1 is returned.
		if (RuntimeServices.EqualityOperator(heroItem, null))
		{
			result = 0;
		}
		else
		{
			GUI.BeginGroup(rect);
			icon.Draw();
			owned.Draw();
			title.Draw();
			description.Draw();
			btnSelect.Draw();
			line.Draw();
			GUI.EndGroup();
			result = -1;
		}
		return result;
	}
	
	public override void SetRowData(object data)
	{
		heroItem = (data as InventoryInfo);
		if (RuntimeServices.EqualityOperator(heroItem, null))
		{
			return;
		}
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		icon.tile.name = TextureMgr.instance().LoadTileNameOfItem(heroItem.id);
		title.txt = Datas.getArString(string.Format("itemName.i{0}", heroItem.id.ToString()));
		description.txt = heroItem.description;
		UpdateData();
	}
	
	public override void UpdateData()
	{
		// The button is blue while any are held and grey at zero. The label threshold at 34000
		// matches the split in OnSelectClick between single use and batch use.
		if (heroItem.quant > 0)
		{
			btnSelect.changeToBlueNew();
		}
		else
		{
			btnSelect.changeToGreyNew();
		}
		if (heroItem.id < 34000)
		{
			btnSelect.txt = Datas.getArString("BatchPurchase.Usebutton");
		}
		else
		{
			btnSelect.txt = Datas.getArString("Common.Use_button");
		}
		// Produces text such as "Owned:5", with the localized label before the colon.
		owned.txt = string.Format("{0}:{1}", Datas.getArString("Common.Owned"), heroItem.quant.ToString());
	}

	private void TryUseHeroLevelUpItem(InventoryInfo heroItem, HeroGift heroGift)
	{
		if (heroGift == null)
		{
			return;
		}
		if (!heroGift.HeroCanUseLevelUpItem(heroItem))
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_26"));
			return;
		}
		heroGift.RequestBoost(heroItem.id);
	}
	
	/// <summary>
	/// Counts how many items would bring the hero up to the renown of the level just below its
	/// elevate cap, rounding up. Renown per item comes from the first HeroCommon row's
	/// RENOWN_VALUE_ list, split on '*' and indexed by the item id's last digit. Example: 250
	/// renown missing at 100 per item gives 2 remainder 50, so 3.
	/// </summary>
	private int GetMaxAvailableNumber()
	{
		HeroInfo heroInfo = KBN.HeroManager.Instance.GetHeroInfo(heroItem.customParam1);
		int result;
		if (RuntimeServices.EqualityOperator(heroInfo, null))
		{
			result = 0;
		}
		else
		{
			int num = heroInfo.MaxLevelOfElevate(heroInfo.Elevate);
			if (heroInfo.Level >= num)
			{
				result = 0;
			}
			else
			{
				int renownOfLevel = heroInfo.GetRenownOfLevel(num - 1);
				int num2 = renownOfLevel - heroInfo.CurTotalRenown;
				if (num2 <= 0)
				{
					result = 0;
				}
				else
				{
					KBN.DataTable.HeroCommon itemById = KBN.GameMain.GdsManager.GetGds<KBN.GDS_HeroCommon>().GetItemById(1);
					string[] array = itemById.RENOWN_VALUE_.Split("*"[0]);
					int num3 = heroItem.id % 10;
					if (num3 >= 0 && num3 < array.Length)
					{
						int num4 = _Global.INT32(array[num3]);
						int num5 = num2 / num4;
						if (num2 % num4 > 0)
						{
							num5++;
						}
						result = num5;
					}
					else
					{
						result = 0;
					}
				}
			}
		}
		return result;
	}
	
	private void OnSelectClick(object param)
	{
		// Items with ids outside 30000 to 39999 do nothing here.
		if (heroItem.id < 30000 || heroItem.id > 39999)
		{
			return;
		}
		HeroGift heroGift = MenuMgr.getInstance().getMenu("HeroGift") as HeroGift;
		if (heroItem.id >= 34000)
		{
			TryUseHeroLevelUpItem(heroItem, heroGift);
			return;
		}
		int maxAvailableNumber = GetMaxAvailableNumber();
		BatchUseAndBuyDialog.BatchBuyAndUseParam batchBuyAndUseParam = new BatchUseAndBuyDialog.BatchBuyAndUseParam();
		batchBuyAndUseParam.itemId = heroItem.id;
		batchBuyAndUseParam.mayGropGear = false;
		batchBuyAndUseParam.isBuy = false;
		batchBuyAndUseParam.useDelegateOnUse = true;
		// The callback reads heroItem when the dialog reports a count, and does nothing if the
		// HeroGift menu was not found at click time.
		batchBuyAndUseParam.myDelegateOnUse = delegate(int times)
		{
			if (heroGift == null)
			{
				return;
			}
			heroGift.RequestBoost(heroItem.id, times);
		};
		batchBuyAndUseParam.upperBoundsNumber = maxAvailableNumber;
		MenuMgr.getInstance().PushMenu("BatchUseAndBuyDialog", batchBuyAndUseParam, "trans_zoomComp");
	}
}

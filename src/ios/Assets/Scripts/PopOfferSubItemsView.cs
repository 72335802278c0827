/*
 * Shows the contents of a payment offer in a popup with a buy button. OnPush takes a
 * PaymentOfferData and picks one of three views. With no reward chest, or with a monthly card, it
 * lists offerData.subItems. With a reward chest equal to specialChestId it lists the chest's
 * items. With any other chest it shows a summary with icon, name, description and mystery text.
 * DrawItem repeats the same test to choose what to draw. The buy button shows the store price, or
 * greys out and requests payment data when no price is known; a click resolves the price point to
 * an order and starts the purchase.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[Serializable]
public class PopOfferSubItemsView : PopMenu
{
	[SerializeField]
	private ScrollList subItemsScrollList;
	
	[SerializeField]
	private NewSubItem subItemTemplate;
	
	[SerializeField]
	private Button buyButton;
	
	[SerializeField]
	private Button closeButton;
	
	public Label chestName;

	public Label chestDesc;

	public Label chestBack;

	public Label chestIcon;

	public ComposedUIObj chestSummary;

	public Label descMyst;
	
	private ChestDetailDisplayData data;
	
	private PaymentOfferData offerData;
	
	/// <summary>
	/// Checked against RewardChestId in both OnPush and DrawItem, so the two stay in step.
	/// </summary>
	private int specialChestId = 10005;
	
	public override void Init()
	{
		base.Init();
		title.Init();
		closeButton.Init();
		closeButton.OnClick = new System.Action(delegate {
			handleBack();
		});
		buyButton.changeToBlueNew();
		buyButton.OnClick = OnClickBuyButton;
		
		
		// The summary draws these four labels in this order.
		chestSummary.component = new Label[]{chestBack,chestName,chestIcon,chestDesc};
		chestIcon.useTile = true;
		chestIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
	}

	private void handleBack(){
		MenuMgr.getInstance().PopMenu("PopOfferSubItemsView");	
	}
	
	public override void OnPush(object param)
	{
		offerData = param as PaymentOfferData; 
		
		var texMgr = TextureMgr.instance();
		var tex = texMgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(tex, "ui_paper_bottomSystem");
        // Number of background tiles needed to cover the height minus 15. For example, height 600
        // with a 100-pixel tile gives 585/100 + 1, truncated to 6.
        repeatTimes = (int)((rect.height - 15) / bgMiddleBodyPic.rect.height + 1);

		SetBuyButtonTextWithPrice();

		int rewardItemId = offerData.RewardChestId;
		
		// A zero reward chest id means the offer has no chest and shows its sub-items.
		if (rewardItemId != 0)
		{
			if (offerData.IsMonthlyCard)
			{
				InitNormalChest(offerData.subItems);
			}
			else if(rewardItemId == specialChestId)
			{
				ClearData();
				var data = new HashObject(new Hashtable {
					{"ID", rewardItemId}, 
					{"Category", KBN.MyItems.GetItemCategoryByItemId(rewardItemId)}
				});
				ChestDetailDisplayData vdcdd = null;
				vdcdd = ChestDetailDisplayData.CreateWithHashObject(data);
				// The list is initialised with the row template before any data is set.
				subItemsScrollList.Init(subItemTemplate);		
				InventoryInfo[] items = vdcdd.Items;
				
				
				// A chest with no items leaves the list empty.
				if(items.Length > 0){
					subItemsScrollList.SetData(items);
					subItemsScrollList.ResetPos();
				}
			}
			else
			{
					HashObject chestData = new HashObject(new Hashtable {
						{"ID", rewardItemId}, 
						{"Category", KBN.MyItems.GetItemCategoryByItemId(rewardItemId)}
					});
					ChestDetailDisplayData dd = ChestDetailDisplayData.CreateWithHashObject(chestData);
					// Replaces the placeholder tile set in Init with the reward item's own tile.
					chestIcon.tile = TextureMgr.instance().LoadTileOfItem(rewardItemId);
				chestName.txt = dd.Name;
				chestDesc.txt = dd.Desc;
				descMyst.txt = dd.DescMyst;
			}
		}
		else
		{
			InitNormalChest(offerData.subItems);
		}
	}
	
	private void InitNormalChest(HashObject intsubItems)
	{
		// Clears rows from any earlier push first, then fills the list only when there are items.
		ClearData();
		
		var items = ChestDetailDisplayData.GetOfferItems(intsubItems);
		if (items.Length > 0)
		{
			subItemsScrollList.Init(subItemTemplate);			
			subItemsScrollList.SetData(items);
			subItemsScrollList.ResetPos();
		}
	}
	
	public override void ClearData()
	{
		if (subItemsScrollList != null)
		{
			subItemsScrollList.Clear();
			subItemsScrollList.ClearData();
		}
	}

	public override void OnPushOver()
	{
	}

	public override void OnPop()
	{
		subItemsScrollList.Clear();
		chestSummary.clearUIObject();
	}

	public override void OnPopOver()
	{
	}

	public override void DrawItem()
	{
		// Must use the same test as OnPush, so each case draws the view that OnPush filled.
		if (offerData.RewardChestId != 0)
		{
			if (offerData.IsMonthlyCard || offerData.RewardChestId == specialChestId)
			{
				subItemsScrollList.Draw();
			} 
			else
			{
				chestSummary.Draw();
				descMyst.Draw();
			}
		}
		else
		{
			subItemsScrollList.Draw();	
		}
		
			buyButton.Draw();
	}

	public override void DrawLastItem()
	{
		closeButton.Draw();
		
	}

	public override void Update()
	{
		if (!visible)
		{
			return;
		}
		
		if (subItemsScrollList != null)
		{
			subItemsScrollList.Update();
		}
	}
	
	private void OnClickBuyButton(object param)
	{
		// Nothing happens when no order matches the offer's price point.
		var pePoint = KBN.Payment.singleton.GetOrderByGems(offerData.PricePoint); 
		if (pePoint != null)
		{
			string target = pePoint.itunesProductId;
			
			GameMain.instance().buyAppOfferProduct(target, pePoint.payoutId, offerData.Id);
		}
	}
	
	private void SetBuyButtonTextWithPrice()
	{
		// With no price known, payment data is requested and the button is disabled and greyed.
		// Within this popup the price is read again only on the next OnPush.
		string priceString = Payment.instance().getPriceByGems(offerData.PricePoint);
		
		if (priceString == null || priceString.Length == 0 || offerData == null)
		{
			Payment.instance().reqPaymentData();
			buyButton.txt = string.Empty;
			buyButton.SetDisabled(true);
			buyButton.changeToGreyNew();
		}
		else
		{
			string strId = KBN.Payment.getOriginalPrice(priceString, offerData.WorthBonus);
			
			buyButton.txt = priceString;
			buyButton.SetDisabled(false);
			buyButton.changeToBlueNew();
		}
	}
}

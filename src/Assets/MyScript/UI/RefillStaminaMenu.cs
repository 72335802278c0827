/*
 * Runs a pop-up for refilling campaign stamina with a stamina item, either one already owned or
 * one bought with gems. OnPush calls UpdateMenu, which reads the PVE totals, maximum stamina and
 * recovery time from PveController. It picks the standard or advanced item by the isNew flag, then
 * sets the button's text, colors and enabled state. DrawItem shows a countdown to the next
 * recovery while stamina is below the maximum. The buy button sends a recover request, and an
 * update_pve_dtamina notification refreshes the view and closes the menu once stamina reaches the
 * maximum.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RefillStaminaMenu : PopMenu
{
	[SerializeField]
	private Label line;
	
	[SerializeField]
	private Label topDesc;
	
	[SerializeField]
	private Label bottomDesc;
	
	[SerializeField]
	private Label bottomDescTitle;
	
	[SerializeField]
	private Label bottleIcon;
	
	[SerializeField]
	private Label bottleNum;
	
	[SerializeField]
	private Label sandglass;
	
	[SerializeField]
	private Label timeDesc;
	
	[SerializeField]
	private Button buyBtn; 
	
	[SerializeField]
	private SimpleLabel vipIcon;
	
	[SerializeField]
	private SimpleLabel vipTips;
	
	[SerializeField]
	private SimpleLabel darkBack;
	
	[SerializeField]
	private Label staminaNum;
	
	[SerializeField]
	private Label gemIcon;
	
	[SerializeField]
	private Label itemIcon;
	
	[SerializeField]
	private Label noBuyDesc;
	
	[SerializeField]
	private Rect rectBtn1;
	
	[SerializeField]
	private Rect rectBtn2;
 
	/// <summary>
	/// These hold default values until UpdateMenu replaces them with the values from PveController;
	/// recoverTime is compared with a unixtime difference in DrawItem.
	/// </summary>
	private int maxStamina;
	private int recoverTime;
	/// <summary>
	/// Assigned only in UpdateMenu, so OnPush has to run before handleBuyAndUse reads it.
	/// </summary>
	private KBN.PveTotalData totalData;
	private bool isNew;

	public RefillStaminaMenu()
	{
		maxStamina = 10;
		recoverTime = 120;
	}

	public override void Init ()
	{ 
		base.Init ();
		line.Init();
		topDesc.Init();
		bottomDesc.Init();
		bottleIcon.Init();
		bottleNum.Init();
		sandglass.Init();
		timeDesc.Init();
		buyBtn.Init();
		
		btnClose.OnClick = handleBack;
		buyBtn.OnClick = handleBuyAndUse;
		line.setBackground("between line",TextureType.DECORATION);
		sandglass.setBackground("icon_time",TextureType.ICON);
		vipIcon.setBackground("VIP",TextureType.DECORATION);
		
		vipTips.txt = KBN.Datas.getArString("VIP.Stamina_Tip");
		
		buyBtn.setNorAndActBG("button_60_green_normalnew", "button_60_green_downnew");
		title.txt = KBN.Datas.getArString("Campaign.Stamina_Title");
		topDesc.txt = KBN.Datas.getArString("Campaign.Stamina_Text1");
		bottomDesc.txt = KBN.Datas.getArString("Campaign.Stamina_Text2");
		
		darkBack.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"square_black2",TextureType.DECORATION);
		gemIcon.setBackground("Diamond",TextureType.DECORATION);
		// itemIcon draws a tile from the item sprite; UpdateMenu fills in the tile name for the
		// chosen item.
		itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		itemIcon.useTile = true;
	}
	
	public override void DrawItem ()
	{
		line.Draw();
		topDesc.Draw();
		bottleIcon.Draw();
 
		var curStamina = KBN.PveController.instance().GetSimina();
		// The countdown is hidden once stamina is at or above the maximum.
		if (curStamina < maxStamina)
		{
			var lastTime = KBN.PveController.instance().GetRefreshTime();
			// Time left is the recovery period minus the seconds since the last refresh: with
			// recoverTime 120, lastTime 1000 and now 1050 it is 70; at now 1200 it would be -80
			// and is clamped to 0.
			var remainTime = recoverTime - KBN.GameMain.unixtime() + lastTime;
			if (remainTime < 0)			remainTime = 0;
			timeDesc.txt = KBN._Global.timeFormatStrPlus(remainTime);
			
			sandglass.Draw();
			timeDesc.Draw();
		}
 
		vipIcon.Draw();
		vipTips.Draw();
		
		darkBack.Draw();
		buyBtn.Draw();
		staminaNum.Draw();
		gemIcon.Draw();
		bottomDesc.Draw();
		bottomDescTitle.Draw();
		itemIcon.Draw();
		bottleNum.Draw();
 

	}
	
	public override void Update ()
	{
	}
	
	public override void OnPush(object param)
	{	
		UpdateMenu();
	}

	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		itemIcon.tile.name = null;
		itemIcon.tile = null;
	}

	void handleBack()
	{
		MenuMgr.getInstance().PopMenu("RefillStaminaMenu");
	}

	public override Hashtable getTestDate()
	{
		var ret = new Hashtable();
		ret["bottleNum"] = 99;
		ret["hour"] = 167;
		ret["minute"] = 23;
		ret["secende"] = 40;
		return ret;
	}
	
	public override void handleBuyAndUse()
	{
		//是否有能量瓶
		int itemID = (!totalData.isNew)?totalData.itemID:totalData.advancedItemId;
		int itemPrice = (!totalData.isNew)?totalData.gem:totalData.advancedItemPrice;
		
		var numOwned = MyItems.instance().countForItem(itemID);
		// An owned item sends request code 8 or 2 depending on isNew; otherwise the gem price is
		// checked with Payment, and only if that check passes is code 9 or 3 sent, so a failed
		// check sends nothing.
		if (numOwned > 0)
		{
			if (totalData.isNew)
				KBN.PveController.instance().ReqRecoverStamina(8);
			else
				KBN.PveController.instance().ReqRecoverStamina(2);
		}
		else
		{
			if (Payment.instance().CheckGems(itemPrice))
			{
				if (totalData.isNew)
					KBN.PveController.instance().ReqRecoverStamina(9);
				else
					KBN.PveController.instance().ReqRecoverStamina(3);
			}
		}
	}

	public override void handleNotification(string type, object body )
	{
		switch (type)
		{
			case "update_pve_dtamina":
			{
				UpdateMenu();
				
				//关闭menu
				var curStamina = KBN.PveController.instance().GetSimina();
				// Closes the menu once stamina reaches the maximum, since a refill is no longer
				// needed.
				if (maxStamina <= curStamina)
				{
					handleBack();
				}
				break;
			}
		}
	}
	
	private void UpdateMenu()
	{
		totalData = KBN.PveController.instance().GetPveTotalInfo() as KBN.PveTotalData;
		maxStamina = KBN.PveController.instance().GetMaxStamina();
		recoverTime = KBN.PveController.instance().GetRecoverStaminaTime();

		int itemID = 0;
		int itemEnergy = 0;
		int itemLeftBuyNum = 0;
		
		// When isNew is set, the advanced item's id, energy and remaining purchases replace the
		// standard ones; each branch also sets its own bottle icon.
		if (totalData.isNew)
		{
			itemID = totalData.advancedItemId;
			itemEnergy = totalData.advancedEnergy;
			itemLeftBuyNum = totalData.advancedItemLeftBuyNum;
			bottleIcon.setBackground("newStamina",TextureType.ICON);
		}
		else
		{
			itemID = totalData.itemID;
			itemEnergy = totalData.samina;
			itemLeftBuyNum = totalData.leftBuyNum;
			bottleIcon.setBackground("stamina",TextureType.ICON);
		}
		
		var numOwned = MyItems.instance().countForItem(itemID);
		// Owning the item turns the button into a blue Use button with no gem price; otherwise it
		// becomes a green Buy and Use button showing the price of the chosen item.
		if (numOwned > 0)
		{
			buyBtn.txt = KBN.Datas.getArString("Common.Use_button");
			gemIcon.txt = string.Empty;
			gemIcon.SetVisible(false);
			
			buyBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
		}
		else
		{
			buyBtn.txt = KBN.Datas.getArString("Common.BuyAndUse_button");
			gemIcon.txt = (totalData.isNew)?(totalData.advancedItemPrice+""):(totalData.gem+"");
			gemIcon.SetVisible(true);
			
			buyBtn.setNorAndActBG("button_60_green_normalnew", "button_60_green_downnew");
		}
	 
		// These checks run after the text and colors above, so they override them: no purchases
		// left and none owned greys the button and shows noBuyDesc; an item giving at least the
		// maximum, e.g. energy 10 with max 10, also greys it but hides noBuyDesc.
		if(itemLeftBuyNum <= 0 && numOwned <= 0)
		{
			buyBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
			buyBtn.SetNormalTxtColor(FontColor.Grey);
			buyBtn.SetDisabled(true);
			gemIcon.txt  = string.Empty;
			gemIcon.SetVisible(false);
			noBuyDesc.SetVisible(true);
		}
		else if(itemEnergy >= maxStamina)
		{
			buyBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
			buyBtn.SetNormalTxtColor(FontColor.Grey);
			buyBtn.SetDisabled(true);
			gemIcon.txt =  string.Empty;
			gemIcon.SetVisible(false);
			noBuyDesc.SetVisible(false);
		}
		else
		{
			buyBtn.SetNormalTxtColor(FontColor.DarkYellow);
			buyBtn.SetDisabled(false);
			noBuyDesc.SetVisible(false);
		}
 

		bottleNum.txt = KBN.Datas.getArString("Common.Owned") + ": " + numOwned;
		// Text keys are built from the item id, e.g. id 5 gives itemName.i5 and itemDesc.i5.
		bottomDescTitle.txt  = KBN.Datas.getArString("itemName.i" + itemID);
		bottomDesc.txt = KBN.Datas.getArString("itemDesc.i" + itemID);
		
		// Shows the item's energy against the maximum, e.g. 5/10.
		staminaNum.txt = itemEnergy + "/" + maxStamina;
		itemIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(itemID);
		UpdateVipElement();
	}
	
	private void UpdateVipElement()
	{
		// Both VIP elements are shown or hidden together, following whether VIP is open in
		// GameMain.
		vipIcon.SetVisible(GameMain.instance().IsVipOpened());
		vipTips.SetVisible(GameMain.instance().IsVipOpened());
	}
	
}

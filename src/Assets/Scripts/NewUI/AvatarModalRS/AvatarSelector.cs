/*
 * Popup where the player picks an avatar and applies it. Init builds the list from the
 * AvatarListItem template, registers this menu as the list's item delegate and clones the money
 * display from moneyTemplate. OnPush fills the tip text, sets the button mode from the owned count
 * of item 2411, and loads the avatars with the current avatar as both initial and selected. Row
 * actions arrive in handleItemAction, which moves the selection and highlight and enables the
 * button only for a different avatar. The money clone is created in Init and destroyed in
 * OnPopOver, and Update and updateItemInfo use it in between.
 */
using System;
using UnityEngine;

[Serializable]
public class AvatarSelector : PopMenu, IEventHandler
{
	public SimpleLabel titleLine;
	public ScrollList avatarList;
	public SimpleLabel lbTips;
	public SimpleLabel lbOwned;
	public SaleComponent moneyTemplate;
	public SimpleButton btnUse;
	public AvatarListItem avatarListItem;
	
	/// <summary>
	/// initialAvatar is the avatar the player had when the menu opened, and selectedAvatar is the
	/// last row clicked; when they match there is nothing to apply.
	/// </summary>
	private string initialAvatar;
	private string selectedAvatar;
	
	private SaleComponent money;
	
	/// <summary>
	/// The money display goes to one of these two positions, depending on whether its sale price is
	/// showing.
	/// </summary>
	[UnityEngine.SerializeField]
	private Vector2 moneyPositionSale;

	[UnityEngine.SerializeField]
	private Vector2 moneyPositionNoSale;
	
	public override void Init ()
	{
		base.Init();
		
		// Create item list
		avatarList.Init(avatarListItem);
		
		title.txt = KBN.Datas.getArString("Avatar.SelectorTitle");
		
		titleLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);

		// If Init runs again, the earlier clone is destroyed first, so only one money display
		// exists.
		if(money != null)
		{
			UIObject.TryDestroy(money);
			money = null;
		}

		money = (SaleComponent)UnityEngine.Object.Instantiate(moneyTemplate);
		money.Init();
		
		// handleItemAction below handles the rows' "OnUpdateData" and "OnClick" actions.
		avatarList.itemDelegate = this;
	}

	override public void OnPush(object param)
	{
		base.OnPush(param);

		lbTips.txt = string.Format(KBN.Datas.getArString("Avatar.SelectorTips"), AvatarMgr.instance().AvatarUnlockLevel);

		updateItemInfo();
		updateAvatarList();
		
		// The button starts disabled because the selection equals the initial avatar until another
		// row is clicked.
		setButtonEnable(false);
	}

	void updateItemInfo(){
		// The owned count of item 2411 picks the mode: above zero the button uses an owned item,
		// at zero it buys and uses one.
		int chiefNo = (int)MyItems.instance().countForItem(2411);

		lbOwned.txt = KBN.Datas.getArString("itemName.i2411") + "   " + KBN.Datas.getArString("Common.Owned") + ": " + chiefNo;

		if(chiefNo > 0){
			lbOwned.SetVisible(true);
			money.SetVisible(false);
			btnUse.txt = KBN.Datas.getArString("Common.Use_button");
			btnUse.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
			btnUse.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
			// OnClick is reassigned on every call, so after an "OnItemAmountChanged" notification
			// the button follows the new mode.
			btnUse.OnClick = new System.Action(onUseButton);
		}
		else{
			// The item's category from the item list is needed to look up its shop entry, which
			// supplies the prices and sale window.
			HashObject bootyItem = global::Datas.instance().itemlist()["i" + 2411];
			int type = KBN._Global.INT32(bootyItem["category"]);
			System.Collections.Hashtable item = Shop.instance().getItem(type, 2411);
			
			lbOwned.SetVisible(false);
			money.SetVisible(true);
			// The (int) casts unbox the shop values, so price and salePrice must be stored as int
			// or the cast throws InvalidCastException.
			money.setData(
				(int)item["price"],
				(int)item["salePrice"],
				KBN._Global.INT64(item["startTime"]),
				KBN._Global.INT64(item["endTime"]),
				KBN._Global.INT32(item["isShow"]),
				false);
			
			btnUse.txt = KBN.Datas.getArString("Common.BuyAndUse_button");
			btnUse.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
			btnUse.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_downnew", TextureType.BUTTON);
			btnUse.OnClick = new System.Action(onBuyAndUseButton);
		}

		// The position is recomputed after setData, because the sale state can change which
		// position applies.
		UpdateMoneyPosition();
	}
	
	void updateAvatarList()
	{
		System.Collections.Generic.List<string> avatars = AvatarMgr.instance().GetAvatars();
		
		// Each push resets the selection to the player's current avatar.
		selectedAvatar = AvatarMgr.instance().PlayerAvatar;
		initialAvatar = selectedAvatar;
		
		avatarList.Clear();
		avatarList.SetData(avatars);
		avatarList.MoveToTop();
	}
	
	void setButtonEnable(bool enable)
	{
		if(enable)
		{
			// The enabled texture follows the mode set in updateItemInfo, which is read back from
			// lbOwned's visibility: blue when owned, green when buying.
			if(lbOwned.isVisible())
				btnUse.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
			else
				btnUse.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
		}
		else
			btnUse.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew", TextureType.BUTTON);
		
		btnUse.SetDisabled(!enable);
	}
	
	void onUseButton()
	{
		// No request is sent when nothing changed; the button is disabled in that case anyway.
		if(initialAvatar == selectedAvatar){
			return;
		}
		
		MyItems.instance().changeAvatarDo(selectedAvatar);
	}
	
	void onBuyAndUseButton()
	{		
		if(initialAvatar == selectedAvatar){
			return;
		}
		
		MyItems.instance().changeAvatarBuyAndDo(selectedAvatar);
	}
	
	override public void Update()
	{
		avatarList.Update();

		money.Update();
		UpdateMoneyPosition();
	}
	
	void UpdateMoneyPosition()
	{
		money.Update();
		// Example: while isShowSale is true the display sits at moneyPositionSale, otherwise at
		// moneyPositionNoSale.
		if (money.isShowSale)
		{
			money.rect.x = moneyPositionSale.x;
			money.rect.y = moneyPositionSale.y;
		}
		else
		{
			money.rect.x = moneyPositionNoSale.x;
			money.rect.y = moneyPositionNoSale.y;
		}
	}
	
	public override void DrawItem ()
	{
		titleLine.Draw();
		avatarList.Draw();

		lbTips.Draw();
		lbOwned.Draw();

		money.Draw();
		btnUse.Draw();
	}
	
	void setAvatarHighlight(string avatarName)
	{
		// The callback returns true for every item; rows that are not AvatarListItem are skipped,
		// and only the row whose name matches gets highlighted.
		avatarList.ForEachItem(delegate(ListItem item)
  		{
			AvatarListItem avatarListItem = item as AvatarListItem;
            if (null == avatarListItem)
                return true;
			
			avatarListItem.Highlight = avatarListItem.AvatarName == avatarName; 
			return true;
  		});
	}

    public override void handleItemAction(string action, object @params)
    {
		AvatarListItem item = @params as AvatarListItem;
        if (null == item)
            return;

		if(action == "OnUpdateData"){
			// Rows receiving new data are checked against the current selection, so they keep the
			// right highlight.
			item.Highlight = item.AvatarName == selectedAvatar;
		}
        else if (action == "OnClick")
        {
 			// Example: the initial avatar is "A"; clicking "B" enables the button, and clicking
 			// "A" again disables it.
 			selectedAvatar = item.AvatarName;
			setAvatarHighlight(selectedAvatar);
			setButtonEnable(selectedAvatar != initialAvatar);
 		}
    }
	
	public override void handleNotification(string type, object body)
    {
		if(type == "OnItemAmountChanged"){
			// A change in item count switches between use mode and buy mode, for example after a
			// purchase.
			updateItemInfo ();
		}
		if(type == "ChangeAvatar"){
			// Once the avatar change is reported, the menu closes itself.
			MenuMgr.getInstance().PopMenu("AvatarSelector");
		}
    }

    public override void OnPopOver()
    {
        avatarList.Clear();

        UIObject.TryDestroy(money);
			
		money = null;
    }
}

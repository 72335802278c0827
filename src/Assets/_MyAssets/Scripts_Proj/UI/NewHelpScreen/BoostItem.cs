/*
 * One row of a boost item list. SetRowData reads a hashtable holding ID, recType, count and an
 * item table with price and sale fields, and from it sets the icon, the localized texts, the sale
 * display and the button. Clicking the button uses the item when ownedNum is positive. Otherwise
 * it buys the item through Shop.swiftBuy, and the callback raises the count and then uses the
 * item.
 */
using UnityEngine;
using System.Collections;

using KBN;

[System.Serializable]
public class BoostItem : ListItem
{
	
	private int itemId;
	
	private int recType;
	
	private Hashtable item;
	
	public SimpleLabel line;
	
	public Label sale;
	
	public Label owned;
	
	public SaleComponent saleComponent;
	
	private int ownedNum;
	
	public BoostItem ()
	{
	}

	public override void Init ()
	{
		btnSelect.OnClick = new System.Action (handleClick);
		
		line.setBackground ("between line_list_small", TextureType.DECORATION);

		saleComponent.Init ();
	}
	
	
	public override int Draw ()
	{
		GUI.BeginGroup (rect);
		line.Draw ();
		icon.Draw ();
		
		title.Draw ();
		description.Draw ();
		
		owned.Draw ();
		
		saleComponent.Draw ();
		btnSelect.Draw ();
		
		sale.Draw ();
		
		GUI.EndGroup ();
		return 0;
	}
	
	public override void Update ()
	{
		saleComponent.Update ();
	}

	/// <summary>
	/// Example: with ownedNum 3 the row shows a blue Use button and the Owned text with 3, and the
	/// sale info is hidden. With 0 or less it shows a green Buy and Use button, the sale component
	/// and an owned count of 0.
	/// </summary>
	private void setButtonState (int ownedNum)
	{
		if (ownedNum > 0) {
			saleComponent.SetVisible (false);
			sale.SetVisible (false);
			
			btnSelect.txt = Datas.getArString ("Common.Use_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("button_60_blue_normalnew", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance ().LoadTexture ("button_60_blue_downnew", TextureType.BUTTON);
			
			owned.txt = Datas.getArString ("Common.Owned") + ": " + ownedNum;

		} else {
			saleComponent.SetVisible (true);
			sale.SetVisible (true);
			
			btnSelect.txt = Datas.getArString ("Common.BuyAndUse_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("button_60_green_normalnew", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance ().LoadTexture ("button_60_green_downnew", TextureType.BUTTON);

			owned.txt = Datas.getArString ("Common.Owned") + ": 0";
		}
	}

	public override void SetRowData (object data)
	{

		// data must be a Hashtable with these keys. Convert.ToInt32 turns a missing key (null)
		// into 0.
		itemId = System.Convert.ToInt32 ((data as Hashtable) ["ID"]);
		recType = System.Convert.ToInt32 ((data as Hashtable) ["recType"]);
		item = (data as Hashtable) ["item"] as Hashtable;
		
		icon.useTile = true;
		// The tile name is "i" plus the item id, the same prefix used by the name and description
		// keys below.
		icon.tile = TextureMgr.instance ().ElseIconSpt ().GetTile ("i" + this.itemId);
		
		ownedNum = System.Convert.ToInt32 ((data as Hashtable) ["count"]);
				
		
		saleComponent.setData (System.Convert.ToInt32 (item ["price"]), System.Convert.ToInt32 (item ["salePrice"]), _Global.INT64 (item ["startTime"]), _Global.INT64 (item ["endTime"]), System.Convert.ToInt32 (item ["isShow"]));
		
		// The sale component decides whether sale is shown, but setButtonState, called next, hides
		// it again when the item is owned.
		sale.SetVisible (saleComponent.isShowSale);
		
		this.setButtonState (ownedNum);
		
		title.SetFont (FontSize.LARGE, FontType.BLACK);
		title.txt = KBN.Datas.getArString ("itemName.i" + this.itemId);
		description.txt = KBN.Datas.getArString ("itemDesc.i" + this.itemId);
	
	}
	
	private void handleClick ()
	{
		if (ownedNum > 0) {
			//button used; 
			MyItems.instance ().Use (this.itemId);
			
		} else {
			//button buy and used
			System.Action doneCallback = delegate() {
				// The count is raised locally after the purchase instead of being read back from
				// inventory.
				++ownedNum;
				this.setButtonState (ownedNum);
				owned.txt = Datas.getArString ("Common.Owned") + ": " + ownedNum;
				MyItems.instance().Use (this.itemId);
				
			};
			
			Shop.instance().swiftBuy(this.itemId, doneCallback);
			
		}
	}
}

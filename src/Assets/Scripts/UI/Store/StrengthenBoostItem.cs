/*
 * A store list row for one item. SetRowData reads a Hashtable with "ID", "count" and an "itemData"
 * table of prices, sale times and "isShow", then sets the icon tile, localized name and
 * description, and passes pricing to the SaleComponent. setButtonState shows either a blue Use
 * button when copies are owned or a green Buy and Use button with sale pricing. A click either
 * uses an owned copy or starts a shop purchase.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StrengthenBoostItem : ListItem
{
	private int itemId;
	private Hashtable itemData;
	public SimpleLabel line;
	public Label sale;
	public Label owned;
	
	public SaleComponent saleComponent;
	
	/// <summary>
	/// Local copy of the owned count; clicks change it without reloading row data, so the label and
	/// button follow this value.
	/// </summary>
	private int ownedNum ;
	public override void Init()
	{
		btnSelect.OnClick = handleClick;
		line.setBackground( "between line_list_small", TextureType.DECORATION);
		saleComponent.Init();
	}

	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		line.Draw();
		icon.Draw();
		title.Draw();
		description.Draw();
		owned.Draw();
		saleComponent.Draw();
		btnSelect.Draw();
		sale.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update ()
	{
		saleComponent.Update();
	}
	private void setButtonState( int ownedNum )
	{
		if( ownedNum > 0 )
		{
			saleComponent.SetVisible( false );
			sale.SetVisible( false );
			btnSelect.txt = KBN.Datas.getArString("Common.Use_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture( "button_60_blue_normalnew", TextureType.BUTTON );
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture( "button_60_blue_downnew", TextureType.BUTTON );
			owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + ownedNum;
		}
		else
		{
			saleComponent.SetVisible( true );
			// The sale badge follows whether the SaleComponent reports a sale should be shown.
			sale.SetVisible( saleComponent.isShowSale );
			btnSelect.txt = KBN.Datas.getArString("Common.BuyAndUse_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture( "button_60_green_normalnew", TextureType.BUTTON );
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture( "button_60_green_downnew", TextureType.BUTTON );
			owned.txt = KBN.Datas.getArString("Common.Owned") + ": 0";
		}
	}
	
	public override void SetRowData (object data)
	{
		itemId = System.Convert.ToInt32( (data as Hashtable)["ID"] );
		
		itemData  = (data as Hashtable)["itemData"] as Hashtable;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile( TextureMgr.instance().LoadTileNameOfItem(itemId) );
		
		ownedNum = System.Convert.ToInt32( (data as Hashtable)["count"] );
		// Start and end times are read as 64-bit values; the prices and the isShow flag are read
		// as 32-bit ints.
		saleComponent.setData( System.Convert.ToInt32(itemData["price"]), System.Convert.ToInt32(itemData["salePrice"]), KBN._Global.INT64(itemData["startTime"]), KBN._Global.INT64(itemData["endTime"]), System.Convert.ToInt32(itemData["isShow"]) );
		sale.SetVisible( saleComponent.isShowSale );
		
		setButtonState( ownedNum );
		title.SetFont( FontSize.Medium, FontType.Bold );
		title.txt = KBN.Datas.getArString("itemName.i" + itemId );
		description.txt = KBN.Datas.getArString("itemDesc.i" + itemId );
	}
	
	private void handleClick()
	{
		if( ownedNum > 0 )
		{
			MyItems.instance().Use(itemId);
			// Counting down flips the row at zero: with a count of 1, one use leaves 0 and
			// setButtonState switches to the green Buy and Use button.
			--ownedNum;
			setButtonState( ownedNum );
			owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + ownedNum;
		}
		else
		{
			// In this branch ownedNum is not changed; the use is passed to swiftBuy as a callback.
			System.Action swiftBuyAction = delegate
			{
				MyItems.instance().Use(itemId);
			};
			Shop.instance().swiftBuy(itemId, swiftBuyAction);
		}
	}
}

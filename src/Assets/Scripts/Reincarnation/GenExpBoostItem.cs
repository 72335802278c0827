/*
 * A list row offering an experience-boost item for one knight, with a sale banner and a Use or Buy
 * and Use button. SetRowData loads the item's icon, texts, owned count and sale prices from a
 * Hashtable, then SetOwnItemData styles the button by ownership. The click handler is built once
 * in Init but reads m_data and itemCount when clicked, so SetRowData must run before a click.
 * useItem sends the boost with success and failure callbacks. Both callbacks close the menu,
 * re-parse the knight, and refresh an open GeneralMenu and MarchMenu.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using System;
using KBN;

[System.Serializable]
public class GenExpBoostItem : ListItem
{
	public KBN.Label l_Line;
	public KBN.Label cntLabel;
	public KBN.Label sale;
	public SaleComponent saleComponent;
	bool bSale = false;
	Hashtable m_data;
	int itemCount;
	Hashtable item;

	public override void Init()
	{
		saleComponent.Init();
		
		btnSelect.OnClick = new System.Action(delegate {
			// With stock the item is used at once; otherwise it is bought first, and the row is
			// marked as owning one before use.
			if (itemCount > 0) useItem(_Global.INT32(m_data["itemId"]), _Global.INT32(m_data["kid"]));
			else Shop.instance().swiftBuy((int)m_data["itemId"], delegate() {
				SetOwnItemData(1);
				useItem(_Global.INT32(m_data["itemId"]), _Global.INT32(m_data["kid"]));
			});
		});

		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
	}

	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		l_Line.Draw();
		icon.Draw();
		title.Draw();
		description.Draw();
		btnSelect.Draw();
		cntLabel.Draw();
		saleComponent.Draw();
		sale.Draw();
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void Update()
	{
		saleComponent.Update();
	}
	
	public override void SetRowData(object data)
	{
		m_data = data as Hashtable;
		icon.useTile = true;
		var itemId = _Global.INT32(m_data["itemId"]);
		icon.tile = TextureMgr.instance().LoadTileOfItem(itemId);
		title.txt = m_data["itemName"] as string;
		description.txt = m_data["desc"] as string;
		itemCount = _Global.INT32(m_data["count"]);
		item = m_data["item"] as Hashtable;
		// Sale prices and the show window come from the nested "item" table; the sale banner
		// follows the component's isShowSale.
		saleComponent.setData((int)item["price"], (int)item["salePrice"], _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), _Global.INT32(item["isShow"]));
		sale.SetVisible(saleComponent.isShowSale);
		// Runs after the sale setup so that an owned item can hide the sale display.
		SetOwnItemData(itemCount);
	}
	
	void SetOwnItemData(int _itemCount)
	{
		if (_itemCount > 0)
		{
			cntLabel.txt = Datas.getArString("Common.Own") + ": " + _itemCount;
			
			btnSelect.txt = Datas.getArString ("Common.Use_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
			
			// An owned item needs no purchase, so both sale widgets are hidden.
			saleComponent.SetVisible(false);	
			sale.SetVisible(false);
		}
		else
		{
			// Zero and negative counts both show 0 and offer buy-and-use, leaving sale visibility
			// as SetRowData set it.
			cntLabel.txt = Datas.getArString("Common.Own") + ": " + 0;
			
			btnSelect.txt = Datas.getArString ("Common.BuyAndUse_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_downnew", TextureType.BUTTON);
		}
	}
	
	private void useItem(int itemId, int knightId)
	{
		General.instance().useExpBoost(itemId, knightId, new CallableAction(delegate() {
			MenuMgr.getInstance().PopMenu("");
			// "%1$s" in the localized text is replaced by the item's title.
			string msg = Datas.getArString("ToastMsg.General_AddExpOk").Replace("%1$s", title.txt);
			MenuMgr.getInstance().PushMessage(msg);
			// Re-parsing the knight lets the gear data pick up the new experience.
			GearManager.Instance().GearKnights.GetKnight(knightId).Parse();
			
			GeneralMenu menu = MenuMgr.getInstance().getMenu("GeneralMenu") as GeneralMenu;
			if (menu)
			{
				menu.generalTab.setListData(General.instance().getGenerals());
				menu.generalTab.generalList.Update();
			}
			
			MarchMenu marchMenu = MenuMgr.getInstance().getMenu("MarchMenu") as MarchMenu;
			if (marchMenu) marchMenu.updateGeneralExp();
		}), new CallableDelegate(args => ((Action<string, string>)delegate(string errMsg, string errCode) {
			// Pressing OK closes the menu and runs the same refresh steps as the success path.
			ErrorMgr.instance().PushError("", Datas.getArString("Error.err_"+errCode), false, Datas.getArString("Common.OK_Button"), new System.Action(delegate {
				MenuMgr.getInstance().PopMenu("");
				GearManager.Instance().GearKnights.GetKnight(knightId).Parse();
			
				GeneralMenu menu = MenuMgr.getInstance().getMenu("GeneralMenu") as GeneralMenu;
				if (menu)
				{
					menu.generalTab.setListData(General.instance().getGenerals());
					menu.generalTab.generalList.Update();
				}
				
				MarchMenu marchMenu = MenuMgr.getInstance().getMenu("MarchMenu") as MarchMenu;
				if (marchMenu) marchMenu.updateGeneralExp();
			}));
		})((string)args[0], (string)args[1])));
	}
}

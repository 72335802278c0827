/*
 * Offers a choice between using and selling one item. OnPush takes the item id, shows the item's
 * icon, name and description, and wires the two buttons to handlers. Each handler closes this
 * dialog and then either uses the item or opens the sell popup for it. Text colours are applied in
 * OnPushOver, once the push has finished.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestSellAndUseDialog : PopMenu
{
	[SerializeField] private Button m_btnUse;

	[SerializeField] private Button m_btnSell;

	[SerializeField] private Label m_bg;

	[SerializeField] private Label m_title2;

	[SerializeField] private SimpleLabel m_itemIcon;

	[SerializeField] private SimpleLabel m_itemName;

	[SerializeField] private SimpleLabel m_itemDesc;

	[SerializeField] private SimpleLabel m_splice;

	private int itemId;

	public override void Init()
	{
		base.Init();
		TextureMgr textureMgr = TextureMgr.instance();
		((SimpleUIObj)m_btnUse).txt = KBN.Datas.getArString("Common.Use_button");
		((SimpleUIObj)m_btnSell).txt = KBN.Datas.getArString("Common.Sell");
		((SimpleUIElement)m_splice).mystyle.normal.background = textureMgr.LoadTexture("between line", TextureType.DECORATION);
		((SimpleUIObj)title).txt = KBN.Datas.getArString("Sellitem.GearChestSell_Tilte");
		((SimpleUIObj)m_title2).txt = KBN.Datas.getArString("Sellitem.GearChestSell_Text");
	}

	public override void OnPush(object param)
	{
		// The parameter is converted to an int item id that both button handlers use; the same id
		// builds the string keys, e.g. 1234 gives itemName.i1234 and itemDesc.i1234.
		itemId = KBN._Global.INT32(param);
		((UIObject)m_btnUse).OnClick = new Action(priv_UseItem);
		((UIObject)m_btnSell).OnClick = new Action(priv_SellItem);
		string tileName = TextureMgr.instance().LoadTileNameOfItem(itemId);
		m_itemIcon.useTile = true;
		m_itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile(tileName);
		((SimpleUIElement)m_itemName).txt = KBN.Datas.getArString("itemName.i" + itemId);
		((SimpleUIElement)m_itemDesc).txt = KBN.Datas.getArString("itemDesc.i" + itemId);
	}

	public override void OnPushOver()
	{
		((SimpleUIObj)m_title2).mystyle.normal.textColor = Color.grey;
		((SimpleUIElement)m_itemName).mystyle.normal.textColor = Color.yellow;
		((SimpleUIElement)m_itemDesc).mystyle.normal.textColor = Color.white;
	}

	public override void DrawItem()
	{
		m_btnUse.Draw();
		m_btnSell.Draw();
		btnClose.Draw();
		m_splice.Draw();
		m_title2.Draw();
		m_bg.Draw();
		m_itemIcon.Draw();
		m_itemName.Draw();
		m_itemDesc.Draw();
	}

	private void priv_UseItem()
	{
		// The dialog is closed before the item is used, so it is not left open over whatever the
		// use step brings up.
		MenuMgr.getInstance().PopMenu(string.Empty);
		MyItems.instance().Use(itemId);
	}

	private void priv_SellItem()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
		// The sell popup is pushed after this dialog is popped, so it takes the dialog's place
		// with the same item id and a zoom transition.
		MenuMgr.getInstance().PushMenu("SellItemPopupMenu", itemId, "trans_zoomComp");
	}
}

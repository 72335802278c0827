/*
 * Shows one shop row: an item icon loaded by the row's id, its price and a Buy button. Pressing
 * Buy buys one unit through Shop.BuyInventory with the row's id and price, and on completion
 * broadcasts "Monster_buyItem" so the open menus refresh.
 */
using System;
using UnityEngine;
[System.Serializable]
public class MonsterPayItem : ListItem
{

	public Label l_icon;

	public Label l_price;
	
	public Label l_priceIcon;
	
	public Label l_bg;
	[SerializeField]
	public Button btnDefault;

	private HashObject itemData;

	protected KBN.Payment.PaymentElement _data;

	public override void Init ()
	{
		base.Init ();
		l_price.Init ();
		l_icon.Init ();
		l_priceIcon.Init();
		l_bg.Init ();
		btnDefault.Init ();
		btnDefault.OnClick = new CompilerGenerated.ug(buy);
		btnDefault.txt = KBN.Datas.getArString ("Labyrinth.Buy");
	}

	private void buy ()
	{
		// buy reads itemData, so SetRowData must run before the button is pressed.
		Shop.instance ().BuyInventory (KBN._Global.INT32 (itemData ["id"]), KBN._Global.INT32 (itemData ["price"]) ,1, false,() => MenuMgr.getInstance().sendNotification ("Monster_buyItem", null));
	}

	public override void DrawItem ()
	{
		DrawInternal ();
	}

	protected override void DrawInternal ()
	{
		btnDefault.Draw ();
		l_bg.Draw ();
		l_icon.Draw (); 
		l_price.Draw ();
		l_priceIcon.Draw();
	}

	public override void SetRowData (object data)
	{
		itemData = data as HashObject;
		// The icon texture name is "i" followed by the item id, loaded from the MONSTER_BOSS
		// texture group.
		l_icon.mystyle.normal.background = TextureMgr.instance().LoadTexture("i" + KBN._Global.INT32 (itemData["id"]) ,  TextureType.MONSTER_BOSS);
		l_price.txt = itemData["price"].Value.ToString ();
	}

	public override KBN.Payment.PaymentElement getData ()
	{
		return _data;
	}
}

/*
 * Draws a chest detail panel: background, back button, icon, name, description, and a scroll list
 * of items. InitSubItem fills that list from the chest entry for chestId, turning each key into an
 * item id and each value into its quantity.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;
using KBN;


//===============================================================
//======================PaymentDetail============================
//===============================================================
[Serializable]
public class PaymentDetail : UIObject
{

	
	public ScrollList itemList	= null;
	public DetailListItem subItem = null;
	public SimpleLabel chestBg = null;
	public SimpleButton backBtn = null;
	public SimpleLabel chestIcon = null;
	public SimpleLabel chestName = null;
	public SimpleLabel chestDesc = null;
	
	private int chestId = 0;
	
	public override void Init()
	{
		base.Init();
		backBtn.OnClick = new Action<object>(delegate(object param)
		{
		});
		
	}
	
	
	public override int Draw()
	{
		
		GUI.BeginGroup(this.rect);
		
		this.chestBg.Draw();
		this.backBtn.Draw();
		this.chestIcon.Draw();
		this.chestName.Draw();
		this.chestDesc.Draw();
		itemList.Draw();

		GUI.EndGroup();

		return 0;
	}
	
	public override void Update()
	{
		this.itemList.Update();
	}
	
	private void InitSubItem()
	{
		Array items = new Array();
		
		InventoryInfo item = null;		
		// The chest entry's key is "i" followed by the id, e.g. chestId 12 reads "i12".
		HashObject chestData = Datas.instance().chestlist()["i" + chestId];
		Array keys = KBN._Global.GetObjectKeys(chestData);
		for(int i=0;i < keys.length;++i)
		{
			item = new InventoryInfo();
			item.id = KBN._Global.INT32(keys[i]);
			item.quant = KBN._Global.INT32(chestData[keys[i] as string]);
			items.Push(item);
		}
		
		itemList.SetData(items);
		itemList.ResetPos();

	}
}

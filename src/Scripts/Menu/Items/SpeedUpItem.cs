/*
 * A list row shows one speed-up item with its owned count, its sale price and a button that either
 * uses the item or buys it and then uses it. SetRowData reads a Hashtable row and switches the row
 * between the owned and not-owned layouts, which also control the sale display. A click may first
 * open a confirmation dialog. UseItemOk then either applies the item through SpeedUp, or buys it
 * through Shop and applies it in the purchase callback.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SpeedUpItem : ListItem
{
	public Label l_Line;
	public Label cntLabel;
	public Label sale;

	public SaleComponent saleComponent;

	private Hashtable contentData;
	private Hashtable item;

	private int itemCount;

	private int typeId 	= 0;

	public SpeedUpItem()
	{

	}

	public override void Init()
	{
		icon.useTile = true;
		// The tile starts out unnamed, and SetRowData sets its name from the item id.
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		btnSelect.OnClick = new Action<System.Object>(handleClick);

		saleComponent.Init();
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		icon.Draw();
		title.Draw();
		description.Draw();

		btnSelect.Draw();

		cntLabel.Draw();
		sale.Draw();
		saleComponent.Draw();

		l_Line.Draw();

		GUI.EndGroup();

		return 0;
	}

	public override void Update()
	{
		saleComponent.Update();
	}

	public override void SetRowData(System.Object data)
	{
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);

		contentData = data as Hashtable;
		// These casts expect boxed ints under "count" and "itemType", so a missing key or any
		// other type throws here.
		itemCount = (int)contentData["count"];

		item = contentData["item"] as Hashtable;
		typeId = (int)contentData ["itemType"];
	
		// setData decides isShowSale, and the sale label follows that flag.
		saleComponent.setData((int)item["price"], (int)item["salePrice"], KBN._Global.INT64(item["startTime"]), KBN._Global.INT64(item["endTime"]),KBN._Global.INT32(item["isShow"]));
		sale.SetVisible(saleComponent.isShowSale);

		if(itemCount > 0)
			conHasItem();
		else
			conNoItem();
		//不同道具的图标是不同，要根据id区分，有些道具有多个id，放到一个图集中，名字一样，不用考虑，开始限时折扣有两个图标的问题
		int a=KBN._Global.INT32(contentData["itemId"]);
		// Ids 4301 to 4312, ids up to 7, and ids 6851 and 6852 get their own tile, so id 4305
		// gives "i4305".
		if(a>=4301 && a<=4308|| a<=7 || a == 6851 || a==6852 || a==4309 || a==4310 || a==4311 || a==4312){
			icon.tile.name = "i" + contentData["itemId"];
		}else if(a>7 && a<6851){
			icon.tile.name="i7";
		}
		title.SetFont(FontSize.FONT_20,FontType.HelveticaBd);
		title.txt = (string)contentData["itemName"];
		description.txt = (string)contentData["itemDesc"];


	}

	private void useItem(int type, int itemId, int targetId, QueueItem targetData)
	{		
		Action action = delegate() 
		{
			// After the apply, the count is read back from MyItems instead of being decremented
			// locally.
			itemCount = (int)MyItems.instance().countForItem(itemId);
			if(itemCount > 0)
			{
				conHasItem();
			}
			else
				conNoItem();

			// Writing the count back keeps the row Hashtable in step, so later code that reads
			// contentData sees the new count.
			contentData["count"] = itemCount;
		};

			SpeedUp.instance().apply(type, itemId, targetId, targetData, new CallableAction(action));
	}

	private void conNoItem()
	{
		cntLabel.SetVisible(false);
		saleComponent.SetVisible(true);
		sale.SetVisible(saleComponent.isShowSale);
		

		btnSelect.txt = KBN.Datas.getArString("Common.BuyAndUse_button");
		// The not-owned layout loads green textures through TextureMgr, while conHasItem loads
		// blue ones with Resources.Load.
		btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew",TextureType.BUTTON);
		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_downnew",TextureType.BUTTON);

		cntLabel.txt = KBN.Datas.getArString("Common.Own") + ": " + 0;
	}

	private void conHasItem()
	{
		cntLabel.SetVisible(true);
		cntLabel.txt = KBN.Datas.getArString("Common.Own") + ": " + itemCount;
		sale.SetVisible(false);
		saleComponent.SetVisible(false);

		btnSelect.txt = KBN.Datas.getArString("Common.Use_button");
		btnSelect.mystyle.normal.background = Resources.Load("Textures/UI/button/button_60_blue_normalnew") as Texture2D;
		btnSelect.mystyle.active.background = Resources.Load("Textures/UI/button/button_60_blue_downnew") as Texture2D;
	}

	void handleClick(System.Object param)
	{
		if(handlerDelegate != null)
			handlerDelegate.handleItemAction("use_speedup_item", contentData);

        // The handler delegate has already been told about the click, even when this gate then
        // blocks it.
        if ( !global::SpeedUp.instance().CanClickSpeedUpItem  )
            return;

        bool open = global::SpeedUp.instance().GetSpeedUpIsOpenHint();
        int tPrice = KBN._Global.INT32(item["price"]);
        //当前道具使用为0，上一次不弹提醒框，值大于规定加速卡的值时，弹出提醒框
        if (itemCount <= 0 && !open&&tPrice>=GameMain.instance().gemsMaxCost())
        {
            MenuMgr.getInstance().PushMenu("SpeedUpDialog", contentData, "trans_zoomComp");
            SpeedUpDialog sp = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;

            // If no SpeedUpDialog is found, UseItemOk is not called from this path.
            if (sp != null)
            {
                sp.setAction((Action)delegate()
                {
                    UseItemOk();
                });
            }
        }
        else
        {
            UseItemOk();
        }
	}

	private void UseItemOk()
	{
		if (itemCount > 0)
		{
			useItem(KBN._Global.INT32(contentData["itemType"]), KBN._Global.INT32(contentData["itemId"]), KBN._Global.INT32(contentData["targetId"]), contentData["targetData"] as QueueItem);
		}
		else
		{
			Action action = delegate()
			{
				//购买后,加加
				itemCount++;
				conHasItem();
				useItem(KBN._Global.INT32(contentData["itemType"]), KBN._Global.INT32(contentData["itemId"]), KBN._Global.INT32(contentData["targetId"]), contentData["targetData"] as QueueItem);
			};
			
			Shop.instance().swiftBuy(KBN._Global.INT32(contentData["itemId"]), action);
		}
	}
}

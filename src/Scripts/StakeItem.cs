/*
 * Renders one row of the stake list. The row is either a stake item for sale, with its owned count
 * and sale display, or, when its type is truthy, the row that opens the chest directly. SetRowData
 * picks the layout and stores the owned count, which handleClick then uses to choose the action
 * sent to the handler. Update ticks the sale component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StakeItem : ListItem {
	
	public Label owned;
	public Label l_Line;
	public SaleComponent saleCompTemp;
	private SaleComponent saleComp;
	public Label saleIcon;
	
	private System.Collections.Hashtable data;
	private int count = 0;
	
	private bool isUpdateCutSale = false;
	private bool hasCutSale = false;
	private bool startCutSale = false;
	private long endTime = 0;
	private long startTime = 0;
	
	private int price = 0;
		
	private long curTime;
	private long oldTime;
	
	public override void Init() {
    	l_Line.setBackground("between line_list_small", TextureType.DECORATION);
    	owned.Init();
    	title.Init();
    	title.SetFont(FontSize.medium, FontType.BOLD);
    	description.Init();
    	icon.Init();
    	btnSelect.Init();
    	// Destroys any earlier clone before making a new one from the template, so repeated Init
    	// calls leave one sale component per row.
    	if(null != saleComp) {
    		UIObject.TryDestroy(saleComp);
    		saleComp = null;
    	}
    	saleComp = (SaleComponent)UnityEngine.Object.Instantiate(saleCompTemp);
    	saleComp.Init();
    	
    	saleIcon.Init();
    	
    	btnSelect.OnClick = new System.Action(handleClick);
    	
    	isUpdateCutSale = false;
    	hasCutSale = false;
    	startCutSale = false;
	}
	
	private void handleClick()
	{ 		
		Hashtable itemInfo = new Hashtable { {"itemId", data["ID"]}, {"price", price} };
		// The chest row sends OPEN_CHEST. Product rows send BUY_STAKE when none are owned and
		// USE_STAKE_OPEN_CHEST otherwise, both with the product ID and price.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(data["type"])) {
			handlerDelegate.handleItemAction(TreasurePopmenu.OPEN_CHEST, null);
		}
		else {
			if(count == 0) {
				handlerDelegate.handleItemAction(TreasurePopmenu.BUY_STAKE, itemInfo);
			}
			else {
				handlerDelegate.handleItemAction(TreasurePopmenu.USE_STAKE_OPEN_CHEST, itemInfo);
			}
		}
	}
	
	private void setBtnState(int num)
	{
		// Owned stakes get the blue use-and-open button and hide the sale display. Otherwise the
		// green buy-and-open button is shown, the sale visibility stays as SetRowData set it, and
		// a count of zero or below shows "0".
		if(num > 0) {
			saleComp.SetVisible(false);
			saleIcon.SetVisible(false);
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
    		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
    		btnSelect.txt = KBN.Datas.getArString("Common.UseAndOpenBtn");
    		owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + num;
		}
		else {
    		btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
    		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_downnew", TextureType.BUTTON);
    		btnSelect.txt = KBN.Datas.getArString("Common.BuyAndOpenBtn");
    		owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + "0";
		}
	}
	
	public override void SetRowData(object _data)
	{	
		data = _data as System.Collections.Hashtable;
		HashObject crests = Treasure.getInstance().crestDescription;
		
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(data["type"])) {
			icon.SetVisible(false);
	    	owned.SetVisible(false);
	    	title.SetVisible(false);
	    	saleIcon.SetVisible(false);
	    	saleComp.SetVisible(false);
	    	// The chest row has no icon or title, so the description is widened to fill the row.
	    	description.rect = new Rect(60, 25, 280, 110);
	    	
	    	var crestId = Treasure.getInstance().chestId;
	    	
	    	// The text takes as its parameter the name of the item under crest key "0"; without
	    	// that entry the description is left empty.
	    	if(crests["0"] != null) {
	    		description.txt = Datas.getArString("itemDesc.i" + crestId, new string[] { KBN.Datas.getArString("itemName.i" + crests["0"]["itemId"].Value) });
	    	}
	    	else {
	    		description.txt = "";
	    	}	    	
    		btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
    		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
    		btnSelect.txt = KBN.Datas.getArString("Common.CollectBtn");
    	}
    	else {
    		icon.SetVisible(true);
    		owned.SetVisible(true);
    		title.SetVisible(true);
    		
    		icon.useTile = true;
    		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(System.Convert.ToInt32(data["ID"])));
    	
    		title.txt = KBN.Datas.getArString("itemName.i" + data["ID"]);
    		// Crest entries are keyed by the product ID as a string and supply the amount and item
    		// name for the description.
    		if(crests[data["ID"] + ""] != null) {
    			description.txt = Datas.getArString("itemDesc.i" + data["ID"], 
    										new string[] { crests[data["ID"] + ""]["num"].Value + "",
    										KBN.Datas.getArString("itemName.i" + crests[data["ID"] + ""]["itemId"].Value) });	
    		}
    		else {
    			description.txt = "";
    		}
    		
			description.rect = new Rect(170, 40, 180, 105);  		
    		
    		HashObject seed = GameMain.instance().getSeed();
    		// The owned count comes from the seed's items under "i" plus the ID; a missing entry
    		// counts as 0.
    		count = (seed["items"]["i" + data["ID"]] == null) ? 0 : KBN._Global.INT32(seed["items"]["i" + data["ID"]]);
    		
    		//计算是否有折扣价格
    		saleComp.setData(System.Convert.ToInt32(data["price"]), System.Convert.ToInt32(data["salePrice"]), KBN._Global.INT64(data["startTime"]), KBN._Global.INT64(data["endTime"]), KBN._Global.INT32(data["isShow"]));
    		// The sale icon follows what the sale component decided from the price, sale price,
    		// time window and show flag.
    		saleIcon.SetVisible(saleComp.isShowSale);
    		
    		this.setBtnState(count);
		}
	}
	
	public override void Update() {
		saleComp.Update();
    }
    
    public override int Draw() {
		GUI.BeginGroup(rect);
    	l_Line.Draw();
    	owned.Draw();
    	icon.Draw();
    	title.Draw();
    	description.Draw();
    	btnSelect.Draw();    	
    	// The sale icon and component are drawn last so they appear over the button.
    	saleIcon.Draw();
    	saleComp.Draw();    			
    	GUI.EndGroup();
    	
    	return 0;
	}
}

/*
 * Lists the stake items that apply to the current chest in a scroll list, followed by one extra
 * row that opens the chest without a stake. Row events go to the handler passed to Init.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StakeContent : UIObject {
	public ScrollList scrollList = null;
	public StakeItem stakeItem;
	private object data;	
	private TreasurePopmenu eventHandler;		
	
	public override void Init(IEventHandler _delegate)
	{
		stakeItem.Init();
		// Row actions are routed to the handler passed in; TreasurePopmenu passes itself.
		scrollList.itemDelegate = _delegate;
    	scrollList.Init(stakeItem);
	}
	
	public override int Draw() {
		GUI.BeginGroup(rect);
    	scrollList.Draw();    	
    	GUI.EndGroup();
    	
    	return 0;
	}
	
	public override void Update() {
		scrollList.Update();		
	}
	
	/// <summary>
	/// The argument goes straight to SetDisabled, so true disables every row's button and false
	/// enables them.
	/// </summary>
	public override void disableButtons(bool enable)
	{
		//禁用list内的button
		scrollList.ForEachItem((ListItem listItem) => {
    		StakeItem stakeItem = listItem as StakeItem;
    		stakeItem.btnSelect.SetDisabled(enable);
		});
	}
	
	public override void resetDisplay()
	{  	
		var items = Shop.instance().dataProduct;
        UnityScript.Lang.Array displayItems = new UnityScript.Lang.Array();
		System.Collections.Hashtable product = null;
		int id = 0;
		
		var crests = Treasure.getInstance().crestDescription;
		
        UnityScript.Lang.Array itemIdArr = KBN._Global.GetObjectKeys(crests);
        // For each crest key, every shop product with that ID is added, so rows follow crest key
        // order and a key with no matching product adds nothing.
        for(var i = 0; i < itemIdArr.length;i++) {
        	var itemId = KBN._Global.INT32(itemIdArr[i]);
            for(var j = 0;j < items.length;j++) {
    			product = items[j] as System.Collections.Hashtable;
    			id = KBN._Global.INT32(product["ID"]);
                if(id == itemId) {
                	displayItems.Push(product);
                }
            }
        }
        
    	// StakeItem treats a row with type 1 as the open-chest row rather than as a product.
    	System.Collections.Hashtable treasureBox = new System.Collections.Hashtable { {"type", 1}, {"ID", 0} };
    	displayItems.Push(treasureBox);
    	
    	scrollList.SetData(displayItems);
    	scrollList.ResetPos();
    	
    	disableButtons(false);
	}
	
	public override void Clear()
	{		
		scrollList.Clear();
	}
}

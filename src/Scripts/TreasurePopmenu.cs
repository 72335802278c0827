/*
 * A treasure chest popup whose body switches between the stake list and the result view through a
 * navigation controller, with the stake list as its root. Rows report actions by string through
 * handleItemAction. Buying a stake purchases it, refreshes the list, then opens the chest with it.
 * Using a stake or the plain open row sends the chest-opening request, and its callback fills the
 * result view, updates the header texts and pushes the result view. Popping the menu returns the
 * controller to its root, so the next opening starts on the list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TreasurePopmenu : PopMenu, IEventHandler {
	public static string USE_STAKE_OPEN_CHEST = "useStakeOpenChest";
	public static string BOX_ANIMATION_FINISH = "boxAnimationFinish";
	public static string OPEN_CHEST = "openChest";	
	public static string BUY_STAKE = "buyStake";
	public static string UPDATE_STAKE_CONTENT = "updateStakeContent";
	
	public Label devideLine;
	public Label l_Line2;
	
	public Label chestDes;	
	public Label chestIcon;
	public BoxContent boxC;
	public StakeContent stakeC;		
	private NavigatorController controller;
	
    private int chestId;
	/// <summary>
	/// Holds the buy request between buyStake and its callback; a second purchase made before the
	/// first completes replaces it.
	/// </summary>
	private System.Collections.Hashtable savedParam;

    public override void Init() {
    	base.Init();
    	chestIcon.Init();
    	chestDes.Init();
    	boxC.Init();
    	stakeC.Init((IEventHandler)this);
    	devideLine.Init();
    	devideLine.setBackground("between line", TextureType.DECORATION);
    	l_Line2.Init();
    	l_Line2.setBackground("between line_list_small", TextureType.DECORATION);
    	
    	controller = new NavigatorController();
    	controller.Init();
    	// The stake list is the controller's root; result views are pushed on top of it.
    	controller.push(stakeC);
    }
    
    private void handleAnimationFinished()
    {
    	controller.push(boxC);
    }
    
    private void handleBack()
    {
    	MenuMgr.getInstance().PopMenu("TreasurePopmenu");
    }
    
    public override void Update() {    	
		controller.u_Update();
    }
    
    public override void FixedUpdate() {    	
		controller.u_FixedUpdate();
    }

    public override void OnPush(object param) {
    	// The chest id is read once per push and reused for every open request until the next
    	// push.
    	chestId = Treasure.getInstance().chestId;
    	chestDes.txt = KBN.Datas.getArString("itemName.i" + chestId);
    	chestIcon.useTile = true;
    	chestIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(chestId));
    	title.txt = KBN.Datas.getArString("MessagesModal.CollectedTreasure");

    	stakeC.resetDisplay();
    }
    
    public override void OnPop()
    {
		controller.pop2Root();
    }
    
    public override void OnPopOver() {
    	stakeC.Clear();
    }
	
	public override void DrawItem() {
    	devideLine.Draw();
    	l_Line2.Draw();
    	chestIcon.Draw();
    	chestDes.Draw();
		controller.DrawItems();    	
    }
    
	public override void handleItemAction(string action, object @params) {
		// Action strings with no matching branch are ignored.
		if (action == USE_STAKE_OPEN_CHEST) {
			useStake(@params);
		}
		else if (action == BOX_ANIMATION_FINISH) {
			animationFinish();
		}
		else if (action == OPEN_CHEST) {
			openChest(@params);
		}
		else if (action == BUY_STAKE) {
			buyStake(@params);
		}
	}
	
	private void useStake(object param)
	{
		Treasure.getInstance().openTreasureChest(chestId, KBN._Global.INT32((param as Hashtable)["itemId"]), new CallableAction(successUseStake));
	}
	
	private void successUseStake(object result)
	{
		boxC.SetRowData(result);
		// The result must be a UnityScript Array, which boxC has already received; its length
		// picks the empty or contains text.
		if((result as UnityScript.Lang.Array).length == 0) {
			chestDes.txt = KBN.Datas.getArString("Common.TreasureChestEmpty");
		}
		else {
			chestDes.txt = KBN.Datas.getArString("Common.TreasureChestContains");
		}
    	title.txt = KBN.Datas.getArString("Common.Chest");
    	controller.push(boxC);
	}
	
	private void buyStake(object param)
	{		
		savedParam = param as Hashtable;
		Shop.instance().swiftBuy(System.Convert.ToInt32(savedParam["itemId"]), new System.Action(successBuyStake));
	}
	
	private void successBuyStake()
	{		
		// The list is refreshed first so the new owned count shows, then the saved request opens
		// the chest with the bought stake.
		stakeC.resetDisplay();
		useStake(savedParam);
	}
	
	private void openChest(object param)
	{	
		Treasure.getInstance().openTreasureChest(chestId, new CallableAction(successOpenChest));
	}
	
	private void successOpenChest(object result)
	{		
		boxC.SetRowData(result);
		if((result as UnityScript.Lang.Array).length == 0) {
			chestDes.txt = KBN.Datas.getArString("Common.TreasureChestEmpty");
		}
		else {
			chestDes.txt = KBN.Datas.getArString("Common.TreasureChestContains");
		}
    	title.txt = KBN.Datas.getArString("Common.Chest");
    	controller.push(boxC);
	}
	
	private void animationFinish()
	{
		controller.push(boxC);
	}
}

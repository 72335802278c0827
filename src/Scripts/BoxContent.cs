/*
 * Shows what came out of a chest: one item's icon, plus its name with the count, or only the
 * background and OK button when the result is empty. OK closes the top menu.
 */
using UnityEngine;

[System.Serializable]
public class BoxContent : UIObject {
	public Button btnOK;
	public Label bg;
	public ItemPic icon;
	public Label nameLabel;
	public Label countLabel;
	public Label splashLabel;
	
	private IEventHandler eventHandler;
	
	public override void Init()
	{	
		btnOK.Init();
		bg.Init();
		icon.Init();
		nameLabel.Init();
		countLabel.Init();
		splashLabel.Init();
		
		btnOK.OnClick = new System.Action(handleClick);
		
		bg.setBackground("square_black2", TextureType.DECORATION);
	}
	
	private void handleClick()
	{
		MenuMgr.getInstance().PopMenu("");
	}
	
	public override void SetRowData(object _data)
	{
		// The data must be a UnityScript Array; anything else becomes null and fails at the length
		// check.
		UnityScript.Lang.Array itemInfo = _data as UnityScript.Lang.Array;
		
		btnOK.txt = KBN.Datas.getArString("Common.OK_Button");
		
		if(itemInfo.length == 0) {
			icon.SetVisible(false);
	    	nameLabel.SetVisible(false);
	    	countLabel.SetVisible(false);
	    	splashLabel.SetVisible(false);
		}
		else {
			// Only the first entry is shown, and it needs itemId and count: a count of 3 gives a
			// name ending in " ( x 3 )".
			HashObject item = itemInfo[0] as HashObject;
	    	icon.SetVisible(true);
	    	nameLabel.SetVisible(true);
	    	countLabel.SetVisible(true);
	    	splashLabel.SetVisible(true);
	    		
			icon.SetId(KBN._Global.INT32(item["itemId"].Value));
	    	nameLabel.txt = KBN.Datas.getArString("itemName.i" + item["itemId"].Value) + " ( x " + item["count"].Value + " )";
    		countLabel.txt = "";
		}
    			
	}
	
	public override int Draw() {
		GUI.BeginGroup(rect);
    	bg.Draw();
    	splashLabel.Draw();
    	icon.Draw();
    	nameLabel.Draw();
    	countLabel.Draw();
    	btnOK.Draw();    	
    	GUI.EndGroup();
    	
    	return 0;
	}
}

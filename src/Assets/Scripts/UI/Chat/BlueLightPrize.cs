/*
 * Shows a popup announcing a prize chest, whose name comes from the "chest" value passed to
 * OnPush. Its one button closes the popup and opens the inventory. When the popup is closed, a
 * rater alert check runs for the "bluelight" key.
 */
using UnityEngine;

[System.Serializable]
public class BlueLightPrize : PopMenu {
	
	public Label l_title;
	public Label l_img;
	public Label l_name;
	public Button btn_view;
	
	public override void Init() {
		base.Init();
		l_title.txt = KBN.Datas.getArString("paymentLabel.blueLightPrize_title");
		l_title.SetNormalTxtColor(FontColor.Red);
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("i10005");
		btn_view.txt = KBN.Datas.getArString("Common.View_Inventory");
		btn_view.OnClick = new System.Action<object>(openMyItem);
		btn_view.SetNormalTxtColor(FontColor.Blue);
		l_name.SetNormalTxtColor(FontColor.Red);
	}
	
	public override void OnPush(object param) {
		var tmpV = 0;
		// A falsy param leaves tmpV at 0, so the name lookup becomes "itemName.i0". Otherwise the
		// "chest" value forms the key, e.g. 10005 gives "itemName.i10005".
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(param)) tmpV = KBN._Global.INT32((param as HashObject)["chest"]);
		l_name.txt = KBN.Datas.getArString("itemName.i" + tmpV);
	}
	
	protected override void openMyItem(object clickParam) {
		// The popup is popped before the inventory is pushed, so the inventory does not stack on
		// top of it.
		MenuMgr.getInstance().PopMenu(string.Empty);
		MenuMgr.getInstance().PushMenu("InventoryMenu", new Boo.Lang.Hash() {
			{"selectedTab", 1},
			{"selectedList", 4},
			{"isRate", true}
		});
	}
	
	public override void DrawItem() {
		l_title.Draw();
		l_img.Draw();
		l_name.Draw();
		btn_view.Draw();
	}
	
	public override void OnPopOver()
	{
		GameMain.instance().CheckAndOpenRaterAlert("bluelight");
	}
}

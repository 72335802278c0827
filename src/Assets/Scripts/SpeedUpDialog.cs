/*
 * Shows a confirmation popup for a speed-up cost, with the price taken from the pushed hashtable
 * and a toggle whose state is read from SpeedUp and written back to it. OnPush clears the
 * callback, so setAction has to be called after the push. Confirming pops the menu, runs the
 * callback and then saves the toggle state; closing only pops and logs.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class SpeedUpDialog:PopMenu {
	public Label msgLabel;
	public Button btnConfirm;
	public BGMenu bgMenu;
	protected MulticastDelegate _callBack;
	
	public Label l_bg;
	public Label tip;
	
	public ToggleButton toggle_button;
	
	private Hashtable contentData;
	private int typeId;
	private string speedUpType;
	private bool _selected;
	
	public override void Init() {
		base.Init();
		bgMenu.Init();
		bgMenu.m_color = new Color(1, 1, 1, 0.8f);

		toggle_button.selected = false;
		toggle_button.valueChangedFunc = valueChangedFunc;
		btnConfirm.OnClick = new Action(OnConfirmClick);
		btnClose.OnClick = new Action(OnCloseClick);
		btnConfirm.txt = Datas.getArString("Gear.GearNotUnlockButton");
		msgLabel.txt = Datas.getArString("NotificationMsg.CostConfirmation_Text2");
		Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottomSystem");
	}
	
	public override void DrawItem()
	{
		tip.Draw();
	    msgLabel.Draw();
		btnClose.Draw();
		btnConfirm.Draw();
		toggle_button.Draw();
	}
	
	public override void OnPush(System.Object param) {
		_callBack = null;
		contentData = param as Hashtable;
		// The price comes from the nested "item" table when one is present, otherwise from the
		// top-level "price" entry; either cast unboxes to int and throws if the stored value is
		// another type.
		var item = contentData["item"] as Hashtable;
		var price = 0;
		if(item != null){
			price = (System.Int32)item["price"];
		}else{
			price = (System.Int32)contentData["price"];
		}
		tip.txt = string.Format(Datas.getArString("NotificationMsg.CostConfirmation_Text1"), price);
		
		_selected = SpeedUp.instance().GetSpeedUpIsOpenHint();
		toggle_button.selected = _selected;
		
		// Centres the popup on a 640x960 layout; for example, a width of 500 gives x = 70.
		rect.x = (640 - rect.width)/2;
		rect.y = (960 - rect.height)/2;
		
		var tex = TextureMgr.instance();
		TileSprite tile = tex.IconSpt();
		// Without an icon sprite the frame tile is not set, but the text and toggle are already
		// filled in.
		if(tile == null)	return;		
		frameSimpleLabel.useTile = true;
		frameSimpleLabel.tile = tile.GetTile("popup1_transparent");		
	}
	
	protected override void valueChangedFunc(bool b)
	{
		
		toggle_button.selected = b;
		_selected = b;

	}
	
	public override void OnPop() {
		base.OnPop();
		_Global.Log("SpeedUpDialog  SpeedUpType : " + speedUpType + "  open : " + _selected);
	}
	
	public override void setLayout(int wid, int hgt) 
	{
		// A width of zero or less keeps the current width.
		if (wid <= 0) wid = (int)rect.width;
		rect.width = wid;
		rect.height = hgt;
		// The background is inset by its own x and y on both sides; for example, a width of 500
		// with x = 20 gives 460.
		l_bg.rect.width = wid - l_bg.rect.x * 2;
		l_bg.rect.height = hgt - l_bg.rect.y * 2;
		rect.x = (640 - rect.width)/2;
		rect.y = (960 - rect.height)/2;
	}
	
	public override void OnCloseClick() {
		_Global.Log("SpeedUpDialog  SpeedUpType : " + speedUpType + "  open : " + _selected);
		MenuMgr.getInstance().PopMenu("");
	}
	
	public override void setAction(MulticastDelegate func) {
		_callBack = func;
	}
	
	public override void OnConfirmClick() {
		MenuMgr.getInstance().PopMenu("SpeedUpDialog");
		if(_callBack != null)
		{
			_callBack.DynamicInvoke();
		}
		// The toggle state is stored only on confirm, after the callback has run.
		SpeedUp.instance().SetSpeedUpIsOpenHint(_selected);
	}
}

/*
 * Shows a popup centred on a 640x960 layout, with a message and an action supplied through a
 * ComparedData passed to OnPush. Init wires the confirm, cancel and close buttons and loads the
 * paper background. Confirm pops the dialog and then runs the stored callback; cancel and close
 * only pop it.
 */
using System;
using UnityEngine;
using KBN;
using Boo.Lang;


[Serializable()]
public class ComparedData
{
	public CallBack callBack;
	public String msgTxt;
};
[Serializable()]
public class MigrateComparedDialog : PopMenu
{
	public Label msgLabel;
	public Button btnConfirm;
	public Button btnCancel;
	public BGMenu bgMenu;
	public Label l_bg;

	public ICallable _callBack;
	public override void Init()
	{
		base.Init();
		
		this.bgMenu.Init();
        this.bgMenu.m_color = new Color(1, 1, 1, 0.8f);
		this.btnConfirm.OnClick = new CallBack(this.OnConfirmClick);
		this.btnCancel.OnClick = new CallBack(this.OnCancelClick);
		this.btnClose.OnClick = new CallBack(this.OnCloseClick);
		
		this.btnConfirm.txt = Datas.getArString("paymentLabel.ok");
		this.btnCancel.txt = Datas.getArString("paymentLabel.cancel");
		
		Texture2D bg = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem",TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(bg,"ui_paper_bottomSystem");
	}
	
	public override void DrawItem()
	{
		
		msgLabel.Draw();
		
		btnClose.Draw();
		btnConfirm.Draw();
		btnCancel.Draw();
	}
	
	public override void OnPush(object param)
	{
		// The previous callback is cleared before the new one is taken, so a callback left from an
		// earlier push is not kept.
		_callBack = null;
		ComparedData data = param as ComparedData;
		this.msgLabel.txt = data.msgTxt;
		this._callBack = data.callBack;
		// Centring example: a 500-wide dialog gets x = (640 - 500) / 2 = 70.
		this.rect.x = (640 - this.rect.width)/2;
		this.rect.y = (960 - this.rect.height)/2;
	
		TextureMgr mgr = TextureMgr.instance();
		TileSprite spt = mgr.IconSpt();
		
		// Without the icon atlas the frame keeps its default look and is not switched to the
		// transparent tile.
		if(spt==null)
			return;	
		this.frameSimpleLabel.useTile = true;
		this.frameSimpleLabel.tile = spt.GetTile("popup1_transparent");
	}

	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void setLayout (int wid, int hgt)
	{
		 
		// A non-positive width keeps the current width. The inner background is inset by its own x
		// and y on each side, so wid 500 with l_bg.rect.x 20 gives an inner width of 460.
		if(wid<=0)
			wid = (int)this.rect.width;
		this.rect.width = wid;
		this.rect.height = hgt;
		this.l_bg.rect.width = wid-this.l_bg.rect.x*2;
		this.l_bg.rect.height = hgt-this.l_bg.rect.y*2;
		this.rect.x = (640 - this.rect.width)/2;
		this.rect.y = (960 - this.rect.height)/2;		
	}
	
	public override void OnCloseClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
	
	public override void OnConfirmClick()
	{
		// The dialog is popped before the callback is invoked with an empty argument array.
		MenuMgr.getInstance().PopMenu(string.Empty);
		
		if(this._callBack!=null)
			this._callBack.Call(new object[0]);
	}
	
	public override void OnCancelClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}

/*
 * A modal error popup with a portrait, tip, message, confirm and close buttons, and an optional
 * countdown. lockScreen starts the countdown: curTime is seeded from the game clock and moved
 * forward by one each second through InvokeRepeating, while Update redraws the remaining time and
 * runs _callBack once the deadline passes. Both buttons go through onClick, which pops the error
 * through ErrorMgr and then runs the callback unless the close button was pressed. SetDefault,
 * setLayout and setContentRect reset buttons, text and geometry between uses, and OnPop stops the
 * countdown.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ErrorDialog : PopMenu
{
	public Label l_bg;
	public Label tip;
	public Label errorMsg;
	public Label timerLabel;
	public Label timerMsgLabel;
	public Button btnConfirm;
	public BGMenu bgMenu;

	/// <summary>
	/// Runs on confirm or when the timer expires. It is called through DynamicInvoke with no
	/// arguments, so it must take none; SetDefault clears it.
	/// </summary>
	protected MulticastDelegate _callBack;

	[SerializeField]
	private bool isDisplayTimer;

	[SerializeField]
	private Label headImage;

	/// <summary>
	/// Unix-second values: endTime is the deadline, curTime the locally ticked clock, and oldTime
	/// the tick at which Update last acted.
	/// </summary>
	private long endTime;
	private long curTime;
	private long oldTime;

	public override void Init() 
	{
		base.Init();
		bgMenu.Init();
		bgMenu.m_color = new Color( 1, 1, 1, 0.8f);
		btnConfirm.OnClick	= new Action<object>(onClick);
		btnClose.OnClick	= new Action<object>(onClick);
		// This param lets onClick tell the close button apart and skip the callback.
		btnClose.clickParam = "CLOSE";
		isDisplayTimer		= false;
		btnConfirm.txt = "OK";
		headImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause",TextureType.FTE);
		var tile = TextureMgr.instance().LoadTexture( "ui_paper_bottomSystem", TextureType.BACKGROUND );
		bgMiddleBodyPic = TileSprite.CreateTile(tile, "ui_paper_bottomSystem");
		
	}
	
	public override void DrawTitle() {}
	
	public override bool IsCloseVisible()
	{
		if( btnClose == null )
			return false;
		
		return btnClose.IsVisible();
	}
	
	public override void OnCloseClick() 
	{
		if( btnClose == null )
			return;
		// Pops only when a click handler is assigned, which Init does.
		if( btnClose.OnClick != null)
			ErrorMgr.instance().PopError();
	}
	
	public override int Draw() 
	{
		bgMenu.Draw();
		base.Draw();
		return 0;
	}
	
	public override void DrawItem() 
	{
		headImage.Draw();
		tip.Draw();
		errorMsg.Draw();
		btnClose.Draw();
		btnConfirm.Draw();
		if(isDisplayTimer)
		{
			timerLabel.Draw();
			timerMsgLabel.Draw();
		}
	}
	
	public override void Update() 
	{
		// Acts at most once per tick of curTime; for example, endTime 100 and curTime 40 show 60
		// seconds. Past the deadline oldTime still advances, so the callback runs again on each
		// later second while the timer is displayed.
		if(isDisplayTimer && curTime - oldTime >= 1)
		{
			if(endTime >= curTime)
			{
				timerLabel.txt = KBN._Global.timeFormatStr(endTime - curTime);
				oldTime = curTime;
			}
			else
			{
				oldTime = curTime;
				if(_callBack != null)
					_callBack.DynamicInvoke(new object[]{});
			}
		}
	}
	
	public override void SetTip(string txt)
	{
		tip.txt = txt;
	}
	
	public override void SetMsg(string txt) 
	{
		errorMsg.txt = txt;
	}
	
	public override void OnPush(System.Object param) 
	{
		headImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause",TextureType.FTE);
		// Centres the dialog in a 640x960 layout space.
		rect.x = (640-rect.width)/2;
		rect.y = (960-rect.height)/2;

		KBN.LoadingTimeTracker.Instance.OnInterrupt();
		TextureMgr instance = TextureMgr.instance();
		TileSprite tileSpt = instance.IconSpt();
		// Without the icon sprite, the frame tile and background texture are left unchanged.
		if (null == tileSpt)
			return;
		this.frameSimpleLabel.useTile = true;
		this.frameSimpleLabel.tile = tileSpt.GetTile("popup1_transparent");
		this.l_bg.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_fte_bottom",TextureType.FTE);
	}

	//lock the screen and set delay time
	public override void lockScreen(bool isTimeType, long time)
	{
		if(isTimeType)
		{
			isDisplayTimer	= true;
			endTime			= time;
			curTime			= KBN.GameMain.unixtime();
			// Cancelling first keeps a single repeating tick even when lockScreen is called again.
			CancelInvoke("subSecondUpdate");
			InvokeRepeating("subSecondUpdate",1,1);
		}
		// Both buttons are hidden in either mode, so the user cannot dismiss the dialog with them
		// until SetDefault shows them again.
		btnClose.SetVisible(false);
		btnConfirm.SetVisible(false);
	}
	
	private void subSecondUpdate()
	{
		curTime++;
	}
	
	public override void SetDefault() 
	{
		Datas mData			= Datas.instance();
		btnClose.SetVisible(true);
		btnConfirm.SetVisible(true);
		timerMsgLabel.txt	= KBN.Datas.getArString("PopUpInfor.AccessGame");
		// Falls back to OK when the localized string is missing or empty.
		btnConfirm.txt		= string.IsNullOrEmpty( KBN.Datas.getArString("Common.OK_Button") ) ? "OK":KBN.Datas.getArString("Common.OK_Button");
		_callBack				= null;
		resetLayout();
	}
	
	public override void setTitleY(int y)
	{
		title.rect.y = y;
	}
	
	public override void setContentRect(Rect contentRect)
	{
		errorMsg.rect.x			= contentRect.x;
		errorMsg.rect.y			= contentRect.y;
		// A zero width fills the dialog minus equal side margins: rect.width 500 with x 30 gives
		// 440.
		if(0 == contentRect.width)
			contentRect.width	= rect.width - 2 * contentRect.x;
		errorMsg.rect.width		= contentRect.width;
		errorMsg.rect.height	= contentRect.height;
		resetLayout();
	}
	
	public override void setLayout(int wid, int hgt)
	{
		// A width of zero or less keeps the current width. For example, 400x300 centres to x 120,
		// y 330, and the background is inset by its own x and y on both sides.
		if(wid <= 0)
			wid		= (int)rect.width;
		rect.width	= wid;
		rect.height	= hgt;
		l_bg.rect.width		= wid -  2 * l_bg.rect.x;
		l_bg.rect.height		= hgt -  2 * l_bg.rect.y;
		rect.x		= (640-rect.width)/2;
		rect.y		= (960-rect.height)/2;
		layout();
	}
	
	public override void OnPop()
	{
		isDisplayTimer = false;
		CancelInvoke("subSecondUpdate");
		base.OnPop();
	}
	
	protected override void layout() 
	{
		// The close button sits 15 px from the right edge; confirm is centred and sits 30 px above
		// the bottom.
		btnClose.rect.x				= rect.width - btnClose.rect.width - 15;
		btnConfirm.rect.x			= (rect.width-btnConfirm.rect.width)/2;
		btnConfirm.rect.y			= rect.height - btnConfirm.rect.height - 30;
	}
	
	public override void setAction(string str, MulticastDelegate func)
	{
		// An empty or null str keeps the current button label but still replaces the callback.
		if (!string.IsNullOrEmpty(str) && str != string.Empty)
			btnConfirm.txt = str;
		_callBack = func;
	}
	
	public override void setButtonName(string str)
	{
		btnConfirm.txt = str;
	}

	protected override void onClick(object param)
	{
		// The dialog is popped before the callback runs.
		ErrorMgr.instance().PopError();
		if( null != _callBack && !"CLOSE".Equals(param))
			_callBack.DynamicInvoke(new object[]{});
	}
}

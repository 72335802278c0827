/*
 * A reusable popup that shows a message plus optional parts: a confirm button with a
 * caller-supplied handler, an icon with a glow behind it, three decoration labels, up to six extra
 * text labels, two separator lines and a countdown. OnPush hides every optional part and then
 * shows each one whose key in the Hashtable is present and truthy. Callers then place parts with
 * the set...Layout methods. DrawItem refreshes the countdown from endtime on each draw while it is
 * visible, then draws the parts in a fixed order, so later ones cover earlier ones. The dialog
 * closes itself on building or research completion notices if it is the current menu.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;
using Boo.Lang.Runtime;
[Serializable]
public class EventDoneDialog : PopMenu {
	public Label MainMsg = null;
	public Label extraLabe = null;	
	public Label extraLabe2 = null;
	public Label extraLabe3 = null;
	public Label extraLabe4 = null;
	public Label extraLabe5 = null;
	public Label extraLabe6 = null;
	public Label timeRemaining = null;
	
	public Button btnConfirm = null;
	public Label icon = null;
	public Label lighticon = null;
	public Label l_bg1 = null;
	public Label l_bg2 = null;
	public Label l_bg3 = null;
	
	public SimpleLabel line1;
	public SimpleLabel line2;	
	
	public bool isLineShown;
	
	public bool timeRemainingShown;
	
	protected Boo.Lang.ICallable _callBack;
	
	/// <summary>
	/// The countdown target is in the same units as GameMain.unixtime(). It is set only when
	/// "timeRemaning" is passed, so otherwise it keeps the value from an earlier push.
	/// </summary>
	private long endtime;
	/// <summary>
	/// It is reset to true on every push unless the caller passes "responseBackKey".
	/// </summary>
	private bool responseBackKey;
	public EventDoneDialog()
	{
		responseBackKey = true;
	}
	
	public override void Init()
	{
		base.Init ();
		TextureMgr tm = TextureMgr.instance();
		TileSprite spt = tm.IconSpt();

		//icon
		if( lighticon.mystyle.normal.background == null )
			lighticon.mystyle.normal.background = TextureMgr.instance().LoadTexture( "light_box", TextureType.DECORATION );
		// The glow is 1.6 times the icon size, offset by 0.3 of the width and 0.2 of the height.
		// For a 100x100 icon at (50,50) the glow is 160x160 at (20,30). This centres it
		// horizontally (both centres sit at x=100) and drops it 10 pixels below the icon's
		// vertical centre.
		lighticon.rect = icon.rect;
		lighticon.rect.x = lighticon.rect.x - 0.3f * icon.rect.width;
		lighticon.rect.y = lighticon.rect.y - 0.2f * icon.rect.height;
		lighticon.rect.width =  1.6f * icon.rect.width;
		lighticon.rect.height =  1.6f * icon.rect.height;
		
		MainMsg.txt = Datas.getArString("AdditionalCity.RestartNotif");
		btnConfirm.txt = Datas.getArString("AdditionalCity.Restart");
		// OnPush assigns the real handler; until then the button does nothing.
		btnConfirm.OnClick = null;
		frameSimpleLabel.rect.x = 0;
		frameSimpleLabel.rect.y = 0;
		frameSimpleLabel.rect.width = rect.width;
		frameSimpleLabel.rect.height = rect.height + 5;

		float bgw = rect.width ;
		// The middle background is stretched to the dialog width.
		Rect bgRect = bgMiddleBodyPic.rect;
		bgRect.width = bgw ;
		bgMiddleBodyPic.rect = bgRect;
		
		btnClose.SetVisible(false);

		extraLabe.mystyle.name = null;
		extraLabe.mystyle.normal.textColor = new Color(0.6f, 0.4f, 0.2f, 1);
		
		l_bg1.setBackground( "report-cup-bg", TextureType.DECORATION );
		{
			l_bg2.useTile = true;
			l_bg2.tile = TextureMgr.instance().IconSpt().GetTile( "Round_CheckBox" );
		}
	}
	
	public override void DrawItem (){
		// The text is recomputed only while the label is visible, so a hidden countdown costs
		// nothing.
		if( timeRemaining.isVisible() )
			updateTime();
							
		MainMsg.Draw();
		
		btnConfirm.Draw();
		
		line1.Draw();
		
		line2.Draw();
		
		extraLabe.Draw();
		extraLabe2.Draw();
		extraLabe3.Draw();
		extraLabe4.Draw();
		extraLabe5.Draw();
		extraLabe6.Draw();				
		
		timeRemaining.Draw();
		
		// The decoration labels are drawn after the texts, and the glow and then the icon are
		// drawn last, so the icon sits on top of everything.
		l_bg1.Draw();
		l_bg2.Draw();
		l_bg3.Draw();
		
		lighticon.Draw();
		icon.Draw();				
	}
	
	private void updateTime(){
		long now = KBN.GameMain.unixtime();
		timeRemaining.txt = _Global.timeFormatShortStr(endtime - now,true);
	}
	
	public override void OnPush(object param)
	{		
		base.OnPush( param );
		
		// The same instance serves many pushes, so every optional part is hidden first. Nothing
		// shown by an earlier caller then leaks into this one.
		extraLabe.SetVisible(false);
		extraLabe2.SetVisible(false);
		extraLabe3.SetVisible(false);
		extraLabe4.SetVisible(false);
		extraLabe5.SetVisible(false);
		extraLabe6.SetVisible(false);
		
		timeRemaining.SetVisible(false);
		
		btnConfirm.SetVisible(false);
		
		icon.SetVisible(false);
		lighticon.SetVisible(false);
		l_bg1.SetVisible(false);
		l_bg2.SetVisible(false);
		l_bg3.SetVisible(false);
		line1.SetVisible(false);
		line2.SetVisible(false);
		
		setMsgTxtColor (FontColor.Blue);
		Hashtable p = param as Hashtable;
		
		// The "isShowCloseButton" value must be a boxed bool; an absent key fails the unboxing
		// cast.
		btnClose.SetVisible((bool)p["isShowCloseButton"]);
		
		if( RuntimeServices.ToBool(p["btnTxt"]) ){
			btnConfirm.txt = (string)p["btnTxt"];
			btnConfirm.SetVisible(true);
		}
		else
			btnConfirm.SetVisible(false);
		
		// The handler is assigned even when the button stays hidden, and it becomes null if no
		// "btnHandler" is given.
		btnConfirm.OnClick = (MulticastDelegate)p["btnHandler"];
		
		MainMsg.txt = (string)p["Msg"];
		
		if( RuntimeServices.ToBool(p["MainIcon"]) ){
			icon.SetVisible( true );
			icon.Background = TextureMgr.instance().loadBuildingTextureFromSprite((string)p["MainIcon"]);
		}
		if( RuntimeServices.ToBool(p["DecrateIcon"]) ){
			lighticon.SetVisible( true );
			lighticon.setBackground((string)p["DecrateIcon"], TextureType.DECORATION );
			// The glow rect is rebuilt from the icon's current rect, because setIconLayout may
			// have moved the icon since Init. The glow can still be shown without the icon.
			lighticon.rect = icon.rect;
			lighticon.rect.x = lighticon.rect.x - 0.3f * icon.rect.width;
			lighticon.rect.y = lighticon.rect.y - 0.2f * icon.rect.height;
			lighticon.rect.width =  1.6f * icon.rect.width;
			lighticon.rect.height =  1.6f * icon.rect.height;
		}
		if( RuntimeServices.ToBool(p["bg1"]) ){
			l_bg1.SetVisible( true );
			l_bg1.setBackground((string)p["bg1"], TextureType.DECORATION );
		}
		if( RuntimeServices.ToBool(p["bg2"]) ){
			l_bg2.SetVisible( true );
			// Unlike the other two decorations, bg2 takes a gear icon tile rather than a
			// background texture.
			l_bg2.tile = TextureMgr.instance().GetGearIcon( (string)p["bg2"] );
		}
		if( RuntimeServices.ToBool(p["bg3"]) ){
			l_bg3.SetVisible( true );
			l_bg3.setBackground((string)p["bg3"], TextureType.DECORATION );
		}
		
		// "isLineShown" takes priority over "isLine1Show", which in turn beats "isLine2Show".
		if( RuntimeServices.ToBool(p["isLineShown"]) ) {
			line1.SetVisible (true);
			line2.SetVisible (true);
		}else if(RuntimeServices.ToBool(p["isLine1Show"])){
			line1.SetVisible (true);
			line2.SetVisible (false);
		}else if(RuntimeServices.ToBool(p["isLine2Show"])){
			line1.SetVisible (false);
			line2.SetVisible (true);
		}else{
			line1.SetVisible (false);
			line2.SetVisible (false);
		}
	
		if(p["timeRemainingShown"] != null)
			timeRemaining.SetVisible((bool)p["timeRemainingShown"]);
		else
			timeRemaining.SetVisible(false);
		if(p["timeRemaning"] != null){
			endtime = Convert.ToInt64(p["timeRemaning"]);
		}
		
		if( RuntimeServices.ToBool(p["extraLabel"]) )	{
			extraLabe.SetVisible( true );
			extraLabe.txt = (string)p["extraLabel"];
		}
		else
			extraLabe.SetVisible(false);
		
		if( RuntimeServices.ToBool(p["extraLabe2"]) )	{
			extraLabe2.SetVisible( true );
			extraLabe2.txt = (string)p["extraLabe2"];
		}
		else
			extraLabe2.SetVisible(false);
		
		if( RuntimeServices.ToBool(p["extraLabe3"]) )	{
			extraLabe3.SetVisible( true );
			extraLabe3.txt = (string)p["extraLabe3"];
		}
		else
			extraLabe3.SetVisible(false);
		
		if( RuntimeServices.ToBool(p["extraLabe4"]) )	{
			extraLabe4.SetVisible( true );
			extraLabe4.txt = (string)p["extraLabe4"];
		}
		else
			extraLabe4.SetVisible(false);
		
		if( RuntimeServices.ToBool(p["extraLabe5"]) )	{
			extraLabe5.SetVisible( true );
			extraLabe5.txt = (string)p["extraLabe5"];
		}
		else
			extraLabe5.SetVisible(false);
		if( RuntimeServices.ToBool(p["extraLabe6"]) )	{
			extraLabe6.SetVisible( true );
			extraLabe6.txt = (string)p["extraLabe6"];
		}
		else
			extraLabe6.SetVisible(false);
		if(p["responseBackKey"] != null)
			responseBackKey = (bool)p["responseBackKey"];
		else
			responseBackKey = true;
			
	}	
	
	public override void setLayout( int wid, int hgt ) {
		if( wid <= 0 )
			wid = (int)rect.width;
		rect.width = wid;
		rect.height = hgt;
		
		// Centres the dialog in a 640x960 space. For example, 500x400 gives x=70 and y=280. A
		// width of 0 or less keeps the current width.
		rect.x = ( 640 - rect.width ) / 2;
		rect.y = ( 960 - rect.height ) / 2;
		
		layout();
		base.resetLayout();
	}
	
	protected override void layout(){
		btnConfirm.changeToBlueNew();
		btnConfirm.rect.width  = 280;
		btnConfirm.rect.height = 80;
		btnClose.rect.x = rect.width - btnClose.rect.width;
		// The button's left edge is 1.5 button widths from the right. With a width of 500 the
		// offset is 500-420=80, so the button spans 80 to 360 and sits 30 pixels above the bottom.
		int off = (int)(rect.width - btnConfirm.rect.width*1.5f);
		btnConfirm.rect.x = off;
		btnConfirm.rect.y = rect.height - btnConfirm.rect.height - 30;
		
		frameSimpleLabel.rect.x = 0;
		frameSimpleLabel.rect.y = 0;
		frameSimpleLabel.rect.width = rect.width;
		frameSimpleLabel.rect.height = rect.height + 5;
	}
	
	public override void setMsgLayout( int x, int y, int w, int h) {
		MainMsg.rect.x = x;
		MainMsg.rect.y = y;
		// A width of 0 fills the dialog minus equal side margins. For example, a dialog width of
		// 500 with x=40 gives 420.
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		MainMsg.rect.width = w;
		MainMsg.rect.height = h;
	}
	
	public override void setLine1Layout( int x, int y, int w, int h) {
		line1.rect.x = x;
		line1.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		line1.rect.width = w;
		line1.rect.height = h;
	}
	
	public override void setLine2Layout( int x, int y, int w, int h) {
		line2.rect.x = x;
		line2.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		line2.rect.width = w;
		line2.rect.height = h;
	}
	
	public override void setextraLabeLayout( int x, int y, int w, int h) {
		extraLabe.rect.x = x;
		extraLabe.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe.rect.width = w;
		extraLabe.rect.height = h;
	}
	
	public override void setextraLabe2Layout( int x, int y, int w, int h) {
		extraLabe2.rect.x = x;
		extraLabe2.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe2.rect.width = w;
		extraLabe2.rect.height = h;
	}
	
	public override void setextraLabe3Layout( int x, int y, int w, int h) {
		extraLabe3.rect.x = x;
		extraLabe3.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe3.rect.width = w;
		extraLabe3.rect.height = h;
	}
	
	public override void setextraLabe4Layout( int x, int y, int w, int h) {
		extraLabe4.rect.x = x;
		extraLabe4.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe4.rect.width = w;
		extraLabe4.rect.height = h;
	}
	
	public override void setextraLabe6Layout( int x, int y, int w, int h) {
		extraLabe6.rect.x = x;
		extraLabe6.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe6.rect.width = w;
		extraLabe6.rect.height = h;
	}
	
	public override void setextraLabe5Layout( int x, int y, int w, int h) {
		extraLabe5.rect.x = x;
		extraLabe5.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		extraLabe5.rect.width = w;
		extraLabe5.rect.height = h;
	}
	
	public override void settimeRemainingLayout( int x, int y, int w, int h) {
		timeRemaining.rect.x = x;
		timeRemaining.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		timeRemaining.rect.width = w;
		timeRemaining.rect.height = h;
	}
	
	public override void setIconLayout( int x, int y, int w, int h) {
		icon.rect.x = x;
		icon.rect.y = y;
		if( w == 0 )
			w = (int)(rect.width - 2 * x);
		icon.rect.width = w;
		icon.rect.height = h;
	}
	
	public override void setBG1Layout( int x, int y, int w, int h) {
		// The decoration and glow setters take the size as given and have no zero-width default.
		l_bg1.rect.x = x;
		l_bg1.rect.y = y;
		l_bg1.rect.width = w;
		l_bg1.rect.height =h;
	}
	
	public override void setBG2Layout( int x, int y, int w, int h) {
		l_bg2.rect.x = x;
		l_bg2.rect.y = y;
		l_bg2.rect.width = w;
		l_bg2.rect.height =h;
	}
	
	public override void setBG3Layout( int x, int y, int w, int h) {
		l_bg3.rect.x = x;
		l_bg3.rect.y = y;
		l_bg3.rect.width = w;
		l_bg3.rect.height =h;
	}
	
	public override void setLighticonLayout( int x, int y, int w, int h) {
		lighticon.rect.x = x;
		lighticon.rect.y = y;
		lighticon.rect.width = w;
		lighticon.rect.height =h;
	}														
	
	//处理通知
	public override void handleNotification (String type, System.Object body)
	{
		switch(type){
		case "building_progress_complete":
		case "research_complte":
			// The dialog pops only when it is on top, so a notice arriving while another menu
			// covers it leaves both in place.
			if(MenuMgr.getInstance().GetCurMenu() == this){
				MenuMgr.getInstance().PopMenu("");
			}
			break;
		}
	}
	
	public override bool OnBackButton(){
		
		
		
		// Returns false by default and true only when the caller pushed with "responseBackKey"
		// false.
		return !responseBackKey;
	}
	public override void SetExtraLabeTxtColor(FontColor color) {
		extraLabe.SetNormalTxtColor( color );
	}
	
	public override void setMsgTxtColor(FontColor color)
	{
		MainMsg.SetNormalTxtColor(color);
	}	
}

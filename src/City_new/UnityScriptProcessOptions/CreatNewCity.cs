/*
 * A modal menu that runs a two-step flow, choosing a plain and then naming the city, inside a
 * frame drawn over a half-transparent black mask. OnPush reads a Hashtable with a City under
 * "buildCity" and an optional "plainId". With a plain id it goes straight to the naming submenu
 * and hides that submenu's back button. Without one it starts at the plain chooser and remembers
 * the city sequence, so that SetCityName can later push the naming submenu with that city and the
 * chosen plain. Instance() returns null until Init has run.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class CreatNewCity : ComposedMenu{
	public Label frameLabel = null;	
	public Label line = null;
	private Rect backRect;
	public Label mask = null;
	public ChoosePlain choosePlain = null;
	public SetCityName cityName = null;
	private int city;
	[NonSerialized]
	private static CreatNewCity instance = null;
	public override void Init ()
	{
		base.Init ();
		TextureMgr tm = TextureMgr.instance ();
		TileSprite iconSpt = tm.IconSpt();
		int BTN_Pic_Offset_X = 8;
		int BTN_Pic_Offset_Y = 11;
		// The rect is 108 by 111, flush with the right edge. The overflow values stretch the drawn
		// picture left and down by however much the texture exceeds 100 pixels. The negative right
		// and top values pull the picture 8 and 11 pixels inside the rect, so the click area
		// reaches beyond the image at the top-right corner.
		btnClose.rect = new Rect (rect.width - 100 - BTN_Pic_Offset_X, 5,
			                    100 + BTN_Pic_Offset_X, 100 + BTN_Pic_Offset_Y);
		btnClose.mystyle.overflow.left = btnClose.mystyle.normal.background.width - 100;
		btnClose.mystyle.overflow.bottom = btnClose.mystyle.normal.background.height - 100;
		btnClose.mystyle.overflow.top = -BTN_Pic_Offset_Y;
		btnClose.mystyle.overflow.right = -BTN_Pic_Offset_X;		
		
		frameLabel.rect.x = 0;
		frameLabel.rect.y = 0;
		frameLabel.rect.width = rect.width + 2;
		frameLabel.rect.height = rect.height + 5;
		frameLabel.useTile = true;
		frameLabel.tile = iconSpt.GetTile("popup1_transparent");
		btnClose.OnClick = new Action<object>(CloseMenu);
		if(mask.mystyle.normal.background == null)
			mask.mystyle.normal.background = tm.LoadTexture("square_black", TextureType.BACKGROUND);
		
		Texture2D bg2 = tm.loadTextureFromSerial(tm.arrBg [BGType.Middle]);
		bgMiddleBodyPic = TileSprite.CreateTile (bg2, tm.arrBg [BGType.Middle]);
		
		backRect = new Rect (5, 5, rect.width , rect.height - 15);
		
		choosePlain.Init(this);
		cityName.Init(this);

		instance = this;
	}
	public static CreatNewCity Instance(){
		return instance;
	}
	
	public override SubMenu GetTopSubMenu(){
		// Returns null while only the first submenu is on the stack, so the first step is never
		// reported as a pushed top submenu.
		return subMenuStack != null && subMenuStack.Count > 1?subMenuStack[subMenuStack.Count - 1]:null;
	}
	
	public override void OnPush(object param){

		base.OnPush (param);
		showIphoneXFrame = false;
		this.curState = State.DIS_PLAY;
		// The stack is cleared first so that submenus from a previous push don't stay underneath.
		subMenuStack.Clear();
		
		Hashtable p = param as Hashtable;
		int buildCityId = (p ["buildCity"] as City).citySequence;
		if(RuntimeServices.ToBool(p["plainId"])){
			//直接跳到设定城市名称
			this.cityName.btnBack.SetVisible(false);
			cityName.SetVisible(true);
			subMenuStack.Add(cityName);
			cityName.OnPush(new Boo.Lang.Hash(){{"city",buildCityId}, {"plainId",p["plainId"]}});
		}else{
			this.cityName.btnBack.SetVisible(true);
			subMenuStack.Add(choosePlain);
			choosePlain.OnPush(p ["buildCity"]);
			// Only this branch stores the city; SetCityName relies on it.
			city = buildCityId;
		}
	}
	
	
	public override void OnPopOver(){
		choosePlain.Clear();
		base.OnPopOver();
	}
	
	override public int Draw ()
	{		
		if(!visible)
			return -1;
		
		// A disabled menu still repaints but ignores input events.
		if(disabled  && Event.current.type != EventType.Repaint)
			return 0;
		
		DrawMask();
		
		base.Draw();
		
		return 0;
	}
	
	/**
	 * 绘制背景
	 */
	override public void DrawBackground ()
	{
		if(Event.current.type != EventType.Repaint)
			return;
		
		GUI.BeginGroup(backRect);
		DrawMiddleBg((int)(rect.width - 8),0);
		GUI.EndGroup();
	}
	
	/**
	 * 绘制子菜单
	 **/
	override protected void DrawSubMenu ()
	{
		base.DrawSubMenu();
		frameLabel.Draw();
		btnClose.Draw();
	}
	public override void DrawMask(){
		//处理遮罩
		Color oldc = GUI.color;		
		// The mask is tinted 50% black, and the old colour is restored so later drawing is not
		// tinted.
		GUI.color = new Color(0,0,0,0.5f);				
		mask.Draw();
		GUI.color = oldc;	
	}
	
	public override void CloseMenu (object param)
	{		
		MenuMgr.getInstance().PopMenu ("");
	}
	public override void SetCityName(int plainId) {
        Hashtable param = new Hashtable(){{"city", city},{"plainId",plainId}};
		PushSubMenu(cityName, param);
    }
}

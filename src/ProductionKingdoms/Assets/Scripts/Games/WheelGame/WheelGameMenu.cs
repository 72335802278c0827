/*
 * Runs a spin-the-wheel menu. It lays out a screen-scaled background, a wheel of prize slots and a
 * central chest ringed by key locks, loads the game state from the server, and plays the spin,
 * prize, key and door animations. Update calls whatever step is stored in m_pfnUpdate on every
 * frame, and each step hands control on by assigning the next one, so that delegate is the menu's
 * state machine. Timed steps measure elapsed time from m_startRollTime through priv_disTime, so
 * every hand-over that starts a new timed phase resets that timestamp. Spins are paid with tokens
 * or gems through UnityNet, and the reward reply fills m_wheelGamePrize or wheelGameNineDatas,
 * which the spinning step waits for before it picks where to stop.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WheelGameMenu : Menu
{
	/// <summary>
	/// Static, so it outlives a single menu instance: once SetBackgroundColor has run, every later
	/// Init copies gm_bkColor into m_bkColor.
	/// </summary>
	[System.NonSerialized]
    public static bool gm_isHaveBKColor = false;
	[System.NonSerialized]
    public static Color gm_bkColor;
	
	/// <summary>
	/// Pairs a found tile with whether it came from the wheel-game sprite (true) or the general
	/// item sprite (false). priv_loadPanelItem uses the flag to choose wheel layer 2 or 3, and
	/// priv_loadCtrl draws the chest prize only when it is true.
	/// </summary>
	class TileById{
		public Tile tile;
		public bool isWheelGameTexture=false;
	}
	public MenuHead clone_menuHead;
	public Label timeLeftToSpin;
	public Label topPointer;
	public Label tabTheChest;
	public Button oneBtn;
	public Button nineBtn;
	public Button btnSpin;
	public Label lbLessKeys,
	youOwnTokens,
	lbWheelPanel;
	public Label bottomLabel;
	public SimpleLabel leftLionEyes,rightLionEyes;

	/// <summary>
	/// The start colors are the dim resting values. The m_ copies are the live values:
	/// priv_updateStartValid fades them toward white, priv_updateWaitForReview fades them back, and
	/// priv_resetStage restores them.
	/// </summary>
	public Color startItemBackgroundColor,//运动开始前转盘、lady和底盘的默认颜色
				 m_itemBackgroundColor,//运动开始前转盘、lady和底盘的默认颜色
				 startItemColor,//运动开始前钥匙和奖励的默认颜色
				 m_itemColor;//运动开始前钥匙和奖励的默认颜色
	
	/// <summary>
	/// bgStartPos.x is the vertical mirror axis for the pedestal strips and both light rows.
	/// panelItemRadiuAndSize.y is the square box each prize icon is fitted into. Its .x is the last
	/// argument priv_loadPanelItem passes to AddItem, and it is also used as an offset in the popup
	/// start rectangle.
	/// </summary>
	public Vector2 bgStartPos,//ladybroad整体摆放开始位置
					ladyStartPos,
				 panelItemRadiuAndSize;
	
	/// <summary>
	/// m_openKeyColor tints filled key slots and their keyholes, and it is the end color of the
	/// fade in priv_updateKeyColor.
	/// </summary>
	public Color m_bkColor,//background色
				 m_openKeyColor;
	
	/// <summary>
    /// 中间开启钥匙区
    /// </summary>
	public Label m_keyArea;
	
	public Label m_spinTxt,
				 m_costTxt;
	
	/// <summary>
    /// 转盘活动的translate
    /// </summary>
	public WindmillAnim m_wheelPanel;
	
	public RenderRectMaker m_backGroundDraw;
	
	/// <summary>
    /// 光斑
    /// </summary>
	public RenderRectMaker m_backLightDraw;
	
	/// <summary>
	/// Three prebuilt light rows. Index 0 is all black and is used while idle. Indices 1 and 2 hold
	/// red and yellow in opposite alternation, and priv_updateLightState swaps between them as the
	/// wheel passes slots.
	/// </summary>
	public RenderRectMaker[] m_backLightArray;
	
	public MenuHead m_menuHead;
	
	public LoadingLabelImpl m_waitingLabel;
	
	public Tile[] m_lightPic;
	
	/// <summary>
	/// m_pfnUpdate is the current step of the spin state machine, and null means no step runs.
	/// m_pfnUpdateTimeLeft refreshes the countdown until time runs out.
	/// </summary>
	public MenuLogicDelegate m_pfnUpdate,
							 m_pfnUpdateTimeLeft;
	
	/// <summary>
	/// The wheel panel is built with m_wheelCount*2 positions, and prize icons use the even
	/// positions (i*2). The touch-to-slot and stop-angle maths divide a full turn by m_wheelCount.
	/// </summary>
	public int m_wheelCount	= 8,
			   m_lightCount	= 32;
	/// <summary>
	/// m_doorDistance is how far each door half sits from the chest center; priv_updateDoorDistance
	/// grows it to open the chest. cfg_firstKeyAngle is in degrees and places key slot 0.
	/// m_beginStartColorTurnTime is the length of the pre-spin brightening, in seconds.
	/// </summary>
	public float m_doorDistance,
				startDoorDistance,
				startLightStartY,
				startLightFromCenterLength,
				startLightRangeDistance,//两边光斑x起始位置在中心点上下左右范围
				cfg_firstKeyAngle,
				lightSize,
				lightRadius,
				m_beginStartColorTurnTime;
	
	/// <summary>
	/// Null until OnPush creates it with the game id. The server reply fills the rest, and many
	/// methods treat null as "no data yet" and fall back to defaults.
	/// </summary>
	public WheelGameData m_wheelGameData=null;
	public TileSprite m_wheelSprit;
	
	/// <summary>
    /// 用于判断是否在运动过程中点击静止轮盘（运动中置false，转盘停止置true）
    /// </summary>
	public  bool m_isCanStop=false;
	
	/// <summary>
    /// 防止stage2时改变转盘图层导致转盘图层不匹配
    /// </summary>
	public int m_hightLayer=1;
	
	/// <summary>
	/// m_haveKeyCount shows how many key prizes from a nine-draw are still queued in
	/// wheelGameNineKeys. It is also where those keys start their flight.
	/// </summary>
	public Label m_haveKeyCount,
				 m_buyOneCostGems,
				 m_buyNineCostGems;
	
	/// <summary>
	/// Logic y at which the lower pedestal stack ends. setUIRect recomputes it for each screen
	/// layout; priv_loadCtrl stacks pedestals 5, 4 and 3 upward from it and places the extra bottom
	/// strip below it.
	/// </summary>
	public int testYPos=960;
	public int btnOffset = 45;
	/// <summary>
	/// Slot index captured on press in priv_checkForClickWheel. The value 9 marks a press on the
	/// chest area, and priv_resetStage sets it to -1.
	/// </summary>
	int m_lastClickIdx;
	public float pedestalHeight=100;
	public float X_Offset = 30;//多出的偏移
	/// <summary>
	/// Radians per second used for an automatic spin. At 15 it is far above the PI/2 threshold in
	/// priv_turnRound, so an auto spin goes to the free-spin step rather than the slow stop.
	/// </summary>
	public float oneTurnAngleSpeed = 15.0f;
	public float wheelPanelARound = 4.0f;
	public float delayTurnTime = 1.0f;
	public bool isOneRoll;
	/// <summary>
	/// Shared timer for every timed step; each step that starts a new phase resets it before
	/// handing over.
	/// </summary>
	private System.DateTime m_startRollTime;
	/// <summary>
	/// Set from the reward reply's "type". The value 1 routes to m_wheelGamePrize and the
	/// single-prize popup, and 3 routes to wheelGameNineDatas and the nine-result popup.
	/// </summary>
	public int rollType;
	public int iphoneXWheelPanelY = 60;
	public int iphineXOffsetY = 115;
	public int otherWheelPanelY;
	
	/// <summary>
	/// Clears per-open state and wires the buttons. OnPush's drawing setup reads m_wheelSprit,
	/// which is assigned here.
	/// </summary>
	public override void Init ()
	{
		 base.Init ();
		 m_waitingLabel=null;
		 m_isCanStop = false;
		 // The gear sprite is released and the wheel-game sprite becomes the source for most tile
		 // lookups in this class; item icons can also come from the item sprite.
		 var mgr=TextureMgr.instance();
		 mgr.DestroyGearSpt();
		 m_wheelSprit=mgr.GetWheelGamesSpt();
		
		//曝光度属性
		m_itemBackgroundColor		=	startItemBackgroundColor;
		m_itemColor					=	startItemColor;
		m_doorDistance				=	startDoorDistance;
		m_isTouch					=	false;
		m_wheelGameData				=	null;
		m_backGroundDraw			=	null;
		m_backLightDraw				=	null;
		m_backLightArray			=	null;
		m_moveKey					=	null;
		m_pfnUpdate					=	null;
		m_pfnUpdateTimeLeft			=	null;
        // Each handler receives the button's clickParam, which priv_updateButtonState sets: true
        // means pay with gems, false means pay with tokens.
        btnSpin.OnClick             = new System.Action<object>(priv_tryStartRoll);
        oneBtn.OnClick              = new System.Action<object>(priv_oneRewardGameStart);
        nineBtn.OnClick             = new System.Action<object>(priv_nineRewardGameStart);
		
        // These run before any server data exists, so the key label shows the default of 5 missing
        // keys from priv_getLessKeyCount.
        priv_updateTokenCount();
        priv_updateLessKeyCount();
        priv_updateTimeLeft();
		
        // The spin button starts grey; priv_updateButtonState picks its real texture once data
        // arrives.
        btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        btnSpin.mystyle.active.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);

        topPointer.tile = m_wheelSprit.FindTile("Pointer");
        topPointer.useTile=true;
		
        m_spinTxt.txt = KBN.Datas.getArString("WheelGame.ButtonSpin");
        tabTheChest.txt = KBN.Datas.getArString("WheelGame.LabelTapTheChest");
        if (gm_isHaveBKColor) m_bkColor = gm_bkColor;
		
		leftLionEyes.tile=m_wheelSprit.FindTile("Lion_Eyes");
		leftLionEyes.useTile=true;
		// Each eye label is sized to its tile so it draws at the sprite's native size.
		leftLionEyes.rect.height=leftLionEyes.tile.rect.height;
		leftLionEyes.rect.width=leftLionEyes.tile.rect.width;
		
		
		rightLionEyes.tile=m_wheelSprit.FindTile("Lion_Eyes");
		rightLionEyes.useTile=true;
		rightLionEyes.rect.height=rightLionEyes.tile.rect.height;
		rightLionEyes.rect.width=rightLionEyes.tile.rect.width;
	}
	
	
	/// <summary>
	/// Alpha is forced to 1 so the shared background color is drawn opaque whatever value the
	/// caller passed.
	/// </summary>
	public static void SetBackgroundColor(Color value){
		gm_bkColor = value;
		gm_bkColor.a = 1.0f;
		gm_isHaveBKColor = true;
	}
	
	/// <summary>
	/// param must be the wheel game id as a boxed int, or the unboxing cast throws. Layout is fixed
	/// first, the server request goes out, and the background and wheel are built right away with
	/// defaults so the screen has content before the reply.
	/// </summary>
	public override void  OnPush (object param)
	{
		base.OnPush (param);
		wheelGameNineDatas=null;
		wheelGameNineKeys.Clear();
		priv_getKeysCount();
		m_menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        m_menuHead.Init();
        m_menuHead.setTitle(KBN.Datas.getArString("WheelGame.PageTitle"));
		
		// setUIRect writes m_menuHead.rect.y, so it has to run after the menu head is instantiated
		// above.
		setUIRect();
		
		// Centers the spin button on the wheel panel rect that setUIRect just placed.
		btnSpin.rect=new Rect(lbWheelPanel.rect.center.x-btnSpin.rect.width*0.5f,
							  lbWheelPanel.rect.center.y-btnSpin.rect.height*0.5f,
							  btnSpin.rect.width,btnSpin.rect.height);
		Vector2 logicSize=priv_LogicScreenSize;
		rect.width=logicSize.x;
		rect.height=logicSize.y;
		frameTop.rect.width=rect.width;
		youOwnTokens.rect.y=logicSize.y-youOwnTokens.rect.height;
		if(adapterIphoneX){
			m_bottom.rect.height=IphoneXBottomFrameHeight(logicSize.y);
			int bottomFrameHeight=(int)m_bottom.rect.height;
			youOwnTokens.rect.y=logicSize.y-youOwnTokens.rect.height-bottomFrameHeight;
		}
		m_menuHead.btn_getmore.rect.x = rect.width - m_menuHead.btn_getmore.rect.width;
		m_menuHead.btn_getmore.rect.height += 10;
		m_menuHead.btn_back.rect.height += 10;
		// Moves the gem label right by however much the logic width exceeds 640, keeping it at the
		// same distance from the right edge.
		m_menuHead.l_gem.rect.x += rect.width - 640;
		// Rect is a value type, so it is copied, changed and written back; editing the copy alone
		// would not move the tile.
		Rect backRect = m_menuHead.backTile.rect;
		backRect.width = rect.width;
		m_menuHead.backTile.rect = backRect;
		backRect = m_menuHead.backTile.rect;
		backRect.height = backRect.height + 20;
		m_menuHead.backTile.rect = backRect;
		m_menuHead.rect.width = rect.width;

        m_wheelGameData = new WheelGameData();	
        m_wheelGameData.wheelGameId = (int)param;
		// Asynchronous; the reply is handled in priv_onRecvWheelGameInfo.
		UnityNet.WheelGamesGetDetailInfo(m_wheelGameData.wheelGameId,priv_onRecvWheelGameInfo,null);
		
		// With no data yet, priv_setKeysColor draws five empty locks and no chest prize is drawn.
		priv_loadCtrl();
		priv_initPanelAndItems();
		// Layer 0 holds the wheel background pieces, and layers 2 and 3 hold prize icons from the
		// two sprites. Layer 1 (m_hightLayer) is the winning highlight and starts disabled.
		m_wheelPanel.SetColor(startItemBackgroundColor,0);
		m_wheelPanel.SetColor(startItemColor,2);
		m_wheelPanel.SetColor(startItemColor,3);
		m_isCanStop=true;
	}
	
	/// <summary>
	/// Shows the loading label and defers handling until mystery-chest data has loaded. The
	/// callback looks the menu up again through MenuMgr and does nothing when that lookup gives
	/// null.
	/// </summary>
	private void priv_onRecvWheelGameInfo(HashObject r) 
    { 
		m_waitingLabel=new LoadingLabelImpl();
		MystryChest.instance().AddLoadMystryChestCallback(
			(object param) =>
			{
				var menu=MenuMgr.getInstance().getMenu("WheelGameMenu",false) as WheelGameMenu;
				if(menu!=null)
				{
					menu.priv_onRecvWheelGameInfoAndMystryChestLoadOK(r);
				}
				return null;
			});
	}
	
	private void priv_onRecvWheelGameInfoAndMystryChestLoadOK(HashObject r){
        m_waitingLabel = null;
		// A reply whose "ok" is missing or false goes to priv_onRecvWheelGameInfoLost instead of
		// being parsed.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(r["ok"], null) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(r["ok"], false))
        {
			priv_onRecvWheelGameInfoLost(r);
        } else
        {
            JasonReflection.JasonConvertHelper.ParseToObjectOnce(m_wheelGameData, r);
			// When the reply has no item types, they are derived per slot: item id 2401 gets type
			// 4 and every other item gets 3.
			if(m_wheelGameData.itemsType==null){
				m_wheelGameData.itemsType=new int[m_wheelGameData.itemsId.Length];
				for(int i=0;i!=m_wheelGameData.itemsId.Length;++i){
					if(m_wheelGameData.itemsId[i]==2401){
						m_wheelGameData.itemsType[i]=4;
					}else{
						m_wheelGameData.itemsType[i]=3;
					}
				}
			}
            // Redrawn now that the chest prize and the real key-slot states are known.
            priv_loadCtrl();
            priv_updateLessKeyCount();
            priv_updateButtonState();
			// priv_loadPanelItem returns false when a slot's item category is negative. A dialog
			// that cannot be cancelled is then shown, and its OK pops this menu.
			if(!priv_loadPanelItem()){
				
				var menuMgr=MenuMgr.getInstance();
				var dlg=menuMgr.getConfirmDialog();
				string okText=KBN.Datas.getArString("Wheel.FailToGetChest");
				System.Action onOK=()=>{
					menuMgr.PopMenu("");
				};
				menuMgr.PushConfirmDialog(okText,"",onOK,null,true);
				dlg.SetCancelAble(false);
				// The dialog's existing close handler is kept as a Boo callable and wrapped, so
				// closing runs that handler first and then also pops this menu.
				Boo.Lang.ICallable onRealOk=(Boo.Lang.ICallable)dlg.btnClose.OnClick;
				dlg.btnClose.OnClick=new System.Action<object>((object param)=>{
					onRealOk.Call(new object[1]);
					onOK();
				});
			}else if(m_wheelGameData.isCanStart==1){
				isOneRoll=true;
				priv_tryStartRoll(null);
			}else if(m_wheelGameData.isCanStart==2){
				btnSpin.SetDisabled(true);
				var mgr = TextureMgr.instance();
				btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
				oneBtn.SetDisabled(true); oneBtn.changeToGreyNew();
				nineBtn.SetDisabled(true); nineBtn.changeToGreyNew();
				priv_wheelGameReward(9);
				priv_readyOneTurnRoundValid();
			}else{
				// Idle state: taps on slots or the chest open details, and the countdown runs.
				m_pfnUpdate			=	priv_checkForClickWheel;
				m_pfnUpdateTimeLeft	=	priv_updateTimeLeft;
			}
        }
	}
	
	private void priv_onRecvWheelGameInfoLost(HashObject r)
    {
    }
	
	public override void  OnPopOver ()
	{
		UIObject.TryDestroy(m_menuHead);
        m_menuHead = null;
		
	}
	
	public override void  Update ()
	{
		// The loading label animates whenever it exists. The two delegates run independently, so
		// the countdown keeps updating during any spin step.
		if (m_waitingLabel!=null)
			m_waitingLabel.Update();
		if (m_pfnUpdate!=null)
			m_pfnUpdate();
		if (m_pfnUpdateTimeLeft!=null)
			m_pfnUpdateTimeLeft();
	}
	
	private void priv_updateTimeLeft(){
		// TimeSpan counts in ticks of 100 ns, so seconds are multiplied by 10,000,000. For
		// example, 3600 s is under one day and is wrapped in red, while 90000 s is not.
		int leftTimeSec=MenuMgr.getInstance().MainChrom.WheelGameLeftTotalSecond;
		var ts=new System.TimeSpan(leftTimeSec*10000000L);
		string t=KBN._Global.timeFormatStr(leftTimeSec);
		if(ts.TotalDays<1)
		{
			t=string.Format("<color=\"red\">{0}</color>",t);
		}
		string labelName=KBN.Datas.getArString("WheelGame.LabelTimeLeft");
		timeLeftToSpin.txt=labelName+" "+t;
		
		// Expiry resets the stage only while the wheel is idle (m_isCanStop), so a spin in
		// progress is not interrupted. priv_updateButtonState then sees zero time and locks the
		// buttons, and polling stops.
		if(leftTimeSec<=0 && m_isCanStop)
		{
			priv_resetStage();
			m_pfnUpdateTimeLeft=null;
		}
	}
	
	public override int  Draw ()
	{
		//设置矩阵
		var matrix=GUI.matrix;
		Vector2 LogciScreenSize=priv_LogicScreenSize;
		KBN._Global.setGUIMatrix(LogciScreenSize.x,LogciScreenSize.y);
		
		rect.width=LogciScreenSize.x;
		rect.height=LogciScreenSize.y;
		if(adapterIphoneX){
			GUI.BeginGroup(m_top.rect);
			m_top.Draw();
			GUI.EndGroup();
		}
		//画页头
		GUI.BeginGroup(rect);
		{
			m_menuHead.Draw();
		}GUI.EndGroup();
		// In the painting branch everything is drawn. Otherwise only the buttons and cost labels
		// are drawn, and only once loading has finished.
		if (IsPaint()){ 
			
			//底部背景
			Matrix4x4 m=Matrix4x4.TRS(new Vector3(0,rect.y,0),Quaternion.identity,Vector3.one);
			m_backGroundDraw.Cache.VSMatrix = m; m_backGroundDraw.Cache.OrtMatrix = GUI.matrix;
			m_backGroundDraw.Cache.Draw();
			
			//光斑
			m_backLightDraw.Cache.VSMatrix = m; m_backLightDraw.Cache.OrtMatrix = GUI.matrix;
			m_backLightDraw.Cache.Draw();
			
			//跟著屏幕變大 轉盤要變大
			priv_updateWheelRect();
			
			//转盘
			m_wheelPanel.VSMatrix = m; m_wheelPanel.OrtMatrix = GUI.matrix;
			m_wheelPanel.Draw();
			
			//仍然用主矩阵画菜单控件
			GUI.BeginGroup(rect);
			{
				frameTop.Draw();
				{
					btnSpin.Draw();
					oneBtn.Draw();
					nineBtn.Draw();
					m_keyArea.Draw();
					lbLessKeys.Draw();
					timeLeftToSpin.Draw();
					tabTheChest.Draw();
					lbWheelPanel.Draw();
					bottomLabel.Draw();
					youOwnTokens.Draw();
					m_spinTxt.Draw();
					m_costTxt.Draw();
					topPointer.Draw();
					if (m_moveKey!=null) m_moveKey.Draw();
					leftLionEyes.Draw();
					rightLionEyes.Draw();
					m_haveKeyCount.Draw();
					m_buyOneCostGems.Draw();
					m_buyNineCostGems.Draw();
				}GUI.EndGroup();
			}
		}else if (m_waitingLabel==null){
			//仍然用主矩阵画菜单控件
			GUI.BeginGroup(rect);
			{
				btnSpin.Draw();
				oneBtn.Draw();
				nineBtn.Draw();
				m_haveKeyCount.Draw();
				m_buyOneCostGems.Draw();
				m_buyNineCostGems.Draw();
			}GUI.EndGroup();
		}
		if(adapterIphoneX){
			GUI.BeginGroup(new Rect(m_bottom.rect.x,LogciScreenSize.y-m_bottom.rect.height,m_bottom.rect.width,m_bottom.rect.height));
			m_bottom.Draw();
			GUI.EndGroup();
		}

		//恢复
		GUI.matrix=matrix;
		//loading指示文字,要放在顶
		if (m_waitingLabel!=null)
			m_waitingLabel.Draw();
		return 0;
	}
	private float IphoneXTopFrameHeight(float height)
    {
        // Both frame heights are fixed fractions of the logic height; a height of 1400, for
        // example, gives a top frame of about 77.6.
        return 0.05541872f * height;
    }
    private float IphoneXBottomFrameHeight(float height)
    {
        return 0.044334974f * height;
    }
    public override MenuHead LocalMenuHead
    {
        get
        {
            return m_menuHead;
        }
    }
	
	void priv_loadCtrl(){
		// Rebuild with no highlighted key slot; -1 never matches a slot index.
		priv_loadCtrlByLastKeyAndMulColor(-1,Color.white);
	}
	
	/// <summary>
	/// Clears and rebuilds the whole background cache: background, box, chest prize, doors, girl,
	/// pedestal stack, bottom strip, then locks. The key and door animations call this every frame,
	/// so each call must re-add everything.
	/// </summary>
	void priv_loadCtrlByLastKeyAndMulColor(int keySlotIndex,Color curKeyCol)
    {
        TileSprite sprite = m_wheelSprit;

        if (m_backGroundDraw == null)
        {
            m_backGroundDraw = new RenderRectMaker();
            m_backGroundDraw.Cache.SourceGroup = sprite;
        }
        else m_backGroundDraw.Cache.Clear();

        //把底色画了
        Tile bkTex = sprite.FindTile("Wheelgame_Background_gray");
        // Extends 100 units past each side and the bottom so no gap shows at the screen edges.
        m_backGroundDraw.Add(new Rect(-100, frameTop.rect.y, priv_LogicScreenSize.x+200, priv_LogicScreenSize.y - frameTop.rect.y + 100), bkTex, m_bkColor);
        //画boxes_background
        Tile TexBKey = sprite.FindTile("Boxes_background");
        float keyX = m_keyArea.rect.center.x - TexBKey.prop.LogicRect.width / 2;
        Rect rectKey = new Rect(
            keyX,
            m_keyArea.rect.center.y - TexBKey.prop.LogicRect.height / 2,
            TexBKey.prop.LogicRect.width,
            TexBKey.prop.LogicRect.height);
        m_backGroundDraw.Add(rectKey, TexBKey, m_itemBackgroundColor);
        // The chest prize is drawn only for a positive id whose tile comes from the wheel-game
        // sprite; an icon from the item sprite is skipped here.
        if (m_wheelGameData != null && m_wheelGameData.prizeInboxId > 0)
        {
            var bTileId = priv_getTileByItemId(m_wheelGameData.prizeInboxId, -1);
            if (bTileId.isWheelGameTexture)
            {
                Rect rSize = bTileId.tile.rect;
                rSize.x = m_keyArea.rect.center.x - rSize.width * 0.5f;
                rSize.y = m_keyArea.rect.center.y - rSize.height * 0.5f;
                m_backGroundDraw.Add(rSize, bTileId.tile, m_itemColor);
            }
        }
	
		priv_drawDoor();
        //画ladyBroad
        int beginY = (int)ladyStartPos.y;
        //画左边小女孩
        beginY = priv_addBackground((int)ladyStartPos.x, beginY, "Wheelgame_girl1", sprite);
        //画中间三层石砖
        beginY = (int)bgStartPos.y;
        // Pedestal 1 is placed top-down from bgStartPos.y, and its bottom edge (startY) becomes
        // the top of the stretched pedestal 2 below.
        beginY = priv_addBackgroundMirror((int)bgStartPos.x, beginY, -1, "RotaryTable_pedestal1", sprite);
        int startY=beginY;//做以后轮盘和按钮Y位置的参照
        beginY = testYPos;
        // A negative y makes priv_addBackgroundMirror place the tile's bottom at that y and return
        // its top, so pedestals 5, 4 and 3 stack upward from testYPos, each ending where the
        // previous one starts.
        beginY = priv_addBackgroundMirror((int)bgStartPos.x, -beginY, -1, "RotaryTable_pedestal5", sprite);
        // The key-count label sits just above the top edge of pedestal 5.
        m_haveKeyCount.rect.y=(float)beginY-m_haveKeyCount.rect.height;	
        beginY = priv_addBackgroundMirror((int)bgStartPos.x, -beginY, -1, "RotaryTable_pedestal4", sprite);
        beginY = priv_addBackgroundMirror((int)bgStartPos.x, -beginY, -1, "RotaryTable_pedestal3", sprite);
        // Pedestal 2 is stretched to fill the gap between pedestal 1 and pedestal 3. For example,
        // if startY is 300 and pedestal 3's top is 700, it is drawn 400 high.
        beginY -= startY;
        priv_addBackgroundMirror((int)bgStartPos.x, startY, beginY, "RotaryTable_pedestal2", sprite);

        //为了适应不同高度屏幕,画读取网络底
        beginY = testYPos;
        Vector2 logicScreenSize=priv_LogicScreenSize;
        // The extra strip below testYPos is drawn only on screens taller than testYPos; otherwise
        // the bottom label is hidden.
        if (logicScreenSize.y > testYPos)
        {
            
            // Besides drawing the pedestal, this call places the one-draw and nine-draw buttons on
            // it (see priv_addBackgroundMirror).
            beginY = priv_addBackgroundMirror((int)bgStartPos.x, beginY, -1, "iphone5_pedestal", sprite);
            bottomLabel.rect.y=(float)beginY;
            bottomLabel.rect.height = logicScreenSize.y-bottomLabel.rect.y;
			bottomLabel.SetVisible(!KBN._Global.IsLargeResolution());//屏幕比例特别大的时候会出现错位
			if(adapterIphoneX){
				bottomLabel.rect.height=logicScreenSize.y-bottomLabel.rect.y-m_bottom.rect.height;
			}
            Tile iphone5TileSecond = m_wheelSprit.FindTile("iphone5_pedestal2");
            if (iphone5TileSecond != null)
            {
                Rect rectTemp = iphone5TileSecond.rect;
                rectTemp.x = 0;
                rectTemp.y = (float)beginY;
                rectTemp.width=priv_adjustWidthToInt((int)rectTemp.width);
                rectTemp.height = logicScreenSize.y - (float)beginY;
                // Tiles the second strip from x=0 across the full logic width, each copy stretched
                // down to the bottom of the screen.
                for (; rectTemp.x < logicScreenSize.x; )
                {
                    m_backGroundDraw.Add(rectTemp, iphone5TileSecond);
                    rectTemp.x += rectTemp.width;
                    rectTemp.x=priv_adjustWidthToInt((int)rectTemp.x);
                }
            }
        }else{
            bottomLabel.SetVisible(false);
        }
		// Locks are added last, after the doors.
		priv_setKeysColor(keySlotIndex,curKeyCol);
    }
	//绘制打开宝箱门的等动效
	public override void priv_drawDoor(){
		Tile down_door = m_wheelSprit.FindTile("Door1");
        float keyX = m_keyArea.rect.center.x - down_door.prop.LogicRect.width / 2;
        Rect rectKey = new Rect(
        keyX,
        m_keyArea.rect.center.y - down_door.prop.LogicRect.height - m_doorDistance,
        down_door.prop.LogicRect.width,
        down_door.prop.LogicRect.height);
        m_backGroundDraw.Add(rectKey, down_door);

        Tile up_door = m_wheelSprit.FindTile("Door2");
        float keyX2 = m_keyArea.rect.center.x - up_door.prop.LogicRect.width / 2;
        Rect rectKey2 = new Rect(
        keyX2,
        m_keyArea.rect.center.y + m_doorDistance,
        up_door.prop.LogicRect.width,
        up_door.prop.LogicRect.height);
        m_backGroundDraw.Add(rectKey2, up_door);
	}
	/// <summary>
	/// Without data, five empty slots are drawn. An empty slot (0) gets the white lock and the
	/// keyhole; a filled slot gets the dark lock tinted with m_openKeyColor, or with curKeyCol for
	/// the slot at keySlotIndex.
	/// </summary>
	public override void priv_setKeysColor(int keySlotIndex,Color curKeyCol){
			//画钥匙
        int[] keySlots = null;

        if (m_wheelGameData == null || m_wheelGameData.keySlot == null) keySlots = new int[5];
        else keySlots = m_wheelGameData.keySlot;
        
        Tile lockTile = m_wheelSprit.FindTile("Lock");
        Tile lockTileBlack = m_wheelSprit.FindTile("Lock_black");

        Tile blackTile = m_wheelSprit.FindTile("Keyhole");
		Tile yellowTile = m_wheelSprit.FindTile("Keyhole");
		for (int i = 0; i != keySlots.Length; ++i)
		{
			Rect lockRect = priv_getKeyPosRect(i, new Vector2(lockTile.prop.LogicRect.width, lockTile.prop.LogicRect.height), keySlots.Length);

			float angle = priv_getKeyPosQuat(i, keySlots.Length);
			// The slot angle is in radians and is turned into a rotation about Vector3.back so
			// each lock is rotated to match its place on the ring.
			Quaternion rotation = Quaternion.AngleAxis(-angle * Mathf.Rad2Deg, Vector3.back);

			if (keySlots[i] == 0)
			{
				m_backGroundDraw.Add(lockRect, rotation, lockTile, Color.white);

			}
			else
			{
				if (keySlotIndex != i)
				{
					m_backGroundDraw.Add(lockRect, rotation, lockTileBlack, m_openKeyColor);
				}
				else
				{
					m_backGroundDraw.Add(lockRect, rotation, lockTileBlack, curKeyCol);
				}
			}
			//keyhole
			lockRect = priv_getKeyPosRect(i, new Vector2(blackTile.prop.LogicRect.width, blackTile.prop.LogicRect.height), keySlots.Length);
			if (keySlots[i] == 0)
			{
				m_backGroundDraw.Add(lockRect, Quaternion.identity, blackTile);
			}
			else
			{
				if (keySlotIndex != i)
				{
					m_backGroundDraw.Add(lockRect, Quaternion.identity, yellowTile, m_openKeyColor);
				}
				else
				{
					m_backGroundDraw.Add(lockRect, Quaternion.identity, yellowTile, curKeyCol);
				}

			}
		}
	}
	public override float priv_adjustWidthToInt(int x){
		// Returns x unchanged as a float; callers pass ints, so positions and widths stay whole
		// numbers.
		return x;
	}
	
	/// <summary>
    /// 返回游戏界面设计大小,别的界面都是绝对坐标,所以这个函数很罪恶
    /// </summary>
    /// <value></value>
    private Vector2 priv_LogicScreenSize
    {
        get
        {
            // Keeps the 640x960 design space and widens whichever side the screen is longer in. A
            // 1080x1920 screen gives 640x1137.8; a 1536x2048 screen gives 853.3 < 960, so the
            // result is 720x960.
            float heightResult=640*(float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width;            
            if(heightResult<960)
            {
                float widthResult=960*(float)UnityEngine.Screen.width/(float)UnityEngine.Screen.height;
				return new Vector2(widthResult,960);
            }
            else 
				return new Vector2(640,heightResult);
        }
		
    }
	/// <summary>
	/// Converts the touch angle into a slot index. Half a slot (PI/8 with 8 slots) is added so slot
	/// boundaries fall midway between icons, the wheel's rotation is removed, and the result is
	/// wrapped into [0,1) turns. Example: angle 0 with Round 0 gives 0.0625 turns, times 8 is 0.5,
	/// so slot 0. A value of -0.1 turns becomes 0.9, times 8 is 7.2, so slot 7.
	/// </summary>
	int priv_getClickWheelPanelIdx(){
        Vector2 touchPos = priv_getTouchPos();
        float angle = priv_getCurRound(touchPos);
        angle = angle + Mathf.PI / m_wheelCount;
        angle -= m_wheelPanel.Round;
		
		float minusRound=angle/(2.0f*Mathf.PI);
		int intValue=(int)minusRound;
		float legalNumerator=minusRound<0?(minusRound-intValue+1):(minusRound-intValue);
		int result=(int)(legalNumerator*m_wheelCount);
		
		KBN._Global.Log("Touch:"+result);
		return result;
	}
	
	/// <summary>
	/// 获取用用所需的3种宝箱类型
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	int priv_getItemType(int itemId){
		int itemType=-1;
		if(MystryChest.instance().IsMystryChest(itemId))
		{
			itemType=9;
		}else if(MystryChest.instance().IsLevelChest(itemId))
		{
			itemType=10;
		}else{
			var detailTable=global::Datas.instance().itemlist()["i"+itemId];
			if(detailTable!=null){
				int category=KBN._Global.INT32(detailTable["category"]);
				if(category==11){
					itemType=11;
				}else if(category==5){
					itemType=5;
				}
			}
		}
		return itemType;
	}
	/// <summary>
	/// A press on the wheel ring records its slot, and a press on the chest area records 9. The
	/// detail menu opens only on release, and only if the release lands on the same slot or, for
	/// the chest, still inside the chest area.
	/// </summary>
	void priv_checkForClickWheel(){
		if(Input.GetMouseButtonDown(0)){
			Vector2 touchPos = priv_getTouchPos();
			if (priv_isClickOnWheel(touchPos)){
				m_lastClickIdx = priv_getClickWheelPanelIdx();
				m_isTouch=true;
			}else if(m_keyArea.rect.Contains(touchPos)){
				m_lastClickIdx=9;
				m_isTouch=true;
			}
		}else if(m_isTouch){
			if(Input.GetMouseButton(0))
				return;
			m_isTouch=false;
			int clickIdx=priv_getClickWheelPanelIdx();
			if(m_lastClickIdx==clickIdx){
                int itemId = m_wheelGameData.itemsId[clickIdx];
				// Item 2401 opens the detail menu with the number of missing keys instead of prize
				// type, icon and category.
				if(itemId!=2401){
					int itemType=priv_getItemType(itemId);
		            TileById tileId = priv_getTileByItemId(m_wheelGameData.itemsId[clickIdx], 1);
		            HashObject param = new HashObject(new Boo.Lang.Hash()
		                {
		                    { "ID", m_wheelGameData.itemsId[clickIdx] },
		                    { "WheelGamePrizeType", m_wheelGameData.itemsType[clickIdx] },
		                    { "WheelGamePrizeIcon", tileId.tile },
							{"Category",itemType},
		                    { "inShop", false }
							});
		            MenuMgr.getInstance().PushMenu("ChestDetail", param, "trans_zoomComp");
				}else{
					HashObject param=new HashObject(new Boo.Lang.Hash{
						{"ID",m_wheelGameData.itemsId[clickIdx]},
						{"WheelGameLessKeysCount",priv_getLessKeyCount()}});
					MenuMgr.getInstance().PushMenu("ChestDetail", param, "trans_zoomComp");
				}				
			}else if(m_lastClickIdx==9){
				Vector2 touchPos = priv_getTouchPos();
				if(!m_keyArea.rect.Contains(touchPos))
					return;
				TileById tileId = priv_getTileByItemId(m_wheelGameData.prizeInboxId, 1);
				int itemType=priv_getItemType(m_wheelGameData.prizeInboxId);
				
				// The chest detail opens only for the item kinds priv_getItemType recognises, that
				// is, types 0 or above.
				if(itemType>=0){
	                HashObject param = new HashObject(new Boo.Lang.Hash()
	                    {
	                        { "ID", m_wheelGameData.prizeInboxId },
	                        { "WheelGamePrizeType", WheelGameEnumType.GrandPrize },
	                        { "WheelGamePrizeIcon", tileId.tile },
							{"Category",itemType},
	                        { "inShop", false }
						});
	                MenuMgr.getInstance().PushMenu("ChestDetail", param, "trans_zoomComp");
				}
			}
		}
	}
	//得到轮画的逻辑坐标系下的矩形空间
	Rect priv_wheelRect(){
		return lbWheelPanel.rect;
	}
	
	/// <summary>
	/// Draws the tile twice: once ending at posMidX, then mirrored by flipping the uv x range
	/// (moving x to the right edge and making the width negative) starting at posMidX. A positive
	/// height overrides the tile height. For positive y the tile's top is at posY and its bottom is
	/// returned. For negative y, with posY -960 and height 100, r.y is 861, which is also the
	/// returned value.
	/// </summary>
	int priv_addBackgroundMirror(
            int posMidX,
            int posY,            //负数代表下面
            float height,
            string name,
            TileSprite spt)
    {
        Tile t = spt.GetTile(name);
		if(name=="RotaryTable_pedestal1")
			t.prop.LogicRect.height=180;
		if(name=="iphone5_pedestal")
			t.prop.LogicRect.height=pedestalHeight;
        Rect r = t.prop.LogicRect;
        posMidX = (int)priv_adjustWidthToInt(posMidX);
        r.width = priv_adjustWidthToInt((int)r.width);
        if (height > 0) r.height = height;
        if (posY >= 0) r.y = posY; else r.y = -posY - r.height+1;

        r.x = posMidX - r.width;
        Rect uvRect = t.prop.uvRect;
        m_backGroundDraw.Add(r, uvRect);

        uvRect.x = uvRect.x + uvRect.width;
        uvRect.width = -uvRect.width;

        r.x = posMidX;
        m_backGroundDraw.Add(r, uvRect);
		// The buttons sit on the outer ends of the bottom pedestal, inset by btnOffset, and take
		// its height.
		if(name=="iphone5_pedestal"){
			oneBtn.rect.x=r.x-r.width+btnOffset;
			oneBtn.rect.height=r.height;
			nineBtn.rect.x=r.x+r.width-nineBtn.rect.width-btnOffset;
			nineBtn.rect.height=r.height;
			oneBtn.rect.y=r.y;
			nineBtn.rect.y=r.y;
		}
        return (int)(posY >= 0 ? (posY + r.height) : r.y);
    }
	
	/// <summary>
	/// Single unmirrored tile at its own logic size; returns the y of its bottom edge.
	/// </summary>
	int priv_addBackground(
            int posX,
            int posY,
            string name,
            TileSprite spt)
    {
        Tile t = spt.GetTile(name);
        Rect r = t.prop.LogicRect;
        r.y = posY;
        r.x = posX;
        Rect uvRect = t.prop.uvRect;
        m_backGroundDraw.Add(r, uvRect);
        return (int)(r.height + posY);
    }
	
	/// <summary>
	/// The wheel gets 16 positions and four layers (three on the wheel sprite, one on the unit
	/// sprite). Four Rotary_table pieces go on layer 0 at positions 1, 5, 9 and 13. Their radius is
	/// half the panel width times 0.7071 (cos 45°): a 440-wide panel gives 220 × 0.7071 ≈ 155.6.
	/// </summary>
	void priv_initPanelAndItems(){
		var mgr = TextureMgr.instance();
		var spt=mgr.UnitSpt();
        m_wheelPanel = new WindmillAnim(priv_wheelRect(), (uint)(m_wheelCount * 2));
		for (int i = 0; i != 3; ++i) m_wheelPanel.AddLayer(m_wheelSprit);
		m_wheelPanel.AddLayer(spt);
        m_lightPic = new Tile[3];
		m_lightPic[0] = m_wheelSprit.FindTile("Light_black");
        m_lightPic[1] = m_wheelSprit.FindTile("Light_red");
        m_lightPic[2] = m_wheelSprit.FindTile("Light_Yellow");

        Tile newItem = m_wheelSprit.FindTile("Rotary_table");
        for (int i = 0; i != 4; ++i)
        {
            float logicSize = priv_wheelRect().width / 2;
            float radius = logicSize*0.70710677f;
			m_wheelPanel.AddItem(//只画粉红色转盘包围在钥匙外面，不画黑色空转盘的事纯粹是因为黑色转盘不好
				newItem,0,new Vector2(logicSize,logicSize),
				//4,当时最早的时候粉红色转盘层本是在黑色转盘层上面的，现在变成了粉红色转盘层在黑色转盘层下面,所以从1数起了
				(uint)(i*4+1),radius,-Mathf.PI/4);
        }
		m_wheelPanel.DisableLayer(m_hightLayer);
        m_backLightArray = new RenderRectMaker[3];
		
		m_backLightArray[0]=priv_loadLightTexture(m_lightPic[0],m_lightPic[0]);
        m_backLightArray[1]=priv_loadLightTexture(m_lightPic[1],m_lightPic[2]);
        m_backLightArray[2]=priv_loadLightTexture(m_lightPic[2],m_lightPic[1]);
		m_backLightDraw=m_backLightArray[0];
		rightLionEyes.SetVisible(false);
		leftLionEyes.SetVisible(false);
	}
	
	/// <summary>
	/// 加载上下两排灯做成的RenderRectMaker
	/// </summary>
	/// <returns></returns>
	RenderRectMaker priv_loadLightTexture(Tile lTex0, Tile lTex1){
		RenderRectMaker backLightDraw = new RenderRectMaker();
        backLightDraw.Cache.SourceGroup = lTex0.sprite;
	
        for (int i = 0; i != 4; ++i)
        {
            float lightX = (float)bgStartPos.x - (float)startLightFromCenterLength - (float)i * (float)startLightRangeDistance - lTex0.rect.width;
            float lightX2 = (float)bgStartPos.x + (float)startLightFromCenterLength + (float)i * (float)startLightRangeDistance;
            Tile t = (i % 2 != 0 ? lTex1 : lTex0);
            Tile t2 = (i % 2 != 1 ? lTex1 : lTex0);
            backLightDraw.Add(new Vector2(lightX,(float)startLightStartY), t);
            backLightDraw.Add(new Vector2(lightX2,(float) startLightStartY), t2);
        }
		return backLightDraw;
	}
	
	bool priv_loadPanelItem()
    {
        // Returns true without placing anything while the panel or data is missing, so callers
        // treat "nothing to load" as success.
        if (m_wheelPanel == null || m_wheelGameData == null || m_wheelGameData.itemsId == null) return true;

        float angleStrider = panelItemRadiuAndSize.x;
		Vector2 itemSize = new Vector2(panelItemRadiuAndSize.y, panelItemRadiuAndSize.y);
        
        // Reads exactly eight entries from itemsId. A negative category stops the loop and returns
        // false, leaving the icons already added in place.
        for (int i = 0; i != 8; ++i)
        {
            int itemId = m_wheelGameData.itemsId[i];

            int type=(int)KBN.MyItems.GetItemCategoryByItemId(itemId);
			if(type<0){
				return false;
			}
			TileById tileId = priv_getTileByItemId(itemId, -1);

            Vector2 vectorPre;
            // Fits the icon into the square while keeping its aspect ratio, then shrinks it to
            // 82%. A 200x100 tile in a 100 box becomes 100x50, then 82x41.
            if (tileId.tile.rect.width / tileId.tile.rect.height >= 1)
            {
                vectorPre.x = itemSize.x;
                vectorPre.y = vectorPre.x * tileId.tile.rect.height / tileId.tile.rect.width;
            }else
            {
                vectorPre.y = itemSize.y;
                vectorPre.x = vectorPre.y * tileId.tile.rect.width / tileId.tile.rect.height;
            }
			m_wheelPanel.AddItem(tileId.tile, tileId.isWheelGameTexture ? 2u : 3u,
				vectorPre * 0.82f,
				(uint)(i * 2), angleStrider);
        }
        return true;
    }
	
	/// <summary>
	/// findType 1 skips the wheel-game sprite, 0 skips the item sprite, and any other value tries
	/// both. The wheel sprite is searched by the plain name, then "w" plus the name, then "wg_"
	/// plus the name minus its first two characters ("ab123" gives "wg_123").
	/// </summary>
	TileById priv_getTileByItemId(int itemId, int findType)
    {
		var ret=new TileById();
		ret.isWheelGameTexture=true;
        var mgr=TextureMgr.instance();
        string findImage = mgr.LoadTileNameOfItem(itemId);

        if (findType != 1)
        {
            ret.tile = m_wheelSprit.FindTile(findImage);
            if (ret.tile != null) return ret;
            ret.tile = m_wheelSprit.FindTile("w" + findImage);
            if (ret.tile != null) return ret;
            if (findImage.Length > 2)
            {
                string strWheelID = "wg_" + findImage.Substring(2, findImage.Length - 2);
                ret.tile = m_wheelSprit.FindTile(strWheelID);
                if (ret.tile != null) return ret;
            }
        }

        if (findType != 0)
        {
			ret.isWheelGameTexture=false;
			TileSprite spt=mgr.ItemSpt();
			ret.tile=spt.GetTile(findImage);
        }
		return ret;
    }

    void priv_updateWheelRect()
    {
        m_wheelPanel.SetRect(priv_wheelRect());
    }
	
	int priv_getTokenCount(){
		MyItems inst=MyItems.instance();
		// Tokens are held as item 600 in the inventory.
		return (int)inst.countForItem(600);
	}
	
	/// <summary>
	/// Counts slots that are still 0. Without data it assumes all five are missing.
	/// </summary>
	int priv_getLessKeyCount(){
		if(m_wheelGameData==null || m_wheelGameData.keySlot==null){
			return 5;
		}else{
			int count=0;
			for(int i=0;i!=m_wheelGameData.keySlot.Length;++i){
				if(m_wheelGameData.keySlot[i]==0){ 
					++count;
				}
			}
			return count;
		}
	}
	
	void priv_updateTokenCount(){
		int tokenCount=priv_getTokenCount();
		if(tokenCount<=0){
			youOwnTokens.SetVisible(false);
		}else{
			youOwnTokens.SetVisible(true);
			youOwnTokens.txt=string.Format(KBN.Datas.getArString("WheelGame.LabelTokenAmount"),tokenCount);
		}
	}
	
	void priv_updateLessKeyCount(){
		priv_getKeysCount();
		int lessCount=priv_getLessKeyCount();
		string colorStr="\"#CFA972\"";
		// The count is inserted inside the label's gold color by closing that tag, opening white
		// for the number, and reopening gold, so only the digits turn white.
		string lessCountMsg="</color><color=\"white\">"+lessCount+"</color><color="+colorStr+">";
		lbLessKeys.txt="<color="+colorStr+">"+string.Format(KBN.Datas.getArString("WheelGame.LabelCollectKeys"),lessCountMsg)+"</color>";
	}
	bool priv_isHaveTokenTorNineDraw(){
		// A nine-draw paid fully in tokens needs nine times the single cost; without data the
		// answer is false.
		return (m_wheelGameData==null)?false:(priv_getTokenCount()>=(m_wheelGameData.costToken*9));		
	}
	/// <summary>
	/// Sets each button for token or gem payment and stores that choice in clickParam. A short
	/// nine-draw shows the missing token count and its gem price at costGems/costToken per token in
	/// integer division: cost 10 and 50 gems with 35 tokens owned means 55 missing tokens × 5 = 275
	/// gems. Finally all buttons are locked or unlocked depending on data and remaining time.
	/// </summary>
	void priv_updateButtonState(){
		var mgr = TextureMgr.instance();
		bool isHaveToken=(m_wheelGameData!=null)?(priv_getTokenCount()>=m_wheelGameData.costToken):false;
		m_buyOneCostGems.rect = new Rect(oneBtn.rect.center.x - m_buyOneCostGems.rect.width, oneBtn.rect.center.y - m_buyOneCostGems.rect.height * 0.1f,
			m_buyOneCostGems.rect.width, m_buyOneCostGems.rect.height);
		m_buyNineCostGems.rect = new Rect(nineBtn.rect.center.x - m_buyNineCostGems.rect.width, nineBtn.rect.center.y - m_buyNineCostGems.rect.height * 0.1f,
			m_buyNineCostGems.rect.width, m_buyNineCostGems.rect.height);
		//抽奖
		if (isHaveToken)
		{
			btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_Blue", TextureType.BUTTON);
			btnSpin.clickParam = false;
			m_costTxt.image = mgr.LoadTexture("RotaryTable_Token", TextureType.ICON);
			m_costTxt.txt = (m_wheelGameData == null) ? string.Empty : m_wheelGameData.costToken.ToString();

			oneBtn.changeToBlueNew(); oneBtn.clickParam = false;
			oneBtn.txt = KBN.Datas.getArString("WheelGame.button_1darw");
			oneBtn.mystyle.contentOffset = Vector2.zero;
			oneBtn.SetFont(FontSize.L);
			m_buyOneCostGems.SetVisible(false);
		}
		else
		{
			btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_Green", TextureType.BUTTON);
			btnSpin.clickParam = true;
			m_costTxt.image = mgr.LoadTexture("resource_icon_gemsorg", TextureType.ICON);
			m_costTxt.txt = (m_wheelGameData == null) ? string.Empty : m_wheelGameData.costGems.ToString();

			oneBtn.changeToGreenNew(); oneBtn.clickParam = true;
			oneBtn.txt = string.Format(KBN.Datas.getArString("WheelGame.button_buy1"), m_wheelGameData.costToken);
			oneBtn.mystyle.contentOffset = new Vector2(0, -oneBtn.rect.height * 0.25f);
			oneBtn.SetFont(FontSize.M);
			m_buyOneCostGems.txt = m_wheelGameData.costGems.ToString();
			m_buyOneCostGems.SetVisible(true);
		}

		if (priv_isHaveTokenTorNineDraw())
		{
			nineBtn.changeToBlueNew(); nineBtn.clickParam=false;
			nineBtn.txt = KBN.Datas.getArString("WheelGame.button_9draw");
			nineBtn.mystyle.contentOffset = Vector2.zero;
			nineBtn.SetFont(FontSize.L);
			m_buyNineCostGems.SetVisible(false);
		}
		else
		{
			nineBtn.changeToGreenNew(); nineBtn.clickParam = true;
			nineBtn.txt =string.Format(KBN.Datas.getArString("WheelGame.button_buy9"),m_wheelGameData.costToken*9-priv_getTokenCount());
			nineBtn.mystyle.contentOffset = new Vector2(0, -nineBtn.rect.height*0.25f);
			nineBtn.SetFont(FontSize.M);
			m_buyNineCostGems.txt = ((m_wheelGameData.costToken*9-priv_getTokenCount())*(m_wheelGameData.costGems/m_wheelGameData.costToken)).ToString();
			m_buyNineCostGems.SetVisible(true);
		}

		int leftTimeSec = MenuMgr.getInstance().MainChrom.WheelGameLeftTotalSecond;
		if (m_wheelGameData == null || leftTimeSec <= 0)
		{
			btnSpin.SetDisabled(true);
			btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
			oneBtn.SetDisabled(true); oneBtn.changeToGreyNew();
			nineBtn.SetDisabled(true); nineBtn.changeToGreyNew();
			m_menuHead.wheelGameRollStart();
		}
		else
		{
			btnSpin.SetDisabled(false);
            oneBtn.SetDisabled(false);
            nineBtn.SetDisabled(false);
			m_menuHead.wheelGameRollEnd();
		}
	}
	
	/// <summary>
	/// When isCanStart is nonzero the spin is already paid for, so it starts at once. Otherwise the
	/// player is charged; after the server accepts, the brightening starts and the automatic spin
	/// follows delayTurnTime later.
	/// </summary>
	void priv_oneRewardGameStart(object param){
		if(m_wheelGameData.isCanStart!=0)
			priv_beignOneTurnRoung();
		else if(priv_canStartRoll(param))
		{
			m_menuHead.wheelGameRollStart();
			bool isStartByGem=(bool)param;
			priv_unityNetBeginRoll(m_wheelGameData.wheelGameId,isStartByGem,
				!isStartByGem?m_wheelGameData.costToken:m_wheelGameData.costGems,
				priv_readyOneTurnRoundValid);
		}
	}
	
	void priv_readyOneTurnRoundValid(){
		priv_beginValid();
		// MonoBehaviour.Invoke looks the method up by name string, so renaming
		// priv_beignOneTurnRoung breaks this delayed call.
		Invoke("priv_beignOneTurnRoung",delayTurnTime);
	}
	
	void priv_beignOneTurnRoung(){
		// Starts from a fixed rotation so every automatic spin begins from the same Round value.
		m_wheelPanel.Round = wheelPanelARound;
		priv_turnRound(oneTurnAngleSpeed);		
	}
	
	/// <summary>
	/// All buttons are locked before paying. With enough tokens, nine times the cost is paid in
	/// tokens. Otherwise the player pays gems for the shortfall and the server is sent the player's
	/// whole token count. Too few gems opens the payment menu and restores the green buttons.
	/// </summary>
	void priv_nineRewardGameStart(object param)
    {
		if(m_wheelGameData.wheelGameId<=0)
			return;
        btnSpin.SetDisabled(true);
        var mgr = TextureMgr.instance();
        btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        oneBtn.SetDisabled(true); oneBtn.changeToGreyNew();
        nineBtn.SetDisabled(true); nineBtn.changeToGreyNew();
		m_menuHead.wheelGameRollStart();
		if(priv_isHaveTokenTorNineDraw())
			priv_unityNetBeginNineRoll(0,m_wheelGameData.costToken*9,priv_readyOneTurnRoundValid);
		else{
			int gemsCost=priv_nineRollGemsCost();
			if (Payment.instance().Gems < gemsCost)
	        {
	            MenuMgr.getInstance().PushPaymentMenu();
	            btnSpin.SetDisabled(false);
	            btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_Green", TextureType.BUTTON);
	            oneBtn.SetDisabled(false); oneBtn.changeToGreenNew();
	            nineBtn.SetDisabled(false); nineBtn.changeToGreenNew();
				m_menuHead.wheelGameRollEnd();
	        }else{
				priv_unityNetBeginNineRoll(gemsCost,priv_getTokenCount(),priv_readyOneTurnRoundValid);
			}
		}
    }
	
	int priv_nineRollGemsCost(){
		return (m_wheelGameData.costToken*9-priv_getTokenCount())*(m_wheelGameData.costGems/m_wheelGameData.costToken);
	}
	
    /// <summary>
    /// Returns false for a missing game id. A null param means the spin is already paid: the
    /// brightening starts and false is returned so no new charge is made. true means pay with gems
    /// and checks the balance first, reopening the buttons if it is too low.
    /// </summary>
    bool priv_canStartRoll(object param)
    {
		if(m_wheelGameData.wheelGameId<=0)
			return false;
        btnSpin.SetDisabled(true);
        var mgr = TextureMgr.instance();
        btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        oneBtn.SetDisabled(true); oneBtn.changeToGreyNew();
        nineBtn.SetDisabled(true); nineBtn.changeToGreyNew();

        if (param != null)
        {
            if ((bool)param)
            {
                if (Payment.instance().Gems < m_wheelGameData.costGems)
                {
                    MenuMgr.getInstance().PushPaymentMenu();
                    btnSpin.SetDisabled(false);
                    btnSpin.mystyle.normal.background = mgr.LoadTexture("RoundButton_Green", TextureType.BUTTON);
                    oneBtn.SetDisabled(false); oneBtn.changeToGreenNew();
                    nineBtn.SetDisabled(false); nineBtn.changeToGreenNew();
                    m_menuHead.wheelGameRollEnd();
                    return false;
                }
            }
        } else
        {
            priv_beginValid();
            return false;
        }
		return true;
    }
	/// <param name="gemsCost">如果大于0表示钻石购买</param>
	void priv_unityNetBeginNineRoll(int gemsCost,int tokenCost,MenuLogicDelegate okFunc)
    {
		UnityNet.WheelGameBeginNineRoll(m_wheelGameData.wheelGameId,gemsCost,tokenCost,(HashObject rewardResult) =>
            {
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rewardResult["ok"], null) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rewardResult["ok"], false))
                {
                    return;
                }
                else
                {
                    Payment.instance().SubtractGems(gemsCost);
                    MyItems.instance().subtractItem(600, tokenCost);
                    priv_updateTokenCount();
					m_wheelGameData.isCanStart=1;
					priv_wheelGameReward(9);	
					if(okFunc!=null)					
						okFunc();
				}
			},null);
    }
	void priv_unityNetBeginRoll(int wheelid,bool isGems,int cost,MenuLogicDelegate okFunc)
	{
		// The reply handler charges locally by payment type and sets isOneRoll, so the next fast
		// spin in priv_turnRound requests the single reward.
		UnityNet.WheelGameBeginRoll(m_wheelGameData.wheelGameId,isGems,isGems?m_wheelGameData.costGems:m_wheelGameData.costToken,(HashObject rewardResult)=>
			{
				if(isGems)
					Payment.instance().SubtractGems(m_wheelGameData.costGems);
				else
				{
					MyItems.instance().subtractItem(600, m_wheelGameData.costToken);
					priv_updateTokenCount();
				}				
				m_wheelGameData.isCanStart=1;
				isOneRoll=true;
                if (okFunc!=null)
				    okFunc();
			},null);
	}

	/// <summary>
	/// The spin button only charges and starts the brightening; the player must then swipe the
	/// wheel to spin it.
	/// </summary>
	void priv_tryStartRoll(object param)
    {
		if(priv_canStartRoll(param)){
			bool isStartByGem=(bool)param;
			priv_unityNetBeginRoll(m_wheelGameData.wheelGameId,isStartByGem,
				!isStartByGem?m_wheelGameData.costToken:m_wheelGameData.costGems,
				priv_beginValid);
		}
    }
	
	/// <summary>
	/// Switches the prompt to the swipe text, lights the first colored light set, resets the timer
	/// and starts the brightening step.
	/// </summary>
	void priv_beginValid(){
		tabTheChest.txt = KBN.Datas.getArString("WheelGame.LabelSwipeToSpin");
        m_backLightDraw = m_backLightArray[1];
        m_startRollTime = System.DateTime.Now;
		//第三个光斑开始后第二组开始亮 设计上的
		priv_loadLightTexture(m_lightPic[1],m_lightPic[2]);
        m_pfnUpdate = priv_updateStartValid;
	}

    /// <summary>
    /// Linear blend per channel: val 0 gives from, val 1 gives end. Blending 0.2 toward 1.0 at 0.5
    /// gives 0.6.
    /// </summary>
    Color priv_getColor(Color from, Color end, float val)
    {
        Color col;
        col.r = end.r * val + from.r * (1 - val);
        col.g = end.g * val + from.g * (1 - val);
        col.b = end.b * val + from.b * (1 - val);
        col.a = end.a * val + from.a * (1 - val);
        return col;
    }

    void priv_updateStartValid()
    {
		float totolsecond=priv_disTime();
        // SmoothStep clamps to 0..1, so once the duration has passed the colors stay fully white
        // until the step switches to waiting for a touch.
        float fRate = Mathf.SmoothStep(0, 1, totolsecond / m_beginStartColorTurnTime);
        m_itemBackgroundColor = priv_getColor(startItemBackgroundColor, Color.white, fRate);
        m_itemColor = priv_getColor(startItemColor,Color.white, fRate);

        m_wheelPanel.SetColor(m_itemBackgroundColor,0);
		m_wheelPanel.SetColor(m_itemColor,2);
		m_wheelPanel.SetColor(m_itemColor,3);

        if (totolsecond > m_beginStartColorTurnTime) m_pfnUpdate = priv_waitForTouch;
    }
	/// <summary>
	/// 获取触碰位置（逻辑坐标系）
	/// </summary>
	/// <returns></returns>
	Vector2 priv_getTouchPos(){
		Vector2 screenSize=priv_LogicScreenSize;
		// Mouse coordinates start at the bottom-left in pixels. They are scaled to logic size and
		// y is flipped to the GUI's top-left origin: on a 1080x1920 screen, mouse (540,1920) maps
		// to (320,0).
		return new Vector2(screenSize.x *Input.mousePosition.x / Screen.width, screenSize.y * (Screen.height - Input.mousePosition.y) / Screen.height);
	}
	/// <summary>
	/// 是否点击到转盘区域
	/// </summary>
	/// <returns></returns>
	bool priv_isClickOnWheel(Vector2 pos){
		// Accepts only the ring between the spin button's radius and the wheel's radius, so a
		// press on the central button never counts as a wheel touch.
		float valDist = (pos - lbWheelPanel.rect.center).magnitude;

        if (valDist > lbWheelPanel.rect.width / 2) return false;
        if(valDist < btnSpin.rect.width/2) return false;

        return true;
	}

    float priv_getCurRound(Vector2 pos)
    {
		Vector2 v = lbWheelPanel.rect.center;
        Vector2 vDir = pos - v;
        vDir.Normalize();

        // Angle measured clockwise from straight up, in -PI..PI; GUI y grows downward, hence
        // -vDir.y. A point to the right gives PI/2, one below gives PI, and one to the left gives
        // -PI/2.
        return vDir.x >= 0 ? Mathf.Acos(-vDir.y) : -Mathf.Acos(-vDir.y);
    }
	
    /// <summary>
    /// Shared between priv_checkForClickWheel and priv_waitForTouch; priv_resetStage clears it.
    /// </summary>
    bool m_isTouch = false;
    void priv_waitForTouch()
    {
		tabTheChest.alphaEnable=true;
		// Millisecond/500 is 0 or 1, so the prompt blinks fully on and off every half second.
		int a=System.DateTime.Now.Millisecond/500;
		tabTheChest.alpha=a;	
		// GetMouseButtonDown is true only in the press frame, so a flagged press is cleared on the
		// next frame. A press outside the ring stays flagged until then and is otherwise ignored.
		if(m_isTouch){
			if(Input.GetMouseButtonDown(0))
				return;
			else m_isTouch=false;
		}else if(Input.GetMouseButtonDown(0)){
			m_isTouch=true;
			Vector2 pos = priv_getTouchPos();
			if(!priv_isClickOnWheel(pos))
				return;
			m_startClickAngle = priv_getCurRound(pos);
        	m_startAngle = m_wheelPanel.Round;
        	m_touchPos = new Vector2[1]; m_touchPos[0] = pos;
			tabTheChest.alphaEnable=false;
			
			m_pfnUpdate = priv_waitForReleaseTouch;
		}
    }

    /// <summary>
    /// While held, only the last two touch samples are kept and the wheel follows the finger by the
    /// angle change since the press. On release, the spin speed comes from those two samples over
    /// one frame.
    /// </summary>
    void priv_waitForReleaseTouch()
    {
        if (Input.GetMouseButton(0))
        {
			if (m_touchPos.Length == 1)
            {
                Vector2[] touchPos = new Vector2[2];
                touchPos[0] = m_touchPos[0];
                touchPos[1] = priv_getTouchPos();
                m_touchPos = touchPos;
            }else{
				m_touchPos[0] = m_touchPos[1];
                m_touchPos[1] = priv_getTouchPos();
			}
            float angle = priv_getCurRound(m_touchPos[1]);
            m_wheelPanel.Round = angle - m_startClickAngle + m_startAngle;
            return;
        }
		
        // Released before a second sample existed means there is no speed to measure, so it goes
        // back to waiting.
        if (m_touchPos.Length <= 1)
        {
            m_pfnUpdate = priv_waitForTouch;
            return;
        }

        float angleBegin = priv_getCurRound(m_touchPos[0]);
        float angleEnd = priv_getCurRound(m_touchPos[1]);
       
        // Wraps the frame's angle change across the ±PI seam: begin 3.0 and end -3.0 differ by
        // -6.0, so end becomes 3.283 and the change is 0.283.
        if (angleEnd - angleBegin < -Mathf.PI) angleEnd += 2 *Mathf.PI;
        else if (angleEnd - angleBegin > Mathf.PI) angleEnd -= 2 *Mathf.PI;

        float angleSpeedVal = (angleEnd - angleBegin) / Time.deltaTime;
		
		//判断点击是否改变 滑动过慢并且已经反向是不处理鼠标点击事件
        if (Mathf.Abs(angleSpeedVal )< Mathf.PI/8) m_pfnUpdate = priv_waitForTouch;
        else priv_turnRound(angleSpeedVal);
    }

    float m_startAngleSpeed;
    Vector2[] m_touchPos;
    float m_startAngle;
    float m_startClickAngle;

    /// <summary>
    /// A speed under PI/2 only coasts to a stop with no prize (1.0 rad/s coasts, 15 spins). A
    /// faster spin requests the single reward if one was paid for and enters the free spin that
    /// waits for the result.
    /// </summary>
    void priv_turnRound(float angleSpeed)
    {
        m_startAngleSpeed = angleSpeed;
        m_startAngle = m_wheelPanel.Round;
        m_startRollTime = System.DateTime.Now;
        if (Mathf.Abs(angleSpeed) < Mathf.PI / 2)
        {
            m_pfnUpdate = priv_updateStopSlowly;
        } else
		{
			if(isOneRoll)
				priv_wheelGameReward(1);
			m_menuHead.wheelGameRollStart();
            m_lastSpeed = m_startAngleSpeed;
            m_pfnUpdate = priv_gotoWheelWaitForResult;
		}
    }	
	
	/// <summary>
	/// The old results are cleared so the spin waits for this reply. isOneRoll is cleared so each
	/// payment requests a reward once.
	/// </summary>
	void priv_wheelGameReward(int wheelCount){
		isOneRoll=false;
		m_wheelGamePrize=null;
		wheelGameNineDatas=null;
		UnityNet.WheelGameReward(m_wheelGameData.wheelGameId,wheelCount,priv_onRecvWheelGameReward,priv_onWheelGameRewardError);
	}
	
    /// <summary>
    /// Constant deceleration to zero at gm_stopTime: angle = v·t·(1 − t/(2T)). With v=1 and T=1.5
    /// the wheel travels 0.75 rad. priv_waitForTouch runs too, so the player can grab the coasting
    /// wheel.
    /// </summary>
    void priv_updateStopSlowly()
    {
		float totolSecond=priv_disTime();
        if (totolSecond>= gm_stopTime) 
			m_pfnUpdate = priv_waitForTouch;
		else
        {
            float round = m_startAngleSpeed * totolSecond * (1.0f - totolSecond * 0.5f / gm_stopTime);
            m_wheelPanel.Round = round + m_startAngle;
            priv_waitForTouch();
        }
    }      
	
	float m_lastSpeed;
	WheelGamePrize m_wheelGamePrize;
	
	/// <summary>
	/// Overwritten by priv_getStopDistance with the time the final deceleration needs.
	/// </summary>
	public float m_stopOnItemTime=2.0f;
    /// <summary>
    /// The speed moves linearly from the swipe speed to ±gm_minSpeed over gm_waitMinTime, then
    /// holds there. Rotation uses the average of this frame's and last frame's speed. Starting at
    /// 15 with minimum PI and 2 s, the speed at 1 s is about 9.07. m_isCanStop false keeps the
    /// countdown from resetting mid-spin.
    /// </summary>
    void priv_gotoWheelWaitForResult()
    {
		m_isCanStop = false;
		priv_updateLightState();
		float totalSec=priv_disTime();

        float lastSpeed;

        if (totalSec > gm_waitMinTime)
        {
            if (m_startAngleSpeed < 0)
                lastSpeed = -gm_minSpeed;
            else lastSpeed = gm_minSpeed;
        } else {
			float minusVal=(m_startAngleSpeed<=0)?-gm_minSpeed:gm_minSpeed;
			lastSpeed=m_startAngleSpeed+(minusVal-m_startAngleSpeed)*totalSec/gm_waitMinTime;
		}
		
		float halfAngleSpeed = (m_lastSpeed + lastSpeed) * Time.deltaTime * 0.5f;
        m_lastSpeed = lastSpeed;
        m_wheelPanel.Round = m_wheelPanel.Round + halfAngleSpeed;

        // Stopping begins only after a result has arrived and the minimum wait has passed; until
        // then the wheel keeps turning at minimum speed.
        if (m_wheelGamePrize != null || wheelGameNineDatas!=null)
        {
            if (totalSec > gm_waitMinTime)
            {
                m_startAngleSpeed = m_lastSpeed;
                m_startAngle = m_wheelPanel.Round;
                int rndPos = priv_getStopPos();

				KBN._Global.Log("stopPos:"+rndPos);
                priv_getStopDistance(m_lastSpeed, rndPos);
                m_startRollTime = System.DateTime.Now;
                m_pfnUpdate = priv_tryStop;
            }
        }
    }
	/// <summary>
	/// [1] holds the entry speed and [0] the deceleration coefficient used by priv_tryStop.
	/// </summary>
	float[] priv_stopParam;
	public float gm_stopTime=1.5f;
	public float gm_minSpeed=Mathf.PI;
	public float gm_waitMinTime=2.0f;
	/// <summary>
	/// Rotation is (v + a·t)·t from the stop start, which ends exactly at the target with zero
	/// speed. When the time is up, t is clamped so the final angle is exact, the Winning highlight
	/// is shown on the stop slot, and the review step begins.
	/// </summary>
	private void priv_tryStop()
    {
		priv_updateLightState();
		float totolsecond=priv_disTime();
        if (totolsecond >= m_stopOnItemTime)
        {
			m_startRollTime = System.DateTime.Now;
            totolsecond=m_stopOnItemTime;
			m_wheelPanel.Clear(m_hightLayer);
            Tile itemTex = m_wheelSprit.FindTile("Winning");
            if (itemTex != null)
            {
                int rndPos = priv_getStopPos();
                m_wheelPanel.AddItem(
                    itemTex,(uint)m_hightLayer, 
                    new Vector2(lightSize, lightSize), (uint)(rndPos * 2),
					lightRadius, 0);
                m_wheelPanel.EnableLayer(m_hightLayer);
            }
            m_pfnUpdate = priv_updateWaitForReview;
        }
        float angle = (priv_stopParam[1] + (priv_stopParam[0] * totolsecond) ) * totolsecond;
        m_wheelPanel.Round = m_startAngle + angle;
    }
	
	public float gm_waitForReviewTime=1.0f;
	/// <summary>
	/// Fades the wheel back to the resting colors over gm_waitForReviewTime. It then hides the
	/// highlight, stops stepping, and opens the popup that matches rollType from a prize-sized
	/// rectangle near the wheel.
	/// </summary>
	void priv_updateWaitForReview(){
		priv_updateLightState();
		float totolsecond=priv_disTime();
        if (totolsecond < gm_waitForReviewTime)
        {
            float rate = Mathf.SmoothStep(0, 1, totolsecond / gm_waitForReviewTime);
            m_itemBackgroundColor = priv_getColor(Color.white,startItemBackgroundColor, rate);
            m_itemColor = priv_getColor(Color.white,startItemColor, rate);

            m_wheelPanel.SetColor( m_itemBackgroundColor,0);
			m_wheelPanel.SetColor( m_itemColor,2);
			m_wheelPanel.SetColor( m_itemColor,3);
        }
        else
        {
            m_wheelPanel.DisableLayer(m_hightLayer);
            m_pfnUpdate = null;
            Rect lightRect = new Rect();

            lightRect.x = lbWheelPanel.rect.center.x - panelItemRadiuAndSize.y * 0.5f;
            lightRect.width = panelItemRadiuAndSize.y;
            lightRect.y = lbWheelPanel.rect.center.x - panelItemRadiuAndSize.x-panelItemRadiuAndSize.y*0.5f;
            lightRect.height = panelItemRadiuAndSize.y;
			if(rollType==1)
                priv_popOneRollMenu(lightRect);
			else if(rollType==3)
                priv_popNineRollMenu(lightRect);
        }
	}
	/// <summary>
	/// Results of a nine-draw in reply order. wheelGameNineKeys holds the entries that carry
	/// key-slot data; priv_oneByOneSetKeysData takes them one at a time.
	/// </summary>
	public List<WheelGamePrize> wheelGameNineDatas;
	public List<WheelGamePrize> wheelGameNineKeys=new List<WheelGamePrize>();
	void priv_getKeysCount()
	{
		m_haveKeyCount.txt="x "+wheelGameNineKeys.Count;
	}
	
	/// <summary>
	/// The popup gets every result id and the first prize's tile. Its callback queues the key
	/// prizes, sets their flight start to the key-count label, and calls priv_resetStage, which
	/// begins the first key's animation.
	/// </summary>
	void priv_popNineRollMenu(Rect startRect){
		var menuMgr = MenuMgr.getInstance();
		GambleChestPopMenu.GambleParam param = new GambleChestPopMenu.GambleParam();
		param.from=startRect;
		
		param.ids = new UnityScript.Lang.Array();
		param.standard=1;
		param.gameType = 2;
		for(int i=0;i<wheelGameNineDatas.Count;i++){
			param.ids.Add(wheelGameNineDatas[i].itemid);
		}
		param.tile=priv_getTileByItemId(wheelGameNineDatas[0].itemid,-1).tile;
		param.callBack=delegate{
			m_moveKeyStartRect=m_haveKeyCount.rect;
			wheelGameNineKeys.Clear();
			for(int i=0;i<wheelGameNineDatas.Count;i++){
				if(wheelGameNineDatas[i].keyslot!=null && wheelGameNineDatas[i].keyslot.Length>0){
					wheelGameNineKeys.Add(wheelGameNineDatas[i]);
				}
			}
			priv_getKeysCount();
			priv_resetStage();
		};
		menuMgr.PushMenu("GambleChestPopMenu",param,"trans_immediate");
	}
	
	/// <summary>
	/// The start rectangle is converted to 640x960 space for the popup. A non-key prize (reward
	/// type 1) ends in a reset. A key (type 0) flies from the popup's target rect to its lock.
	/// </summary>
	void priv_popOneRollMenu(Rect startRect)
    {
		var menuMgr = MenuMgr.getInstance();
		
        var param = new WheelGameChestPopMenu.WheelGameParam();
        param.from = priv_localRectToLogicRect(startRect);
        param.id = m_wheelGamePrize.itemid;
        param.tile = priv_getTileByItemId(param.id, -1).tile;
        if (m_wheelGamePrize.itemid != 2401)
        {
        	param.rewardType=1;//大奖类型
            param.callBack = delegate{this.m_pfnUpdate = priv_recvItemId;};
        } else{
        	param.rewardType=0;//NORMAL
            param.callBack = delegate{
				var menu =menuMgr.getMenu("WheelGameChestPopMenu", false) as WheelGameChestPopMenu;
				if(menu!=null)
					this.m_moveKeyStartRect = menu.TargetRect;
				this.m_pfnUpdate = priv_recvItemId;
			};
        }
        SoundMgr.instance().PlayEffect("Kbn_wheel_win2", "Audio/WheelGame/");
        menuMgr.PushMenu("WheelGameChestPopMenu", param, "trans_immediate");
    }
	
	/// <summary>
	/// Returns null for any rollType other than 1 or 3.
	/// </summary>
	WheelGamePrize priv_getCurWheelGamePrize(){
		WheelGamePrize curPrize=null;
		if(rollType==1)
			curPrize=m_wheelGamePrize;
		else if(rollType==3)
			curPrize=wheelGameNineDatas[0];
		return curPrize;
	}

    /// <summary>
    /// For a key, the lock to animate is the first slot that differs between the old and new slot
    /// arrays: [1,0,0,0,0] to [1,1,0,0,0] gives slot 1. The slot is found before keySlot is
    /// replaced, because after that the arrays would match.
    /// </summary>
    void priv_recvItemId()
    {
        m_wheelPanel.DisableLayer(m_hightLayer);
        m_pfnUpdate = null;
        if (m_wheelGamePrize.itemid != 2401) priv_resetStage();
        else
        {
            m_openKeySlotIdx = priv_getActiveLock(m_wheelGameData.keySlot, m_wheelGamePrize.keyslot);
            m_moveKey = m_wheelSprit.FindTile("wi2401");
            Tile lockTile = m_wheelSprit.FindTile("Keyhole");
            m_moveKeyEndRect = priv_getKeyPosRect(m_openKeySlotIdx, new Vector2(lockTile.prop.LogicRect.width, lockTile.prop.LogicRect.height), m_wheelGamePrize.keyslot.Length);
            m_wheelGameData.keySlot = m_wheelGamePrize.keyslot;
            m_startRollTime = System.DateTime.Now;
            m_pfnUpdate = priv_moveKeyToLock;
        }
    }

	private Rect m_moveKeyStartRect;
	private Rect m_moveKeyEndRect;
	private int m_openKeySlotIdx;
	private Tile m_moveKey;
	
	/// <summary>
	/// Moves and resizes the key from its start rect to the lock rect with SmoothStep over
	/// m_moveKeyTime. At the end it redraws with the new slots, starts the lock-color fade and
	/// refreshes the missing-key label.
	/// </summary>
	void priv_moveKeyToLock(){
		float totalSecond=priv_disTime();
        if (totalSecond > m_moveKeyTime)
        {
            m_moveKey = null;
            SoundMgr.instance().PlayEffect("Kbn_openLock", "Audio/WheelGame/");
            priv_loadCtrl();
			m_startRollTime=System.DateTime.Now;
			m_pfnUpdate=priv_updateKeyColor;
            priv_updateLessKeyCount();
        }
        else
        {
            float rate = Mathf.SmoothStep(0, 1, totalSecond / m_moveKeyTime);
            Rect rMove = new Rect(
                m_moveKeyStartRect.x * (1 - rate) + m_moveKeyEndRect.x * rate,
                m_moveKeyStartRect.y * (1 - rate) + m_moveKeyEndRect.y * rate,
                m_moveKeyStartRect.width * (1 - rate) + m_moveKeyEndRect.width * rate,
                m_moveKeyStartRect.height * (1 - rate) + m_moveKeyEndRect.height * rate);
            m_moveKey.rect = rMove;
        }
    }
	
	private float m_moveKeyTime=1.0f,
				 m_moveDoorTime=0.7f;
	/// <summary>
	/// Redraws the whole background each frame with the newly filled lock blended from white toward
	/// m_openKeyColor. Afterwards, a prize of 0 or less resets the stage; otherwise the chest door
	/// opens.
	/// </summary>
	void priv_updateKeyColor(){//更新
		float totalSecond=priv_disTime();
		if(totalSecond>m_moveDoorTime){
			if (m_wheelGamePrize.prize <= 0)
            {
                priv_resetStage(); return;
            }
            m_startRollTime=System.DateTime.Now;
			SoundMgr.instance().PlayEffect("Kbn_openTrunk", "Audio/WheelGame/");
			m_pfnUpdate=priv_updateDoorDistance;
		}else{
			float rate = Mathf.SmoothStep(0, 1, totalSecond / m_moveKeyTime);
			Color lockCol=priv_getColor(Color.white,m_openKeyColor,rate);
			priv_loadCtrlByLastKeyAndMulColor(m_openKeySlotIdx,lockCol);
		}
	}
	
	/// <summary>
	/// The door gap grows up to half the key-area height. Then the chest prize popup (reward type
	/// 2) opens from a 128x128 square around the chest center, converted to 640x960 space.
	/// </summary>
	void priv_updateDoorDistance(){
		float totalSecond=priv_disTime();
		if(totalSecond>m_moveDoorTime){
			Vector2 CompCenter=m_keyArea.rect.center;
			var param = new WheelGameChestPopMenu.WheelGameParam();
            param.from = priv_localRectToLogicRect(new Rect(CompCenter.x-64,CompCenter.y-64, 128, 128));
            param.id = m_wheelGamePrize.prize;
		    param.rewardType=2;
            param.callBack = delegate 
			{  
				this.m_pfnUpdate = priv_recvPrizeId;
			};
			param.tile=priv_getTileByItemId(param.id,-1).tile;
            SoundMgr.instance().PlayEffect("Kbn_openTrunk_SuperGlow", "Audio/WheelGame/");
            
			var menuMgr = MenuMgr.getInstance(); 
            menuMgr.PushMenu("WheelGameChestPopMenu", param, "trans_immediate");
		}else{
			float rate=Mathf.SmoothStep(0,1,totalSecond/m_moveKeyTime);
			m_doorDistance=rate*m_keyArea.rect.height*0.5f;
			priv_loadCtrl();
		}
	}
	
	/// <summary>
	/// The prize is added to the local inventory and every key slot is emptied, so the next round
	/// starts with no keys. Colors, prompt and door gap are restored before the reset.
	/// </summary>
	void priv_recvPrizeId(){
		m_pfnUpdate = null;
        var mgr = MyItems.instance();
		mgr.AddItem(m_wheelGamePrize.prize);
		for(int i=0;i!=m_wheelGameData.keySlot.Length;++i){
			m_wheelGameData.keySlot[i]=0;
		}
		m_itemBackgroundColor=startItemBackgroundColor;
		m_itemColor=startItemColor;
		tabTheChest.txt = KBN.Datas.getArString("WheelGame.LabelTapTheChest");
		m_doorDistance=startDoorDistance;
		priv_drawDoor();
		priv_setKeysColor(-1,Color.white);
		priv_resetStage();	
	}
	
	/// <summary>
	/// In nine-draw mode this takes the next queued key into m_wheelGamePrize and starts its
	/// animation, returning true so priv_resetStage stops early. Each key therefore runs the
	/// key-flight, color and door steps before the next reset takes the following one.
	/// </summary>
	bool priv_oneByOneSetKeysData(){
		if(rollType==3 && wheelGameNineKeys.Count > 0){
			m_wheelGamePrize = wheelGameNineKeys[0];
			wheelGameNineKeys.RemoveAt(0);
			m_pfnUpdate = priv_recvItemId;
			return true;
		}
		return false;
	}

    /// <summary>
    /// Full return to idle: lights off, background rebuilt, prize layers 2 and 3 cleared and filled
    /// again from data, buttons re-evaluated, and slot or chest taps enabled.
    /// </summary>
    void priv_resetStage()
    {
		if(priv_oneByOneSetKeysData())
			return;
		m_isCanStop=true;
		m_isTouch=false;
		m_lastClickIdx=-1;
		m_itemBackgroundColor=startItemBackgroundColor;
		m_itemColor=startItemColor;
		tabTheChest.txt = KBN.Datas.getArString("WheelGame.LabelTapTheChest");
		m_doorDistance=startDoorDistance;
        m_backLightDraw = m_backLightArray[0];
		rightLionEyes.SetVisible(false);
		leftLionEyes.SetVisible(false);
		priv_loadCtrl();
		m_wheelPanel.Clear(2);
		m_wheelPanel.Clear(3);
		
		m_wheelPanel.SetColor(startItemBackgroundColor,0);
		m_wheelPanel.SetColor(startItemColor,2);
		m_wheelPanel.SetColor(startItemColor,3);
		priv_updateLessKeyCount();
		priv_updateButtonState();
		priv_loadPanelItem();
		m_pfnUpdate = priv_checkForClickWheel;
    }

    /// <summary>
    /// Compares only the common length and returns -1 when no slot changed.
    /// </summary>
    int priv_getActiveLock(int[] beforKeyIdx, int[] afterKeyIdx)
    {
        int maxLen = Math.Min(beforKeyIdx.Length , afterKeyIdx.Length  );
        for (int i=0;i!=maxLen;++i)
        {
            if (beforKeyIdx[i] != afterKeyIdx[i]) return i;
        }

        return -1;
    }

    /// <summary>
    /// Places slots on an ellipse that fits the key area, clockwise from straight up (x from sin, y
    /// from -cos). With the first slot at 0° and a 200x200 area centered at (320,760), slot 0 lands
    /// at (320,660).
    /// </summary>
    Rect priv_getKeyPosRect(int idx, Vector2 size, int slotCnt)
    {
        float angle = priv_getKeyPosQuat(idx, slotCnt);

        float x = (float)Math.Sin(angle) * m_keyArea.rect.width / 2 + m_keyArea.rect.center.x;
        float y = (float)-Math.Cos(angle)*m_keyArea.rect.height/2+m_keyArea.rect.center.y;

        return new Rect(x-size.x*0.5f, y-size.y*0.5f, size.x,size.y );
    }

    float priv_getKeyPosQuat(int idx, int slotCnt)
    {
        float angle =cfg_firstKeyAngle * Mathf.Deg2Rad;
        // Slots are spread evenly around the circle: with 5 slots each one is 72° past the
        // previous, starting at cfg_firstKeyAngle.
        return angle + (float)(idx * 2 * Mathf.PI / slotCnt);
    }

    /// <summary>
    /// Seconds since m_startRollTime, in wall-clock time.
    /// </summary>
    float priv_disTime() { return (float)((System.DateTime.Now - m_startRollTime).TotalMilliseconds * 0.001f); }

    /// <summary>
    /// Uses the server's slot if it holds the won item. Otherwise it uses the first slot with that
    /// item id, and falls back to the server's slot if none matches.
    /// </summary>
    int priv_getStopPos()
    {
        WheelGamePrize prize = priv_getCurWheelGamePrize();
				if (m_wheelGameData.itemsId[prize.slot] == prize.itemid) return prize.slot;

        for (int i=0;i!=m_wheelGameData.itemsId.Length;++i)
            if (m_wheelGameData.itemsId[i] == prize.itemid) return i;
        return prize.slot;
    }
	/// <summary>
	/// The target angle puts the chosen slot under the pointer, plus a random offset of up to ±0.35
	/// of a slot. The current rotation is subtracted and a full turn added when the distance would
	/// be under one turn. With speed v and distance d, the stop time is T = 2d/v and a = −v²/(4d),
	/// so the speed reaches zero at T: v=PI and d=3PI give T=6 s and a=−PI/12.
	/// </summary>
	void priv_getStopDistance(float lastSpeed, int rndPos )
    {
        float anglePer = 1.0f;
        float rndAngle = UnityEngine.Random.value * 0.7f - 0.35f;
        float angleDist = ((float)m_wheelCount - (float)rndPos + rndAngle) * anglePer * 2 * Mathf.PI / m_wheelCount;
        
            if (lastSpeed >= 0)
            {
                angleDist -= m_startAngle; if (angleDist < 2 * Mathf.PI) angleDist += 2 * Mathf.PI;
            } else
            {
                angleDist -= m_startAngle; if (angleDist < 2 * -Mathf.PI) angleDist += 2 * -Mathf.PI;
            }
        priv_stopParam = new float[3];
        priv_stopParam[1] = lastSpeed;
        m_stopOnItemTime = 2.0f * angleDist / (float)lastSpeed;        //solve((v0+x*v)*x/2=distAngle)
        priv_stopParam[0] = -(lastSpeed * lastSpeed) / (4 * angleDist);
										KBN._Global.Log("abc:"+priv_stopParam[0]+","+priv_stopParam[1]);
    }
    /// <summary>
    /// The slot index under the pointer is taken from Round, and its parity picks light set 1 or 2.
    /// Each change plays a click, and odd slots show the lion eyes. Round 1.0 with 8 slots gives
    /// index 1, so set 2 is used and the eyes show.
    /// </summary>
    void priv_updateLightState()
    {
        int idx = (int)(m_wheelPanel.Round * m_wheelCount / (2 * Mathf.PI));
        int idx2 = idx % 2;
        RenderRectMaker backup = m_backLightDraw;
        m_backLightDraw = m_backLightArray[idx2+1];
        if ((backup != m_backLightDraw)) SoundMgr.instance().PlayEffect("Kbn_wheel_pinClick", "Audio/WheelGame/");
		//显示左右两个小人的眼珠子
		rightLionEyes.SetVisible( ((idx2==0) ? false : true) );
		leftLionEyes.SetVisible(( (idx2==0) ? false : true));
    }

    /// <summary>
    /// Scales a rect from the current logic size into the 640x960 space the popups expect: with a
    /// 720-wide logic screen, x=360 becomes 320.
    /// </summary>
    Rect priv_localRectToLogicRect(Rect ir)
    {
        Rect or = new Rect();
        Vector2 logicSize  = priv_LogicScreenSize;
        or.x=(640 / logicSize.x)*ir.x;
        or.y = (960 / logicSize.y) * ir.y;
        or.width = (640 / logicSize.x) * ir.width;
        or.height = (960 / logicSize.y) * ir.height;
        return or;
    }
	
	/// <summary>
	/// 根据不同分辨率屏幕修正界面上的坐标
	/// </summary>
	void setUIRect(){
        Vector2 logicSize  = priv_LogicScreenSize;
		if (adapterIphoneX){
			m_top.rect.height=IphoneXTopFrameHeight(logicSize.y);
			m_bottom.rect.height=IphoneXBottomFrameHeight(logicSize.y);
			int topFrameHeight=(int)m_top.rect.height;
			bgStartPos.y = 80 + topFrameHeight;//大panel移动位置
			ladyStartPos.y = 190 + topFrameHeight;
			// The pedestal stack ends above the bottom frame, the top frame and iphineXOffsetY.
			testYPos = (int)(logicSize.y - m_bottom.rect.height-m_top.rect.height-iphineXOffsetY);
			int offsetY = testYPos - 960;
			int panelOffsetY = offsetY - iphoneXWheelPanelY;
			m_menuHead.rect.y = 0+topFrameHeight;//菜单头移动
			frameTop.rect.y = 75+topFrameHeight;//frame移动位置
			timeLeftToSpin.rect.y= 95+topFrameHeight;//time,want,tap标签移动位置
			youOwnTokens.rect.y=1362-topFrameHeight;//you own Token移动
			bottomLabel.rect.y=1024+topFrameHeight;
			tabTheChest.rect.y = 126+topFrameHeight;
			startLightStartY=180+topFrameHeight;//两条侧灯影响
			lbLessKeys.rect.y=891+offsetY;//收集与展示数字的标签
			btnSpin.rect.y=330+offsetY;//spin背景btn
			leftLionEyes.rect.y=610+offsetY;//狮子所脸位置
			rightLionEyes.rect.y=610+offsetY;
			m_keyArea.rect.y=660+offsetY;	//boxbkg
			lbWheelPanel.rect=new Rect(198,182+panelOffsetY,440,440);//轮盘区域背景透明
			m_spinTxt.rect.y=365+panelOffsetY;
			m_costTxt.rect.y=400+panelOffsetY;//跟spin字和宝石跟着panle走
			topPointer.rect.y=158+panelOffsetY;
			panelItemRadiuAndSize = new Vector2(155,100);
			lightSize=220;
			m_keyArea.rect.x = 320;//box
			lbLessKeys.rect.x = 254;
			m_spinTxt.rect.x = 377;
			m_costTxt.rect.x = 377;
			bgStartPos.x =420;//底图x位置
			timeLeftToSpin.rect.x = 220;
			tabTheChest.rect.x = 220;//Label位置
			topPointer.rect.x = 390;
			m_haveKeyCount.rect.x = 540;
			
		}else{
			// The large-resolution layout uses a fixed pedestal end of 880 and a smaller 380 wheel
			// shifted right by X_Offset.
			if (KBN._Global.IsLargeResolution())
	        {
				
				testYPos = 880;

				m_keyArea.rect.y = 580; 	//中央宝箱区域
				lbWheelPanel.rect = new Rect(228+X_Offset, 182, 380, 380);//轮盘区域背景透明
				panelItemRadiuAndSize = new Vector2(140, 70);//摆在轮盘内的宝箱
				lbLessKeys.rect.y = 810;
				m_spinTxt.rect.y = 340;
				m_costTxt.rect.y = 375;
				lightSize=180;
				leftLionEyes.rect.y=530;
				rightLionEyes.rect.y=530;
				m_keyArea.rect.x = 320+X_Offset;
				lbLessKeys.rect.x = 254+X_Offset;
				m_spinTxt.rect.x = 377+X_Offset;
				m_costTxt.rect.x = 377+X_Offset;
				bgStartPos.x = 420+X_Offset;
				timeLeftToSpin.rect.x = 220+X_Offset;
				tabTheChest.rect.x = 220+X_Offset;//Label位置
				topPointer.rect.x = 390+X_Offset;
				leftLionEyes.rect.x = 195+X_Offset;
				rightLionEyes.rect.x = 610+X_Offset;
				m_haveKeyCount.rect.x = 540+X_Offset;
				
				
	            timeLeftToSpin.rect.y= 95;
				youOwnTokens.rect.y=1362;
				btnSpin.rect.y=330;
				bottomLabel.rect.y=1024;
				tabTheChest.rect.y = 126;
				topPointer.rect.y=158;
				
	        }else{ 

				// The default layout ends the pedestal stack pedestalHeight above the screen
				// bottom, leaving room for the bottom strip and its buttons.
				testYPos =(int)(logicSize.y-pedestalHeight);

				int offsetY = testYPos - 960;
				int panelOffsetY = otherWheelPanelY;
				lbWheelPanel.rect=new Rect(198,182+panelOffsetY,440,440);
				m_spinTxt.rect.y=365+panelOffsetY;
				m_costTxt.rect.y=400+panelOffsetY;//跟spin字和宝石跟着panle走
				btnSpin.rect.y=330+panelOffsetY;
				topPointer.rect.y=158+panelOffsetY;
				m_keyArea.rect.y=660+offsetY;	//boxbkg
				panelItemRadiuAndSize = new Vector2(155, 100);//摆在轮盘内的宝箱
				lbLessKeys.rect.y = 891+offsetY;
				lightSize=220;
				leftLionEyes.rect.y=610+offsetY;//狮子所脸位置
				rightLionEyes.rect.y=610+offsetY;
				timeLeftToSpin.rect.y= 95;//time,want,tap标签移动位置
				youOwnTokens.rect.y=1362;//you own Token移动
				bottomLabel.rect.y=1024;
				tabTheChest.rect.y = 126;
				
				//box左右移动
				m_keyArea.rect.x = 320;
				lbLessKeys.rect.x = 254;
				m_spinTxt.rect.x = 377;
				m_costTxt.rect.x = 377;
				bgStartPos.x = 420;
				timeLeftToSpin.rect.x = 220;
				tabTheChest.rect.x = 220;//Label位置
				topPointer.rect.x = 390;
				leftLionEyes.rect.x = 195;
				rightLionEyes.rect.x = 610;
				m_haveKeyCount.rect.x = 540;
			}
			
			// Values shared by both non-iPhone X layouts, applied after either branch.
			bgStartPos.y = 80;//大panel移动位置
			ladyStartPos.y = 190;
			m_menuHead.rect.y = 0+0;//菜单头移动
			frameTop.rect.y = 80+0;//frame移动位置
			startLightStartY=180+0;
		}
	}
	/// <summary>
	/// Setting isCanStart to 0 marks the payment as used. In both modes non-key prizes go into the
	/// local inventory right away, while 2401 keys are left for the key animation. A non-null
	/// m_wheelGamePrize or wheelGameNineDatas lets priv_gotoWheelWaitForResult start stopping.
	/// </summary>
	internal void priv_onRecvWheelGameReward(HashObject rewardResult){
		rollType=KBN._Global.INT32(rewardResult["type"]);
		if(rollType==3){
			m_wheelGameData.isCanStart=0;
			wheelGameNineDatas=new List<WheelGamePrize>();
			var datas=(object[])KBN._Global.GetObjectValues(rewardResult["rewards"]);
			for(int i=0;i<datas.Length;i++){
				var temp=new WheelGamePrize();
				JasonReflection.JasonConvertHelper.ParseToObjectOnce(temp,datas[i] as HashObject);
				wheelGameNineDatas.Add(temp);
				if(temp.itemid!=2401){
					MyItems mgr = MyItems.instance();
          	 	mgr.AddItem(temp.itemid);
				}
			}
		}else{
			m_wheelGameData.isCanStart=0;
			WheelGamePrize temp=new WheelGamePrize();
			JasonReflection.JasonConvertHelper.ParseToObjectOnce(temp,rewardResult);
			m_wheelGamePrize=temp;
			if(m_wheelGamePrize.itemid!=2401){
				MyItems mgr = MyItems.instance();
          	 	mgr.AddItem(m_wheelGamePrize.itemid);
			}	
		}
	}
	/// <summary>
	/// Shows the server's error message and closes this menu when the player presses OK.
	/// </summary>
	internal void priv_onWheelGameRewardError(string errMsg, string errCode) {
		ErrorMgr.instance().PushError("", errMsg, false, KBN.Datas.getArString("Common.OK_Button"),
			new System.Action(() => { 
				MenuMgr mgr = MenuMgr.getInstance();
				mgr.PopMenu("WheelGameMenu");
			}));
	}
	/// <summary>
	/// 点击Button返回
	/// </summary>
	internal void OnBackClicked()
    {
        MenuMgr mgr = MenuMgr.getInstance();
        mgr.PopMenu("WheelGameMenu");
    }
	/// <summary>
	/// 九次轮盘动效结束,做弹出框事件(如果有幸运钥匙的话;玩法：在按行检查否有钥匙)
	/// </summary>
	internal void OnNineRollPopOver(){
		m_moveKeyStartRect=m_haveKeyCount.rect;
		wheelGameNineKeys.Clear();
		for(int i=0;i<wheelGameNineDatas.Count;i++){
			if(wheelGameNineDatas[i].keyslot!=null && wheelGameNineDatas[i].keyslot.Length>0){
				wheelGameNineKeys.Add(wheelGameNineDatas[i]);
			}
		}
		priv_getKeysCount();
		priv_resetStage();	
	}
	/// <summary>
	/// Switches the state machine to the step that follows a prize popup and returns that step.
	/// </summary>
	internal MenuLogicDelegate SetUpdateToRecvItemId(){
		return m_pfnUpdate = priv_recvItemId;	
	}
	internal MenuLogicDelegate SetUpdateToRecvPrizeId(){
		return m_pfnUpdate = priv_recvPrizeId;
	}
}

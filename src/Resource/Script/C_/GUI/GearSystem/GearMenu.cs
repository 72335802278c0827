/*
 * Runs the knight equipment screen: a header bar, a two-tab control (equipment and equipment info)
 * and an optional loading indicator. Init hands the serialized widgets to the GearItems singleton,
 * clones the header and sets up the tabs. OnPush then reads the knight ID and entry mode, selects
 * the current knight in GearData and passes the ID to the tabs. Update and DrawItem drive the
 * header, tabs and loading label every frame. Notifications toggle the loading label, refresh the
 * info tab after some menus close, and open the share popup. OnPop stores the selected tab, and
 * OnPopOver tears down the header and shared state.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class GearMenu : Menu {

	public MenuHead baseMenuHead;
	public TabControl tabControl;
    private MenuHead mMenuHead;

    public GearScrollViewItem item;
    public Button backgroundButton;
    public Label weaponImage;
    public StarLevel star;
    public StoneItem stoneItem;
    public Label number;
    public FlashLabel flash;

    private LoadingLabelImpl loadingLabel = null;
   
    public  ArcSelectControl arcSelectControl;
	
    public override void Init()
	{
		base.Init();
		
        InitGearItems();
        InitBackground();
		InitMenuHead();
		InitTabControl();
		
		canBeBottom = true;
        loadingLabel = null;
	}

    private void InitGearItems()
    {
        // The singleton receives this menu's inspector-assigned widgets, and its Init is called
        // only after every field has been set.
        GearItems.Instance().item = item;
        GearItems.Instance().backgroundButton = backgroundButton;
        GearItems.Instance().weaponImage = weaponImage;
        GearItems.Instance().stoneItem = stoneItem;
        GearItems.Instance().star = star;
        GearItems.Instance().number = number;
        GearItems.Instance().flash = flash;
        GearItems.Instance().Init();
        
    }

    //标签页监听事件函数
	private void InitTabControl()
	{
        // Callbacks are assigned before Init and the toolbar names after it; tab 0 is the
        // equipment tab and tab 1 the info tab, matching the indexes cast in handleNotification
        // and OnTopMenuChanged.
        tabControl.OnSetTitle = SetTitle;
		tabControl.OnTabChanged = TabChanged;
		tabControl.Init();
		tabControl.ToolBarNames = new string[] { 
            Datas.getArString("Common.KnightEquipTab"),
            Datas.getArString("Common.KnightEquipInfoTab")
		};
	}
    /// <summary>
    /// Both background initialisers replace bgMiddleBodyPic with a tiled texture; InitBackground
    /// picks the general wood one at start-up.
    /// </summary>
    public override void InitGearEquipmentBackground()
    {
        Texture2D tt = TextureMgr.instance().LoadTexture("gearMenuBack", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(tt, "gearMenuBack");
    }
    public override void InitGearGeneralBackground()
    {
        Texture2D tt = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(tt, "ui_bg_wood");

    }
    private void InitBackground()
    {
        // Opaque white, so the menu is drawn without tint.
        m_color = new Color(1, 1, 1, 1);
        InitGearGeneralBackground();
    }

    private void InitMenuHead()
    {

        // The header is a copy of the baseMenuHead template, so edits to its rect and title leave
        // the template alone; OnPopOver destroys this copy.
        mMenuHead = (MenuHead)UnityEngine.Object.Instantiate(baseMenuHead);
        mMenuHead.Init();
        mMenuHead.rect.height = 150F;

        // The left header button pops this menu off the menu stack.
        mMenuHead.leftHandler = new Action(menuLeftHandler);

        mMenuHead.l_title.rect.x = 82.4f;
        mMenuHead.l_title.rect.width = 400;
    }


	private void menuLeftHandler()
    {
        MenuMgr.getInstance().PopMenu(string.Empty);
    }

    /// <summary>
    /// Returns whichever of the back or left header buttons is visible, checking back first, and
    /// null if neither is.
    /// </summary>
    private Button priv_activeCloseButton
    {
        get
        {
            bool visible = true;

            if (mMenuHead.btn_back.visible == visible)
                return mMenuHead.btn_back;

            if (mMenuHead.btn_left.visible == visible)
                return mMenuHead.btn_left;

            return null;
        }
    }

    /// <summary>
    /// The two setters are mutually exclusive, so exactly one of btn_back and btn_left is visible
    /// after either call.
    /// </summary>
    public override void SetMenuHeadBackButton()
    {
        mMenuHead.btn_back.SetVisible( false );
        mMenuHead.btn_left.SetVisible( true );
    }

    public override void SetMenuHeadHomeButton()
    {
        mMenuHead.btn_back.SetVisible( true );
        mMenuHead.btn_left.SetVisible( false );
    }


    public override void SetTitle(string title)
    {
        mMenuHead.l_title.txt = title;
    }

	//calls every frame
	public override void Update()
    {
        base.Update();
        mMenuHead.Update();
		tabControl.Update();
        if (loadingLabel != null)
        {
            loadingLabel.Update();
        }
	}

	public override int Draw()
	{
		// The base draw does the work; this override always reports 0.
		base.Draw();
        return 0;
	}

	//绘画菜单本身和所有菜单子控件
	public override void DrawItem()
	{
		base.DrawItem();
		
		// Draw order matters: header, frame top, then tabs, with the loading label last so it
		// overlays everything.
		mMenuHead.Draw();

        frameTop.Draw();
		tabControl.Draw();

        if (loadingLabel != null)
            loadingLabel.Draw();
	}

    /// <summary>
    /// Expects an object[] with at least two entries: [0] the knight ID as a string and [1] "home"
    /// or "back". A null or non-array parameter returns after base.OnPush with no knight selected,
    /// and other [1] values leave the header buttons as they are.
    /// </summary>
    public override void OnPush( object hash )
    {
        base.OnPush(hash);
        if (hash == null)
            return;
        object[] objs = hash as object[];
        if (objs == null)
            return;
        String par = objs[0].ToString();
        String MenuIn = objs[1].ToString();
        if (MenuIn == "home")
            this.SetMenuHeadHomeButton();
        else if (MenuIn == "back")
            this.SetMenuHeadBackButton();
        // Both branches rebuild the knight list and sequence. During an FTE knight the first
        // knight is selected and [0] is not parsed; otherwise ["12","back"] shows the left button
        // and selects knight 12.
        if (General.instance().HasFteKnight())
        {
            General.instance().ParseKnights(GearManager.Instance().GearKnights);
            GearData.Instance().SetKnightSequence();
            GearData.Instance().SetCurrentIndex(0);
        }
        else
        {
            General.instance().ParseKnights(GearManager.Instance().GearKnights);
            GearData.Instance().SetKnightSequence();
            int kid = _Global.INT32( par );
            GearData.Instance().SetCurrentKnightID( kid );
        }
        tabControl.OnPush( par );

        // The title is set only if a current knight was resolved.
        if (GearData.Instance().CurrentKnight != null)
            SetTitle(KBN.General.singleton.getKnightShowName(GearData.Instance().CurrentKnight.Name
                , GameMain.instance().getCityOrderWithCityId(GearData.Instance().CurrentKnight.CityID)));
    }

    public override void OnPopOver()
	{
        UIObject.TryDestroy( mMenuHead );
		tabControl.OnPopOver();
        KBN.GearItems.Instance().OnPopOver();
        GestureManager.Instance().Clear();

        mMenuHead = null;
        if (loadingLabel != null)
            loadingLabel = null;
	}

    public override void OnPop()
    {
        //装备界面中的标签页保存当前编号
        GearData.Instance().GearLastTab = tabControl.toolBar.selectedIndex;
        tabControl.OnPop();
    }

    public override void handleNotification(string type, System.Object body)
    {
        switch (type)
        {
            // body is expected to be an array of menu name, level and event type.
            case "top_menu_change" :
                OnTopMenuChanged(body);
                break;
            // Each share result shows a message and then drops the loading label started by
            // GearShareMenu.OnOk.
            case "ShareSendFBPostOK":
                OnFacebookPostOK(body as string);
                closeLoading();
                break;
            case "ShareSendFBPostFailed":
                OnFacebookPostFailed(body as string);
                closeLoading();
                break;
            default:
                {
                    if (type == "ShowGearLoading" )
                    {
                        showLoading();
                    }
                    else if (type == "CloseGearLoading")
                    {
                        closeLoading();
                    }
                    else if (type  == "ShowShareMenu")
                    {
                        // Ends the share state on the equipment tab before pushing the share popup
                        // with a zoom transition.
                        GearEquipment item = tabControl.Items[0] as GearEquipment;
                        item.endShare();

                        MenuMgr.getInstance().PushMenu("GearShareMenu", string.Empty,"trans_zoomComp");
                    }
                }
                break;
        }
    }

    public override void showLoading()
    {
        // Each call replaces any existing label with a new one centred on the menu rect.
        loadingLabel = new LoadingLabelImpl(false, rect.center);
    }

    public override void closeLoading()
    {
        // Dropping the reference hides the indicator, since Update and DrawItem skip a null label.
        if (loadingLabel != null)
            loadingLabel = null;
    }
    
    private void OnTopMenuChanged(object body)
    {
        UnityScript.Lang.Array para = body as UnityScript.Lang.Array;
        if (para == null)
            return;

        string menu = para[0] as string;
        string level = para[1] as string;
        string type = para[2] as string;

        // Only "pop" events matter: closing ArmMenu refreshes all knight info, closing
        // GenExpBoostMenu refreshes just the base info, and nothing happens if tab 1 is not a
        // GearGeneralsInfoPanel.
        if (type == "pop" && menu != null)
        {
            GearGeneralsInfoPanel knightInfo = tabControl.Items[1] as GearGeneralsInfoPanel;
            if (menu.Equals("ArmMenu"))
            {
                if (null != knightInfo)
                {
                    knightInfo.UpdateKnightInfo();
                }
            }
            else if (menu.Equals("GenExpBoostMenu"))
            {
                if (null != knightInfo)
                {
                    knightInfo.UpdateKnightBaseInfo();
                }
            }
        }
    }

    private void OnFacebookPostOK(string str)
    {
        ErrorMgr.instance().PushError(string.Empty, str);

        if (loadingLabel != null)
            loadingLabel.Update();
    }

    private void OnFacebookPostFailed(string str)
    {
        // The passed string is ignored and a fixed localized message is shown instead.
        ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Gear.ShareFace_NotHaveFace"));
    }

	private void TabChanged(int index)
	{
	}

    public override bool OnBackButton()
    {
        bool flag = false;
        // fte期间不允许返回主城
        if (NewFteMgr.Instance().IsDoingFte)
        {
            // Returning true here skips the base back handling entirely.
            flag = true;
            return flag;
        }

        return base.OnBackButton();
    }

}

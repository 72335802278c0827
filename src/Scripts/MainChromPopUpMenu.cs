/*
 * Builds and runs a pop-up grid of main-chrome shortcut buttons. Init wires each ChromeButtonObj's
 * click handler, fills in its icon, text and badge data, collects the buttons to show into
 * listItem in display order, and places them on a grid perRow cells wide. DrawItem then draws the
 * title, the frame pieces and every button in listItem. Each click handler pops this menu and
 * forwards to the matching method on the MainChrom menu fetched from MenuMgr. Init must run before
 * DrawItem, because listItem is only created in Init.
 */
using KBN;
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class MainChromPopUpMenu : Menu
{
    [SerializeField] private Button backBtn;
    [SerializeField] private SimpleLabel titleImage;
    [SerializeField] private Label titleText;
    [SerializeField] private Rect backRect;
    /// <summary>
    /// Holds the buttons in display order. The grid slot of each button comes from its index here,
    /// and DrawItem draws exactly these buttons.
    /// </summary>
    System.Collections.ArrayList listItem;

    [SerializeField] private ChromeButtonObj chromBtnQuest;
    [SerializeField] private ChromeButtonObj chromBtnMail;
    [SerializeField] private ChromeButtonObj chromBtnGamble;
    [SerializeField] private ChromeButtonObj chromBtnAlliance;
    [SerializeField] private ChromeButtonObj chromBtnShop;
    [SerializeField] private ChromeButtonObj chromBtnSetting;
    [SerializeField] private ChromeButtonObj chromBtnResearch;
    [SerializeField] private ChromeButtonObj chromBtnTrain;
    [SerializeField] private ChromeButtonObj chromBtnLeaderBoard;
    [SerializeField] private ChromeButtonObj chromBtnShare;
    [SerializeField] private ChromeButtonObj chromBtnOpenGear;
    [SerializeField] private ChromeButtonObj chromBtnCampaign;

    [SerializeField] private SimpleLabel iphoneXBottomFrame;

    [System.NonSerialized]
    private static float UI_BG_WOOD_WEN_HEIGHT = 20;
    /// <summary>
    /// The x and y give the grid origin, and the width and height are the stride between
    /// neighbouring cells, not the size of the whole grid.
    /// </summary>
    [SerializeField] private Rect btnViewRect;
    /// <summary>
    /// Serialized, so a value set in the inspector replaces the default of 6 columns.
    /// </summary>
    [SerializeField] private int perRow = 6;

    public override void Init ()
    {
        backBtn.OnClick = OnClickPopUp;
        backBtn.setNorAndActBG("button_chromepopup_normal","button_chromepopup_down");
        if (titleImage.mystyle.normal.background == null ) titleImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("chrome_Decoration",TextureType.DECORATION);
        iphoneXBottomFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("iphoneX_Bottom",TextureType.LOAD);

        //修改 Frame宽度高度, y偏移位置, 因为素材制作无法将Frame y轴偏移位置设定为0
        iphoneXBottomFrame.rect.y = 420;
        iphoneXBottomFrame.rect.height = 38;

        titleText.setBackground("Brown_Gradients",TextureType.DECORATION);
        titleText.txt = Datas.getArString("Common.Mainchrome_Title");

        var _bgtex = TextureMgr.instance().LoadTexture("ui_bg_wood",TextureType.BACKGROUND);
        // The wood background is tiled, and only its width is stretched to match the menu. Its
        // height is left as the tile builder set it.
        bgMiddleBodyPic = TileSprite.CreateTile(_bgtex,"ui_bg_wood");
        Rect _bgRect = bgMiddleBodyPic.rect;
        _bgRect.width = this.rect.width;
        bgMiddleBodyPic.rect = _bgRect;

        marginT = TextureMgr.instance().LoadTexture("ui_bg_wood_wen",TextureType.DECORATION);
        // Must come after marginT is loaded, so the border repeat count is set for the current
        // rect.
        resetLayout();

        chromBtnAlliance.OnClick = this.openAlliance;
        chromBtnGamble.OnClick = OpenGamble;
        chromBtnMail.OnClick = OpenEmail;
        chromBtnCampaign.OnClick = GotoCampaignScene;
        chromBtnQuest.OnClick = OpenMission;
        chromBtnShop.OnClick = OpenShop;
        chromBtnResearch.OnClick = OpenAcademy;
        chromBtnTrain.OnClick = OpenBarrack;
        chromBtnSetting.OnClick = OpenSetting;
        chromBtnLeaderBoard.OnClick = OpenLeaderBoard;
        chromBtnShare.OnClick = OpenShare;
        this.chromBtnOpenGear.OnClick = this.OpenGear;

        // Init is called on every button, including campaign and gear, even when their data is
        // never set and they are not added to listItem.
        chromBtnQuest.Init();
        chromBtnMail.Init();
        chromBtnGamble.Init();
        chromBtnAlliance.Init();
        chromBtnShop.Init();
        chromBtnLeaderBoard.Init();
        chromBtnResearch.Init();
        chromBtnSetting.Init();
        chromBtnShare.Init();
		chromBtnOpenGear.Init();
        chromBtnTrain.Init();
        chromBtnCampaign.Init();

        chromBtnQuest.setData(new Hash{
            {"icon","button_icon_quests"},
            {"txt",Datas.getArString("MainChrome.QuestsTab_Title")},
            {"num",0}
        });
        chromBtnMail.setData(new Hash{
            {"icon","button_icon_Mail"},
            {"txt",Datas.getArString("MainChrome.MessagesTab_Title")},
            {"num",0}
        });
        chromBtnGamble.setData(new Hash{
            {"icon","button_icon_item"},
            {"txt",Datas.getArString("Common.Gamble")},
            {"num",0}
        });
        chromBtnAlliance.setData(new Hash{
            {"icon","button_icon_Allise"},
            {"txt",Datas.getArString("MainChrome.AllianceTab_Title")},
            {"num",0}
        });

        var _shop = Shop.instance();
        // The discounted shop icon is used if any one of the checked item types has a discount.
        // Otherwise the plain shop icon is used, with the same label.
        if (_shop.HasDiscountItem((int)Shop.ItemType.PackWare) ||
            _shop.HasDiscountItem((int)Shop.ItemType.PackRare) || 
            _shop.HasDiscountItem((int)Shop.ItemType.General) ||
            _shop.HasDiscountItem((int)Shop.ItemType.GearChestPackage) || 
            _shop.HasDiscountItem(5)) //有限时折扣 (special id = 5 , gear)
            chromBtnShop.setData(new Hash{
                {"icon","button_icon_shop2"},
                {"txt",Datas.getArString("Common.Inventory")},
                {"num",0}
            });
        else 
            chromBtnShop.setData(new Hash{
                {"icon","button_icon_shop"},
                {"txt",Datas.getArString("Common.Inventory")},
                {"num",0}
            });

        chromBtnTrain.setData(new Hash{
            {"icon","button_icon_train"},
            {"txt",Datas.getArString("Common.Train")},
            {"num",0}
        });
        chromBtnResearch.setData(new Hash{
            {"icon","button_icon_research"},
            {"txt",Datas.getArString("Common.Research")},
            {"num",0}
        });
        chromBtnLeaderBoard.setData(new Hash{
            {"icon","button_icon_leaderboard"},
            {"txt",Datas.getArString("Common.Rank")},
            {"num",0}
        });
        chromBtnSetting.setData(new Hash{
            {"icon","button_icon_setting"},
            {"txt",Datas.getArString("Common.Settings_Title")},
            {"num",0}
        });
        chromBtnShare.setData(new Hash{
            {"icon","button_icon_share"},
            { "txt", Datas.getArString("Common.Share") } ,
            {"num",0}
        });

        // The campaign button only gets data when PVE is opened. The same check decides below
        // whether it joins the grid.
        if (GameMain.instance().IsPveOpened())
            chromBtnCampaign.setData(new Hash{
                {"icon","button_icon_campaign"},
                {"txt",Datas.getArString("Common.Campaign")},
                {"num",0}
            });

        // Insertion order is the on-screen order. For example, with PVE on, the shop takes cell 0
        // and the campaign button takes cell 5, the end of the first row of 6.
        listItem = new System.Collections.ArrayList();
        listItem.Add(chromBtnShop);
        listItem.Add(chromBtnQuest);
        listItem.Add(chromBtnAlliance);
        listItem.Add(chromBtnMail);
        listItem.Add(chromBtnGamble);
        if (GameMain.instance().IsPveOpened())
        listItem.Add(chromBtnCampaign);
        listItem.Add(chromBtnTrain);
        listItem.Add(chromBtnResearch);
        listItem.Add(chromBtnLeaderBoard);
        listItem.Add(chromBtnSetting);
        listItem.Add(chromBtnShare);
		// The gear button is appended inside the success callback, so it only joins listItem if
		// the gear system reports as open. The failure callback does nothing. The layout loop
		// below positions only the buttons that are already in listItem when it runs.
		GearSysController.CheckIsGearSysUnlocked (new CallableAction(() => {
			if (GearSysController.IsOpenGearSys()) {
				this.priv_updateChromeBtnIcon();
				listItem.Add(chromBtnOpenGear);
			}
		}), 
		new CallableAction((resultDatas) => {
		}));

        // Every button gets the same size of 94 with normal label text and tiny badge text.
        var _bsize = 94;
        var _bfonsize = FontSize.Normal;
        var _badgesize = FontSize.Tiny;
        for(var i = 0; i < listItem.Count; i++){
            var _obj = listItem[i] as ChromeButtonObj;

            // Row and column come from the list index. For example, with perRow 6, index 7 gives
            // row 1 and column 1, so the button sits one cell width right of and one cell height
            // below btnViewRect's origin.
            var  y = i / perRow ;
            var  x = i % perRow ;  

            _obj.Resize(_bsize, _bfonsize, _badgesize);
            _obj.rect.x = btnViewRect.x + x  * btnViewRect.width ;
            _obj.rect.y = btnViewRect.y + y  * btnViewRect.height  ;
        }

        // Badge counts are set once here after layout. OnPush only refreshes the gamble animation
        // and does not call this again.
        SetChromObjCount();

        // The campaign animation label is shown only when PVE is open and the player's level has
        // reached the PVE minimum. Otherwise it is hidden.
        if (GameMain.instance().IsPveOpened() && PveController.instance().GetPveMinLevel() <= GameMain.instance().getPlayerLevel())
            chromBtnCampaign.animationLabel.SetVisible(true);
        else
            chromBtnCampaign.animationLabel.SetVisible(false);
    }

	/// <summary>
	/// The presence of the PlayerPrefs key alone chooses the normal gear icon over the "new" one.
	/// The key's value is never read, and this code never writes the key.
	/// </summary>
	public override void priv_updateChromeBtnIcon(){
		if (PlayerPrefs.HasKey("mainChromeHadShowGear")) {
			this.chromBtnOpenGear.setData(new Hash{
				{"icon","GearChromeIconNormal"},
				{"txt",Datas.getArString("Gear.ChromeEntrance")},
				{"num",0}
			});
		}
		else {
			this.chromBtnOpenGear.setData(new Hash{
				{"icon","GearChromeIconNew"},
				{"txt",Datas.getArString("Gear.ChromeEntrance")},
				{"num",0}
			});
		}
	}

    public override void Update ()
    {

    }

    public override void resetLayout ()
    {
        // Subtracts 15 from the height before dividing into tiles. For example, a height of 415
        // gives (415 - 15) / 20 = 20 repeats, and the cast truncates any remainder.
        repeatTimes = (int)((rect.height - 15) / UI_BG_WOOD_WEN_HEIGHT);
        // The back panel covers the full menu size but starts 5 units down.
        backRect = new Rect(0,5,rect.width,rect.height);
    }
    public override void DrawItem ()
    {
        titleText.Draw();
        titleImage.Draw();
        // The bottom frame is only drawn on iPhone X class screens. Its texture and rect are still
        // set up in Init on every device.
        if (_Global.isIphoneX()) 
        iphoneXBottomFrame.Draw();
        // The back button is drawn after the title parts and before the grid, so the grid buttons
        // are drawn on top of it.
        backBtn.Draw();

        for(var i = 0; i < listItem.Count ;i++){
            ChromeButtonObj _obj = listItem[i] as ChromeButtonObj;
            _obj.Draw();
        }
    }
    public override void OnPush ( object param )
    {
        // Copies the animation state of the main chrome's own gamble button, so the pop-up copy
        // plays or stops its notice animation to match.
        UpdateGambleAnimation(MenuMgr.getInstance().MainChrom.chromBtnGamble.IsPlayingAnimation);
    }
    public override void UpdateGambleAnimation(bool isPlay){
        if (isPlay)
            chromBtnGamble.PlayNoticeAnimation();
        else
            chromBtnGamble.StopNoticeAnimation();
    }

    public override void OnPopOver ()
    {
        base.OnPopOver();
    }
    private void OnClickPopUp(){
        MenuMgr.getInstance().PopMenu("");
    }
    /// <summary>
    /// This and each Open/Goto handler below closes this pop-up first, then calls the same-named
    /// action on the MainChrom menu. Some of them pass null as the parameter.
    /// </summary>
    public override void openAlliance ()
    {
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.openAlliance(null);
    }
    public override void OpenGamble(){
        MenuMgr.getInstance().PopMenu("");
        MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenGamble(null);
    }
    
    public override void OpenEmail (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
		_menu.OpenEmail();
    }
    public override void GotoCampaignScene ()
    {
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.GotoCampaignScene (null);
	}
    public override void OpenMission (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
		_menu.OpenMission();
    }
    public override void OpenShop (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
		_menu.OpenShop();
    }
    public override void OpenAcademy (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenAcademy(null);
    }
    public override void OpenBarrack (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenBarrack(null);
    }
    public override void OpenSetting (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenSetting();
    }
    public override void OpenLeaderBoard (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenLeaderBoard(null);
    }
    public override void OpenShare (){
        MenuMgr.getInstance().PopMenu("");
		MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
        _menu.OpenShare();
    }
    public override void OpenGear(){
        MenuMgr.getInstance().PopMenu("");
        MainChrom _menu =(MainChrom) MenuMgr.getInstance().getMenu("MainChrom");
		_menu.OpenGear();
	}

    public override void SetChromObjCount(){
        chromBtnMail.SetCnt(Message.getInstance().MessageStatistics.UnreadCount);
		chromBtnQuest.SetCnt(Quests.instance().GetQuestComp());
        // The campaign badge count is set even when the campaign button is not in listItem, in
        // which case it is never drawn.
        chromBtnCampaign.SetCnt(PveController.instance().GetActiveBossCount());      
        HashObject _seed = GameMain.instance().getSeed();
        int _hasFreePlay = _Global.INT32(_seed["hasFreePlay"]);
        if (_hasFreePlay > 0)
        {
            // The alternate gamble icon is only set when free plays are above zero. This method
            // never sets the icon back.
            chromBtnGamble.setPicture("button_icon_item2");
        }

        // A value of zero is passed through as-is. How a zero count is shown is up to SetCnt.
        chromBtnGamble.SetCnt(_hasFreePlay);
    }
    public override void handleNotification(string type, object body) {
        switch (type) {
        case global::GameMain.LEVEL_UP:

                // Repeats the level check from Init, but on level up it only ever turns the label
                // on and never hides it.
                if (GameMain.instance().IsPveOpened() && PveController.instance().GetPveMinLevel() <= GameMain.instance().getPlayerLevel())
                    chromBtnCampaign.animationLabel.SetVisible(true);

                break;
        default :

                break;
        }
    }
}

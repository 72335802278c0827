/*
 * Shows a newly unlocked hero, with the name, head icon and background tile taken from the hero
 * table, and continues the campaign flow when closed. OnPush reads the hero, the chapter and the
 * win flag. The OK and close buttons both pop the menu, and OnPop then opens the chapter level-up
 * menu or, with no chapter but a win, checks the next unlock.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;
    
[Serializable]
public class UnlockHeroMenu : PopMenu
{
    [SerializeField]
    Label heroIcon;
    [SerializeField]
    Label desc;
    [SerializeField]
    SimpleLabel backImage;
    [SerializeField]
    SimpleLabel backFrame;
    [SerializeField]
    SimpleLabel darkImage;
    [SerializeField]
    SimpleLabel line;
    [SerializeField]
    Button btnOK;
    [SerializeField]
    Label myTitle;
    [SerializeField]
    Label heroName;

    private int heroID;
    private int chapterID;
    public bool flg;

    public UnlockHeroMenu()
    {
    }

    public override void Init()
    {
        base.Init();

        // This text stays as the fallback when OnPush cannot find the hero; otherwise OnPush
        // formats it with the hero's name.
        desc.txt = Datas.getArString("Campaign.UnlockHero_Text");
        this.myTitle.txt = Datas.getArString("Campaign.UnlockHero_Title");
        this.btnOK.txt = Datas.getArString("Common.OK_Button");

        this.btnOK.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");

        this.btnOK.OnClick = handleBack;
        (this.backFrame as SimpleUIElement).mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_hero_frame", TextureType.DECORATION);
        (this.darkImage as SimpleUIElement).mystyle.normal.background = TextureMgr.instance().LoadTexture("Black_Gradients", TextureType.DECORATION);
        (this.line as SimpleUIElement).mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);
        this.btnClose.OnClick = handleBack;
    }

    /// <summary>
    /// Later draws cover earlier ones, so the dark gradient lies over the hero icon and its
    /// background, and the name is drawn on top.
    /// </summary>
    public override void DrawItem()
    {
        this.desc.Draw();
        this.btnOK.Draw();
        this.myTitle.Draw();
        this.line.Draw();
        this.backFrame.Draw();
        this.backImage.Draw();
        this.heroIcon.Draw();
        this.darkImage.Draw();
        this.heroName.Draw();
    }
    public override void Update()
    {
    }
    public override void OnPush(object param)
    {
        // The sound plays before the parameters are checked, so it plays even for a push without a
        // HashObject.
        SoundMgr.instance().PlayEffect("kbn_pve_newhero", "Audio/Pve/");
        var p = param as HashObject;
        if (p == null)
            return;
        heroID = p["heroID"] ._Int32();
        this.chapterID = p["chapterID"] ._Int32();
        flg = p["isWin"] != null && p["isWin"]._GetBoolean();
        KBN.DataTable.HeroBasic basic = KBN.GameMain.GdsManager.GetGds<GDS_HeroBasic>().GetItemById(this.heroID) as KBN.DataTable.HeroBasic;
        // An unknown hero leaves the name and icons unchanged and desc unformatted.
        if (basic == null)
            return;
        this.heroName.txt = Datas.getArString(basic.NAME);
        // The background and the head both come from the hero sprite sheet, picked by the tile
        // names stored in the hero record.
        TileSprite heroSpt = TextureMgr.instance().GetHeroSpt();
        this.backImage.tile = heroSpt.GetTile(basic.HEADBACKGROUND_ICON);
        heroIcon.tile = heroSpt.GetTile(basic.HEAD_ICON);
        this.desc.txt = string.Format(Datas.getArString("Campaign.UnlockHero_Text"), Datas.getArString(basic.NAME));
    }
    public override void OnPop()
    {
        base.OnPop();
        // A positive chapter hands the win flag on to the level-up menu and then clears it here,
        // so the unlock check below runs only when there is no chapter.
        if (chapterID > 0)
        {
            HashObject data = new HashObject(new Hashtable() {
                {"chapterID", this.chapterID },
                {"isWin", this.flg }
            });
            MenuMgr.getInstance().PushMenu("LevelupMenu", data, "trans_zoomComp");
            PveController.instance().PushUnlockEliteChapterMsg(this.chapterID);
            this.flg = false;
        }
        if (flg)
        {
            PveController.instance().CheckUnlockNext();
            GameMain.instance().onPveResultMenuPopUp();
        }
    }

    private void handleBack()
    {
        // Popping the menu by name triggers OnPop, which carries the flow forward.
        MenuMgr.getInstance().PopMenu("UnlockHeroMenu");
    }
}

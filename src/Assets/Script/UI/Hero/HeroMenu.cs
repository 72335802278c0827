/*
 * Runs the hero house screen as a ComposedMenu with one main tab, plus a detail sub-menu that
 * opens over it. Init loads the textures and localized text, puts the main widgets into that tab
 * and wires the three button handlers. OnPush fills the scroll list with the current city's hero
 * slots and shows the collect badge count kept in PlayerPrefs. OpenHeroDetail pushes the detail
 * sub-menu and GoBackMenu pops it; between them they swap the head title and the back handler.
 * handleNotification passes events to the detail sub-menu while one is on top, then updates or
 * rebuilds the list depending on the event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class HeroMenu : ComposedMenu
{
    [SerializeField] private ComposedUIObj menuHeroMain = null;
    [SerializeField] private HeroDetail menuHeroDetail = null;


    [SerializeField] private Label explain = null;
    [SerializeField] private Label titleBackground = null;
    [SerializeField] private Label rankBack = null;
    [SerializeField] private Button rank = null;
    [SerializeField] private Label rankLight = null;
    [SerializeField] private Label collectBack = null;
    [SerializeField] private Button collect = null;
    [SerializeField] private Button help = null;
    [SerializeField] private NotifyBug collectCount = null;
    [SerializeField] private Label description = null;
    [SerializeField] private Label line = null;
    [SerializeField] private Label leftLine = null;
    [SerializeField] private Label rightLine = null;
    [SerializeField] private Label bottom = null;
    [SerializeField] private HeroItem heroTemplate;
    [SerializeField] private ScrollList heroList;
    [SerializeField] private float flashSpeed;


    public override void Init()
    {
        base.Init();
        menuHeroDetail.Init();

        menuHead.setTitle(Datas.getArString("HeroHouse.Name"));
        description.txt = Datas.getArString("HeroHouse.Desc");

        setDefautlFrame = false;

        // Only these widgets belong to the main tab; explain, line, leftLine, rightLine and bottom
        // are left out here and are drawn by DrawBackground instead.
        menuHeroMain.component = new UIObject[] { titleBackground, rankBack, rank, rankLight, collectBack, collect, collectCount, help, description, heroList };
        tabArray = new ComposedUIObj[] { menuHeroMain };
        // The y offset of 70 matches the bgStartY value set in DrawBackground.
        frameTop.rect = new Rect(0, 70, frameTop.rect.width, frameTop.rect.height);
        menuHead.backTile.rect = new Rect(0, 0, 640, 140);
        bgMiddleBodyPic = TileSprite.CreateTile(TextureMgr.instance().LoadTexture("ui_hero_hpbg1", TextureType.DECORATION), "ui_hero_hpbg1");
        explain.tile = TileSprite.CreateTile(TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND), "ui_paper_bottom");
        titleBackground.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_hp_details");
        leftLine.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_paper_wen");
        rightLine.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_paper_wen");

        heroList.Init(heroTemplate);

        rank.OnClick = new Action<object>(OnRankClick);
        collect.OnClick = new Action<object>(OnCollectClick);
        help.OnClick = new Action(OnHelpClick);
    }

    public override void Update()
    {
        base.Update();
        menuHead.Update();
        heroList.Update();

        // Sin ranges from -1 to 1, so 0.5 * (1 + sin) keeps alpha between 0 and 1; flashSpeed is
        // in radians per second, so a value of 3.14 gives one full fade cycle about every 2
        // seconds. realtimeSinceStartup keeps the pulse going even when Time.timeScale is 0.
        rankLight.alpha = 0.5f * (1 + Mathf.Sin(Time.realtimeSinceStartup * flashSpeed));
    }

    public override void DrawBackground()
    {
        bgStartY = 70;

        menuHead.Draw();

        DrawMiddleBg();

        bottom.Draw();
        explain.Draw();
        leftLine.Draw();
        rightLine.Draw();
        line.Draw();

        // frameTop is drawn last so it sits over every other background piece.
        frameTop.Draw();
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        RefreshHeroList();
        RefreshCollectCountIcon();
    }

    public override void OnPushOver()
    {
        base.OnPushOver();
    }

    public override void OnPop()
    {
        base.OnPop();
    }

    public override void OnPopOver()
    {
        base.OnPopOver();

        // The list rows are cleared and the head is destroyed, with the field set to null so it is
        // not reused.
        heroList.Clear();

        UIObject.TryDestroy(menuHead);
        menuHead = null;
    }

    public override void handleNotification(string type, object param)
    {
        // While a sub-menu is on top, the detail menu gets the notification first; the switch
        // below still runs either way.
        if (GetTopSubMenu())
            menuHeroDetail.handleNotification(type, param);

        switch (type)
        {
            case "hero_error_message":
                // An error closes the whole hero menu by name, and the return skips the rest of
                // the handling.
                MenuMgr.getInstance().PopMenu("HeroMenu");
                return;
            case "hero_info_list_updated":
            case "hero_boosted":
            case "hero_unassigned":
            case "hero_assigned":
            case "Hero_Elevate_OK_FromHeroMenu": 
            case "Hero_SkillLevelUp_OK":                
                {
                    // These events only call UpdateData on the list that is already set.
                    heroList.UpdateData();
                }
                break;
            case "Hero_Elevate_OK_FromDetail":
            case "Hero_Elevate_OK_FromCollectAndDetailMenu":
            case "Hero_Elevate_OK_FromAssignAndDetailMenu":
                {             
                    // Elevations that come from the detail paths call RefreshHeroList instead,
                    // which fetches the slots again and resets the scroll position.
                    RefreshHeroList();
                    break;                    
                }
            case "hero_status_updated":
                {
                    heroList.UpdateData();
                }
                break;
        }
    }

    public override void OpenHeroDetail(HeroInfo heroInfo)
    {
        // The head's back button is pointed at GoBackMenu, which clears this handler and restores
        // the house title.
        menuHead.leftHandler = new Action(GoBackMenu);
        menuHead.setTitle(Datas.getArString("HeroHouse.Detail_Title"));
        // The detail menu receives a hash with "from" set to "main" and the chosen hero.
        PushSubMenu(menuHeroDetail, new Boo.Lang.Hash() { { "from", "main" }, { "hero", heroInfo } });
    }

    public override void GoBackMenu()
    {
        menuHead.leftHandler = null;
        menuHead.setTitle(Datas.getArString("HeroHouse.Name"));
        PopSubMenu();
    }

    private void OnRankClick(object param)
    {
        MenuMgr.getInstance().PushMenu("PveLeaderboardMenu", 1,
                            "trans_zoomComp");
    }

    private void OnCollectClick(object param)
    {
        MenuMgr.getInstance().PushMenu("HeroCollect", null);
        // Opening the collection resets the stored badge count to 0, and the refresh right after
        // makes the badge show it at once.
        PlayerPrefs.SetInt("HERO_COLLECT_COUNT", 0);
        RefreshCollectCountIcon();
    }

    private void OnHelpClick()
    {
        InGameHelpSetting help = new InGameHelpSetting();
        help.name = Datas.getArString("HeroHouse.Name");
        help.type = "building";
        help.key = 99.ToString();

        MenuMgr.getInstance().PushMenu("InGameHelp", help, "trans_horiz");
    }

    private void RefreshHeroList()
    {
        // One less than the current city order is passed, so an order of 2 asks for slot list 1.
        int order = GameMain.instance().getCurCityOrder() - 1;
        // The result must be a List<HeroSlot>; the as-cast gives null for any other type, and
        // ToArray would then throw.
        heroList.SetData((KBN.HeroManager.Instance.GetHeroSlotList(order) as List<HeroSlot>).ToArray());
        heroList.ResetPos();
    }

    private void RefreshCollectCountIcon()
    {
        // If the key was never stored, the badge falls back to 0.
        int receivedCnt = PlayerPrefs.GetInt("HERO_COLLECT_COUNT", 0);
        collectCount.SetCnt(receivedCnt);
    }
}

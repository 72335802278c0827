/*
 * Popup shown on reaching a VIP level. OnPush plays a sound, then fills the level caption and a
 * scroll list with one row for each non-zero perk of that level in the Vip data table. Init loads
 * the textures and localized titles and starts a rotating light effect, which Update advances and
 * DrawItem paints behind the VIP icon. A half-transparent black mask is drawn behind the menu, and
 * the close button closes it through MenuMgr. Rows are cleared both before they are rebuilt and
 * when the menu is popped.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class VIPLevelUpMenu : Menu
{
    public Label labelFrame;
    public Label l_vipIcon;
    public Label l_vipBG;
    public Label l_light;
    public Label l_flow;

    public Label l_Title;
    public Label l_lightBackTop;
    /// <summary>
    /// Set in the inspector; passed to Rotate both as its speed argument and as rotateMultiple.
    /// </summary>
    public int rotateSpeed;
    /// <summary>
    /// Created in Init, so Update and DrawItem depend on Init having run.
    /// </summary>
    Rotate m_rotate = null;

    public Label l_levelBg;
    public Label l_Level;
    public Label l_bg;
    public Label l_line;
    public ScrollView scrollView_CurVip;
    public ListItem vipItem;
    public Label l_getVip;
    public SimpleLabel mask;
    public override void Init()
    {
        bgStartY = 165;
        Texture2D image = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(image, "ui_paper_bottom");
        Rect bgRect = bgMiddleBodyPic.rect;
        // The tiled paper background is narrowed to 30 less than the menu width; the rect is
        // copied, changed and assigned back because Rect is a struct.
        bgRect.width = rect.width - 30;
        bgMiddleBodyPic.rect = bgRect;
        
        // A texture already assigned in the inspector is kept; the default is loaded only when
        // none is set.
        if(mask.mystyle.normal.background == null)
            mask.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black", TextureType.BACKGROUND);

        l_lightBackTop.setBackground("payment_light", TextureType.DECORATION);
        m_rotate = new Rotate();
        // The effect rotates l_lightBackTop clockwise and is started here once; Update then
        // advances it every frame.
        m_rotate.init(l_lightBackTop, EffectConstant.RotateType.ALWAYS, Rotate.RotateDirection.CLOCKWISE, 0.0f, rotateSpeed);
        m_rotate.rotateMultiple = rotateSpeed;
        m_rotate.playEffect();

        l_vipIcon.setBackground("VIP", TextureType.DECORATION);
        l_light.setBackground("light_box", TextureType.DECORATION);
        l_levelBg.setBackground("Decorative_frame", TextureType.DECORATION);
        l_bg.setBackground("square_black2", TextureType.DECORATION);
        l_line.setBackground("between line", TextureType.DECORATION);
        l_vipBG.setBackground("Beginners-offer_tiao", TextureType.ICON_ELSE);
        l_flow.setBackground("Award_Pattern", TextureType.DECORATION);

        // Titles are set once here; only the level caption and the rows change per push.
        l_Title.txt = Datas.getArString("Common.VIPLvUp_Title" );
        l_getVip.txt = Datas.getArString("Common.VIPLvUp_Desc" );

        // The scroll view must be initialized before SetDispayData adds rows to it.
        scrollView_CurVip.Init();
        btnClose.OnClick = CloseMenu;
    }

    public override void OnPush(System.Object param)
    {
        checkIphoneXAdapter();
        SoundMgr.instance().PlayEffect("end_construction", "Audio/");
        HashObject data = param as HashObject;
        // param must be a HashObject holding "vipLevel"; any other type leaves data null, and the
        // indexer throws a NullReferenceException.
        SetDispayData(_Global.INT32(data["vipLevel"]));
    }

    public override void OnPopOver()
    {
        // Frees the perk rows when the menu leaves the stack.
        scrollView_CurVip.clearUIObject();
    }

    public override void Update()
    {
        scrollView_CurVip.Update();
        // Advances the rotation each frame; the frame is painted later in DrawItem through
        // drawItems.
        m_rotate.updateEffect();
    }

    public override void DrawItem()
    {
        l_flow.Draw();
        labelFrame.Draw();
        l_vipBG.Draw();
        // Drawn after the background strip and before the icon, so the rotating light sits behind
        // the VIP icon.
        m_rotate.drawItems();
        l_vipIcon.Draw();
        l_Title.Draw();

        l_levelBg.Draw();
        l_Level.Draw();
        l_bg.Draw();
        l_line.Draw();
        scrollView_CurVip.Draw();
        l_getVip.Draw();
        // The close button is drawn last, so it paints over everything else.
        btnClose.Draw();
    }

    public override void DrawMask()
    {
        Color c = GUI.color;
        // Tints the mask to 50% black. The previous GUI.color is restored afterwards so later
        // draws are not darkened.
        GUI.color = new Color(0, 0, 0, 0.5f);
        mask.Draw();
        GUI.color = c;
    }

    public override void DrawBackground()
    {
        // Painted only for Repaint events; the layout and input passes skip the tiled background.
        if (Event.current.type == EventType.Repaint)
            DrawMiddleBg(570, 36);
    }

    void SetDispayData(int vipLevel)
    {
        string str = Datas.getArString("Common.PlayerInfo_VIP_SubTitle");
        // Puts the level into the "{0}" slot of the localized subtitle template.
        l_Level.txt = str.Replace("{0}", vipLevel.ToString());

        // Old rows are removed first, so a second push does not stack a new set on top of the last
        // one.
        scrollView_CurVip.clearUIObject();

        // One VIPItemData instance is refilled for every row. Each clone's SetRowData runs before
        // the next refill, so a row type that reads the fields immediately, like VIPItem, keeps
        // its own values.
        VIPItemData itemData = new VIPItemData();
        ListItem listItem = null;
        // Vip table row for this level. When none exists the caption is still set, but the list
        // stays empty and no layout is run.
        KBN.DataTable.Vip vipData = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipLevel);
        string strTemp = null;
        
        if (vipData != null)
        {
            // Each perk block is skipped when its value is 0. Otherwise the value is substituted
            // into a localized "{0}" template, the vipItem prefab is cloned, filled and appended.
            // Row order follows the order of these blocks.
            if (vipData.HERO_RENOWN != 0)
            {
                // Perks without an icon clear iconName, and VIPItem then leaves its icon label's
                // background unchanged.
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_GiftUp");
                itemData.content = strTemp.Replace("{0}", vipData.HERO_RENOWN.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.HERO_SLEEP != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_ExploreSleep");
                itemData.content = strTemp.Replace("{0}", vipData.HERO_SLEEP.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.HERO_EXPLORE_TIMES != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_ExploreStamina");
                itemData.content = strTemp.Replace("{0}", vipData.HERO_EXPLORE_TIMES.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.HERO_EXPLORE_DAY != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_ExploreTime");
                itemData.content = strTemp.Replace("{0}", vipData.HERO_EXPLORE_DAY.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.PVE_TROOP_RETURN != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_PVERevive");
                itemData.content = strTemp.Replace("{0}", vipData.PVE_TROOP_RETURN.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.PVE_MARCH_SPEEDUP != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_PVENoMarch");
                itemData.content = strTemp.Replace("{0}", vipData.PVE_MARCH_SPEEDUP.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.PVE_LOGIN_ENERGY != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_LoginStamina");
                itemData.content = strTemp.Replace("{0}", vipData.PVE_LOGIN_ENERGY.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.PVE_ENERGY != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_MaxStamina");
                itemData.content = strTemp.Replace("{0}", vipData.PVE_ENERGY.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            // Same pattern as above, with the value placed into the Merlin token text template.
            if (vipData.MERLINS_CHANCE != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_MerlinToken");
                itemData.content = strTemp.Replace("{0}", vipData.MERLINS_CHANCE.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.TECH != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_ResearchSpeed");
                itemData.content = strTemp.Replace("{0}", vipData.TECH.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.CONSTRUCT != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_BuildSpeed");
                itemData.content = strTemp.Replace("{0}", vipData.CONSTRUCT.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.GOLD != 0)
            {
                // The resource perks from here on carry an icon texture name, so their rows show
                // an icon beside the text.
                itemData.iconName = "resource_Gold_icon";
                strTemp = Datas.getArString("VIP.Text_Gold");
                itemData.content = strTemp.Replace("{0}", vipData.GOLD.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.ORE != 0)
            {
                itemData.iconName = "resource_Ore_icon";
                strTemp = Datas.getArString("VIP.Text_Ore");
                itemData.content = strTemp.Replace("{0}", vipData.ORE.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.STONE != 0)
            {
                itemData.iconName = "resource_Stone_icon";
                strTemp = Datas.getArString("VIP.Text_Stone");
                itemData.content = strTemp.Replace("{0}", vipData.STONE.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.WOOD != 0)
            {
                itemData.iconName = "resource_Wood_icon";
                strTemp = Datas.getArString("VIP.Text_Wood");
                itemData.content = strTemp.Replace("{0}", vipData.WOOD.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            if (vipData.FOOD != 0)
            {
                itemData.iconName = "resource_Food_icon";
                strTemp = Datas.getArString("VIP.Text_Food");
                itemData.content = strTemp.Replace("{0}", vipData.FOOD.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            // Layout runs only after every row exists, so positions use each row's height from
            // SetRowData. The view is then scrolled back to the first row.
            scrollView_CurVip.AutoLayout();
            scrollView_CurVip.MoveToTop();
        }
    }

    public override void CloseMenu()
    {
        // Assigned to btnClose in Init; closing goes through MenuMgr.PopMenu rather than being
        // handled inside this menu.
        MenuMgr.getInstance().PopMenu(string.Empty);
    }
}

/*
 * Shows a popup for a temporary VIP buff. OnPush reads the buff level and expiry time from a
 * HashObject, puts the level on the icon label, and fills a scroll view with one row for each
 * non-zero perk of that level in the Vip data table. Update recomputes the remaining time every
 * frame from the stored expiry and the game's unix clock, and DrawItem paints the labels and the
 * scroll view. Init must run first to set textures and localized text, and OnPopOver removes the
 * rows so the next push starts from an empty list. VIPItemData carries each row's icon name and
 * text into the row prefab.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class TempVIPMenu : PopMenu
{
    public Label l_Title;
    public Label l_Line;
    public Label l_tempVIPIcon;
    public Label l_description;
    
    public Label l_timeIcon;
    public Label l_leftTime;

    public Label l_bg1;
    public ScrollView scrollView_CurVip;
    public ListItem vipItem;

    public Label l_bg2;
    public Label l_getVIP;

    /// <summary>
    /// Expiry in unix seconds. OnPush sets it and Update reads it every frame; it stays 0 until the
    /// first push.
    /// </summary>
    private long m_ExpireTime = 0;

    public override void Init()
    {
        base.Init();
        l_Line.setBackground("between line", TextureType.DECORATION);
        l_tempVIPIcon.setBackground("button_TemporaryVIP_normal", TextureType.BUTTON);
        l_timeIcon.setBackground("icon_time", TextureType.ICON);
        l_bg1.setBackground("square_black2", TextureType.DECORATION);
        l_bg2.setBackground("square_black2", TextureType.DECORATION);
        scrollView_CurVip.Init();
        // These texts are set once here. Per push, only the level on the icon and the time label
        // change.
        l_Title.txt = Datas.getArString( "Common.TempVIP_Title" );
        l_description.txt = Datas.getArString( "Common.TempVIP_Desc1" );
        l_getVIP.txt = Datas.getArString( "Common.TempVIP_Desc2" );
    }

    public override void OnPush(System.Object param)
    {
        base.OnPush(param);
        // param must be a HashObject holding "vipBuff" and "vipBuffExpireTime". Any other type
        // makes data null, and the indexer below then throws a NullReferenceException.
        HashObject data = param as HashObject;
        int vipLevel = _Global.INT32(data["vipBuff"]);
        // Concatenating with string.Empty turns the level into its decimal text, so level 3 shows
        // "3".
        l_tempVIPIcon.txt = string.Empty + vipLevel;

        m_ExpireTime = _Global.INT64(data["vipBuffExpireTime"]);
        // Rows are appended to whatever the scroll view already holds; OnPopOver is what empties
        // it between pushes.
        SetScrollData(vipLevel);
    }

    public override void OnPopOver()
    {
        // Drops the rows built by SetScrollData, so reopening the menu does not show them twice.
        scrollView_CurVip.clearUIObject();
    }

    /// <summary>
    /// IMGUI paints in call order, so each item here is drawn over the ones before it and the
    /// scroll view ends up on top.
    /// </summary>
    public override void DrawItem()
    {
        btnClose.Draw();
        l_Title.Draw();
        l_Line.Draw();
        l_tempVIPIcon.Draw();
        l_description.Draw();

        l_timeIcon.Draw();
        l_leftTime.Draw();

        l_bg1.Draw();
        l_bg2.Draw();
        l_getVIP.Draw();
        scrollView_CurVip.Draw();
    }

    public override void Update()
    {
        scrollView_CurVip.Update();
        // Example: an expiry of 10000 with a clock of 9940 gives 60 seconds. Once the clock passes
        // the expiry the difference turns negative and the text is held at 0 instead.
        long leftTime = m_ExpireTime - GameMain.unixtime();
        if (leftTime >= 0)
            l_leftTime.txt = _Global.timeFormatStr(leftTime);
        else
            l_leftTime.txt = _Global.timeFormatStr(0);
    }

    public override void SetScrollData(int vipLevel)
    {
        // One VIPItemData instance is refilled for every row. Each row's SetRowData runs before
        // the next refill, so a row type that reads the fields at once, as VIPItem does, keeps its
        // own values.
        VIPItemData itemData = new VIPItemData();
        ListItem listItem = null;
        // Fetches the Vip table row whose id equals the level. When no row exists, no rows are
        // added and the layout calls at the end are skipped too.
        KBN.DataTable.Vip vipData = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipLevel);
        string strTemp = null;

        if (vipData != null)
        {
            // Every perk block follows one pattern. It is skipped when the value is 0; otherwise
            // the value goes into the "{0}" slot of a localized template, the vipItem prefab is
            // cloned, given the data and appended. The order of these blocks fixes the order of
            // the rows.
            if (vipData.HERO_RENOWN != 0)
            {
                // Perks without an icon clear iconName, and VIPItem then leaves its icon label's
                // background as it was.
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

            if (vipData.MERLINS_CHANCE != 0)
            {
                itemData.iconName = string.Empty;
                strTemp = Datas.getArString("VIP.Text_MerlinToken");
                itemData.content = strTemp.Replace("{0}", vipData.MERLINS_CHANCE.ToString());
                listItem = GameObject.Instantiate(vipItem) as ListItem;
                listItem.SetRowData(itemData);
                scrollView_CurVip.addUIObject(listItem);
            }

            // Same pattern as above, with the value placed into the research text template.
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
                // The resource perks from here on set an icon texture name, so these rows show an
                // icon beside their text.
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
            // Runs after all rows are added, so the layout can use each row's height as set in
            // SetRowData. The view is then scrolled back to the first row.
            scrollView_CurVip.AutoLayout();
            scrollView_CurVip.MoveToTop();
        }
    }
}

/// <summary>
/// Plain data handed to ListItem.SetRowData. iconName is a texture name, empty for no icon, and
/// content is the finished localized line.
/// </summary>
[System.Serializable]
public class VIPItemData
{
    public string iconName;
    public string content;
}

using System;
using UnityEngine;
using KBN;

/// <summary>
/// One rank tier of the world boss reward list: a rank label over a list of reward rows built from
/// one HashObject.
/// </summary>
[Serializable]
public class WorldBossRankRewardItem : ListItem {

    public Label rank;
    public Label bg;
    public Label titleBg;
    public UIList itemList;
    /// <summary>
    /// Template row; SetRowData clones it once per entry in "list" rather than drawing it directly.
    /// </summary>
    public WorldBossRewardItem item;

    public override void Init() {
        base.Init();
        // itemList must be initialised here, before SetRowData adds children to it.
        this.itemList.Init();
    }

    /// <summary>
    /// Expects a HashObject with "list" (reward entries), "from" and "to" (rank bounds as
    /// integers).
    /// </summary>
    public override void SetRowData(object param) {
        HashObject param2 = param as HashObject;
        object[] list = _Global.GetObjectValues(param2["list"]);
        int i;
        for (i = 0; i < list.Length; i++) {
            // Each clone is initialised and filled before being added, because
            // WorldBossRewardItem.SetRowData writes into the icon tile that Init creates.
            WorldBossRewardItem child = UnityEngine.Object.Instantiate(this.item) as WorldBossRewardItem;
            child.Init();
            child.SetRowData(list[i] as HashObject);
            this.itemList.AddItem(child);
        }
        // Heights are set only after every row is added, so yMax covers the last row; for example
        // a yMax of 240 gives a background of 240 and a row height of 250.
        this.bg.rect.height = this.itemList.rect.yMax;
        this.rect.height = this.bg.rect.height + 10;
        int num2 = _Global.INT32(param2["from"]);
        int num3 = _Global.INT32(param2["to"]);
        // Equal bounds show a single rank; from 4 and to 10 give the rank text followed by "4-10".
        if (num2 == num3)
            this.rank.txt = KBN.Datas.getArString("Alliance.InviteRank") + num2;
        else
            this.rank.txt = KBN.Datas.getArString("Alliance.InviteRank") + num2 + "-" + num3;
    }
    public override void DrawItem() {
        this.bg.Draw();
        this.rank.Draw();
        this.titleBg.Draw();
        this.itemList.Draw();
    }
    /// <summary>
    /// Same call as OnClear, so either path empties the rows built in SetRowData.
    /// </summary>
    public override void OnPopOver() {
        this.itemList.Clear(true);
    }
      public override void OnClear() {
        this.itemList.Clear(true);
    }
}

/// <summary>
/// One reward entry: an item icon, its name and its quantity.
/// </summary>
[Serializable]
public class WorldBossRewardItem : ListItem {
    public Label itemName;
    public Label count;
    public Label bg;

    public override void Init() {
        base.Init();
        icon.useTile = true;
        // The tile starts unnamed; SetRowData later sets its name from the item id, so Init must
        // come first.
        icon.tile = TextureMgr.instance().ItemSpt().GetTile( null);
    }
    public override void SetRowData(object data) {
        HashObject p = data as HashObject;
        TextureMgr mgr =  TextureMgr.instance();
        icon.tile.name = mgr.LoadTileNameOfItem( KBN._Global.INT32(p["id"]));
        itemName.txt =  KBN.MyItems.GetItemName( _Global.INT32(p["id"]) );
        // A "qty" of 5 shows as "x5".
        count.txt = "x" + KBN._Global.INT32( p["qty"]);
    }

    public override int Draw() {
        // Child rects are relative to this row's rect inside the group.
        GUI.BeginGroup(rect);
        bg.Draw();
        icon.Draw();
        itemName.Draw();
        count.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void OnPopOver () {
        base.OnPopOver();
        // With the tile set to null, Init has to run again before SetRowData can reuse this row.
        icon.tile.name = null;
        icon.tile = null;
    }
}

/// <summary>
/// Pop-up menu that lists rank tiers in a scroll view over a tiled paper background with a
/// transparent frame.
/// </summary>
[Serializable]
public class WorldBossRewardMenu : PopMenu {

    public Label titleBg;
    public Label titleBg2;
    public ScrollView scroll;
    private Rect backGroundRect;
    public SimpleLabel frameLabel;
    public WorldBossRankRewardItem item;

    public override void Init() {
        base.Init();
        this.scroll.Init();
    }

    public override void OnPush(object param) {
        base.OnPush(param);
        // Each value in param becomes one WorldBossRankRewardItem, in the order GetObjectValues
        // returns them.
        object[] list = _Global.GetObjectValues( param );
        int i;
        for (i = 0; i < list.Length; i++) {
            WorldBossRankRewardItem child =UnityEngine.Object.Instantiate(this.item) as WorldBossRankRewardItem;
            child.Init();
            child.SetRowData( list[i]);
            this.scroll.addUIObject(child);
        }
        // Layout runs after all rows exist, so it uses the heights each row set in SetRowData.
        this.scroll.AutoLayout();
        this.scroll.MoveToTop();
        this.titleBg.txt = KBN.Datas.getArString("AVA.Reward_Preview_Title");
        TextureMgr mgr = TextureMgr.instance();
        Texture2D tex = mgr.LoadTexture( "ui_paper_bottomSystem", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile( tex,"ui_paper_bottomSystem");
        // With rect height 800 and tile height 100: 785 / 100 + 1 = 8.85, cast to 8 repeats.
        this.repeatTimes = (int) ( (this.rect.height - 15) / this.bgMiddleBodyPic.rect.height + 1);
        this.bgStartY = 31;
        this.backGroundRect = new Rect(5, 5, this.rect.width, this.rect.height - 10);
        this.frameLabel.Sys_Constructor();
        // The same border is set on all four sides of the frame style.
        this.frameLabel.mystyle.border = new RectOffset(0x44,0x44,0x44,0x44);
        this.frameLabel.useTile = true;
        TileSprite spt = TextureMgr.instance().IconSpt();
        this.frameLabel.tile = spt.GetTile("popup1_transparent");
        // The frame copies the base frame rect, then moves down by bgStartY and shrinks by the
        // same amount, so its bottom edge stays put: y 0, height 900 becomes y 31, height 869.
        this.frameLabel.rect = this.frameSimpleLabel.rect;
        this.frameLabel.rect.y += bgStartY;
        this.frameLabel.rect.height = this.frameLabel.rect.height - bgStartY;
        // The base frame stops using its tile, so frameLabel is the frame that shows.
        this.frameSimpleLabel.useTile = false;
        this.btnClose.rect.y = 25;
    }

    public override int Draw() {
        base.Draw();
        return 0;
    }

    /// <summary>
    /// The title label is drawn last, so it sits above the scroll contents.
    /// </summary>
    public override void DrawItem() {
        this.frameLabel.Draw();
        this.titleBg2.Draw();
        this.scroll.Draw();
        this.titleBg.Draw();
    }

    public override void DrawBackground() {
        // Background drawing runs only on repaint events; layout and input events skip it.
        if (Event.current.type != UnityEngine.EventType.Repaint) { return; }
        GUI.BeginGroup(this.backGroundRect);
        this.DrawMiddleBg((int)(this.rect.width - 22), 6);
        this.prot_drawFrameLine();
        GUI.EndGroup();
    }

    public override void Update() {
        this.scroll.Update();
    }
    /// <summary>
    /// Without this, the next OnPush would add its rows after the old ones.
    /// </summary>
    public override void OnPopOver() {
        scroll.clearUIObject ();
    }
}

/// <summary>
/// Event rank award preview with the same paper background and frame setup as WorldBossRewardMenu,
/// done once in Init.
/// </summary>
[Serializable]
public class WorldBossRankAwardPreviewMenu : EventRankAwardPreviewMenu {
    public Label titleBg;
    private Rect backGroundRect;
    public SimpleLabel frameLabel;

    public override void Init() {
        base.Init();
        TextureMgr mgr = TextureMgr.instance();
        Texture2D tex = mgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(tex, "ui_paper_bottomSystem");
        this.repeatTimes = (int)((this.rect.height - 15) / this.bgMiddleBodyPic.rect.height + 1);
        this.bgStartY = 31;
        this.backGroundRect = new Rect(5, 5, this.rect.width, this.rect.height - 10);
        this.frameLabel.Sys_Constructor();
        this.frameLabel.mystyle.border = new RectOffset(0x44, 0x44, 0x44, 0x44);
        this.frameLabel.useTile = true;
        TileSprite spt = TextureMgr.instance().IconSpt();
        this.frameLabel.tile = spt.GetTile("popup1_transparent");
        this.frameLabel.rect = this.frameSimpleLabel.rect;
        this.frameLabel.rect.y += bgStartY;
        this.frameLabel.rect.height = this.frameLabel.rect.height - bgStartY;
        this.frameSimpleLabel.useTile = false;
        this.btnClose.rect.y = 25;

        this.titleBg.txt = KBN.Datas.getArString("EventCenter.Awards");
        // The base title is emptied, so titleBg carries the heading; description and prizeList
        // move down below it.
        title.txt = string.Empty;
        description.rect.y = 100;
        prizeList.rect.y = 210;
    }

    public override void OnPush(object param) {
        base.OnPush(param);
    }

    /// <summary>
    /// Base content is drawn first, then the frame and title over it.
    /// </summary>
    public override void DrawItem() {
        base.DrawItem();
        frameLabel.Draw();
        titleBg.Draw();
    }

    public override void DrawBackground() {
        // As in WorldBossRewardMenu, non-repaint events skip the background.
        if (Event.current.type != UnityEngine.EventType.Repaint) { return; }
        GUI.BeginGroup(this.backGroundRect);
        this.DrawMiddleBg((int)(this.rect.width - 22), 6);
        this.prot_drawFrameLine();
        GUI.EndGroup();
    }
}

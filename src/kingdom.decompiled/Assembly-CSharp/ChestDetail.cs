/*
 * Shows a popup describing a chest item. OnPush reads a HashObject parameter and builds display
 * data from it. It then fills the title, name, description, mystery-text labels, icon and the
 * scroll list of contained items. Init must run first, because it binds the list to its row
 * template and groups the background, name, icon and description into the composed summary that
 * DrawItem draws. The claim button is drawn only when the pushed data carried a true hasReward
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestDetail : PopMenu
{
    public ScrollList itemList;

    public NewSubItem subItem;

    public Label chestName;

    public Label chestDesc;

    public Label descMyst;

    public Label descMyst2;

    public SimpleLabel line;

    public Label line2;

    public Label chestBack;

    public Label chestIcon;

    private int chestId;

    public ComposedUIObj chestSummary;

    private HashObject subItems;

    private int[] dropGearItems;

    public Button btn_reward;

    public bool isDrawRewardButton;

    public override void Init()
    {
        base.Init();
        // Binds the scroll list to the row template used for each contained item; SetData in
        // OnPush relies on this.
        itemList.Init(subItem);
        chestSummary.component = new Label[4] { chestBack, chestName, chestIcon, chestDesc };
        ((SimpleUIObj)title).txt = KBN.Datas.getArString("Common.Chest");
        chestIcon.useTile = true;
        // Starts with a tile fetched with a null name; OnPush later replaces it with the tile for
        // the chest's own item id.
        chestIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
        ((SimpleUIObj)btn_reward).txt = KBN.Datas.getArString("PVP.Event_Leaderboard_Claim");
        btn_reward.changeToBlueNew();
    }

    public override void OnPush(object param)
    {
        // Any parameter that is not a HashObject becomes null here, and the indexers below would
        // then throw, so callers must pass a HashObject.
        var val = param as HashObject;
        param = val;
        base.OnPush(param);
        var chestDetailDisplayData = ChestDetailDisplayData.CreateWithHashObject(val);
        // Cleared before anything else because SetData runs only when there are items, so a chest
        // with none shows an empty list instead of the previous chest's rows.
        itemList.ClearData2();
        if (val["WheelGamePrizeType"] != null)
        {
            // Prize types 0 to 3 map to WheelGame.CommonPrize1 to CommonPrize4, e.g. type 2 gives
            // CommonPrize3; type 5 uses the grand-prize title, and type 4 or anything above 5
            // keeps the current title.
            var num = KBN._Global.INT32(val["WheelGamePrizeType"]);
            if (num < 4)
                ((SimpleUIObj)title).txt = KBN.Datas.getArString("WheelGame.CommonPrize" + (num + 1).ToString());
            else if (num == 5)
                ((SimpleUIObj)title).txt = KBN.Datas.getArString("WheelGame.GrandPrize");
            if (val["WheelGamePrizeIcon"] != null)
                chestIcon.tile = val["WheelGamePrizeIcon"].Value as Tile;
        }
        if (chestId == 2401)
            ((SimpleUIObj)title).txt = KBN.Datas.getArString("WheelGame.Key");
        ((SimpleUIObj)chestName).txt = chestDetailDisplayData.Name;
        // A count of 1 or more replaces the plain description with a formatted text that includes
        // the count; smaller values fall back to the display data's description.
        var num2 = KBN._Global.INT32(val["itemCnt"]);
        if (num2 < 1)
            ((SimpleUIObj)chestDesc).txt = chestDetailDisplayData.Desc;
        else
            ((SimpleUIObj)chestDesc).txt = string.Format(KBN.Datas.getArString("itemDesc.MysteryChest_2"), num2);
        ((UIObject)descMyst).SetVisible(chestDetailDisplayData.ShouldShowDescMyst);
        ((SimpleUIObj)descMyst).txt = chestDetailDisplayData.DescMyst;
        ((UIObject)descMyst2).SetVisible(chestDetailDisplayData.ShouldShowDescMyst2);
        ((UIObject)line2).SetVisible(chestDetailDisplayData.ShouldShowDescMyst2);
        ((SimpleUIObj)descMyst2).txt = chestDetailDisplayData.DescMyst2;
        // Replaces any tile set earlier in this method, including a wheel-game prize icon, with
        // the tile loaded for the chest's item id.
        chestIcon.tile = TextureMgr.instance().LoadTileOfItem(chestDetailDisplayData.Id);
        ((UIObject)itemList).SetVisible(chestDetailDisplayData.ShouldShowItemList);
        var items = chestDetailDisplayData.Items;
        // With no items the list stays empty from the earlier clear, and its scroll position is
        // not reset.
        if (items.Length > 0)
        {
            itemList.SetData(items);
            itemList.ResetPos();
        }
        // Stored for DrawItem, which reads it on every draw to decide whether the claim button
        // appears.
        isDrawRewardButton = KBN._Global.GetBoolean(val["hasReward"]);
    }

    public override void DrawItem()
    {
        var value = true;
        line.Draw();
        chestSummary.Draw();
        itemList.Draw();
        descMyst.Draw();
        line2.Draw();
        descMyst2.Draw();
        // Comparing with the local true is the same as testing the flag directly.
        if (isDrawRewardButton == value)
            btn_reward.Draw();
    }

    public override void Update()
    {
        itemList.Update();
    }

    public override void OnPopOver()
    {
        itemList.Clear();
        chestSummary.clearUIObject();
    }
}

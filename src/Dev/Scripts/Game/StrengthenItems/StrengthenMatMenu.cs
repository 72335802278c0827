/*
 * A popup for a single requested item that shows its name, icon, description and owned count in a
 * header, with a scrolling list of the items that can be bought for it. OnPush reads the item id
 * from the parameter's "data" entry, then fills the header and builds list rows holding each
 * item's id, owned count and price data. An "item_use_chest" notification refreshes the header and
 * starts a blink of the owned-count label, which playAnimation advances frame by frame.
 */
using System;
using System.Collections;
using Boo.Lang;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StrengthenMatMenu : PopMenu
{
    public Label seperateLine;
    public Label seperateLine1;
    public ScrollList scrollList;
    public StrengthenBoostItem boostItem;

    public ComposedUIObj composed;
    public Label buff, label1, label2, label3, label4;
    public Label itemName, icon;

    int resourceId;
    private Hashtable m_data;

    public StrengthenMatMenu()
    {
        // Each blink step lasts 0.2 seconds, and maxCount 8 sets how many steps toggle visibility
        // before the label is finalised.
        duration = 0.2f;
        maxCount = 8;
    }
    public override void Init()
    {
        base.Init();
        title.txt = Datas.getArString("Gear.UpgradeItemTitle");
        scrollList.Init(boostItem);
        seperateLine.setBackground("between line", TextureType.DECORATION);
        seperateLine1.setBackground("between line", TextureType.DECORATION);
        buff.Init();
        label1.Init();
        label2.Init();
        label3.Init();
        label4.Init();
        itemName.Init();
        icon.Init();
        seperateLine1.Init();
        seperateLine.Init();
        // Sets the group of labels that the composed object draws as the header text block.
        composed.component = new Label[] { itemName, buff, label1, label2, label3, label4 };
    }
    public override void OnPush(object param)
    {
        base.OnPush(param);
        // A blink cut short by closing the menu could leave a label hidden, so any pending
        // animated labels are made visible again and released before the new contents are shown.
        if (aniOwnedLabel)
        {
            aniOwnedLabel.SetVisible(true);
            aniOwnedLabel = null;
        }
        if (aniBuffLabel)
        {
            aniBuffLabel.SetVisible(true);
            aniBuffLabel = null;
        }
        // The push parameter must be a Hashtable whose "data" entry holds the requested item id.
        reqItemId = _Global.INT32((param as Hashtable)["data"]);
        newInitComponent(true);
        SetItems();
    }

    public override void OnPopOver()
    {
        scrollList.Clear();
    }

    public override void Update()
    {
        scrollList.Update();
    }

    public override void DrawItem()
    {
        icon.Draw();
        composed.Draw();
        seperateLine.Draw();
        seperateLine1.Draw();
        scrollList.Draw();
    }

    void SetItems()
    {
        var allItemList = GameMain.GdsManager.GetGds<GDS_GearItemChestList>().GetCanBuyItemList(reqItemId);
        // When no buyable list exists for this item, the scroll list keeps whatever data it had;
        // OnPopOver clears it when the menu closes.
        if (Equals(null, allItemList))
            return;

        Hashtable data = null;
        var dataArray = new UnityScript.Lang.Array();

        for (int i = 0; i < allItemList.Count; i++)
        {
            var itemId = _Global.INT32(allItemList[i]);
            int count = (int)MyItems.instance().countForItem(itemId);
            var itemData = GetItemData(itemId);
            data = new Hashtable { { "ID", itemId }, { "count", count }, { "itemData", itemData } };
            dataArray.Push(data);
        }
        scrollList.SetData(dataArray);

    }
    private Hashtable GetItemData(int itemId)
    {
        Hashtable itemData = null;
        // Chest items use their chest data. Other items get a plain record whose sale price equals
        // the catalogue price, with zero start and end times and isShow 0.
        if (MystryChest.instance().IsMystryChest(itemId) || MystryChest.instance().IsLevelChest(itemId))
        {
            itemData = MystryChest.instance().GetChestItemData(itemId);
        }
        else
        {
            var price = _Global.INT32(Datas.instance().itemlist()["i" + itemId]["price"]);
            itemData = new Hashtable() { { "price", price }, { "salePrice", price }, { "startTime", 0 }, { "endTime", 0 }, { "isShow", 0 } };
        }
        return itemData;
    }
    public override void newInitComponent(bool isInit)
    {
        itemName.txt = Datas.getArString("itemName.i" + reqItemId);
        GearSysHelpUtils.SetMyItemIcon(icon, reqItemId);
        ownedNum = MyItems.instance().countForItem(reqItemId);
        label1.txt = Datas.getArString("itemDesc.i" + reqItemId);
        label2.txt = string.Empty;
        label3.txt = Datas.getArString("Common.Owned") + ": " + ownedNum.ToString();
        label4.txt = string.Empty;
        buff.txt = string.Empty;
    }
    public override void setAnimation()
    {
        // Restarting the timer and counter makes playAnimation begin a new blink sequence on the
        // owned label.
        aniOwnedLabel = label3;
        countForOwned = 0;
        timerOwned = 0;
    }
    public override void playAnimation()
    {
        if (aniOwnedLabel)
        {
            timerOwned += Time.deltaTime;
            // Step n fires once the timer passes 0.2*n seconds. Steps 0-7 hide the label on even
            // steps and show it on odd ones. Steps 8 and 9 only count, so the counter reaches 10
            // at about 1.8 seconds, and then the label is shown with the number-formatted count.
            if (timerOwned > duration * countForOwned)
            {
                if (countForOwned < maxCount)
                    aniOwnedLabel.SetVisible(countForOwned % 2 > 0);
                ++countForOwned;
                if (countForOwned > maxCount + 1)
                {
                    aniOwnedLabel.txt = Datas.getArString("Common.Owned") + ": " + _Global.NumFormat(ownedNum);
                    aniOwnedLabel.SetVisible(true);
                    aniOwnedLabel = null;
                    countForOwned = 0;
                }
            }
        }
    }
    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "item_use_chest":
                newInitComponent(false);
                setAnimation();
                break;
        }
    }
    long buffEndTime;
    long lastTime;
    long remainTime;
    int reqItemId;

    Label aniOwnedLabel;
    Label aniBuffLabel;
    long ownedNum;
    long buffNum;
    int countForOwned;
    int countForBuff;
    float timerOwned;
    float timerbuff;

    float duration;
    int maxCount;
}

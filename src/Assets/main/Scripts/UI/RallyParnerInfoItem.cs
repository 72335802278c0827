/*
 * One partner row in a rally's detail view, showing avatar, name, troop total, a countdown or
 * joined status and, when expanded, one RallySelectTroopItem per unit type. updateData rebuilds
 * the row from a RallyPartnerInfo. Update refreshes the status label every frame. Clicking select
 * flips isSelected on that info and broadcasts it as a RallySelectParner notification. The row
 * does not re-expand itself: its troop rows only change when updateData runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using KBN;

[System.Serializable]
public class RallyParnerInfoItem : ListItem
{
    public Label fromUserPhoto;
    public Label fromName;
    public Button select;
    public Label line;
    public Label updateTime;
    public Label troop;


    public RallySelectTroopItem selectTroopItem;

    /// <summary>
    /// The info shown by this row, set by updateData; Update and the click handler both read it, so
    /// updateData must have run first.
    /// </summary>
    public KBN.RallyPartnerInfo partnerInfo;

    public List<RallySelectTroopItem> troopItems;


    public override void Init(System.Object param)
    {
        select.OnClick = new System.Action<object>(selectCurParner);
        troopItems = new List<RallySelectTroopItem>();
        updateData(param);
    }

    public override void Update()
    {
        UpdateTimeProgressBar();
    }

    /// <summary>
    /// While rallyMarchStatus is 1, shows the remaining time until endTime, clamped at zero. For
    /// example, endTime 1000 and unixtime 940 gives 60, which timeFormatStr formats. Any other
    /// status shows the joined string.
    /// </summary>
    void UpdateTimeProgressBar()
    {
        if (partnerInfo.rallyMarchStatus == 1)
        {
            long now = KBN.GameMain.unixtime();
            int count = (int)(partnerInfo.endTime - now);
            if (count < 0)
                count = 0;

            string timeStr = KBN._Global.timeFormatStr(count);
            string s = "Waiting: {0}";
            updateTime.txt = string.Format(s, timeStr);
        }
        else
        {
            updateTime.txt = KBN.Datas.getArString("WarHall.Jioned");
        }
    }

    private void selectCurParner(System.Object clickParam)
    {
        // The toggled info object itself is the notification body, so the receiver reads the new
        // isSelected value from it.
        partnerInfo.isSelected = !partnerInfo.isSelected;
        KBN.MenuMgr.instance.sendNotification("RallySelectParner", partnerInfo);
    }


    public override int Draw()
    {
        GUI.BeginGroup(rect);

        fromUserPhoto.Draw();
        fromName.Draw();
        line.Draw();
        select.Draw();
        updateTime.Draw();
        troop.Draw();

        for (int i = 0; i < troopItems.Count; i++)
        {
            troopItems[i].Draw();
        }

        GUI.EndGroup();
        return 0;
    }

    public override void updateData(System.Object param)
    {
        // Destroys troop rows from a previous call, so refreshing an expanded row does not
        // duplicate them.
        Clear();

        this.partnerInfo = param as KBN.RallyPartnerInfo;
        this.fromUserPhoto.useTile = true;
        this.fromUserPhoto.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(partnerInfo.fromUserPhoto));
        this.fromName.txt = partnerInfo.fromName;

        string s = "Troop:{0}";
        troop.txt = string.Format(s, partnerInfo.troopTotal);

        // An expanded row rotates the button 90 degrees and adds one troop row per units entry.
        // countIndex tracks position so that only the final row gets isLast true; with 3 unit
        // types the rows get false, false, true.
        if (partnerInfo.isSelected)
        {
            select.rotateAngle = 90;
            int count = partnerInfo.units.Count;
            int countIndex = 1;
            foreach (KeyValuePair<int, int> pair in partnerInfo.units)
            {
                RallySelectTroopItem troopItem = (RallySelectTroopItem)GameObject.Instantiate(selectTroopItem);
                this.AddItem(troopItem);
                troopItems.Add(troopItem);
                troopItem.SetData(pair.Key, pair.Value, (countIndex == count));
                countIndex++;
            }
        }
        else
        {
            select.rotateAngle = 0;
        }

    }

    public override void FixedUpdate()
    {
    }

    /// <summary>
    /// Does nothing if Init has not yet created troopItems.
    /// </summary>
    public override void Clear()
    {
        if (troopItems == null)
            return;
        foreach (RallySelectTroopItem item in troopItems)
        {
            if (item == null)
                continue;
            GameObject.Destroy(item.gameObject);
        }
        troopItems.Clear();
    }
}

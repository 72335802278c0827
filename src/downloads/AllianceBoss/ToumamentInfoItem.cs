/*
 * List row for one reward tier. SetRowData fills the title, the rank badge and the divider from a
 * ToumamentInfoItemData. It also wires the View button to open the chest detail menu for that
 * tier's bonus, passing the alliance flag from NoticePadMenu. Draw renders these parts inside the
 * row rect.
 */
using System;
using UnityEngine;
using KBN;
using Boo.Lang;

[Serializable]
public class ToumamentInfoItem : ListItem
{
    public Label titleFirst;
    public Label betweenline;

    public HashObject m_bonus;

    public ToumamentInfoItem()
    {
    }

    public override void Init()
    {
    }

    public override void SetRowData(object data)
    {
        ToumamentInfoItemData itemData = (data as ToumamentInfoItemData);
        title.txt = itemData.itemDataTitle;
        titleFirst.setBackground(itemData.itemDataRankTexName, TextureType.DECORATION);
        // Index 5 and above gets its number printed over the badge texture, so index 7 shows "7".
        // Lower indexes show the texture with empty text.
        if (itemData.index >= 5) titleFirst.txt = itemData.index + "";
        else titleFirst.txt = "";
        betweenline.setBackground("bg_line_bright", TextureType.DECORATION);
        btnSelect.txt = Datas.getArString("Common.View");
        btnSelect.changeToBlueNew();
        // The bonus is kept in a field because the click handler reads it when the button is
        // clicked, not when the row is filled.
        m_bonus = itemData.m_bonus;
        btnSelect.OnClick = new Action<object>(delegate(object param)
        {
            HashObject hash2 = new HashObject(new Hash{
                {"Category", "Chest"},
                {"inShop", false},
                {"hasReward", false},
                {"bonus", m_bonus},
                {"isAlliance", NoticePadMenu.isAllianRank}
            });
            MenuMgr.getInstance().PushMenu("ChestDetail4IndividualProps", hash2, "trans_zoomComp");
            return;
        });
    }

    public override int Draw()
    {
        if (!visible) return 0;
        GUI.BeginGroup(rect);
        title.Draw();
        if (description != null) description.Draw();
        if (btnSelect) btnSelect.Draw();
        titleFirst.Draw();
        betweenline.Draw();
        GUI.EndGroup();
        return -1;
    }
}

/*
 * List row that shows one string: SetRowData casts the row object to a string for the label, and
 * Draw renders it inside the row's rect when the row is visible.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class ToumamentInfoDescItem : ListItem
{
    public Label m_desc;

    public ToumamentInfoDescItem()
    {
    }

    public override void SetRowData(object data)
    {
        m_desc.txt = (data as string);
    }

    public override int Draw()
    {
        if (!visible) return 0;
        GUI.BeginGroup(rect);
        m_desc.Draw();
        GUI.EndGroup();
        return -1;
    }
}

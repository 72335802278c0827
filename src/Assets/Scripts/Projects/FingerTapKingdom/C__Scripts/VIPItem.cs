/*
 * List row for one VIP perk. SetRowData fills an optional icon and a text label and sizes the row
 * to the taller of the two; Draw paints both inside the row's rect.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class VIPItem : ListItem
{
    public Label l_Icon;
    public Label l_content;

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        l_Icon.Draw();
        l_content.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(object _data)
    {
        VIPItemData data = _data as VIPItemData;
        l_content.SetFont();
        if(!string.IsNullOrEmpty(data.iconName))
            l_Icon.setBackground(data.iconName, TextureType.ICON);
        l_content.txt = data.content;
        // The height is measured at the label's width, so wrapped lines count. The row then takes
        // the taller of icon and text plus 10; an icon of 40 and text of 52 give 62.
        l_content.rect.height = l_content.mystyle.CalcHeight(new GUIContent(l_content.txt), l_content.rect.width);
        if (l_Icon.rect.height > l_content.rect.height)
            rect.height = l_Icon.rect.height + 10;
        else
            rect.height = l_content.rect.height + 10;
    }
}

/*
 * Generals tab: a scroll list of GeneralItem rows, with a fallback label when the given data is
 * empty.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class GeneralTabContent : UIObject
{
    public Label noGeneralLabel;
    public GeneralItem generalItem;
    public ListItem[] generalArray;
    public ScrollList generalList;

    public override void Init()
    {
        generalItem.Init();
        generalList.Init(generalItem);
        noGeneralLabel.txt = Datas.getArString("Generals.NoGeneral");
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        noGeneralLabel.Draw();
        generalList.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void setListData(UnityScript.Lang.Array data)
    {
        // Non-empty data shows the list and resets its position. An empty array hides the list and
        // shows the no-general label without clearing the rows already in it.
        if (data.length > 0)
        {
            generalList.SetVisible(true);
            noGeneralLabel.SetVisible(false);
            generalList.SetData(data);
            generalList.ResetPos();
        }
        else
        {
            generalList.SetVisible(false);
            noGeneralLabel.SetVisible(true);
        }
    }

    public override void Clear()
    {
        generalList.Clear();
    }
}

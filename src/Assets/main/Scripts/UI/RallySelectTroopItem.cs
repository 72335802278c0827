/*
 * One unit-type row under an expanded rally partner, showing the localized unit name, its count
 * and a divider line. For the last row, SetData moves the divider to start further left and span
 * wider than the dividers between rows.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class RallySelectTroopItem : ListItem
{
    public Label troopName;
    public Label troopCount;
    public Label line;

    public override void Init(System.Object param)
    {
    }

    public override void Update()
    {
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);

        troopName.Draw();
        troopCount.Draw();
        line.Draw();
      
        GUI.EndGroup();
        return 0;
    }

    public override void SetData(int troopType, int troopCount, bool isLast)
    {
        // The unit name is looked up by the key "unitName.u" followed by the numeric troop type.
        this.troopName.txt = KBN.Datas.getArString("unitName.u" + troopType);
        this.troopCount.txt = troopCount.ToString();

        if (isLast)
        {
            line.rect.x = 24;
            line.rect.width = 590;
        }
        else
        {

            line.rect.x = 66;
            line.rect.width = 500;
        }

    }

    public override void FixedUpdate()
    {
    }

    public override void Clear()
    {
    }
}

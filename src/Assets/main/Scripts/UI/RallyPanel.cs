/*
 * Shows the rally list as a scroll view with one RallyAttackItem row per entry from
 * RallyController's GetRallyList. updateData throws away the old rows, builds new ones and scrolls
 * back to the top. Init must run before updateData, because updateRallyList adds rows to the
 * rallyItems list that Init creates.
 */
using UnityEngine;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class RallyPanel : UIObject
{
    public RallyAttackItem rallyAttackItem;
    public ScrollView scrollView;

    public List<RallyAttackItem> rallyItems;

    public override void Init()
    {
        rallyItems = new List<RallyAttackItem>();
    }

    public override void Update()
    {
        scrollView.Update();
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        scrollView.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void updateData()
    {
        updateRallyList();
        scrollView.MoveToTop();

    }

    void updateRallyList()
    {
        // Destroys the rows from any earlier refresh first, so repeated updates do not stack
        // duplicate rows in the scroll view.
        Clear();

        List<PBMsgRallySocket.PBMsgRallySocket> listData = KBN.RallyController.instance().GetRallyList();
        scrollView.Init();

        for (int i = 0; i < listData.Count; i++)
        {
            // Each row is cloned from the rallyAttackItem template and tracked in rallyItems, so
            // that Clear can destroy its GameObject later.
            RallyAttackItem item = (RallyAttackItem)Instantiate(rallyAttackItem);
            rallyItems.Add(item);
            item.Init(listData[i]);

            scrollView.addUIObject(item);
            scrollView.SetItemAutoScale(item);
        }
        // Lays out the rows only after all of them are added and scaled.
        scrollView.AutoLayout();

    }

    public override void FixedUpdate()
    {
    }

    public override void Clear()
    {
        if (rallyItems == null)
            return;
        foreach (RallyAttackItem item in rallyItems)
        {
            if (item == null)
                continue;
            GameObject.Destroy(item.gameObject);
        }
        rallyItems.Clear();
    }
}

/*
 * Draws one dot of a level position indicator. SetRowData reads a Hashtable holding the dot's
 * index, the current attack index and the selected index. Clear first hides all four icons. The
 * dot then shows the select overlay when its index is the selected one, plus exactly one of
 * unlock, current or lock by comparing its index with the current attack index.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

using KBN;

using UnityEngine;

using Boo.Lang;
using Boo.Lang.Runtime;




/// <summary>
/// 联盟Boss的地图滚动条目
/// </summary>

[Serializable()]
public class AllianceBossListItem : ListItem
{
    [SerializeField]
    SimpleLabel iconSelect;
    [SerializeField]
    SimpleLabel iconUnlock;
    [SerializeField]
    SimpleLabel iconLock;
    [SerializeField]
    SimpleLabel iconCurrent;

    public override void OnPopOver()
    {
        base.OnPopOver();
    }

    public override void Init()
    {
        base.Init();
        iconSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("Scroll-point-Select", TextureType.DECORATION);
        iconUnlock.mystyle.normal.background = TextureMgr.instance().LoadTexture("Scroll-point-normal", TextureType.DECORATION);
        iconCurrent.mystyle.normal.background = TextureMgr.instance().LoadTexture("Scroll-point-blue", TextureType.DECORATION);
        iconLock.mystyle.normal.background = TextureMgr.instance().LoadTexture("Scroll-point-grey", TextureType.DECORATION);
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        iconSelect.Draw();
        iconUnlock.Draw();
        iconCurrent.Draw();
        iconLock.Draw();
        GUI.EndGroup();
        return -1;
    }

    public override void Update()
    {
    }

    public override void SetRowData(object data)
    {
        // Hides all icons first, so icons left visible by a previous SetRowData call do not carry
        // over to new data.
        Clear();
        Hashtable ht = data as Hashtable;
        int index = _Global.INT32(ht["index"]);
        int curlevelIndex = _Global.INT32(ht["curAttackLevelIndex"]);
        int totalLevel = _Global.INT32(ht["totalLevelCount"]);
        int clickIndex = _Global.INT32(ht["curSelectLevelIndex"]);
        if (index == clickIndex)
            iconSelect.SetVisible(true);
        
        // Example: with curAttackLevelIndex 2, indices 0 and 1 show unlock, 2 shows current and 3
        // or higher show lock. The select icon can be visible together with any of these.
        if (index < curlevelIndex)
            iconUnlock.SetVisible(true);
        if (index == curlevelIndex)
            iconCurrent.SetVisible(true);
        if (index > curlevelIndex)
            iconLock.SetVisible(true);
    }

    void Clear()
    {
        iconSelect.SetVisible(false);
        iconUnlock.SetVisible(false);
        iconCurrent.SetVisible(false);
        iconLock.SetVisible(false);
    }
}

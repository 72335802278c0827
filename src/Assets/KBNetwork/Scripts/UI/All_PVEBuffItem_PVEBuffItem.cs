/*
 * List row for a PVE buff that shows the buff's icon tile, opens the buff menu when pressed, and
 * keeps a remaining-time text derived from two timestamps.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
[Serializable]
public class PVEBuffItem : ListItem
{
    public Label itemIcon;
    public Button btn;
    public Label leftTime;
    private System.Collections.Hashtable m_data;
    public long g_lastTime;
    public long g_endTime;
    [NonSerialized]
    private static string PATH = "buff_";
    public PVEBuffItem()
    {
    }
    public override void Init()
    {
        this.itemIcon.Init();
        this.leftTime.Init();
        this.btn.Init();
        this.btn.OnClick = new Action(this.openBuffmenu);
    }

    /// <summary>
    /// The buff menu zooms in from this row's centre, after the centre is converted from screen to
    /// relative coordinates.
    /// </summary>
    public override void openBuffmenu()
    {
        MenuMgr.getInstance().PushMenu("BuffMenu", null, "trans_zoomComp", GameMain.instance().ScreenToRelativeRect(base.ScreenRect).center);
    }

    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        this.btn.Draw();
        this.itemIcon.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        // The draw rect follows the transform's local position every frame, so Draw places its
        // group where the row is laid out.
        rect.y = this.transform.localPosition.y;
        rect.x = this.transform.localPosition.x;
        // Remaining time is g_endTime minus g_lastTime. At zero or below the text is cleared
        // rather than formatting a non-positive span.
        if(this.g_endTime - this.g_lastTime > 0L)
        {
            this.leftTime.txt = KBN._Global.timeFormatStr(this.g_endTime - this.g_lastTime);
            return;
        }
        this.leftTime.txt = string.Empty;
    }

    public override void SetRowData(object data)
    {
        this.itemIcon.useTile = true;
        // The row data is read as an integer and appended to the buff_ prefix, so data 3 selects
        // tile buff_3.
        this.itemIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(RuntimeServices.op_Addition(PVEBuffItem.PATH, KBN._Global.INT32(data)));
        // g_lastTime is stamped with the current unix time only when the row receives data, not on
        // each Update.
        this.g_lastTime = KBN.GameMain.unixtime();
    }
}

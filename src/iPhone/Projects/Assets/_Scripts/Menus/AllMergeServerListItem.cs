/*
 * Lays out and draws one list row describing a server merge: a start-time label, a background
 * panel, one yellow label per source server, then a divider and a target-server label. SetRowData
 * works out every vertical position from the wrapped text heights and the number of source
 * servers, and sets the row's own height. Draw then only replays those labels inside the row's
 * rect.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class AllMergeServerListItem : ListItem
{
    
    public Label l_startLineL;
    public Label l_startLineR;
    public Label l_StartTime;
    public Label l_bg;
    public SimpleLabel[] serverList;
    public float		LISTITEM_X = 50.0f;//list item margin left
    public float		LISTITEM_W = 300f;
    public float		LISTITEM_H = 30f;
    public Label l_Line;
    public Label l_TargetServer;
    private KBN.MergerServerUnit m_Data = null;

    public override void Init()
    {
        
    }

    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        this.l_startLineL.Draw();
        this.l_startLineR.Draw();
        this.l_StartTime.Draw();
        this.l_bg.Draw();
        for (int i = 0; i < serverList.Length; i++)
            serverList[i].Draw();
        this.l_Line.Draw();
        this.l_TargetServer.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(System.Object data)
    {
        m_Data = data as KBN.MergerServerUnit;
        // Data of any other type leaves the previous texts, labels and layout as they were.
        if (m_Data == null) return;
        l_StartTime.txt = string.Format(KBN.Datas.getArString("MergeServer.Detail_Info_Time"), KBN._Global.DateTime(m_Data.StartTime));
        l_TargetServer.txt = string.Format(KBN.Datas.getArString("MergeServer.Detail_Info_State"), m_Data.TargetServerName);
        // The panel starts 5 pixels below the wrapped start-time text, so a longer translated time
        // string moves everything below it down.
        l_bg.rect.y = l_StartTime.rect.y + l_StartTime.GetTxtHeight() + 5f;
        serverList = new SimpleLabel[m_Data.FromServerList.Count];
        int h = (int)(l_bg.rect.y + 20);
        for (int i = 0; i < serverList.Length; i++)
        {
            serverList[i] = new SimpleLabel();
            SimpleLabel item = serverList[i] as SimpleLabel;
            item.rect.x = LISTITEM_X;
            item.rect.y = h;
            item.rect.width = LISTITEM_W;
            item.rect.height = LISTITEM_H;
            item.txt = m_Data.FromServerList[i].ServerName;
            item.SetNormalTxtColor(FontColor.FONTCOLOR_YELLOW);
            // Rows step by LISTITEM_H minus 5, so with the default 30 they sit 25 apart. Three
            // servers starting at h=100 land at 100, 125 and 150, leaving h at 175 for the
            // divider.
            h += (int)(LISTITEM_H - 5f);
        }
        l_Line.rect.y = h + 5f;
        l_TargetServer.rect.y = l_Line.rect.y + 10f;
        // The panel reaches 20 pixels below the target-server text. The row height then adds 10
        // more below the panel.
        l_bg.rect.height = l_TargetServer.rect.y + l_TargetServer.GetTxtHeight() + 20 - l_bg.rect.y;
        rect.height = l_bg.rect.y + l_bg.rect.height + 10f;
    }
}

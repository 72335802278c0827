/*
 * Displays one server as a row in a merge list, showing its name, level, might, city count and
 * returned gems, with a selection toggle and a last-choice icon. SetRowData fills the labels from
 * a FromServerDetail and then refreshes the row, and Update repeats that refresh. The refresh
 * reads the MergeServerManager singleton's MyServerMergeDetail to set toggle visibility, icon
 * visibility and gem text colour. Switching the toggle on reports "ServerMerge_Item_Select" with
 * the row data to the handler delegate.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class MyServerItem : ListItem
{
	public Label l_ServerName;
	public Label l_Level;
	public Label l_Might;
	public Label l_CityCount;
	public Label l_ReturnGems;
	public Label l_Line;
	public ToggleButton toggle_button;
	public Label l_LastChoice;
    private KBN.FromServerDetail m_Data = null;
    private int m_LastChoiceServerId = 0;

    public override void Init()
    {
        l_LastChoice.setBackground("icon_satisfactory", TextureType.ICON);
        // Sends toggle changes to valueChangedFunc below, which passes selections on to the list's
        // handler.
        this.toggle_button.valueChangedFunc = (s => this.valueChangedFunc(s));
    }

	public override int Draw ()
	{
		// The group offsets the labels, which are laid out relative to the row, by this.rect.
		GUI.BeginGroup(this.rect);
			this.l_Line.Draw();
			this.l_ServerName.Draw();
			this.l_Level.Draw();
			this.l_Might.Draw();
			this.l_CityCount.Draw();
			this.l_ReturnGems.Draw();
			this.toggle_button.Draw();
			this.l_LastChoice.Draw();
		GUI.EndGroup();
		return 0;
	}
    public override void Update()
    {
        this.UpdateComponent();
    }

	public override void SetRowData (object data)
	{
		// Data of any other type leaves m_Data null and the labels unchanged.
		this.m_Data = data as KBN.FromServerDetail;
        if (m_Data == null) return;
		this.l_ServerName.txt = m_Data.serverName;
		this.l_Might.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_Might"), m_Data.might);
		this.l_CityCount.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_City"), m_Data.cityCount);
		this.l_ReturnGems.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_Gem"), m_Data.returnGems);
		// For example, level 5 shows the localized level word followed by ":5".
		this.l_Level.txt = KBN.Datas.getArString("Common.Level") + ":" + m_Data.level;
        this.UpdateComponent();
	}

    protected override void valueChangedFunc(bool b)
    {
        // Only switching on is reported; switching off sends nothing.
        if (b && this.handlerDelegate != null)
            this.handlerDelegate.handleItemAction("ServerMerge_Item_Select", m_Data);
    }

    private void UpdateComponent()
    {
        if (this.m_Data != null)
            this.toggle_button.selected = m_Data.bSelected;

        // The icon shows when there is no merge detail or its LastChoiceServerId equals this row's
        // server id.
        if (KBN.MergeServerManager.getInstance().MyServerMergeDetail != null 
            && KBN.MergeServerManager.getInstance().MyServerMergeDetail.LastChoiceServerId != this.m_Data.serverId)
            this.l_LastChoice.SetVisible(false);
        else this.l_LastChoice.SetVisible(true);

        // Once a last choice is recorded (non-zero id), the toggle is hidden, so no new selection
        // can be made.
        if (KBN.MergeServerManager.getInstance().MyServerMergeDetail != null && KBN.MergeServerManager.getInstance().MyServerMergeDetail.LastChoiceServerId != 0)
            this.toggle_button.SetVisible(false);
        else this.toggle_button.SetVisible(true);

        // Gems stay pale yellow for the selected row or while nothing is selected; the other rows
        // turn red once a server is selected.
        if (m_Data.bSelected || KBN.MergeServerManager.getInstance().MyServerMergeDetail == null
            || KBN.MergeServerManager.getInstance().MyServerMergeDetail.GetSelectServerId() == 0)
            this.l_ReturnGems.SetNormalTxtColor(FontColor.FONTCOLOR_PALEYELLOW);
        else
            this.l_ReturnGems.SetNormalTxtColor(FontColor.FONTCOLOR_RED);
    }
}

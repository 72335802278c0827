/*
 * Shows one buff or alert row in a list. SetRowData reads a Hashtable (type, itemId, path,
 * description, endTime, canClick, alert), sets the icon and text, and chooses between a countdown
 * and the alert text. Update refreshes the countdown about once per unix second; when it passes
 * zero it shows the alert and asks the BuffMenu to reset its page. Init wires the goto button,
 * which pushes a submenu chosen by type and id.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;

#pragma warning disable 219
[System.Serializable]
public class BuffListItem : ListItem
{
	public Label itemIcon;
	public Label itemIconMask;
	public Label itemDescription;
	public Label divideline;
	public Label leftTime;
	public Label leftTimeIcon;
	public Button btnGoto;
	public Label labelGoto;
	//display when isDisplayProBar = false.
	public Label alert;
	private long g_endTime;
	/// <summary>
	/// True while endTime is ahead; selects countdown or alert in Draw and gates Update.
	/// </summary>
	private bool g_isDisplayProBar;
	/// <summary>
	/// Unix second of the last countdown refresh, used to throttle Update.
	/// </summary>
	private long g_lastTime;
	private int g_type;
	private int g_id;
	private Hashtable m_data;
	
	public BuffListItem()
	{
	}
	
	
	public override void Init()
	{
		this.itemIcon.Init();
		this.itemDescription.Init();
		this.leftTime.Init();
		this.leftTimeIcon.Init();
		this.divideline.Init();
		this.alert.Init();
		this.btnGoto.Init();
		this.btnGoto.OnClick = new Action(this.handleClick);
		this.labelGoto.Init();
	}
	
	private void  handleClick()
	{
    	object subInfo = BuffAndAlert.instance().getSubMenuInfor(this.g_type, this.g_id);
		BuffMenu buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
		if(buffMenu != null)
			buffMenu.pushSubMenu(subInfo);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(this.rect);
		this.itemIcon.Draw();
		this.itemDescription.Draw();
		if(this.g_isDisplayProBar)
		{
			this.leftTime.Draw();
			this.leftTimeIcon.Draw();
		}
		else
		{
			this.alert.Draw();
		}
		this.btnGoto.Draw();
		labelGoto.Draw();
		this.divideline.Draw();
		GUI.EndGroup();
		// Always returns 0.
		return default(int);
	}
	
	public override void  Update()
	{
		if(this.g_isDisplayProBar)
		{
			long unixTime=(GameMain.unixtime());
			// With lastTime 100, a call at 100 does nothing and one at 101 refreshes.
			if(unixTime- g_lastTime>=1)
			{
				// Zero remaining still shows a formatted zero; only a negative value ends the
				// countdown, e.g. end 105 shows 0 at 105 and switches at 106.
				if((g_endTime - unixTime) >= 0)
				{
					this.leftTime.txt = KBN._Global.timeFormatStr(g_endTime - unixTime);
					g_lastTime = unixTime;
				}
				else
				{
					// Cleared first so later Updates skip this branch and do not request another
					// reset.
					this.g_isDisplayProBar = false;
					BuffMenu buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
					if(buffMenu != null)
						buffMenu.resetMenuPage();
				}
			}
		}
	}
	
	public override void  SetRowData(object data)
	{
		this.m_data = data as Hashtable;
		this.g_type = RuntimeServices.UnboxInt32(this.m_data["type"]);
		this.g_id = RuntimeServices.UnboxInt32(this.m_data["itemId"]);
		this.itemIcon.useTile = true;
		object path = this.m_data["path"];
		if(!(path is string))
			path = RuntimeServices.Coerce(path, typeof(string));
		this.itemIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)path);
		this.itemDescription.txt = RuntimeServices.op_Addition(this.m_data["description"], "");
		this.g_lastTime=GameMain.unixtime();
		g_endTime = KBN._Global.INT64(this.m_data["endTime"]);

		if(RuntimeServices.ToBool(this.m_data["canClick"]))
		{
			this.btnGoto.SetVisible(true);
			this.labelGoto.SetVisible(true);
		}
		else
		{
			this.btnGoto.SetVisible(false);
			this.labelGoto.SetVisible(false);
		}
		object alertText = this.m_data["alert"];
		if(!(alertText is string))
			alertText = RuntimeServices.Coerce(alertText, typeof(string));
		this.alert.txt = (string)alertText;
		// Strictly positive here, so an item ending exactly now starts on the alert.
		if(g_endTime - g_lastTime > 0)
		{
			this.leftTime.txt = KBN._Global.timeFormatStr(g_endTime - g_lastTime);
			this.g_isDisplayProBar = true;
		}
		else
			this.g_isDisplayProBar = false;
	}
}

/*
 * A list row for one alliance member, showing a name button, position text with an MVP icon when
 * it applies, shortened might, last-login text and an online/offline icon. lastLoginTS is read as
 * seconds since the last login, and a negative value is treated as 9999 days. Clicking the name
 * stores it on the Alliance singleton; whenever a row with that name is filled again, the profile
 * menu is pushed the fresh data.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MemberItem : ListItem{
	public Label l_line;
	public Button btn_name;
	public Label l_pos;
	public Label l_lastLogin;
	public Label l_time;
	
	public Label l_onlineStateIcon;
	
	private Color m_defColorForLastLogin;
	private Color m_defColorForPos;
	private Color m_defColorForTime;
	private Color m_defColorForName;
	protected AllianceMemberVO amvo;

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		l_line.Draw();
		btn_name.Draw();
		l_pos.Draw();
		l_lastLogin.Draw();
		
		l_time.Draw();
		
		l_onlineStateIcon.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Init()
	{
		btn_name.OnClick	= new System.Action<object>(onClick);
		
		m_defColorForLastLogin	= l_lastLogin.mystyle.normal.textColor;
		m_defColorForPos 		= l_pos.mystyle.normal.textColor;
		m_defColorForTime 		= l_time.mystyle.normal.textColor;
		m_defColorForName 		= btn_name.mystyle.normal.textColor;
	}
	
	public override void SetRowData(object data)
	{
		l_line.setBackground("between line_list_small",TextureType.DECORATION);
		amvo = data as AllianceMemberVO;
		
		btn_name.SetFont();
		// The name is clipped to 180 pixels and ends in "...".
		btn_name.txt 	= KBN._Global.GUIClipToWidth(btn_name.mystyle,amvo.name, 180 ,"...");

		
		l_pos.maxChar	= 20;
		l_pos.txt = amvo.positionStr;
		// Despite its name, l_time shows the member's might in shortened form.
		l_time.txt 		= KBN._Global.NumSimlify(amvo.might,3, false);
		
		if(amvo.isMVP)
		{
			TextureMgr tm 		= TextureMgr.instance();
			Texture2D mvpIcon	= tm.LoadTexture("mvp",TextureType.ICON);
			l_pos.image 		= mvpIcon;
		}
		else
		{
			l_pos.image 		= null;
		}
		
		TimeSpan lastOnlineContext	= this.__getLastOnlineTime(amvo.lastLoginTS);
		
		l_lastLogin.txt				= this.__getLastOnlineTimeString(lastOnlineContext);
		
		this.__flushItemColor(lastOnlineContext);
		
		// Keeps an open profile in step when the list reloads the member that was last clicked.
		if(KBN.Alliance.singleton.clickMemberName == amvo.name)
		{
			var userProfileUI	= KBN.MenuMgr.instance.getMenu("AllianceUserProfile") as AllianceUserProfile;
			if(userProfileUI != null)
			{
				userProfileUI.OnPush(amvo);
			}
		}		
	}

	protected override void onClick(object clickParam)
	{
		KBN.Alliance.singleton.clickMemberName = amvo.name;
		if(handlerDelegate!=null) handlerDelegate.handleItemAction("alliance_memb_name",amvo);
	}
	
	private TimeSpan __getLastOnlineTime(int lastLoginTimeTS)
	{
		TimeSpan value;
		
		// A negative timestamp becomes 9999 days, so the row reads as 9999 days ago and shows as
		// offline.
		if(lastLoginTimeTS < 0)
		{
			value					= TimeSpan.FromDays(9999);
		}
		else
		{
			TimeSpan lastLoginTime		= TimeSpan.FromSeconds(lastLoginTimeTS);
			value						= lastLoginTime;
		}

		return value;
	}
	
	private void __flushItemColor(TimeSpan lastOnlineTimeSpan)
	{
		var tm 	= TextureMgr.instance();
		if(this.__isOnlineMember(lastOnlineTimeSpan))
		{
			var bk 	= tm.LoadTexture("Online_icon", TextureType.ICON);
			l_onlineStateIcon.mystyle.normal.background = bk;
		}
		else
		{
			var bk 	= tm.LoadTexture("Offline_icon", TextureType.ICON);
			l_onlineStateIcon.mystyle.normal.background = bk;
		}
	}
	
	private string __getLastOnlineTimeString(TimeSpan lastOnlineTimeSpan)
	{
		string value;
		
		// The bounds are inclusive: exactly 24 hours reads today and 30 hours reads yesterday. 50
		// hours gives TotalDays of about 2.08, which is truncated to "2 days ago".
		if(lastOnlineTimeSpan.TotalHours <= 24)
		{
			value	= Datas.getArString("Alliance.MemberToday");
		}
		else if(lastOnlineTimeSpan.TotalHours <= 48)
		{
			value	= Datas.getArString("Alliance.MemberYesterday");
		}
		else
		{
			int totalDays	= (int)lastOnlineTimeSpan.TotalDays;
			value			= string.Format(Datas.getArString("Alliance.MemberXDaysAgo"), totalDays.ToString());
		}

		return value;
	}	
	
	private bool __isOnlineMember(TimeSpan lastOnlineTimeSpan)
	{
		// A member counts as online within 5 minutes: 300 seconds is online, 301 is offline.
		return (lastOnlineTimeSpan.TotalMinutes <= 5f);
	}
}

/*
 * Shows the player's VIP screen: the current level, a progress bar and point count toward the next
 * level, login-streak text, an optional temporary VIP buff with a countdown, and a scrolling list
 * of privileges for a level the player can browse. Init builds and skins the widgets once. OnPush
 * reads a HashObject with vipLevel, vipPoint, vipBuff, vipBuffExpireTime, nextLoginPoint and
 * successionalDays keys and fills the labels. OnPush stores m_data, and SetProgress and
 * SetCurrentAndNextLevelPoint read it again, so they must run after it. The arrows move
 * m_displayLevel through SetDispayData, which rebuilds the list from the GDS_Vip row for that
 * level, while Update ticks the buff countdown.
 */
using UnityEngine;
using KBN;
using DataTable = KBN.DataTable;

[System.Serializable]
public class VIPMenu : Menu {
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public Label l_bg1;
	public Label l_bg2;
	public Label l_bg3;
	public Label l_bg4;
	public Label l_VIPDescription;
	public Label l_VIPLevel;
	public Label l_progressBg;
	public Label l_progressColor;
	public Label l_CurrentAndNextLevelPoint;
	public Button btnTempVIP;
	public Label l_tempVIPLeftTime;
	public Label l_curVIPPrivilege;
	public ListItem vipItem;
	public ScrollView scrollView_CurVip;
	public Button btnLeft;
	public Button btnRight;
	public Label l_getVip;
	public Label l_nextLogin;
	public Label l_nextLoginPoints;
	public Label l_currentStreak;
	public Label l_currentStreakContent;
	
	/// <summary>
	/// Temporary buff expiry, compared with GameMain.unixtime(). It stays 0 until OnPush sets it,
	/// so any earlier Update sees a negative remaining time and hides the buff widgets.
	/// </summary>
	private long m_TempVipExpireTime = 0;
	/// <summary>
	/// Player VIP data handed to OnPush; it is null until then.
	/// </summary>
	private HashObject m_data = null;
	/// <summary>
	/// Level whose privileges the list shows. It starts at the player's level, raised to at least
	/// 1, and moves with the arrows independently of the real level.
	/// </summary>
	private int m_displayLevel = 0;
	
	public override void Init ()
	{
		// The header is a fresh copy of the clone_menuHead prefab, so this menu owns its own
		// instance. Init must run before OnPush because OnPush fills scrollView_CurVip, which is
		// initialized here.
		menuHead = (MenuHead)Instantiate (clone_menuHead);
		menuHead.Init ();
		menuHead.setTitle (Datas.getArString("Common.PlayerInfo_VIP_Title"));
		menuHead.btn_back.setNorAndActBG("button_back2_normal","button_back2_down");
		
		scrollView_CurVip.Init ();
		
		btnTempVIP.OnClick = OpenTempVIPMenu;
		btnLeft.OnClick = OnLeft;
		btnRight.OnClick = OnRight;
		
		
		l_bg1.setBackground("square_blackorg",TextureType.DECORATION);
		l_bg2.setBackground("square_blackorg",TextureType.DECORATION);
		l_bg3.setBackground("square_blackorg",TextureType.DECORATION);
		l_bg4.setBackground("square_blackorg",TextureType.DECORATION);
		l_VIPLevel.setBackground("OfficiallyVIP",TextureType.DECORATION);
		l_progressColor.setBackground("lv_The-progress-bar1_HD",TextureType.DECORATION);
		l_progressBg.setBackground("lv_The-progress-bar2_HD",TextureType.DECORATION);
		btnTempVIP.setNorAndActBG("button_TemporaryVIP_normal","button_TemporaryVIP_down");
		btnLeft.setNorAndActBG("button_flip_dark_left_normal","button_flip_dark_left_down");
		btnRight.setNorAndActBG("button_flip_dark_right_normal","button_flip_dark_right_down");
		
		l_VIPDescription.txt = Datas.getArString("Common.PlayerInfo_VIP_Desc1");
		l_getVip.txt = Datas.getArString("Common.PlayerInfo_VIP_Desc2");
		// The countdown stays blank until Update writes it.
		l_tempVIPLeftTime.txt = string.Empty;
	}
	
	public override void OnPush (object param)
	{
		base.OnPush (param);
		
		// OnPush expects param to be a HashObject, because the lookups below index m_data
		// directly.
		m_data = param as HashObject;
		
		// Both level-up flags on Datas are reset to 0 each time this screen is shown.
		Datas.singleton.SetVipLevelUpFlag1 (0);
		Datas.singleton.SetVipLevelUpFlag2 (0);
		
		int vipLevel = _Global.INT32(m_data["vipLevel"]);
		int tempVIPLevel = _Global.INT32(m_data["vipBuff"]);
		btnTempVIP.txt = string.Empty + tempVIPLevel;
		m_TempVipExpireTime = _Global.INT64(m_data["vipBuffExpireTime"]);
		// The buff widgets appear only when the buff level is positive and the expiry is still
		// ahead of now, so buff 2 with expiry equal to now stays hidden. Update can hide them
		// later, but only OnPush shows them again.
		if(tempVIPLevel <= 0 || m_TempVipExpireTime <= GameMain.unixtime())
		{
			btnTempVIP.SetVisible(false);
			l_tempVIPLeftTime.SetVisible(false);
		}
		else
		{
			btnTempVIP.SetVisible(true);
			l_tempVIPLeftTime.SetVisible(true);
		}
		
		l_VIPLevel.txt = string.Empty + vipLevel;
		
		l_nextLogin.txt = Datas.getArString("Common.PlayerInfo_VIP_Text1");
		string nextLoginPoint = Datas.getArString("Common.PlayerInfo_VIP_Text2");
		// Each localized template has a {0} placeholder, which is filled with the integer read
		// from m_data.
		l_nextLoginPoints.txt = nextLoginPoint.Replace("{0}", _Global.INT32(m_data["nextLoginPoint"]).ToString());
		
		l_currentStreak.txt = Datas.getArString("Common.PlayerInfo_VIP_Text3");
		string Text4 = Datas.getArString("Common.PlayerInfo_VIP_Text4");
		l_currentStreakContent.txt = Text4.Replace("{0}", _Global.INT32(m_data["successionalDays"]).ToString());
		
		SetProgress();
		// A level of 0 or less is shown as level 1's privileges. The progress bar and point text
		// read the raw level from m_data instead.
		if(vipLevel <= 0)vipLevel = 1;
		SetDispayData(vipLevel);
		
	    SetCurrentAndNextLevelPoint();
	}
	
	public override void OnPopOver ()
	{
		scrollView_CurVip.clearUIObject ();
	}
	
	public override void Update ()
	{
		scrollView_CurVip.Update ();
		
		// Remaining buff time. While it is 0 or more the label is refreshed every frame: expiry
		// 1000 and now 940 give 60 for timeFormatStr. Once it turns negative, both widgets are
		// hidden.
		long leftTime = m_TempVipExpireTime - GameMain.unixtime();
		if(leftTime >= 0)
			l_tempVIPLeftTime.txt = _Global.timeFormatStr(leftTime);
		else
		{
			btnTempVIP.SetVisible(false);
			l_tempVIPLeftTime.SetVisible(false);
		}
	}
	
	public override void  DrawBackground ()
	{
		menuHead.Draw ();
		// The middle background starts at y 70, below the header drawn just before it, and the top
		// frame is drawn after it.
		bgStartY = 70;
		DrawMiddleBg ();
		frameTop.Draw ();
	}
	
	public override void  DrawItem ()
	{
		// Call order is paint order: the background squares come first, and l_progressColor comes
		// after l_progressBg so the fill appears over its track.
		l_bg1.Draw ();
		l_bg2.Draw ();
		l_bg3.Draw ();
		l_bg4.Draw ();
		l_VIPDescription.Draw ();
		l_progressBg.Draw ();
		l_progressColor.Draw ();
		l_CurrentAndNextLevelPoint.Draw ();
		l_tempVIPLeftTime.Draw ();
		btnTempVIP.Draw ();
		l_VIPLevel.Draw ();
		l_curVIPPrivilege.Draw ();
		scrollView_CurVip.Draw ();
		btnLeft.Draw ();
		btnRight.Draw ();
		l_getVip.Draw ();
		l_nextLogin.Draw ();
		l_nextLoginPoints.Draw ();
		l_currentStreak.Draw ();
		l_currentStreakContent.Draw ();
	}
	
	public override void OnLeft ()
	{
		// Lower bound: browsing stops at level 1.
		if(m_displayLevel>1)
			SetDispayData(m_displayLevel-1);
	}
	
	public override void OnRight ()
	{
		// The upper bound is read from the GDS_Vip table on every click.
		int tepMaxLevel = GameMain.GdsManager.GetGds<GDS_Vip>().GetVipMaxLevel();
		
		if(m_displayLevel<tepMaxLevel)
			SetDispayData(m_displayLevel+1);
	}
	
	public override void OpenTempVIPMenu ()
	{
		// Uses GameMain's current VIP data rather than m_data, so the pushed menu gets the live
		// values.
		HashObject vipdata = GameMain.instance().GetVipData();
		MenuMgr.getInstance().PushMenu ("TempVIPMenu", vipdata, "trans_zoomComp");
	}
	
	void SetProgress()
	{
		float vipLevel = _Global.INT32(m_data["vipLevel"]);
		
		// At or above the table's max level, the fill is given the full track width.
		if(vipLevel>=GameMain.GdsManager.GetGds<GDS_Vip>().GetVipMaxLevel())
			l_progressColor.rect.width = l_progressBg.rect.width;
		else
		{
			float curVipPoint = _Global.INT32(m_data["vipPoint"]);
			DataTable.Vip tepData = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById((int)vipLevel);
			float tepPoint = tepData.POINT;
			// Fill width is vipPoint divided by the POINT of the current level's row, times the
			// track width: 300 points with POINT 1000 on a 400-wide track give 120.
			l_progressColor.rect.width = curVipPoint/tepPoint*l_progressBg.rect.width;
		}
	}
	
	void SetDispayData(int vipLevel)
	{
		// Old rows are cleared first, so an arrow click replaces the list rather than appending to
		// it.
		scrollView_CurVip.clearUIObject ();
		// m_displayLevel and the subtitle update even when the table has no row for this level. In
		// that case the list stays empty and no layout runs.
		m_displayLevel = vipLevel;
		string subTitle = Datas.getArString("Common.PlayerInfo_VIP_SubTitle");
		l_curVIPPrivilege.txt = subTitle.Replace("{0}",vipLevel.ToString());
		
		// One VIPItemData is filled and handed to each row in turn. Each nonzero field of the
		// level's row adds one row, in the fixed order below.
		VIPItemData itemdata = new VIPItemData();
		ListItem item = null;
		DataTable.Vip vipdata  = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipLevel);
		string vText = null;
		if(vipdata!=null)
		{
			// The blocks below differ only in field, text key and icon. Only the five resource
			// blocks set an icon name; the rest pass an empty one.
			if(vipdata.HERO_RENOWN!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_GiftUp");
				itemdata.content = vText.Replace("{0}",vipdata.HERO_RENOWN.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.HERO_SLEEP!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_ExploreSleep");
				itemdata.content = vText.Replace("{0}",vipdata.HERO_SLEEP.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.HERO_EXPLORE_TIMES!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_ExploreStamina");
				itemdata.content = vText.Replace("{0}",vipdata.HERO_EXPLORE_TIMES.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.HERO_EXPLORE_DAY!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_ExploreTime");
				itemdata.content = vText.Replace("{0}",vipdata.HERO_EXPLORE_DAY.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.PVE_TROOP_RETURN!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_PVERevive");
				itemdata.content = vText.Replace("{0}",vipdata.PVE_TROOP_RETURN.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.PVE_MARCH_SPEEDUP!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_PVENoMarch");
				itemdata.content = vText.Replace("{0}",vipdata.PVE_MARCH_SPEEDUP.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.PVE_LOGIN_ENERGY!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_LoginStamina");
				itemdata.content = vText.Replace("{0}",vipdata.PVE_LOGIN_ENERGY.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.PVE_ENERGY!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_MaxStamina");
				itemdata.content = vText.Replace("{0}",vipdata.PVE_ENERGY.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.MERLINS_CHANCE!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_MerlinToken");
				itemdata.content = vText.Replace("{0}",vipdata.MERLINS_CHANCE.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.TECH!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_ResearchSpeed");
				itemdata.content = vText.Replace("{0}",vipdata.TECH.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.CONSTRUCT!=0)
			{
				itemdata.iconName = string.Empty;
				vText = Datas.getArString("VIP.Text_BuildSpeed");
				itemdata.content = vText.Replace("{0}",vipdata.CONSTRUCT.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.GOLD!=0)
			{
				itemdata.iconName = "resource_Gold_icon";
				vText = Datas.getArString("VIP.Text_Gold");
				itemdata.content = vText.Replace("{0}",vipdata.GOLD.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.ORE!=0)
			{
				itemdata.iconName = "resource_Ore_icon";
				vText = Datas.getArString("VIP.Text_Ore");
				itemdata.content = vText.Replace("{0}",vipdata.ORE.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.STONE!=0)
			{
				itemdata.iconName = "resource_Stone_icon";
				vText = Datas.getArString("VIP.Text_Stone");
				itemdata.content = vText.Replace("{0}",vipdata.STONE.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.WOOD!=0)
			{
				itemdata.iconName = "resource_Wood_icon";
				vText = Datas.getArString("VIP.Text_Wood");
				itemdata.content = vText.Replace("{0}",vipdata.WOOD.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}
			
			if(vipdata.FOOD!=0)
			{
				itemdata.iconName = "resource_Food_icon";
				vText = Datas.getArString("VIP.Text_Food");
				itemdata.content = vText.Replace("{0}",vipdata.FOOD.ToString());
				item = (ListItem)Instantiate(vipItem);
				item.SetRowData((object)itemdata);
				scrollView_CurVip.addUIObject((UIObject)item);
			}			
			
			// Layout and the scroll reset run once after all rows are added, so the list opens at
			// its first row.
			scrollView_CurVip.AutoLayout();
			scrollView_CurVip.MoveToTop();
		}
	}
	
	public override void SetCurrentAndNextLevelPoint ()
	{
		// At or above the max level only the current points are shown. Otherwise the text is
		// current over the target of the current level's row, such as 300 / 1000.
		int vipLevel = _Global.INT32(m_data["vipLevel"]);
		int maxVipLevel = GameMain.GdsManager.GetGds<GDS_Vip>().GetVipMaxLevel();
		float curVipPoint = _Global.INT32(m_data["vipPoint"]);
		if(vipLevel>=maxVipLevel)
			l_CurrentAndNextLevelPoint.txt = curVipPoint +  string.Empty;
		else 
		{
			DataTable.Vip tepData = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipLevel);
			l_CurrentAndNextLevelPoint.txt =  curVipPoint + " / " + tepData.POINT;
		}
	}
}

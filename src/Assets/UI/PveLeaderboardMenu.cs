/*
 * Shows a paged leaderboard popup that works in two modes, campaign (PVE) or hero house, chosen by
 * the parameter given to OnPush. OnPush fills the mode's captions and calls SelectTab(0).
 * SelectTab and the page buttons only send requests through LeaderBoardController. The answer
 * comes back as a notification, which stores the result in Data and redraws the list and page
 * counter in UpdateMenu. curPage, curType, chapterID and curSelectIndex hold the current request
 * so that paging can repeat it with another page number.
 */
using KBN;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PveLeaderboardMenu : PopMenu
{
	//--- Fields ---
	[SerializeField]
	private Constant.PveLeaderboardMenuType.Menu_Type menuType;
	public Button leftBtn;
	public Button rightBtn;
	/// <summary>
	/// One-based page number sent with each request; kept between 1 and the page count derived from
	/// Data.
	/// </summary>
	public int curPage;
	/// <summary>
	/// Board type for campaign requests: 0 or 1 in scene level 5, and 2 or 3 in scene level 6.
	/// </summary>
	public int curType;
	public int chapterID;
	public KBN.LeaderBoardInfoBase Data;
	/// <summary>
	/// Last tab index given to SelectTab; hero-house requests and paging send it as the board
	/// selector.
	/// </summary>
	private int curSelectIndex;
	/// <summary>
	/// Caps how many entries can be paged through, whatever total the server reports.
	/// </summary>
	private int totalNum;
	[SerializeField]
	private ScrollList leaderList;
	[SerializeField]
	private ListItem leaderItem;
	[SerializeField]
	private ToolBar listbar;
	[SerializeField]
	private Label raking;
	[SerializeField]
	private Label score;
	[SerializeField]
	private Label page;
	[SerializeField]
	private Label line;
	[SerializeField]
	private Label topsoil;
	[SerializeField]
	private Label soilRaking;
	[SerializeField]
	private Label soilName;
	[SerializeField]
	private Label soilScore;
	[SerializeField]
	private float curAlpha;
	[SerializeField]
	private Label myTitle;
	[SerializeField]
	private SimpleLabel bottomDesc;

	//--- Constructors ---
	public PveLeaderboardMenu()
	{
		totalNum = 100;
		// Alpha used only while drawing the title; a serialized value in the scene can replace
		// this default.
		curAlpha = 0.75f;
	}

	//--- Methods ---
	public override void Init()
	{
		base.Init();
		this.leaderItem.Init();
		this.leaderList.Init(this.leaderItem);
		this.listbar.Init();
		this.raking.Init();
		this.score.Init();
		this.leftBtn.Init();
		this.rightBtn.Init();
		this.page.Init();
		this.line.Init();
		this.topsoil.Init();
		this.btnClose.Init();
		// Tab changes go through SelectTab, which clears the list and sends a fresh page-1
		// request.
		this.listbar.indexChangedFunc = delegate(int index)
		{
			this.SelectTab(index);
		};
		this.btnClose.OnClick = new System.Action(this.handleBack);
		this.leftBtn.setNorAndActBG("button_flip_left_normal", "button_flip_left_down");
		this.rightBtn.setNorAndActBG("button_flip_right_normal", "button_flip_right_down");
		this.leftBtn.OnClick = new System.Action(this.handleClickLeft);
		this.rightBtn.OnClick = new System.Action(this.handleClickRight);
		this.topsoil.setBackground("square_black2", KBN.TextureType.DECORATION);
		this.line.setBackground("between line_list_small", KBN.TextureType.DECORATION);
		this.listbar.mystyle.normal.background = KBN.TextureMgr.instance().LoadTexture("tab_big_normal", KBN.TextureType.BUTTON);
		this.listbar.mystyle.onNormal.background = KBN.TextureMgr.instance().LoadTexture("tab_big_down", KBN.TextureType.BUTTON);
		this.page.txt = string.Empty;
		this.listbar.SetNormalTxtColor(FontColor.Btn_N);
		this.listbar.SetOnNormalTxtColor(FontColor.Btn_N);
	}

	public override void DrawItem()
	{
		this.leaderList.Draw();
		this.listbar.Draw();
		this.raking.Draw();
		this.score.Draw();
		this.page.Draw();
		this.line.Draw();
		this.topsoil.Draw();
		this.soilRaking.Draw();
		this.soilName.Draw();
		this.soilScore.Draw();
		this.leftBtn.Draw();
		this.rightBtn.Draw();
		this.bottomDesc.Draw();
		// The title is drawn semi-transparent; the previous GUI alpha is saved and restored so the
		// controls drawn after this menu keep their own alpha.
		float alpha = UnityEngine.GUI.color.a;
		UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, this.curAlpha);
		this.myTitle.Draw();
		UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, alpha);
		return;
	}

	public override void Update()
	{
	}

	public override void OnPush(System.Object param)
	{
		// The push parameter is read as an integer and cast to the menu mode; every later branch
		// depends on this value.
		this.menuType = (KBN.Constant.PveLeaderboardMenuType.Menu_Type)KBN._Global.INT32(param);
		switch (this.menuType)
		{
		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.Pve_Leader_Board:
			this.listbar.toolbarStrings = new string[] {
				KBN.Datas.getArString("Campaign.Leaderboard_RadioBox1"),
				KBN.Datas.getArString("Campaign.Leaderboard_RadioBox2")
			};
			this.myTitle.txt = KBN.Datas.getArString("Campaign.Leaderboard_Title");
			// A single space stands in for the rank and score until the first response arrives.
			this.raking.txt = string.Format(KBN.Datas.getArString("Campaign.Leaderboard_SubTitle1"), " ");
			this.score.txt = string.Format(KBN.Datas.getArString("Campaign.Leaderboard_SubTitle2"), " ");
			this.soilRaking.txt = KBN.Datas.getArString("Campaign.Leaderboard_SubTitle3");
			this.soilName.txt = KBN.Datas.getArString("Campaign.Leaderboard_SubTitle4");
			this.soilScore.txt = KBN.Datas.getArString("Campaign.Leaderboard_SubTitle5");
			this.bottomDesc.txt = string.Empty;
			break;

		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.HeroHouse_Leader_Board:
			this.listbar.toolbarStrings = new string[] {
				KBN.Datas.getArString("HeroHouse.Leaderboard_RadioBox1"),
				KBN.Datas.getArString("HeroHouse.Leaderboard_RadioBox2"),
				KBN.Datas.getArString("HeroHouse.Leaderboard_RadioBox3")
			};
			this.myTitle.txt = KBN.Datas.getArString("HeroHouse.Leaderboard_Title");
			this.raking.txt = string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle1"), " ");
			this.score.txt = string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle2"), " ");
			this.soilRaking.txt = KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle3");
			this.soilName.txt = KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle4");
			this.soilScore.txt = KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle5");
			this.bottomDesc.txt = KBN.Datas.getArString("HeroHouse.Leaderboard_Desc");
			break;
		}
		// Selecting the first tab here sends the initial request, so the list fills only once the
		// reply notification is handled.
		this.SelectTab(0);
		return;
	}

	public override void OnPop()
	{
		base.OnPop();
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		// The list is emptied when the popup has finished closing, so a later push does not show
		// stale rows.
		this.leaderList.Clear();
	}

	private void handleBack()
	{
		MenuMgr.getInstance().PopMenu("PveLeaderboardMenu");
		return;
	}

	private void SelectTabPVE(int index)
	{
		this.chapterID = 0;
		// In scene level 5 the campaign board is global (chapterID 0). In scene level 6 it is per
		// chapter and uses the current chapter id. In any other scene level no request is sent.
		// For an index other than 0 or 1, curType keeps its previous value.
		if (index == 0)
		{
			if (GameMain.instance().curSceneLev() == 5)
			{
				this.myTitle.txt = KBN.Datas.getArString("Campaign.Leaderboard_Title");
				this.bottomDesc.txt = KBN.Datas.getArString("Campaign.Leaderboard_Desc1");
				this.curType = 0;
			}
			else if (GameMain.instance().curSceneLev() == 6)
			{
				this.myTitle.txt = KBN.Datas.getArString("Campaign.Leaderboard_Title2");
				this.bottomDesc.txt = KBN.Datas.getArString("Campaign.Leaderboard_Desc2");
				this.curType = 2;
				this.chapterID = GameMain.instance().GetCurChapterId();
			}
			else
			{
				return;
			}
		}
		else if (index == 1)
		{
			if (GameMain.instance().curSceneLev() == 5)
			{
				this.myTitle.txt = KBN.Datas.getArString("Campaign.Leaderboard_Title");
				this.bottomDesc.txt = KBN.Datas.getArString("Campaign.Leaderboard_Desc1");
				this.curType = 1;
			}
			else if (GameMain.instance().curSceneLev() == 6)
			{
				this.myTitle.txt = KBN.Datas.getArString("Campaign.Leaderboard_Title2");
				this.bottomDesc.txt = KBN.Datas.getArString("Campaign.Leaderboard_Desc2");
				this.curType = 3;
				this.chapterID = GameMain.instance().GetCurChapterId();
			}
			else
			{
				return;
			}
		}
		this.curPage = 1;
		KBN.LeaderBoardController.instance().ReqPveLeaderBoard(this.curType, this.chapterID, this.curPage);
		return;
	}

	private void SelectTabHero(int index)
	{
		this.curPage = 1;
		// Uses curSelectIndex rather than the parameter, so it relies on SelectTab having stored
		// the index first.
		KBN.LeaderBoardController.instance().ReqHeroLeaderBoard(this.curSelectIndex, this.curPage);
		return;
	}

	public override void SelectTab(int index)
	{
		this.curSelectIndex = index;
		this.leaderList.Clear();
		// The page counter shows "1/1" until UpdateMenu computes the real count from the reply.
		this.page.txt = "1/1";
		switch (this.menuType)
		{
		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.Pve_Leader_Board:
			this.SelectTabPVE(index);
			break;
		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.HeroHouse_Leader_Board:
			this.SelectTabHero(index);
			break;
		}
		return;
	}

	public override void handleClickLeft()
	{
		// If the page would drop below 1 it is clamped back and no request is sent. For example,
		// on page 1 a click sets 0, resets to 1 and does nothing more.
		this.curPage--;
		if (this.curPage < 1)
		{
			this.curPage = 1;
		}
		else if (this.menuType == KBN.Constant.PveLeaderboardMenuType.Menu_Type.Pve_Leader_Board)
		{
			KBN.LeaderBoardController.instance().ReqPveLeaderBoard(this.curType, this.chapterID, this.curPage);
		}
		else if (this.menuType == KBN.Constant.PveLeaderboardMenuType.Menu_Type.HeroHouse_Leader_Board)
		{
			KBN.LeaderBoardController.instance().ReqHeroLeaderBoard(this.curSelectIndex, this.curPage);
		}
		return;
	}

	public override void handleClickRight()
	{
		this.curPage++;
		// The page limit comes from the last received Data. For example, a total of 250 with
		// PAGESIZE 10 is capped to 100 entries, giving (99 / 10) + 1 = 10 pages. A click past page
		// 10 is clamped and sends nothing.
		int toalnum = (this.Data.total <= this.totalNum) ? this.Data.total : this.totalNum;
		int pagenum = (toalnum - 1) / this.Data.PAGESIZE + 1;
		if (this.curPage > pagenum)
		{
			this.curPage = pagenum;
		}
		else if (this.menuType == KBN.Constant.PveLeaderboardMenuType.Menu_Type.Pve_Leader_Board)
		{
			KBN.LeaderBoardController.instance().ReqPveLeaderBoard(this.curType, this.chapterID, this.curPage);
		}
		else if (this.menuType == KBN.Constant.PveLeaderboardMenuType.Menu_Type.HeroHouse_Leader_Board)
		{
			KBN.LeaderBoardController.instance().ReqHeroLeaderBoard(this.curSelectIndex, this.curPage);
		}
		return;
	}

	public override void handleNotification(string type, object body)
	{
		switch (type)
		{
		case "pve_leader_board_ok":
			// Both notifications take the controller's latest board and share the same redraw
			// path; UpdateMenu picks the captions from menuType.
			this.Data = KBN.LeaderBoardController.instance().GetLeaderBoard() as KBN.LeaderBoardInfoBase;
			this.UpdateMenu();
			break;
		case "hero_leader_board_ok":
			this.Data = KBN.LeaderBoardController.instance().GetLeaderBoard() as KBN.LeaderBoardInfoBase;
			this.UpdateMenu();
			break;
		}
		return;
	}

	public override void UpdateMenu()
	{
		switch (this.menuType)
		{
		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.Pve_Leader_Board:
			// A position of zero or below is shown as blank spaces instead of a rank.
			if (this.Data.position <= 0)
			{
				this.raking.txt = string.Format(KBN.Datas.getArString("Campaign.Leaderboard_SubTitle1"), "  ");
			}
			else
			{
				this.raking.txt = string.Format(KBN.Datas.getArString("Campaign.Leaderboard_SubTitle1"), (" " + this.Data.position));
			}
			this.score.txt = string.Format(KBN.Datas.getArString("Campaign.Leaderboard_SubTitle2"), (string.Empty + this.Data.score));
			break;
		case KBN.Constant.PveLeaderboardMenuType.Menu_Type.HeroHouse_Leader_Board:
			if (this.Data.position <= 0)
			{
				this.raking.txt = string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle1"), "  ");
			}
			else
			{
				this.raking.txt = string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle1"), (" " + this.Data.position));
			}
			this.score.txt = string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle2"), (string.Empty + this.Data.score));
			break;
		}
		int toalnum = (this.Data.total <= this.totalNum) ? this.Data.total : this.totalNum;
		// A total of 0 gives (-1 / PAGESIZE) + 1 = 1, because integer division truncates toward
		// zero, so the counter reads "curPage/1" rather than "/0".
		int pagenum = (toalnum - 1) / this.Data.PAGESIZE + 1;
		this.page.txt = this.curPage + "/" + pagenum;
		List<KBN.LeaderBoardItemInfo> leaderBoardList = this.Data.leaderBoardList;
		// Old rows are cleared before the new page's entries are set. ResetPos then returns the
		// scroll position to the start.
		this.leaderList.Clear();
		this.leaderList.SetData(leaderBoardList.ToArray());
		this.leaderList.UpdateData();
		this.leaderList.ResetPos();
		return;
	}

	private bool IsHaveAlliance()
	{
		AllianceVO vo = Alliance.getInstance().myAlliance;
		// Counts as having an alliance only when the alliance object exists and its id is nonzero;
		// the null test uses Boo's runtime equality.
		return !RuntimeServices.EqualityOperator(vo, null) && vo.allianceId != 0;
	}
}

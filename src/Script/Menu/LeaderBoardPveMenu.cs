/*
 * Shows the PvE campaign leaderboard as a paged list with the player's own rank and score. OnPush
 * resets both toolbars to their first tab and page 1, applies the tab's layout, and asks
 * LeaderBoardController for a page. The reply arrives as the "pve_troopkill_leader_board_ok"
 * notification; handleNotification takes the board from the controller and UpdateMenu fills the
 * labels, pager and list. Changing the date tab or the page sends a new request with the current
 * date tab and page, while the type tab only switches between the ranking view and a score
 * explanation panel. curPageIndex is shared between the request and the pager so the pager shows
 * the page that was asked for.
 */
using KBN;
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class LeaderBoardPveMenu : ComposedMenu
{
	public Label l_bg;
	public Label lblTipsBack;
	public Label lblTipColumns;
	public Label lblRank;
	public Label lblAlcAndName;
	public Label lblMight;
	public ToolBar toolBarTypes;
	public ToolBar toolBarDates;
	public Button btnHelp;
	public Label lblTips1;
	public Label lblTips2;
	public Label lblCutLine1;
	public Label lblCutLine2;
	public ScrollList leaderList;
	public FullClickItem itemTemplate;
	public Input2Page inputPager;
	private UnityScript.Lang.Array dataSource;
	private string keyword;
	public Label myRank;
	public Label myMight;
	public Label lockIcon;
	public SimpleLabel scoreDesc;
	public SimpleLabel scoreDescText;
	/// <summary>
	/// Last board returned by the controller; set only by handleNotification.
	/// </summary>
	private LeaderBoardInfoBase Data;
	/// <summary>
	/// One-based page currently requested, or 0 when the board has no entries.
	/// </summary>
	private int curPageIndex;
	public Label lbl_noresult;
	public override void Init()
	{
		base.Init();
		this.toolBarDates.Init();
		this.toolBarTypes.Init();
		this.toolBarDates.toolbarStrings = new string[]
		{
			KBN.Datas.getArString("Rank.CampaignRank_AllTime"),
			KBN.Datas.getArString("Rank.CampaignRank_ThisWeek"),
			KBN.Datas.getArString("Rank.CampaignRank_LastWeek")
		};
		this.toolBarTypes.toolbarStrings = new string[]
		{
			KBN.Datas.getArString("Rank.CampaignRank_SubTitle1"),
			KBN.Datas.getArString("Rank.CampaignRank_SubTitle2")
		};
		this.toolBarTypes.indexChangedFunc = new ToolBar._IndexChanged_V(this.toolBarTypes_SelectedIndex_Changed);
		this.toolBarDates.indexChangedFunc = new ToolBar._IndexChanged_V(this.toolBarDateTypes_SelectedIndex_Changed);
		this.leaderList.Init(this.itemTemplate);
		this.lblTips1.txt = KBN.Datas.getArString("Rank.CampaignRank_Tip");
		this.lblRank.txt = KBN.Datas.getArString("Rank.CampaignRank_Tex1");
		this.lblAlcAndName.txt = KBN.Datas.getArString("Rank.CampaignRank_Tex2");
		this.lblMight.txt = KBN.Datas.getArString("Rank.CampaignRank_Tex3");
		this.inputPager.Init();
		this.inputPager.pageChangedHandler = new Button4Page._PageChanged(this.inputPager_Changed);
		this.lbl_noresult.txt = KBN.Datas.getArString("Alliance.NO_Alliances");
		this.lbl_noresult.visible = false;
		this.keyword = string.Empty;

		this.btnHelp.OnClick = new Action<object>(this.OnHelpClick);
		// A blank placeholder keeps the labels readable before the first reply arrives.
		this.myRank.txt = string.Format(KBN.Datas.getArString("Rank.CampaignRank_MyRank"), " ");
		this.myMight.txt = string.Format(KBN.Datas.getArString("Rank.CampaignRank_MyMight"), " ");
		this.lockIcon.useTile = true;
		this.lockIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile("Multi_city_Lock");
		this.scoreDesc.setBackground("square_blackorg", TextureType.DECORATION);
		this.scoreDescText.txt = KBN.Datas.getArString("Rank.CampaignRank_ScoreTip");
	}

	internal void OnHelpClick(object param)
	{
		InGameHelpSetting data = new InGameHelpSetting
		{
			type = "other",
			key = "rank",
			name = KBN.Datas.getArString("Leaderboard.Title")
		};
		MenuMgr.getInstance().PushMenu("InGameHelp", data, "trans_horiz");
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		// Rows are discarded here and rebuilt from the next reply in UpdateMenu.
		this.leaderList.Clear();
	}

	public override void Update()
	{
		base.Update();
		this.leaderList.Update();
	}

	public override void DrawItem()
	{
		this.toolBarDates.Draw();
		this.lblTips1.Draw();
		// The cut lines and pager are gated by the type tab here as well as by displaySetting.
		if (this.toolBarTypes.selectedIndex == 0)
		{
			this.lblCutLine1.Draw();
			this.lblCutLine2.Draw();
		}
		this.lblRank.Draw();
		this.lblAlcAndName.Draw();
		this.lblMight.Draw();
		this.leaderList.Draw();
		if (this.toolBarTypes.selectedIndex == 0)
		{
			this.inputPager.Draw();
		}
		this.scoreDesc.Draw();
		this.scoreDescText.Draw();
		this.lockIcon.Draw();
		this.myRank.Draw();
		this.myMight.Draw();
		this.lbl_noresult.Draw();
	}

	public override void DrawTitle()
	{
		base.DrawTitle();
	}

	public override void DrawBackground()
	{
		base.DrawBackground();
		this.lblTipColumns.Draw();
		this.l_bg.Draw();
		this.lblTipsBack.Draw();
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// Both tabs are reset on every push, so the menu always reopens on the ranking view, first
		// date tab, page 1.
		this.toolBarTypes.selectedIndex = 0;
		this.toolBarDates.selectedIndex = 0;
		this.curPageIndex = 1;
		this.displaySetting();
		this.menuHead.setTitle(KBN.Datas.getArString("Rank.CampaignRank_Title"));
		this.menuHead.rect.height = 150f;
		this.menuHead.btn_back.setNorAndActBG("button_back2_normal", "button_back2_down");
		// Called directly to issue the initial request for page 1 of the selected date tab.
		this.toolBarDateTypes_SelectedIndex_Changed();
	}

	public override void OnPop()
	{
		base.OnPop();
	}

	protected override void inputPager_Changed(int pageIndex)
	{
		// Stored so UpdateMenu passes the same page back to setPages once the reply arrives.
		this.curPageIndex = pageIndex;
		LeaderBoardController.instance().ReqPveTroopKillLeaderBoard(this.toolBarDates.selectedIndex, this.curPageIndex);
	}

	public override void toolBarTypes_SelectedIndex_Changed()
	{
		// Only changes visibility; the type tab never triggers a new request.
		this.displaySetting();
	}

	public override void toolBarDateTypes_SelectedIndex_Changed()
	{
		// A new date range always restarts at page 1.
		this.curPageIndex = 1;
		LeaderBoardController.instance().ReqPveTroopKillLeaderBoard(this.toolBarDates.selectedIndex, this.curPageIndex);
	}

	private void displaySetting()
	{
		switch (this.toolBarTypes.selectedIndex)
		{
		case 0:
			// Index 0 is the ranking view: all ranking controls shown and the score explanation
			// hidden; the no-result label keeps whatever UpdateMenu last set.
			this.toolBarDates.SetVisible(true);
			this.btnHelp.SetVisible(true);
			this.lblTips1.SetVisible(true);
			this.lblRank.SetVisible(true);
			this.lblAlcAndName.SetVisible(true);
			this.lblMight.SetVisible(true);
			this.leaderList.SetVisible(true);
			this.inputPager.SetVisible(true);
			this.lblTipColumns.SetVisible(true);
			this.l_bg.SetVisible(true);
			this.lblTipsBack.SetVisible(true);
			this.myRank.SetVisible(true);
			this.myMight.SetVisible(true);
			this.scoreDesc.SetVisible(false);
			this.scoreDescText.SetVisible(false);
			break;
		default:
			// Any other index hides every ranking control, including the no-result label, and
			// shows only the score explanation.
			this.toolBarDates.SetVisible(false);
			this.btnHelp.SetVisible(false);
			this.lblTips1.SetVisible(false);
			this.lblRank.SetVisible(false);
			this.lblAlcAndName.SetVisible(false);
			this.lblMight.SetVisible(false);
			this.leaderList.SetVisible(false);
			this.inputPager.SetVisible(false);
			this.lblTipColumns.SetVisible(false);
			this.l_bg.SetVisible(false);
			this.lblTipsBack.SetVisible(false);
			this.myRank.SetVisible(false);
			this.myMight.SetVisible(false);
			this.scoreDesc.SetVisible(true);
			this.scoreDescText.SetVisible(true);
			this.lbl_noresult.SetVisible(false);
			break;
		}
	}

	public override void handleNotification(string type, object body)
	{
		string text = type;
		if (text != null)
		{
			// Any other notification type is ignored; a null type falls through without action.
			if (!(text == "pve_troopkill_leader_board_ok"))
			{
				return;
			}
			this.Data = (LeaderBoardController.instance().GetLeaderBoard() as LeaderBoardInfoBase);
			this.UpdateMenu();
		}
	}

	private void UpdateMenu()
	{
		this.myRank.txt = string.Format(KBN.Datas.getArString("Rank.CampaignRank_MyRank"), " " + this.Data.position);
		this.myMight.txt = string.Format(KBN.Datas.getArString("Rank.CampaignRank_MyMight"), " " + this.Data.score);
		// A zero score together with a zero position blanks the rank, while the score label still
		// shows 0.
		if ((int)this.Data.score == 0 && this.Data.position == 0)
		{
			this.myRank.txt = string.Format(KBN.Datas.getArString("Rank.CampaignRank_MyRank"), " ");
		}
		// Ceiling division for the page count, so PAGESIZE must be nonzero: total 45 with PAGESIZE
		// 20 gives 2 full pages plus 1 for the remainder of 5, so 3 pages; total 40 gives exactly
		// 2.
		int num = KBN._Global.INT32(this.Data.total / this.Data.PAGESIZE) + ((this.Data.total % this.Data.PAGESIZE <= 0) ? 0 : 1);
		if (num == 0)
		{
			// With no entries there are no pages, so the pager is given page 0 of 0 rather than
			// page 1.
			this.curPageIndex = 0;
		}
		this.inputPager.setPages(this.curPageIndex, num);
		List<LeaderBoardItemInfo> leaderBoardList = this.Data.leaderBoardList;
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		// Each entry is copied into a MightItem, with the score placed in Might, so the list
		// template can show it in its might column.
		for (int i = 0; i < leaderBoardList.Count; i++)
		{
			MightItem mightItem = new MightItem();
			mightItem.Rank = leaderBoardList[i].rank;
			mightItem.Name = leaderBoardList[i].displayName;
			mightItem.AllianceName = leaderBoardList[i].allianceName;
			mightItem.Might = leaderBoardList[i].score;
			mightItem.UserId = leaderBoardList[i].userID;
			mightItem.AllianceId = leaderBoardList[i].allianceId;
			array.Add(mightItem);
		}
		if (leaderBoardList.Count > 0)
		{
			this.lbl_noresult.visible = false;
		}
		else
		{
			this.lbl_noresult.visible = true;
		}
		// The old rows are cleared before the new array is loaded, then the list is refreshed and
		// its position reset for the new page.
		this.leaderList.Clear();
		this.leaderList.SetData(array);
		this.leaderList.UpdateData();
		this.leaderList.ResetPos();
	}
}

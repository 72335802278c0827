/*
 * Shows the alliance boss buff leaderboard in a pop-up. OnPush writes the buff summary, resets the
 * pager to page 0 of 1 and calls SelectTab, which asks LeaderBoardController for the pager's
 * current page. The reply arrives as a "leaderboard_data_ok" notification. handleNotification
 * checks that the payload names this board, and RefreshMenu then fills the scroll list and pager
 * from the data the controller holds. Page changes repeat the same request, and popping the menu
 * clears the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using KBN;

[Serializable]
public class AllianceBossBuffLeaderBoardMenu : PopMenu
{
	[SerializeField]
	private Label line;

	[SerializeField]
	private ScrollList leaderList;

	[SerializeField]
	private ListItem leaderItem;

	[SerializeField]
	private SimpleLabel desc;

	[SerializeField]
	private Label darkBack1;

	[SerializeField]
	private Label darkBack2;

	[SerializeField]
	private SimpleLabel ranking;

	[SerializeField]
	private SimpleLabel nameTmp;

	[SerializeField]
	private SimpleLabel damage;

	[SerializeField]
	private Button4Page inputPager;

	public AllianceBossBuffLeaderBoardMenu()
	{
	}

	public override void Init()
	{
		base.Init ();
		title.txt = KBN.Datas.getArString ("Dungeon.Buff_Title");
		ranking.txt = KBN.Datas.getArString ("Dungeon.Buff_Subtitle1");
		nameTmp.txt = KBN.Datas.getArString ("Dungeon.Buff_Subtitle2");
		damage.txt = KBN.Datas.getArString ("Dungeon.Buff_Subtitle3");		
		btnClose.OnClick = new Action (handleBack);
		leaderList.Init (leaderItem);
		line.setBackground ("between line_list_small", TextureType.DECORATION);
		
		darkBack1.setBackground ("square_black2", TextureType.DECORATION);
		darkBack2.setBackground ("square_black2", TextureType.DECORATION);
		
		inputPager.Init ();
		inputPager.pageChangedHandler = new Action<int>(this.inputPager_Changed);
		inputPager.l_label.SetFont (FontSize.Font_17);
		inputPager.l_label.SetNormalTxtColor (FontColor.New_Normal_Des);
	}

	public override void DrawItem()
	{
		darkBack2.Draw ();
		title.Draw ();
		btnClose.Draw ();
		line.Draw ();
		desc.Draw();
		leaderList.Draw ();
		ranking.Draw ();
		nameTmp.Draw ();
		damage.Draw ();
		inputPager.Draw ();
	}

	public override void Update()
	{
		leaderList.Update ();
	}

	public override void OnPush (object param)
	{
		// The stored buff is divided by 10 for display. A stored 125 appears as "  12.5%" inside
		// the Buff_Sum text, and the description follows on a new line.
		float buff = AllianceBossController.instance().buff / 10f;
		desc.txt = string.Format(Datas.getArString ("Dungeon.Buff_Sum"),"  " + buff + "%")+"\n"+ Datas.getArString ("Dungeon.Buff_Desc");
		// Resetting to page 0 of 1 before SelectTab makes the first request on every open ask for
		// page 0, whatever page was showing last time.
		inputPager.setPages (0, 1);
		SelectTab (0);
	}
	
	public override void OnPopOver ()
	{
		base.OnPopOver ();
		leaderList.Clear ();
	}

	private void handleBack()
	{
		MenuMgr.getInstance ().PopMenu ("AllianceBossBuffLeaderBoardMenu");
	}
	
	public override void inputPager_Changed (int pageIndex)
	{
		// pageIndex is not used here; the page that is sent is read back from the pager with
		// getCurPage.
		this.ReqLeaderBoarInfo ();
	}

	public override void handleArrawClick ()
	{
	}
	
	public override void SelectTab (int index)
	{
		this.ReqLeaderBoarInfo ();
	}

	private void ReqLeaderBoarInfo()
	{
		int page = inputPager.getCurPage();
		LeaderBoardController.instance ().ReqAllianceBossBuffLeaderBoard (page);
	}
	
	public override void handleNotification (string type, object param)
	{
		switch (type) 
		{
		case "leaderboard_data_ok":
		{
			string msg = param as string;
			// Only replies tagged for this board refresh the menu. Data notifications for other
			// leaderboards are ignored.
			if(msg == "AllianceBossBuffLeaderBoard")
			{
				this.RefreshMenu();
			}
		}
			break;
		}
	}

	private void RefreshMenu()
	{
		List<LeaderBoardItemInfo> LeaderBoardList = LeaderBoardController.instance ().GetDataList () as List<LeaderBoardItemInfo>;
		leaderList.Clear ();
		leaderList.SetData (LeaderBoardList.ToArray ());
		leaderList.UpdateData ();
		leaderList.ResetPos ();
		//刷新页码
		LeaderBoardInfoBase info = LeaderBoardController.instance ().GetLeaderBoard () as LeaderBoardInfoBase;
		// This is ceiling division of the entry count by the page size. Total 25 with PAGESIZE 10
		// gives 24/10 + 1 = 3 pages, total 20 gives 2, and total 0 gives 1 because C# integer
		// division truncates -1/10 to 0.
		int totalPage = (info.total - 1) / info.PAGESIZE + 1;
		inputPager.setPages (info.curPage, totalPage);
	}
}

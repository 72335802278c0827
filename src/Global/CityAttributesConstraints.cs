/*
 * Shows a paged, searchable list of alliances ranked by the current Alliance rank type, and lets
 * the player open one alliance's details and message its leader. Init connects the search bar,
 * pager and scroll list to this tab and puts mainCon at the bottom of a navigator stack. Every
 * page load goes through alc_gotoPage, and the server reply lands in alc_listload. Choosing a row
 * arrives as an item action, which pushes the detail panel and stores the alliance so the send
 * button can address its host.
 */
using System;
using System.Collections;

/// <summary>
/// Alliances tab.
/// </summary>
[Serializable]
public class AlliancesTab : BaseAllianceTab,IEventHandler
{
	public Label l_bg1;
	public Label l_bg2;
	public Label alc_l_t1;
	public Label alc_l_t2;
	public Label alc_l_t3;
	public Label alc_l_t4;
	public Label alc_l_t5;
	public Label alc_l_warning;
	public ScrollList alc_sv_scroll;
	public ListItem alc_sv_sitem;
	public Button4Page alc_sv_b4g;

	public ComposedUIObj mainCon;
	public AllianceDetailCon2 allianceDetailCon;



	public AllianceSearchBar asbar;
	public Button swithBtn;

	string searchStr = string.Empty;

	protected AllianceVO detailAlliance;


	#region ok
	public override void Init ()
	{
		nc = new NavigatorController();
		swithBtn.Init ();
		swithBtn.setNorAndActBG ("button_down_normal","button_down_down");
		if (KBN._Global.IsLargeResolution()) {
			swithBtn.rect.width=62;
		} else if(KBN._Global.isIphoneX())
		{
			swithBtn.rect.width=85;
		}else{
			swithBtn.rect.width=75;
		}
		swithBtn.rect.height=64;
		asbar.Init ();
		asbar.callback_x = new CallableAction(callback_x);
		asbar.callback_search = new CallableAction(callback_search);
		alc_sv_scroll.Init (alc_sv_sitem);
		// Setting this tab as the item delegate is what routes row clicks to handleItemAction
		// below.
		alc_sv_scroll.itemDelegate = this;
		alc_sv_b4g.Init ();
		alc_sv_b4g.pageChangedHandler = alc_gotoPage;
		alc_l_warning.txt = KBN.Datas.getArString("Alliance.NO_Alliances");
		alc_l_warning.SetVisible(false);
		allianceDetailCon.Init();

		allianceDetailCon.btn_send.OnClick = new Action<object>(send_message);
		// The detail header gets the same navigator that holds mainCon, so both panels act on one
		// stack.
		allianceDetailCon.nav_head.controller = nc;
		swithBtn.OnClick = new Action<object>(OpenSwitchAllianceRankMenu);

		nc.push(mainCon);
		alc_l_t1.txt=KBN.Datas.getArString("Common.NO_");
		alc_l_t2.txt=KBN.Datas.getArString("Alliance.AllianceNameAndOwner");
		alc_l_t3.txt= string.Empty;
		alc_l_t4.txt=KBN.Datas.getArString("Alliance.Members");
		alc_l_t5.txt=KBN.Datas.getArString("Alliance.LeaderboardTitle_Level");
		// The tab starts on the level ranking, and Update keeps the fifth column title in step
		// with whichever type is chosen later.
		Alliance.getInstance ().RankType = "level";
		
	}
	public override void Update ()
	{
		base.Update();
		
		// The list only scrolls while it is the top panel, not while the detail panel covers it.
		if( nc.topUI == mainCon)
			alc_sv_scroll.Update();

		if (Alliance.getInstance ().RankType == "level") {
			alc_l_t5.txt = KBN.Datas.getArString("Alliance.LeaderboardTitle_Level");
		} else if (Alliance.getInstance ().RankType == "league") {
			alc_l_t5.txt = KBN.Datas.getArString("Alliance.LeaderboardTitle_League");
		} else {
			alc_l_t5.txt = KBN.Datas.getArString("Common.Might");
		}
	}
	public override void showAllianceList ()
	{
		// Clears both the stored query and the visible search text, so the fresh list is
		// unfiltered.
		searchStr = asbar.it_search.txt = string.Empty;
		alc_gotoPage(1);
	}
	void alc_gotoPage(int page)
	{
		// One request serves ranking, paging and search: it sends the rank type, the page
		// (starting at 1) and the current query, and hands the reply to alc_listload.
		Alliance.getInstance().reqAllianceGetOtherInfO(Alliance.getInstance().RankType,page,searchStr,alc_listload);
	}
	#endregion


	
	void alc_listload(HashObject result,AllianceVO[] list)
	{
		alc_sv_scroll.ResetPos();
		alc_sv_scroll.SetData(list);
		if (KBN.Alliance.singleton.RankType == "league") {
			alc_l_warning.txt = KBN.Datas.getArString("Alliance.AllianceSearch_NoResult");
		} else {
			alc_l_warning.txt = KBN.Datas.getArString("Alliance.NO_Alliances");
		}
		// The warning text depends on the rank type, but it only shows when the page is null or
		// empty.
		alc_l_warning.SetVisible(list == null || list.Length == 0);
		// The pager is rebuilt from the reply's currentPage and noOfPages fields on every load.
		alc_sv_b4g.setPages(KBN._Global.INT32(result["currentPage"]),KBN._Global.INT32(result["noOfPages"]));
	}

	#region    快速导航
	void callback_x()
	{
		// Clearing a search that is already empty skips a needless reload.
		if(searchStr == string.Empty) return;
		searchStr = string.Empty;
		alc_gotoPage(1);
	}
	void callback_search()
	{
		searchStr = asbar.getSearchText();
		alc_gotoPage(1);
	}

	
	#endregion
	
	#region 联盟列表
	void gotoAllianceDetail(AllianceVO avo)
	{
		// Stored for send_message, which reads the host's id and name from it.
		detailAlliance = avo;
		nc.push(allianceDetailCon);
		allianceDetailCon.nav_head.updateBackButton();
		allianceDetailCon.detail.setAllianceInfo(avo);
	}
	
	protected override void send_message (object clickParam)
	{
		Hashtable param = new Boo.Lang.Hash();
		param["title"] = KBN.Datas.getArString("Alliance.MessageLeader");
		// The mail is addressed as a user mail to the viewed alliance's host, and the tile id is
		// left empty.
		param["toIds"] = detailAlliance.hostUserId;
		param["type"] = "user";
		param["tileId"] = string.Empty;
		param["toname"] = detailAlliance.hostGenderAndName;
		MenuMgr.getInstance().PushMenu("AllianceMail",param,"trans_zoomComp");
	}
	#endregion

	#region IEventHandler implementation
	public override void handleItemAction (string action, object data)
	{
		switch(action)
		{
		case "alliance_item_next":
			gotoAllianceDetail(data as AllianceVO);
			break;
		}
	}

	#endregion

	private void OpenSwitchAllianceRankMenu(object param)
	{
		MenuMgr.getInstance().PushMenu("SwitchAllianceRankMenu", null, "trans_zoomComp");
	}

	public override void Clear ()
	{
		alc_sv_scroll.Clear();
	}
}

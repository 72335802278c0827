/*
 * An alliance tab whose toolbar switches between the regular member list, the leaders view and the
 * performance leaderboard, plus a gift-sending list. viewIndex decides which container is drawn
 * and updated. Member pages are requested from Alliance by page number, and the pageLoaded
 * callback fills the member list and the gift list with the same page while updating the pager.
 * This object is the item delegate of its lists, so clicks on names and mail buttons come back
 * through handleItemAction.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class AllianceMembers : BaseAllianceTab,IEventHandler{
	public Label l_bg1;
	public Label l_bg2;
	public Label tl_1;
	public Label tl_2;
	public Label tl_3;
	public Label tl_4;
	public Button4Page b4g;
	public Label line1;                           		//连线
	public Label line2;                             	//连线
	public ScrollList scroll_list;                     //滚动条
	public ListItem ins_item;                      	//滚动条中相关信息
	public ToolBar tab;                            	//行首标题中常规与领导之间
	public ComposedUIObj memCon;                    	//所有成员信息
	public Info2_Leaders leadCon;                    	//领导信息
	public AllianceLeaderBoard leaderBoard;	//MVP信息
	//--------
	public int viewIndex;
	protected UnityScript.Lang.Array showList;
	/// <summary>
	/// The 1-based page most recently loaded; UpdateMemberItems reloads it.
	/// </summary>
	protected int curPage = 1;
	
	//------新增盟友礼物发送
	public ListItem gift_item;                      	//滚动条中相关信息
	public ComposedUIObj giftCon;
	public Label gift_l_bg1;
	public Label gift_l_bg2;
	public Label gift_tl_1;
	public Label gift_tl_2;
	public Label gift_tl_3;
	public Label gift_tl_4;
	public Button4Page gift_b4g;
	public ScrollList gift_scroll_list;
	///------盟友礼物
	
	public override void Init ()
	{
		scroll_list.Init(ins_item);
		gift_scroll_list.Init(gift_item);
		//------
		b4g.Init();
		b4g.pageChangedHandler = pageChangedHandler;
		//------
		
		gift_b4g.Init();		
		///----
		tl_1.txt = Datas.getArString("Alliance.MemberNameAndPosition");
		tl_2.txt = "";
		tl_3.txt = Datas.getArString("Common.Might");
		tl_4.txt = Datas.getArString("Alliance.MemberLastLogin");
		tab.Init();
		// The toolbar offers three entries, indices 0 to 2, which match the first three cases of
		// Draw.
		tab.toolbarStrings 		= new string[]{Datas.getArString("Alliance.Regulars"), Datas.getArString("Alliance.Leader"),Datas.getArString("Alliance.members_performancetab")};
		scroll_list.itemDelegate = this;
		
		gift_scroll_list.itemDelegate = this;
		
		
		//-----
		leadCon.Init();
		tab.indexChangedFunc = indexChangedFunc;
		leadCon.scroll_list.itemDelegate = this;
		
		leaderBoard.Init();
	}

	public override int Draw ()
	{
	    GUI.BeginGroup(rect);
		tab.Draw();
	    
	    // Only the container for viewIndex is drawn; a value outside 0 to 3 draws only the
	    // toolbar.
	    switch(viewIndex)
	    {
		case 0:
			memCon.Draw ();
			break;
		case 1:
			leadCon.Draw();
			break;
		case 2:
			leaderBoard.Draw();
	  		break;
		case 3:
			giftCon.Draw ();   
			break;	
		}
		GUI.EndGroup();
		return 0 ;
	}

	public override void Update ()
	{
		switch(viewIndex)
	    {
		case 0:
			scroll_list.Update();
			break;
		case 1:
			leadCon.Update();
			break;
		case 2:
			leaderBoard.Update();
			gift_scroll_list.Update();
	  		break;
		case 3:
			gift_scroll_list.Update();
			break;	
		}
	}
	
	public override void UpdateMemberItems()
	{
		pageChangedHandler(curPage);
	}
	
	/// <summary>
	/// Returns to the first tab and page 1, reloads the member page, and also refreshes the leaders
	/// view.
	/// </summary>
	public override void showMembers()
	{
		viewIndex = 0;
		tab.selectedIndex = 0;
		curPage = 1;
		pageChangedHandler(curPage);
		
		//--leaders tab
		leadCon.showLeaders();

	}
	

	protected override void indexChangedFunc(int idx)
	{
		viewIndex = idx;
		
		switch(idx)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			// The leaderboard is refreshed through OnPush each time its tab is chosen.
			leaderBoard.OnPush(null);
			break;
		case 3:
			break;
		}
	}
	
	public override void handleItemAction(string action,object param)
	{
		
		switch(action)
		{
		// Name clicks from both the member list and the leaders list open the profile, passing the
		// item's data through.
		case "alliance_memb_name":
		case "alliance_lditem_name":
			MenuMgr.getInstance().PushMenu("AllianceUserProfile", param ,"trans_zoomComp");
			break;
		case "alliance_lditem_mail":
			// Addresses a mail to a single leader; param must be an AllianceMemberVO.
			Boo.Lang.Hash ht = new Boo.Lang.Hash();
			ht["title"] = Datas.getArString("Alliance.MessageLeader");
			ht["toIds"] = ((AllianceMemberVO)param).userId;
			ht["type"] = "user";
			ht["tileId"] = "";
			ht["toname"] = ((AllianceMemberVO)param).name;			
			MenuMgr.getInstance().PushMenu("AllianceMail" ,ht ,"trans_zoomComp");
			break;
			
		}

	}
	
	protected override void pageChangedHandler(int page)
	{
		// The request completes through pageLoaded, which receives the page data.
		Alliance.getInstance().reqAllianceMemberList(page,pageLoaded);
	}
	
	protected override void pageLoaded(int cur, int total, List<AllianceMemberVO> list)
	{
		b4g.setPages(cur,total);
		// Stores the page number returned with the data rather than the one requested.
		curPage = cur;

		// The position is reset before the new data is set, so each page opens scrolled to the
		// top.
		scroll_list.ResetPos();
		scroll_list.SetData(list.ToArray());
		
		gift_scroll_list.ResetPos();
		gift_scroll_list.SetData(list.ToArray());

	}
	
	//--------
	public override void Clear()
	{
		scroll_list.Clear();
		gift_scroll_list.Clear();

		leaderBoard.OnPopOver();

	}
	
	public override void handleNotification(string type,object body)
	{
		// Every notification is passed on to the leaderboard only.
		leaderBoard.handleNotification(type,body);
	}
	
}

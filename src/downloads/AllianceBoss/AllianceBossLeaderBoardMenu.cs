/*
 * Alliance boss damage leaderboard pop-up with two independent choices: a toolbar tab (index 0 or
 * 1) and an alliance/personal selector pair. Together they pick one of four board types in
 * ReqLeaderBoarInfo, which asks LeaderBoardController for the pager's current page. Replies arrive
 * as notifications. RefreshMenu then reads the controller's AllianceBossDamageLeaderBoard, sets up
 * each row for the selected mode, updates the pager and sets the reward markers through
 * UpdateNotice. Clicking a row opens the chest detail for its reward, and the receive button sends
 * a claim whose refresh notification redraws the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using KBN;
using Boo.Lang;

[Serializable]
public class AllianceBossLeaderBoardMenu : PopMenu
{
    [SerializeField]
    private Label line;

	[SerializeField]
	private ScrollList leaderList;

    [SerializeField]
    private ListItem leaderItem;

    [SerializeField]
    private ToolBar listbar;

	[SerializeField]
	private AllianceBossSelectItem alliance;

	[SerializeField]
	private AllianceBossSelectItem personal;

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
	private SimpleLabel view;

	[SerializeField]
	private Button4Page inputPager;

	[SerializeField]
	private SimpleLabel currentNotic;
	[SerializeField]
	private SimpleLabel lastTimeNotic;
	[SerializeField]
	private SimpleLabel allianceNotic;
	[SerializeField]
	private SimpleLabel personalNotic;

    public AllianceBossLeaderBoardMenu()
    {
    }

    public override void Init()
    {
        base.Init();
		title.txt = KBN.Datas.getArString ("Dungeon.Leaderboard_Title");
		ranking.txt = KBN.Datas.getArString ("Dungeon.Leaderboard_Subtitle1");
		nameTmp.txt = KBN.Datas.getArString ("Dungeon.Leaderboard_Subtitle2");
		damage.txt = KBN.Datas.getArString ("Dungeon.Leaderboard_Subtitle3");		
		view.txt = KBN.Datas.getArString ("Dungeon.Leaderboard_Subtitle4");		
        btnClose.OnClick = new Action(handleBack);
		line.setBackground ("between line", TextureType.DECORATION);
        listbar.Init();
        listbar.toolbarStrings = new string[]
        {
            KBN.Datas.getArString("Dungeon.Leaderboard_Tab1"),
            KBN.Datas.getArString("Dungeon.Leaderboard_Tab2")
        };
        // A tab change goes through SelectTab, which resets the pager to the first page and
        // requests again for the current alliance/personal choice.
        listbar.indexChangedFunc = this.SelectTab;
        listbar.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_normal", TextureType.BUTTON);
		listbar.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_down", TextureType.BUTTON);
		listbar.SetNormalTxtColor (FontColor.Black);
		listbar.SetOnNormalTxtColor (FontColor.Black);
		
		darkBack1.setBackground ("square_black2", TextureType.DECORATION);
		darkBack2.setBackground ("square_black2", TextureType.DECORATION);

		inputPager.Init ();
		inputPager.pageChangedHandler = new Action<int>(this.inputPager_Changed);
		inputPager.l_label.SetFont (FontSize.Font_17);
		inputPager.l_label.SetNormalTxtColor (FontColor.New_Normal_Des);

		alliance.Init ();
		personal.Init ();
		alliance.txt = KBN.Datas.getArString("Dungeon.Leaderboard_Alliance");
		personal.txt = KBN.Datas.getArString("Dungeon.Leaderboard_Player");
		alliance.OnClick = this.handleSelectAlliance;
		personal.OnClick = this.handleSelectPersonal;

		currentNotic.mystyle.normal.background = TextureMgr.instance().LoadTexture("RoundTower_icon2", TextureType.DECORATION);
		lastTimeNotic.mystyle.normal.background = TextureMgr.instance().LoadTexture("RoundTower_icon2", TextureType.DECORATION);
		allianceNotic.mystyle.normal.background = TextureMgr.instance().LoadTexture("RoundTower_icon2", TextureType.DECORATION);
		personalNotic.mystyle.normal.background = TextureMgr.instance().LoadTexture("RoundTower_icon2", TextureType.DECORATION);

		leaderList.Init(leaderItem);
    }

    public override void DrawItem()
    {
		darkBack1.Draw ();
		darkBack2.Draw ();
		title.Draw ();
		btnClose.Draw ();
		line.Draw ();
        listbar.Draw();
        leaderList.Draw();
        ranking.Draw();
        nameTmp.Draw();
        damage.Draw();
		inputPager.Draw ();
		alliance.Draw ();
		personal.Draw ();

		currentNotic.Draw ();
		lastTimeNotic.Draw ();
		allianceNotic.Draw ();
		personalNotic.Draw ();
    }

	public override void Update()
	{
		leaderList.Update ();
	}

	public override void OnPush (object param)
	{
		// SelectTab branches on alliance.isSelect, so the alliance state is set just before the
		// first request of this visit.
		alliance.SetState (AllianceBossSelectItem.ItemState.SELECTED);
		SelectTab (0);
	}

	public override void OnPopOver ()
	{
		base.OnPopOver ();
		leaderList.Clear ();
	}

	private void handleBack()
	{
		MenuMgr.getInstance ().PopMenu ("AllianceBossLeaderBoardMenu");
	}

	public override void inputPager_Changed (int pageIndex)
	{
		this.ReqLeaderBoarInfo ();
	}
	
	public override void handleItemClick (LeaderBoardItemInfo itemData)
	{	
		// isReward is true only when the current board has a reward and the clicked row is the
		// viewer's own. The row is matched by alliance id in alliance mode and by user id in
		// personal mode. The value goes to the chest detail as hasReward, together with the row's
		// reward bonus.
		bool isReward = false;
		if (LeaderBoardController.instance ().GetLeaderBoard ().hasReward)
		{
			if (alliance.isSelect) 
			{
				if (itemData.allianceId == Alliance.getInstance ().MyAllianceId ())
					isReward = true;
			} else {
				if (itemData.userID == Datas.instance ().tvuid ())
					isReward = true;
			}
		}
		HashObject h = new HashObject (new Hash {
			{"Category", "Chest"}, 
			{"inShop", false},
			{"hasReward", isReward},
			{"bonus", itemData.reward},
			{"acqBonusOccasion","pve"},
		});
        KBN.MenuMgr.instance.PushMenu("ChestDetail4IndividualProps", h, "trans_zoomComp");
	}

	public override void handleReceiveClick(LeaderBoardItemInfo itemData)
	{
		// The clicked row's data is not used; the claim goes out for whatever board the controller
		// holds. The list is redrawn when the "allinace_boss_reward_refresh" notification arrives.
		LeaderBoardController.instance ().ReqGetLeaderBoardReward ();
	}

	public override void SelectTab(int index)
	{
		// The index argument is ignored. The tab is read later from listbar.selectedIndex inside
		// ReqLeaderBoarInfo.
		if (alliance.isSelect) 
		{
			this.handleSelectAlliance ();
		}
		else 
		{
			this.handleSelectPersonal();
		}
	}

	private void handleSelectAlliance() {
		// Each mode switch goes back to page 0 of 1 and empties the list, so rows of the old mode
		// are gone until the new reply arrives.
		inputPager.setPages (0, 1);
		alliance.SetState (AllianceBossSelectItem.ItemState.SELECTED);
		personal.SetState (AllianceBossSelectItem.ItemState.UNSELECT);
		leaderList.Clear ();
		this.ReqLeaderBoarInfo ();
	}

	private void handleSelectPersonal() {
		inputPager.setPages (0, 1);
		personal.SetState (AllianceBossSelectItem.ItemState.SELECTED);
		alliance.SetState (AllianceBossSelectItem.ItemState.UNSELECT);
		leaderList.Clear ();
		this.ReqLeaderBoarInfo ();
	}

	private void ReqLeaderBoarInfo()
	{
		int page = inputPager.getCurPage();
		// The type starts at the enum's default value, and that value is what gets sent if
		// selectedIndex is neither 0 nor 1. For example, tab 1 with personal selected gives
		// ALLIANCEBOSS_LAST_DAMAGE_PLAYER_LEADERBOARD.
		LeaderBoardInfoBase.LEADERBOARD_TYPE type = new LeaderBoardInfoBase.LEADERBOARD_TYPE ();
		bool isAlliance = alliance.isSelect;
		if(listbar.selectedIndex == 0 && isAlliance != false) type = LeaderBoardInfoBase.LEADERBOARD_TYPE.ALLIANCEBOSS_CUR_DAMAGE_ALLIANCE_LEADERBOARD;
        else if (listbar.selectedIndex == 0 && isAlliance == false) type = LeaderBoardInfoBase.LEADERBOARD_TYPE.ALLIANCEBOSS_CUR_DAMAGE_PLAYER_LEADERBOARD;
		else if (listbar.selectedIndex == 1 && isAlliance != false) type = LeaderBoardInfoBase.LEADERBOARD_TYPE.ALLIANCEBOSS_LAST_DAMAGE_ALLIANCE_LEADERBOARD;
        else if (listbar.selectedIndex == 1 && isAlliance == false) type = LeaderBoardInfoBase.LEADERBOARD_TYPE.ALLIANCEBOSS_LAST_DAMAGE_PLAYER_LEADERBOARD;
		LeaderBoardController.instance ().ReqAllianceBossDamageLeaderBoard (type, page);
	}

    public override void handleNotification(string type, object param)
    {
        switch (type) 
        {
			case "leaderboard_data_ok":
			{
				string msg = param as string;
				// Only the damage board reply refreshes this menu. Other boards' data
				// notifications are skipped.
				if(msg == "AllianceBossDamageLeaderBoard")
				{
					this.RefreshMenu();
				}
			}
           		 break;
			// A reward refresh redraws from the data the controller already holds, without sending
			// a new request.
			case "allinace_boss_reward_refresh":
				this.RefreshMenu();
           		 break;
        }
    }

    private void RefreshMenu()
    {
		AllianceBossDamageLeaderBoard info = LeaderBoardController.instance().GetLeaderBoard() as AllianceBossDamageLeaderBoard;
		List<LeaderBoardItemInfo> leaderBoardList = (info as LeaderBoardInfoBase).leaderBoardList;
		leaderList.Clear();
		leaderList.SetData(leaderBoardList.ToArray());
		// Each row is told how to label itself and how to recognise the viewer's own entry.
		// Alliance mode uses the alliance name and alliance id. Personal mode shows the user and
		// alliance name and matches by user id. Both click callbacks lead back to this menu.
		leaderList.ForEachItem((item) =>
		{
			if (alliance.isSelect)
			{
				(item as PveLeaderListItem).SetDisplayNameType(PveLeaderListItem.DISPLAYE_NAME_TYPE.ALLIANCE_NAME);
				(item as PveLeaderListItem).SetJudgeType(PveLeaderListItem.JUDGE_TYPE.ALLIANCE_ID);
			}
			else
			{
				(item as PveLeaderListItem).SetDisplayNameType(PveLeaderListItem.DISPLAYE_NAME_TYPE.UER_NAME_AND_ALLIANCE_NAME);
				(item as PveLeaderListItem).SetJudgeType(PveLeaderListItem.JUDGE_TYPE.USER_ID);
			}
			(item as PveLeaderListItem).SetClickFunction(this.handleItemClick);
			(item as PveLeaderListItem).SetClickReceiveFunction(this.handleReceiveClick);
			return true;
		});

		leaderList.UpdateData();
		leaderList.ResetPos();
		//刷新页码
		int totalPage = (info.total - 1) / info.PAGESIZE + 1;
		inputPager.setPages (info.curPage, totalPage);
		UpdateNotice (info as AllianceBossDamageLeaderBoard);
    }

	private void UpdateNotice(AllianceBossDamageLeaderBoard Data)
	{
		// All four markers are hidden first and then shown again from the current data, so none
		// stays lit from an earlier refresh.
		currentNotic.SetVisible(false);
		lastTimeNotic.SetVisible(false);

		allianceNotic.SetVisible(false);
		personalNotic.SetVisible(false);

		// A tab marker shows when either an alliance or a personal reward is pending for that
		// period. The selector markers follow only the selected tab. Example: on tab 1 with
		// lastAlReward and curPerReward true, currentNotic, lastTimeNotic and allianceNotic are
		// lit and personalNotic stays hidden.
		if (Data.curAlReward || Data.curPerReward)
			currentNotic.SetVisible(true);
		if (Data.lastAlReward || Data.lastPerReward)
			lastTimeNotic.SetVisible(true);
		if(listbar.selectedIndex == 0)
		{
			if (Data.curAlReward)
				allianceNotic.SetVisible(true);
			if (Data.curPerReward)
				personalNotic.SetVisible(true);
		}
		else if(listbar.selectedIndex == 1)
		{
			if (Data.lastAlReward)
				allianceNotic.SetVisible(true);
			if (Data.lastPerReward)
				personalNotic.SetVisible(true);
		}
	}

	private void TestData()
	{
	}
}

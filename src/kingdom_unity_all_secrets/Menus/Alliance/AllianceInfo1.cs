/*
 * Runs the alliance tab for a player who is not in an alliance. It uses a navigation stack that
 * starts on an intro page. From there the player can browse alliances, open one alliance's details
 * to join or message its leader, or fill in a form to create a new alliance. Init fills three page
 * containers and an alliance list page, links shared widgets and sets up the stack. Buttons report
 * string click parameters to buttonHandler. Picking a list item calls handleItemAction, which
 * stores the chosen alliance in forJoinAlliance for later join and mail actions. Server replies
 * arrive in onRequestJoin and onCreateSucess.
 */
using UnityEngine;
using System;
using System.Collections;
using KBN;
using KBN.DataTable;
using KBN.Refactoring;

[Serializable]
public class AllianceInfo1 : BaseAllianceTab, IEventHandler {
	
	public Label info_l_desc;
	
	public JoinAllianceDes info_l_tip;
	
	/// <summary>
	/// A runtime copy of info_l_tip made in Init. This copy, not the serialized original, is laid
	/// out, added to the intro page and cleared in Clear.
	/// </summary>
	private JoinAllianceDes clone_info_l_tip;
	
	public Label info_l_joinTitle;
	public Label info_l_joinContent;
	public Label info_l_creatTitle;
	public Label info_l_creatContent;
	
	public Label info_l_errorTip;
	
	public Button info_btn_join;
	public Button info_btn_creat;
	public Label info_l_bg0;
	
	public TouchAreaButton info_tb_join;
	public TouchAreaButton info_tb_creat;

	
	public Button alc_btn_back;
	public Label alc_l_title;

	protected Button ald_btn_back;
	protected Label ald_l_title;

	public AllianceDetail ald_detail;
	public Button ald_btn_join;

	[SerializeField] private Button ald_btn_msgLeader;

	/// <summary>
	/// Layout slots for the detail page buttons. The join button takes the centre rect when it is
	/// alone, or the left rect when the leader-mail button sits on the right.
	/// </summary>
	[SerializeField] private Rect m_rectForCenter;
	[SerializeField] private Rect m_rectForL;
	[SerializeField] private Rect m_rectForR;

	protected Button aln_btn_back;
	protected Label aln_l_title;


	public BottomPaper aln_l_bg1;
	public Label aln_l_name;
	public InputText aln_it_name;
	public Label aln_l_desc;
	public InputText aln_it_desc;
	public Button aln_btn_creat;

	public Label aln_l_language;
	public Button aln_it_language_btn;

	public Info1_Main infoCon;
	[SerializeField] private AlliancesListPage alliancesListPage;

	public ComposedUIObj allianceDetailCon;
	public ComposedUIObj allianceCreatCon;

	/// <summary>
	/// The alliance last opened from the list. It is read by the join request, the leader mail and
	/// the join toast, so gotoAllianceDetail must set it before any of those buttons can fire.
	/// </summary>
	protected AllianceVO forJoinAlliance;
	private string searchStr = string.Empty;

	/// <summary>
	/// Vertical gap between the join row and the create row. For example, a join title at y 200
	/// puts the create title at y 295.
	/// </summary>
	public int LINE_V = 95;

	public override void Init() {
		alliancesListPage.Init(this);
		alliancesListPage.onGoBackClick = delegate() { goBack(null); };
		allianceDetailCon.Init();
		allianceCreatCon.Init();
		ald_detail.Init();
		infoCon.Init();
		// All four pages take the tab's own height, so swapping pages on the stack keeps the same
		// layout size.
		alliancesListPage.rect.height = infoCon.rect.height = allianceDetailCon.rect.height = allianceCreatCon.rect.height = rect.height;

		info_tb_join.Init();
		info_tb_creat.Init();
		
		// The detail and create pages reuse the browse page's back button and title object.
		// Because of this, the goBack handler set below serves every page, and updateTitle writing
		// alc_l_title changes whichever page is on top.
		aln_btn_back = ald_btn_back = alc_btn_back;
		aln_l_title = ald_l_title = alc_l_title;

		clone_info_l_tip = (JoinAllianceDes)UnityEngine.Object.Instantiate(info_l_tip);
		clone_info_l_tip.Init();
		
		clone_info_l_tip.rect.y = -15;
		clone_info_l_tip.rect.width = rect.width;

		// The copy is given the same width as the tab and a small negative y offset before it
		// joins the intro page.
		clone_info_l_tip.SetLayout("AllianceMenu");

		infoCon.addUIObject(clone_info_l_tip);
		infoCon.addUIObject(info_tb_join);
		infoCon.addUIObject(info_tb_creat);
		infoCon.addUIObject(info_l_joinTitle);
		infoCon.addUIObject(info_l_joinContent);
		infoCon.addUIObject(info_l_creatTitle);
		infoCon.addUIObject(info_l_creatContent);
		infoCon.addUIObject(info_l_errorTip);
		infoCon.addUIObject(info_btn_join);
		infoCon.addUIObject(info_btn_creat);
		
		allianceDetailCon.addUIObject(ald_btn_back);
		allianceDetailCon.addUIObject(ald_l_title);
		allianceDetailCon.addUIObject(ald_detail);
		allianceDetailCon.addUIObject(ald_btn_join);
		allianceDetailCon.addUIObject(ald_btn_msgLeader);

		aln_l_bg1.Init();
		allianceCreatCon.addUIObject(aln_l_bg1);
		allianceCreatCon.addUIObject(aln_btn_back);
		allianceCreatCon.addUIObject(aln_l_title);
		allianceCreatCon.addUIObject(aln_l_name);
		allianceCreatCon.addUIObject(aln_it_name);
		allianceCreatCon.addUIObject(aln_l_desc);
		allianceCreatCon.addUIObject(aln_it_desc);
		allianceCreatCon.addUIObject(aln_btn_creat);
		allianceCreatCon.addUIObject(aln_l_language);
		allianceCreatCon.addUIObject(aln_it_language_btn);

		aln_it_language_btn.txt = Datas.getArString("Alliance.Setting");
		((UIObject)(aln_it_language_btn)).OnClick = new Action(delegate() { 	MenuMgr.getInstance().PushMenu("AllianceLanguageMenu",0,"trans_zoomComp"); });
	
		((UIObject)(alc_btn_back)).OnClick = new Action<object>(goBack);
		
		// The intro page is the bottom of the stack. The push and pop callbacks keep the shared
		// title in step with the top page.
		nc = new NavigatorController();
		nc.Init();
		nc.push(infoCon);
		nc.pushedFunc = (c, pu) => pushedFunc(c, pu);
		nc.popedFunc = (c,pu) => popedFunc(c,pu);

		// Alliance names are limited to 15 characters.
		aln_it_name.maxChar = 15;
		// In the macOS editor the name is prefilled with "Alliance" plus the current unix time, so
		// each test name differs. Everywhere else the field starts empty.
		if(Application.platform == RuntimePlatform.OSXEditor)
			aln_it_name.txt = string.Format("Alliance{0}", KBN.GameMain.unixtime());    
		else
			aln_it_name.txt = string.Empty;
		aln_it_name.type = TouchScreenKeyboardType.Default;
		aln_it_desc.type = TouchScreenKeyboardType.Default;

		initData();
	}
	public override void RefreshLanguage( int selectId)
	{
		// Puts the localized name of the language entry with the given id on the language button.
		AllianceLanguage  allLanageData = KBN.GameMain.GdsManager.GetGds <GDS_Alliancelanguage >().GetItemById( selectId );
		aln_it_language_btn.txt = Datas.getArString (allLanageData.LanguageName );
	}

	protected override void initData() {
		info_l_joinTitle.txt = Datas.getArString("AllianceInfo.NoAlliance");
		info_l_joinContent.txt = Datas.getArString("Alliance.JoinAlliance_Button");
		info_l_creatTitle.txt = Datas.getArString("AllianceInfo.StartOwn");
		info_l_creatContent.txt = Datas.getArString("AllianceInfo.CreateAlliance");
		info_l_errorTip.txt = Datas.getArString("AllianceInfo.EmbassyRequired");
		
		((UIObject)info_tb_creat).OnClick = new Action<object>(buttonHandler);
		((UIObject)info_btn_creat).OnClick = new Action<object>(buttonHandler);
		// The touch area and the button share one click parameter, so tapping either one takes the
		// same branch in buttonHandler.
		info_tb_creat.clickParam = info_btn_creat.clickParam = "INFO_CREAT";
		
		((UIObject)(info_tb_join)).OnClick = new Action<object>(buttonHandler);
		((UIObject)(info_btn_join)).OnClick = new Action<object>(buttonHandler);
		info_tb_join.clickParam = info_btn_join.clickParam = "INFO_JOIN";
		
		((UIObject)(ald_btn_join)).OnClick = new Action<object>(buttonHandler);
		ald_btn_join.clickParam = "INFO_REQ_JOIN";

		((UIObject)(ald_btn_msgLeader)).OnClick = new Action<object>(buttonHandler);
		ald_btn_msgLeader.clickParam = "INFO_SEND_MAIL";
		
		((UIObject)(aln_btn_creat)).OnClick = new Action<object>(buttonHandler);
		aln_btn_creat.clickParam = "INFO_REQ_CREAT";
	
		ald_btn_join.txt = Datas.getArString("Alliance.RequestJoin_Button");
		ald_btn_msgLeader.txt = Datas.getArString("Alliance.MessageLeader");

		aln_btn_creat.txt = Datas.getArString("Alliance.CreateAlliance_button");
		aln_l_name.txt = Datas.getArString("Common.Name");
		aln_l_desc.txt = Datas.getArString("Common.Description");
		aln_l_language.txt = Datas.getArString("Alliance.Language");
	}
	
	/// <summary>
	/// Levels below 1 hide the whole create row and show the embassy-required tip instead. With lv
	/// 0 only the join option remains; with lv 1 both rows show. The detail panel's position and
	/// height are also fixed here.
	/// </summary>
	public override void setEmbassLevel(int lv) {
		bool hidden = (lv < 1);
		info_l_creatContent.rect.y = info_l_joinContent.rect.y + LINE_V;
		info_l_creatTitle.rect.y = info_l_joinTitle.rect.y + LINE_V;
		info_btn_creat.rect.y = info_btn_join.rect.y + LINE_V;
		info_l_creatContent.SetVisible(!hidden);
		info_l_creatTitle.SetVisible(!hidden);
		info_tb_creat.SetVisible(!hidden);
		info_btn_creat.SetVisible(!hidden);
		
		info_l_errorTip.SetVisible(hidden);		
		
		ald_detail.rect.y = 62;
		ald_detail.rect.x = 25;
		ald_detail.setRectHeight(680);
	}
	
	
	public override void FixedUpdate() {
		nc.u_FixedUpdate();
	}
	
	public override void Update() {
		nc.u_Update();
		// The list page gets an extra Update call only while it is the top page.
		if (nc.topUI == alliancesListPage) {
			nc.topUI.Update();
		}
	}
	
	//	============================================== 	
	
	protected override void pushedFunc(NavigatorController nc, UIObject prevObj) {			
		UIObject obj = nc.topUI;
		// The list page is told each time it becomes the top page.
		if (obj == alliancesListPage) {
			alliancesListPage.OnPush();
		}
		updateTitle();	
	}
	
	protected override void popedFunc(NavigatorController nc, UIObject prevObj) {
		updateTitle();
		
		
	}
	
	
	
	
	
	/// <summary>
	/// Picks the shared title text based on the top page. Pages not matched here leave the title
	/// unchanged.
	/// </summary>
	protected override void updateTitle() {
		UIObject obj = nc.topUI;
		if (object.Equals(obj, typeof(Info1_Main))) {
			return;
		} else if (obj == alliancesListPage) {
			alc_l_title.txt = Datas.getArString("AllianceInfo.BrowseAlliance");
		} else if (obj == allianceDetailCon) {
			alc_l_title.txt = Datas.getArString("Alliance.AllianceInfo");
		} else if (obj == allianceCreatCon) {
			alc_l_title.txt = Datas.getArString("AllianceInfo.CreateAlliance");
		}
	}

	/// <summary>
	/// Lets a caller open the create form or the alliance list directly, using the same names as
	/// the click parameters. Any other name does nothing.
	/// </summary>
	public override void pushSubmenu( string submenuName) {
		switch (submenuName) {
			case "INFO_CREAT":
				nc.push(allianceCreatCon);     
				break;
			case "INFO_JOIN":
				nc.push(alliancesListPage);  
				break;
		}
	}
	
	/// <summary>
	/// Click parameters come from initData and gotoAllianceDetail. A greyed join button carries an
	/// empty string, which matches no branch, so clicking it does nothing.
	/// </summary>
	private void buttonHandler(object clickParam) {
		if (object.Equals(clickParam, "INFO_CREAT")) {
			nc.push(allianceCreatCon);
		} else if (object.Equals(clickParam, "INFO_JOIN")) {
			nc.push(alliancesListPage);
		} else if (object.Equals(clickParam, "INFO_REQ_JOIN")) {
			// The join request targets forJoinAlliance, and its reply goes to onRequestJoin.
			UnityNet.reqJoinAlliance(Datas.getArString("HtmlAllianceRequest.SendRequest"), forJoinAlliance.allianceId, Datas.getArString("HtmlAllianceRequest.InterestInJoining"), onRequestJoin);
		} else if (object.Equals(clickParam, "INFO_REQ_CREAT")) {
			// Creates the alliance from the form text and the current city. onCreateSucess runs
			// when the server replies.
			Alliance.getInstance().reqCreateAlliance (aln_it_name.txt, aln_it_desc.txt, GameMain.instance().getCurCityId(), onCreateSucess);
		}
		else if (object.Equals(clickParam, "INFO_SEND_MAIL")) {
			Hashtable mailInfo = new Hashtable() { {"subMenu", "compose"}, {"name", forJoinAlliance.leaderName} };
			MenuMgr.getInstance().PushMenu("EmailMenu", mailInfo);
		}
	}
	
	public override void UpdateAllianceRankList() {
		// Sends the alliance list back to page 1.
		alliancesListPage.alc_gotoPage(1);
	}
	
	/// <summary>
	/// Pushes the detail page for the chosen alliance, then sets up the join and mail buttons to
	/// match its join mode.
	/// </summary>
	private void gotoAllianceDetail(AllianceVO avo) {

		bool joincheck = true;
		forJoinAlliance = avo;
		nc.push(allianceDetailCon);
		updateTitle();
		ald_detail.setAllianceInfo(avo);
		
		int pLv = GameMain.instance().getPlayerLevel();
		long pMt = GameMain.instance().getPlayerMight();
		
		TextureMgr texMgr = TextureMgr.instance();
		// Alliances in join-check mode show "request join" and "message leader" side by side.
		// Other alliances show a single centred join button and hide the mail button.
		if (avo.joinCheckMode) {
			ald_btn_join.txt = Datas.getArString("Alliance.RequestJoin_Button");
			ald_btn_msgLeader.SetVisible(true);
			ald_btn_msgLeader.changeToBlueNew();
			ald_btn_join.rect = m_rectForL;
			ald_btn_msgLeader.rect = m_rectForR;
		} else {

		ald_btn_join.txt = Datas.getArString("AllianceInfo.JoinAlliance");
			ald_btn_join.rect = m_rectForCenter;

			ald_btn_msgLeader.SetVisible(false);
		}
		// Level and might are checked against the alliance's minimums only in join-check mode. For
		// example, a level 10 player facing minLevelCanJoin 12 gets a greyed button with no click
		// parameter. Other alliances always end with an active join button.
		if (avo.joinCheckMode == joincheck)
			if (pLv < avo.minLevelCanJoin || pMt < avo.minMightCanJoin) {
				ald_btn_join.changeToGreyNew();
				ald_btn_join.clickParam = string.Empty;
				return;
			}
		ald_btn_join.changeToBlueNew();
		ald_btn_join.clickParam = "INFO_REQ_JOIN";
	}
	
	private void goBack(object clickParam) {
		nc.pop();
	}
	
	public override void handleItemAction(string action, object data) {
		switch (action) {
			case "alliance_item_next" :
				gotoAllianceDetail(data as AllianceVO);
				break;
		}
	}
	
	/// <summary>
	/// When isDirectLogin is true the player joined at once: the toast names the alliance and the
	/// seed is refreshed. Otherwise a "request sent" toast is shown. Either way the menu is then
	/// popped.
	/// </summary>
	protected override void onRequestJoin(bool isDirectLogin) {	
		if (isDirectLogin) {
			string str = Datas.getArString("AllianceJoin.toaster");
			string info = string.Format(str, forJoinAlliance.name);
			MenuMgr.getInstance().PushMessage(info);
			UpdateSeed.instance().update_seed_ajax(true, null);
		} else { 
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_RequestJoin")); 
		}
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
	
	protected override void onCreateSucess() {		
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_CreateSucess"));
		// The form is emptied so the next create starts blank.
		this.aln_it_desc.txt = string.Empty;
		this.aln_it_name.txt = string.Empty; 
		AllianceMenu.OnCreateNewAllianceOK();
		KBN.UpdateSeed.singleton.update_seed_ajax();
	}
	
	/// <summary>
	/// Empties all three containers and the list page, and clears the runtime tip copy.
	/// </summary>
	public override void Clear() {
		infoCon.clearUIObject();
		alliancesListPage.Clear();
		allianceDetailCon.clearUIObject();
		allianceCreatCon.clearUIObject();
		clone_info_l_tip.Clear();
	}
}

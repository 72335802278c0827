/*
 * Shows one march report, such as a transport, reassign, scout, attack, rally, gathering or
 * world-boss report, as a stack of panels inside a scroll view. setData checks the header, then
 * either uses the report body embedded in the header (shared reports) or asks
 * Message.viewMarchReport for it; both paths end in successFunc, which stores the body in g_data
 * and rebuilds the view. initDisplayData clears the scroll view and adds the header, divider and
 * loot row. InitDisplayData_Content then picks a builder by march type; the builder fills the g_*
 * strings, lays out the title line and appends panels. After that the scene texture is loaded and
 * InitDisplayData_Text sets the title from those strings. Buttons hand g_header and g_data to
 * other menus or jump to map coordinates, and Draw shows nothing until successFunc has run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Init must run before setData, because it sets up every label and button, wires the click
/// handlers and caches the seed that renderImproveEagleEyes reads.
/// </summary>
[Serializable]
public class ReportObj : UIObject
{
	//UI元件
	public Label bg_1;
	public Label bg_2;
	
	public Label worldboss_bg;//世界BOSS
	public Label worldboss_title;
	
	public Label labelTitle;
	public Label labelPic;
	public Label labelDescription;
	public Label labelExplanaton;
	public Button btnDetailArrow;//详情
	public Button btnKnightInfo;//角斗士
	public Button btnHeroInfo;//英雄
	public Label labelScoutReport;
	public Button titleLocationBtn;
	public Button titleLocationBtn1;
	public Button attackerLocationBtn;
	
	//探子
	public Label reportFramePic;
	public Label titleConquer;
	public Label numGold;
	public Label numFood;
	public Label numWood;
	public Label numStone;
	public Label numSteel;
	public Label numCarmot;
	public Label contentLabel;
	
	public Label tempLabel;
	public Label picGold;
	public Label picFood;
	public Label picWood;
	public Label picStone;
	public Label picSteel;
	public Label picCarmot;
	public Label picTemp;
	
	public Label dropItemBg;
	[SerializeField]
	NewSubItemPair dropItemPair;
	[SerializeField]
	Label dropItemTitle;
	
	[SerializeField]
	Label stealFailTip;
	[SerializeField]
	int stealFailTipBaseHeight;
	
	public Label picDivideLine1;
	public Label picDivideLine2;
	
	public Label bgLoot;
	public Label picItem1;
	public Label picItem2;
	public Label picItem3;
	public Label picItem4;
	public Label picItem5;
	
	//数据
	HashObject g_data;
	HashObject g_header;
	object arStrings;
	HashObject seed;
	/// <summary>
	/// Parsed from header "marchtype" in setData; every switch that picks a builder, title or panel
	/// reads it.
	/// </summary>
	int g_marchType;
	/// <summary>
	/// Cleared by setData and set by successFunc; while it is false Draw returns at once, so a
	/// report whose body has not arrived draws nothing.
	/// </summary>
	bool g_isDraw;
	/// <summary>
	/// Set to true by the battle renderers when either fight side has entries; setData resets it
	/// for each report.
	/// </summary>
	bool g_isDisplayDetail;
	MapView g_mapObject;
	
	/// <summary>
	/// Records which path setData took; shared reports get a taller scroll area.
	/// </summary>
	bool g_isShareReport;
	
	public ComposedUIObj new_CommonReportDetail;
	
	//探测太弱，无法探测
	[SerializeField]
	Label tooWeakToInspectLabel;
	
	public ReportObj ()
	{
		stealFailTipBaseHeight = 20;
	}
	
	[NonSerialized]
	public static string RESOURCES_PATH_SCENE = "Textures/UI/scenes/";
	
	[NonSerialized]
	private static string ATTACK_WIN = "Attack_Win";
	[NonSerialized]
	private static string ATTACK_DEFEAT = "Attack_Defeat";
	
	/// <summary>
	/// Cleared by initDisplayData, set by the content builders, and loaded into labelPic only when
	/// it is not empty afterwards.
	/// </summary>
	string texturePath;
	/// <summary>
	/// Filled by attackReport and read afterwards by InitAttackReportDisplayData and
	/// InitDisplayData_Text.
	/// </summary>
	string g_attackResult;
	string g_attackTitle;
	string g_attackScene;
	string g_attackDescription;
	
	string g_transportHeader;
	string g_transportTitle;
	string g_transportScene;
	
	/// <summary>
	/// Filled by scoutReport; InitDisplayData_Text copies the header, report title and report text
	/// into labels after the content pass.
	/// </summary>
	string g_scoutHeader;
	string g_scoutResult;
	string g_scoutTitle;
	string g_scoutConquer;
	string g_scoutScene;
	string g_scoutReport;
	string g_scoutResource;
	string g_scoutExplanation;
	string g_scoutDescription;
	string g_scoutReportTitle;

	//============================世界BOSS
	public ComposedUIObj worldboss_jifen;//积分
	public ComposedUIObj bg_1_com;
	public ComposedUIObj bg_2_com;

	public ComposedUIObj componentLoot;
	public ComposedUIObj componentItem;
	public ComposedUIObj componentReport; //fight的容器
	public ComposedUIObj componentHeader;
	public Label headerTitle;
	public Label headerDate;
	public Label headerNo;
	public Label headerSpeed;

	public Label reportAttacker;
	public Label reportDefender;
	public Label reportAttackerDes;
	public Label reportDefenderDes;
	public Label reprotAttackerFought;
	public Label reprotAttackerSurvive;
	public Label reprotDefenderFought;
	public Label reprotDefenderSurvive;

	public ComposedUIObj componentRallyReport;
	public Label reportRallyAttackerDes;
	public Label reportRallySelfDes;
	public Label reportRallyDefenderDes;

	public Button btnRallyKnightInfo;
	public Button btnRallyHeroInfo;

	public Button rallyLocationAttacker;
	public Button rallyLocationDefender;
	
	public Label reportRallyDefenderSurvive;
	public Label reportRallyAttackerSurvive;
	public Label reportRallySelfSurvive;
	
	public Label reportRallySum;
	
	/// <summary>
	/// Every panel for the current report is added here in display order; initDisplayData clears it
	/// first and calls AutoLayout last.
	/// </summary>
	public ScrollView scrollDisplay;
	
	public ScoutReportObj scoutTile;
	public ScoutReportObj scoutUnit;
	public ScoutReportObj scoutDefendingUnit;
	public ScoutReportObj scoutFrt;
	public ScoutReportObj scoutView;
	public ScoutReportObj scoutRes;
	
	public ScoutReportObj scoutTec;
	
	public ScoutReportObj scoutBuild;
	
	private object g_detailObject;
	
	public Label worldBossSliderBg;
	public Label worldBossSliderTop;
	
	public override void Init ()
	{
		// The loot row starts hidden; only the builders that fill it turn it back on.
		componentLoot.show = false;
		
		bg_1.Init();
		bg_2.Init();
		worldboss_bg.Init();
		labelTitle.Init();
		labelPic.Init();
		labelDescription.Init();
		labelExplanaton.Init();
		
		btnKnightInfo.Init();
		btnKnightInfo.OnClick = handleGear;
		btnKnightInfo.txt = KBN.Datas.getArString("Gear.BattleReportCheckGeneral");
		btnHeroInfo.Init();
		btnHeroInfo.OnClick = handleHero;
		btnHeroInfo.txt = KBN.Datas.getArString("Common.HeroInfo");
		// Hero buttons show only when heroes are enabled; InitAttackReportDisplayData later sets
		// their visibility again from tooWeakToInspect.
		btnHeroInfo.SetVisible(HeroManager.Instance().GetHeroEnable());
		btnRallyKnightInfo.Init();
		btnRallyKnightInfo.OnClick = handleGear;
		btnRallyKnightInfo.txt = KBN.Datas.getArString("Gear.BattleReportCheckGeneral");
		btnRallyHeroInfo.Init();
		btnRallyHeroInfo.OnClick = handleHero;
		btnRallyHeroInfo.txt = KBN.Datas.getArString("Common.HeroInfo");
		btnRallyHeroInfo.SetVisible(HeroManager.Instance().GetHeroEnable());
		btnDetailArrow.Init();
		btnDetailArrow.OnClick = handleDetail;

		labelScoutReport.Init();
		
		numGold.Init();
		numFood.Init();
		numWood.Init();
		numStone.Init();
		numSteel.Init();
		numCarmot.Init();
		tempLabel.Init();
		contentLabel.Init();
		
		picGold.Init();
		picFood.Init();
		picWood.Init();
		picStone.Init();
		picSteel.Init();
		picCarmot.Init();
		picTemp.Init();

		// All five location buttons share locatePos, and each carries its own coordinates in
		// clickParam, which the title and battle renderers set for every report.
		titleLocationBtn.Init();
		titleLocationBtn.OnClick = locatePos;
		titleLocationBtn1.Init();
		titleLocationBtn1.OnClick = locatePos;
		attackerLocationBtn.Init();
		attackerLocationBtn.OnClick = locatePos;

		rallyLocationAttacker.Init();
		rallyLocationAttacker.OnClick = locatePos;

		rallyLocationDefender.Init();
		rallyLocationDefender.OnClick = locatePos;
	
		titleConquer.Init();
		
		picDivideLine1.Init();
		picDivideLine2.Init();
		
		bgLoot.Init();
	
		picItem1.Init();
		picItem2.Init();
		picItem3.Init();
		picItem4.Init();
		picItem5.Init();
		
		headerTitle.Init();
		headerDate.Init();
		headerSpeed.Init();
		headerNo.Init();
		
		reportAttacker.Init();
		reportDefender.Init();
		reportAttackerDes.Init();
		reportDefenderDes.Init();
		reprotAttackerFought.Init();
		reprotDefenderFought.Init();
		
		worldBossSliderBg.Init();
		worldBossSliderTop.Init();
		
		scrollDisplay.Init();
		
		// The drop-item background shows a fixed localized caption.
		dropItemBg.txt = KBN.Datas.getArString("WorldBoss.Report_Text3");
		
		picDivideLine1.setBackground("Splitter_thick", TextureType.DECORATION);
		picDivideLine2.setBackground("between line", TextureType.DECORATION);
		
		
		TextureMgr instance = TextureMgr.instance();
		reportFramePic.mystyle.normal.background = instance.LoadTexture("info_button",TextureType.DECORATION);
		reportAttacker.image = instance.LoadTexture("swords",TextureType.BUTTON);
		reportDefender.useTile = true;
		reportDefender.tile = instance.GeneralSpt().GetTile("SlotMachine_icon2");
		
		picDivideLine1.mystyle.normal.background = instance.LoadTexture("Splitter_thick",TextureType.DECORATION);
		btnKnightInfo.image = instance.LoadTexture("DressPrompt_icon", TextureType.BUTTON);
		btnDetailArrow.mystyle.normal.background = instance.LoadTexture("button_flip_right_normal",TextureType.BUTTON);
		
		// Cached once here; renderImproveEagleEyes reads the player's tech level from it for each
		// scout report.
		seed = GameMain.instance().getSeed();
		
		tooWeakToInspectLabel.txt = KBN.Datas.getArString("Report.UnrevealTips");
	}
	
	/// <summary>
	/// Closes the current menu and any open ChatMenu or AvaChatMenu, so the map is not covered,
	/// then jumps to the coordinates. clickParam must be a Hashtable with "x" and "y" keys, which
	/// is how every location button in this class is set up.
	/// </summary>
	private void locatePos(object clickParam)
	{
		MenuMgr.getInstance().PopMenu("");
		var cm = MenuMgr.getInstance().getMenu("ChatMenu") as ChatMenu;
		if (cm != null)
			MenuMgr.getInstance().PopMenu("ChatMenu");
		var acm = MenuMgr.getInstance().getMenu("AvaChatMenu") as AvaChatMenu;
		if (acm != null)
			MenuMgr.getInstance().PopMenu("AvaChatMenu");
		int posX = KBN._Global.INT32((clickParam as Hashtable)["x"]);
		int posY = KBN._Global.INT32((clickParam as Hashtable)["y"]);
		Message.getInstance().GoToMapFromReport(posX, posY);
	}
	
	/// <summary>
	/// Both the Self and Enemy gear records must exist and have valid IDs. Each check only clears
	/// the result, so the failure message is pushed at most once even when several checks fail.
	/// </summary>
	private bool canShowKnight()
	{
		bool result = true;
		var data0 = GearReport.Instance().Self;
		var data1 = GearReport.Instance().Enemy;
		if (data0 == null)
		{
			result = false;
		}
		else if (! data0.IsIDValid())
		{
			result = false;
		}
		if (data1 == null)
		{
			result = false;
		}
		else if (! data1.IsIDValid())
		{
			result = false;
		}
		if (!result)
		{
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Gear.BattleReportCheckGeneralFailed"));
		}
		return result;
	}
	
	/// <summary>
	/// Fills GearReport before the gear menu opens. The enemy side is the other side of 0/1: for
	/// example side 1 parses self from side 1 and enemy from side 0. The method does nothing when
	/// boxContent or side is missing.
	/// </summary>
	private void Parse(HashObject hash)
	{
		if(hash != null && hash["boxContent"] != null&&hash["side"]!=null)
		{
			GearReport.Instance().ParseSelf(hash["boxContent"],KBN._Global.INT32(hash["side"]));
			GearReport.Instance().ParseEnemy(hash["boxContent"],1-KBN._Global.INT32(hash["side"]));	
		}
	}
	
	//detail详情
	private void handleDetail()
	{
		// The detail menu gets the same body and header that this view is showing.
		Hashtable param = new Hashtable{{"data", g_data},{"header",g_header}};
		MenuMgr.getInstance().PushMenu("SubEmailDetail", param, "trans_zoomComp");
	}
	
	/// <summary>
	/// 武将详情，角斗士
	/// </summary>
	private void handleGear()
	{
		// canShowKnight already shows the failure message, so this only has to return.
		if (!canShowKnight())
			return;
		Hashtable param = new Hashtable{{"data", g_data},{"header",g_header}};
		MenuMgr.getInstance().PushMenu("GearReportPopMenu", param, "trans_zoomComp");
	}
	
	/// <summary>
	/// 显示英雄详情
	/// </summary>
	void handleHero()
	{
		// Returns without a message when heroes are turned off, so the button does nothing.
		if(!HeroManager.Instance().GetHeroEnable())
		{
			return;
		}
		 
		// The hero lists for both sides come from s0Hero and s1Hero. The optional
		// newHeroInfo.newOtherHeroInfo lists are added when present and stay empty arrays when
		// absent.
		Array s0Info = (Array)(object[])KBN._Global.GetObjectValues(g_data["s0Hero"]);
		Array s1Info = (Array)(object[])KBN._Global.GetObjectValues(g_data["s1Hero"]);
		
		
		/*
		 * 新的后端接口，增加了newOtherHeroInfo，可作为过渡时期的判断条件
		 */
		Array newOtherS0Info_temp = new Array();
		Array newOtherS1Info_temp = new Array();
		if(g_data["newHeroInfo"] != null && g_data["newHeroInfo"]["newOtherHeroInfo"] != null&& g_data["newHeroInfo"]["newOtherHeroInfo"]["s1"] != null)
		{
			newOtherS1Info_temp = (Array)(object[])KBN._Global.GetObjectValues(g_data["newHeroInfo"]["newOtherHeroInfo"]["s1"]);
		}
		if(g_data["newHeroInfo"] != null && g_data["newHeroInfo"]["newOtherHeroInfo"] != null&& g_data["newHeroInfo"]["newOtherHeroInfo"]["s0"] != null)
		{
			newOtherS0Info_temp = (Array)(object[])KBN._Global.GetObjectValues(g_data["newHeroInfo"]["newOtherHeroInfo"]["s0"]);
		}
		
		// The hero menu opens only when at least one of the four lists has entries; otherwise a
		// localized "no hero info" message is pushed.
		if(s0Info.length <= 0 && s1Info.length <= 0 && newOtherS1Info_temp.length <= 0 && newOtherS0Info_temp.length <= 0)
		{
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Common.HeroInfo_Text1"));
		}
		else
		{
			MenuMgr.getInstance().PushMenu("HeroReport", g_data, "trans_zoomComp");
		}
	}
	
	void handleLog()
	{
		// On success the line data is taken from g_data["rnds"]. A key equal to the current user
		// id wins; if there is none, the last key whose integer value is not zero is used. For
		// example, keys "0" and "123" with user 456 select "123".
		DelegateString onSuccess = delegate(HashObject result){
			if(Convert.ToBoolean(result["ok"].Value))
			{
				Array keyListRnds = (Array)KBN._Global.GetObjectKeys(g_data["rnds"]);
				string temp_key = null;
				HashObject resultData = null;
				// No break: when several keys match, the last match is kept.
				for (int i = 0;i < keyListRnds.length;++ i){
					temp_key = keyListRnds[i] as string;
					int j = KBN._Global.INT32(temp_key);
					if (KBN.GameMain.singleton.getUserId() == j)
						resultData = g_data["rnds"][temp_key];
				}
				if (resultData == null)
					for (int i = 0;i < keyListRnds.length;++ i)
					{
						temp_key = keyListRnds[i] as string;
						var land = KBN._Global.INT32(temp_key);
						if (land != 0)
							resultData = g_data["rnds"][temp_key];
					}
				ReportLogAndLineData data = new ReportLogAndLineData();
				data.log = result["log"];
				data.line = resultData;
				data.tooWeakToInspect = KBN._Global.GetBoolean(g_data["tooWeakToInspect"]);
				MenuMgr.getInstance().PushMenu("ReportLogMenu",data, "trans_zoomComp");
			}
		};
		// Server error codes are turned into the localized text "Error.err_" plus the code.
		DelegateErrorNet onFailed = delegate(string errorMsg, string errorCode){
			ErrorMgr.instance().PushError("",KBN.Datas.getArString("Error.err_"+errorCode));
		};
		
		// The request is keyed by the report id; march types 14 to 19 ask for fight type 1 and all
		// others ask for 0.
		int messageType = KBN._Global.INT32(g_header["rid"].Value);
		int fight_type = 0;
		if (g_marchType == 14 || g_marchType == 15 ||
			g_marchType == 17 || g_marchType == 18 ||
			g_marchType == 16 || g_marchType == 19)
			fight_type = 1;
		UnityNet.getReportLog(fight_type,messageType,onSuccess,onFailed);
	}
	
	/// <summary>
	/// 指定战报对象，从战报中心派发数据
	/// </summary>
	/// <param name='param'>
	/// 战报数据
	/// </param>
	public override void setData (object param)
	{
		// Each invalid input returns before any field changes, so the view keeps showing the
		// previous report.
		if (param == null) return;
		g_header = param as HashObject;
		if(g_header == null) return;
		if( g_header["marchtype"] == null 
				||g_header["rid"] == null
				||g_header["side"] == null
				)
			return;
		g_marchType = KBN._Global.INT32(g_header["marchtype"]);
		// Both flags are reset before loading, so Draw stays blank until successFunc runs for the
		// new report.
		g_isDraw = false;
		g_isDisplayDetail = false;
		
		headerSpeed.SetVisible(false);
		
		g_mapObject = MapView.instance();
		
		scrollDisplay.MoveToTop();
		
		int messageID = KBN._Global.INT32(g_header["rid"]);
		
		int side = KBN._Global.INT32(g_header["side"]);
			
		// A shared report carries its body in boxContent, so successFunc is called right here. It
		// also gets a taller scroll area: 860 high with a 3062 window, against 758.9 and 2859.8
		// for a normal report.
		if(g_header["isShareReport"] != null)
		{
			g_isShareReport = true;
			scrollDisplay.rect = new Rect(0, 95.26f, 640, 860);
			scrollDisplay.windowRect = new Rect(0, 0, 0, 3062);
			HashObject temp5 = g_header["boxContent"];
			successFunc(temp5);
		}
		else
		{
			g_isShareReport = false;
			scrollDisplay.rect = new Rect(0, 95.26f, 640, 758.9f);
			scrollDisplay.windowRect = new Rect(0, 0, 0, 2859.8f);
			// Normal reports are fetched by id and side, and successFunc is passed in as the
			// callback.
			Message.getInstance().viewMarchReport(messageID, side, successFunc);
		}
		// For these march types the gear data is parsed from the header so that the gear button
		// has self and enemy records; Parse does nothing when the header has no boxContent or
		// side.
		if(g_marchType == (int)MarchType.MARCH_TYPE_ATTACK||
			g_marchType == (int)MarchType.BMT_CARMOT||
			g_marchType == (int)MarchType.BMT_COLLECT||
			g_marchType == 10||
			g_marchType == 12||
			g_marchType == 11||
			g_marchType == (int)MarchType.MARCH_TYPE_WORLDBOSS)
		{
			Parse(g_header);
		}
	}
	
	/// <summary>
	/// Recolors the header, battle labels and several scout panels in one step.
	/// </summary>
	public override void setObjColor (Color color)
	{
		labelTitle.mystyle.normal.textColor = color;
		labelDescription.mystyle.normal.textColor = color;
		labelExplanaton.mystyle.normal.textColor = color;
		labelScoutReport.mystyle.normal.textColor = color;
		
		headerTitle.mystyle.normal.textColor = color;
		headerDate.mystyle.normal.textColor = color;
		headerSpeed.mystyle.normal.textColor = color;
		headerNo.mystyle.normal.textColor = color;
		
		reportAttackerDes.mystyle.normal.textColor = color;
		reportDefenderDes.mystyle.normal.textColor = color;
		reprotAttackerFought.mystyle.normal.textColor = color;
		reprotDefenderFought.mystyle.normal.textColor = color;

		scoutUnit.setColor(color);
		scoutFrt.setColor(color);
		scoutView.setColor(color);
		scoutRes.setColor(color);
		scoutTec.setColor(color);
		scoutBuild.setColor(color);
	}
	
	private void InitScoutReportDisplayData()
	{
		//添加边界分隔线
		scrollDisplay.addUIObject(picDivideLine2);
		componentLoot.show = false;
		scoutReport();
		// Set after scoutReport, because scoutReport is what picks g_scoutScene.
		texturePath = g_scoutScene;
	}

	private void InitAttackReportDisplayData()
	{
		// attackReport must run first: it fills g_attackScene for the texture choice below, and
		// g_attackDescription for the description label.
		attackReport();
		// The scene string is the attack report type, so "attack_win" and "defend_victory" pick
		// the win art and "defend_defeat" picks the defeat art.
		if (g_attackScene.Contains("win") || g_attackScene.Contains("victory"))
		    texturePath = ATTACK_WIN;
		else
		    texturePath = ATTACK_DEFEAT;

		// Runs after texturePath is set, because changeColorAndFormat reads it to mark amounts as
		// lost.
		setLootData((int)MarchType.MARCH_TYPE_ATTACK);
		componentLoot.show = true;
		PopulateStealFailTip();
		// A steal-failure tip takes the place of the breach description; the description is added
		// only when there is no tip.
		if (!String.IsNullOrEmpty(stealFailTip.txt))
			scrollDisplay.addUIObject(stealFailTip);
		else if (g_attackDescription != null && g_attackDescription.Length > 0)
		{
			labelDescription.txt = g_attackDescription;
			scrollDisplay.addUIObject(labelDescription);
		}
		AddObtainedOrLostItemsToScrollView();
		// Rally reports use the rally panel. Other battles use the new detail panel when the body
		// has newHeroInfo, and the older componentReport when it does not.
		if (g_marchType == (int)MarchType.MARCH_TYPE_RALLY_ATTACK || g_marchType == (int)MarchType.MARCH_TYPE_RALLY_MISS)
			scrollDisplay.addUIObject(componentRallyReport);
		else
		{
			if (g_data["newHeroInfo"] != null)
			{
				// The new panel gets this view's handlers, so its buttons behave like the ones in
				// componentReport.
				new_CommonReportDetail.gameObject.GetComponent<NewCommonRepertDetail>().Refresh(g_data, g_header,
					new CallableAction(handleDetail),
					new CallableAction(handleGear),
					new CallableAction(handleHero),
					new CallableAction(handleLog));
				scrollDisplay.addUIObject(new_CommonReportDetail);
			}
			else
			{
				scrollDisplay.addUIObject(componentReport);
			}
		}
		
		// When the target could not be inspected, the tip label shows and the gear and hero
		// buttons hide.
		bool tooWeakToInspect = KBN._Global.GetBoolean(g_data["tooWeakToInspect"]);
		tooWeakToInspectLabel.SetVisible(tooWeakToInspect);
		
		btnKnightInfo.SetVisible(!tooWeakToInspect);
		btnHeroInfo.SetVisible(!tooWeakToInspect);
	}
	
	/// <summary>
	/// In the AVA view only march types 16 (scout) and 14 or 17 (attack) add content; any other
	/// type shows just the header, divider and loot row.
	/// </summary>
	private void InitDisplayDataAva_Content()
	{
		switch (g_marchType)
		{
			case 16:
				InitScoutReportDisplayData();
				break;
			case 17:
			case 14:
				InitAttackReportDisplayData();
				break;
		}
	}
	
	private void InitDisplayData_Content()
	{
		// Both labels are hidden at the start of each rebuild; only the gathering branches and
		// renderTitleForCarmot show them again.
		contentLabel.SetVisible(false);
		headerSpeed.SetVisible(false);
		
		// AVA reports use their own march-type switch and skip the domestic cases below.
		if (Message.getInstance().ReportViewingType == ReportViewingType.REPORT_VIEW_AVA)
		{
			InitDisplayDataAva_Content();
			return;
		}
		HashObject unitInfo = null;
		switch(g_marchType)
		{
			case (int)MarchType.MARCH_TYPE_TRANSPORT:
				transportReport();
				texturePath = g_transportScene;
				setLootData((int)MarchType.MARCH_TYPE_TRANSPORT);
				componentLoot.show = true;
			break;
			
			case (int)MarchType.MARCH_TYPE_REASSIGN:
				reassignReport();
				texturePath = g_transportScene;
				// Reassign reuses the transport resource fields for its loot row.
				setLootData((int)MarchType.MARCH_TYPE_TRANSPORT);
				componentLoot.show = true;
					
				// The unit list is wrapped under "unts" so that scoutUnit receives the same shape
				// a scout report gives it; an empty string counts as no units.
				if (g_data["unit"] != null && !object.Equals(g_data["unit"], string.Empty))
				{
					unitInfo = new HashObject(new Hashtable{{"unts", g_data["unit"]}});
					scoutUnit.setData(unitInfo);
					scrollDisplay.addUIObject(scoutUnit);
				}
			break;
			
			case (int)MarchType.MARCH_TYPE_SCOUT:
				InitScoutReportDisplayData();
			break;
			
			case (int)MarchType.MARCH_TYPE_ATTACK:
			case (int)MarchType.MARCH_TYPE_WORLDBOSS:
			case 10:
			case 11:
			case 12:
			case (int)MarchType.MARCH_TYPE_RALLY_ATTACK:
			case (int)MarchType.MARCH_TYPE_RALLY_MISS:
				InitAttackReportDisplayData();
			break;
			
			case (int)MarchType.MARCH_TYPE_COLLECTION_KILLED:
			{
				// Set up like an attack report, but the description and divider are always added,
				// and there is no steal tip, rally or new-detail panel.
				attackReport();
				if (g_attackScene.Contains("win") || g_attackScene.Contains("victory"))
				    texturePath = ATTACK_WIN;
				else
				    texturePath = ATTACK_DEFEAT;

				setLootData((int)MarchType.MARCH_TYPE_COLLECTION_KILLED);
				componentLoot.show = true;  //显示战斗战报的亮点和战报
				scrollDisplay.addUIObject(labelDescription);
				scrollDisplay.addUIObject(picDivideLine2);
				
				AddObtainedOrLostItemsToScrollView();
				
				scrollDisplay.addUIObject(componentReport);
			}
			break;
			
			case (int)MarchType.BMT_CARMOT: //采集carmot，返回战报
			{
				// A gathering report that carries a winner was a battle at the node, so it is
				// shown as an attack report.
				if (g_data["winner"] != null)  //战报
				{
					InitAttackReportDisplayData();
				}
				else
				{
					setLootData((int)MarchType.BMT_CARMOT);
					carmotReport();
					texturePath = "Gather_carmot";
					componentLoot.show = true;

					var listOfData = new List<InventoryInfo>();
					
					AddLootItems(listOfData);
					AddDropItems(listOfData);
					
					// With no loot or drops, contentLabel shows a placeholder. Draw draws it
					// outside the scroll view, so it appears even though it is never added there.
					if (listOfData.Count == 0)
					{
						contentLabel.SetVisible(true);
						contentLabel.SetNormalTxtColor(FontColor.Black);
						contentLabel.txt = KBN.Datas.getArString("Newresource.Report_Noitem");
					}
					
					UpdateScrollViewWithObtainedOrLostItems(listOfData);
				}
			}
			break;
			
			case (int)MarchType.BMT_COLLECT: //采集类型,返回战报
			{			
				if (g_data["winner"] != null)  //战报
				{
					InitAttackReportDisplayData();
				}
				else
				{
					setLootData((int)MarchType.BMT_COLLECT);
					carmotReport();
					texturePath = "Collect_Resource";
					componentLoot.show = true;
					
					var listOfData = new List<InventoryInfo>();

					AddLootItems(listOfData);
					AddDropItems(listOfData);

					//set empty view
					if (listOfData.Count == 0)
					{
						contentLabel.SetVisible(true);
						contentLabel.SetNormalTxtColor(FontColor.Black);						
						contentLabel.txt = KBN.Datas.getArString("BattleReport.CollectionCompleteText");
					}
					
					UpdateScrollViewWithObtainedOrLostItems(listOfData);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Runs after InitDisplayDataAva_Content, so the scout and attack strings are already filled
	/// in.
	/// </summary>
	private void InitDisplayDataAva_Text()
	{
		switch (g_marchType)
		{
			case 16:
                labelTitle.txt = g_scoutHeader.ToUpper();
				labelScoutReport.txt = g_scoutReportTitle;
				labelDescription.txt = g_scoutReport;
				break;
			case 14:
			case 17:
				labelTitle.txt = g_attackResult.ToUpper();
				break;
		}
	}

	/// <summary>
	/// Called after the content pass, because the titles come from strings that the builders set.
	/// </summary>
	private void InitDisplayData_Text()
	{
		if (Message.getInstance().ReportViewingType == ReportViewingType.REPORT_VIEW_AVA)
		{
			InitDisplayDataAva_Text();
			return;
		}
		
		switch(g_marchType)
		{
			case (int)MarchType.MARCH_TYPE_TRANSPORT:
				labelTitle.txt = g_transportTitle.ToUpper();
				break;
			
			case (int)MarchType.MARCH_TYPE_SCOUT:
				labelTitle.txt = g_scoutHeader.ToUpper();
				labelScoutReport.txt = g_scoutReportTitle;
				labelDescription.txt = g_scoutReport;
				break;
			
			case (int)MarchType.MARCH_TYPE_ATTACK:
			case (int)MarchType.MARCH_TYPE_WORLDBOSS:
			case 10:
			case 11:
			case 12:
				labelTitle.txt = g_attackResult.ToUpper();
				break;
			
			case (int)MarchType.MARCH_TYPE_COLLECTION_KILLED:
				labelTitle.txt = g_attackResult.ToUpper();
				labelDescription.txt = g_attackDescription;
				break;
			case (int)MarchType.MARCH_TYPE_REASSIGN:
				labelTitle.txt = g_transportTitle.ToUpper();
				break;
			case (int)MarchType.BMT_CARMOT:
			case (int)MarchType.BMT_COLLECT:
				// The gathering builders set labelTitle themselves in carmotReport; it is replaced
				// only when the report was a battle.
				if (g_attackResult != null && g_data["winner"] != null)
					labelTitle.txt = g_attackResult.ToUpper();
				break;
		}
	}
	
	private void initDisplayData(HashObject result)
	{	
		Texture2D tex = null;
		// Cleared so that a march type whose builder sets no scene leaves labelPic unchanged.
		texturePath = string.Empty;
		
		scrollDisplay.clearUIObject();
		// Panels appear in the order they are added: header, divider and loot row first, then
		// whatever the content builder appends.
		scrollDisplay.addUIObject(componentHeader); //战报头部
		scrollDisplay.addUIObject(picDivideLine1); //目录和体力之间的分割线
		scrollDisplay.addUIObject(componentLoot);
		
		InitDisplayData_Content();
		
		if (!string.IsNullOrEmpty(texturePath))
		{
			tex = TextureMgr.instance().LoadTexture(texturePath,TextureType.REPORT);
			labelPic.mystyle.normal.background = tex;
		}
		
		
		InitDisplayData_Text();
		
		
		// Runs last, so panels added or resized by the builders get their final positions.
		scrollDisplay.AutoLayout();
	}
	
	#region [1101, 粮食被偷，失败原因显示]
	/// <summary>
	/// The tip grows to fit its text: height = base + measured height, so a base of 20 and a
	/// 36-pixel text give 56. An empty tip is left unsized, and InitAttackReportDisplayData then
	/// falls back to the description.
	/// </summary>
	private void PopulateStealFailTip()
	{
		stealFailTip.txt = GetStealFailTipTxt();
		
		if (string.IsNullOrEmpty(stealFailTip.txt)) return;
		
		var height = KBN._Global.CalcTextHeight(
			stealFailTip.mystyle,
			stealFailTip.txt,
			stealFailTip.rect.width);
		
		stealFailTip.rect.height = stealFailTipBaseHeight + height;
	}
	
	private string GetStealFailTipTxt()
	{
		// Both a positive failure reason and a configured defending item id are needed; otherwise
		// no tip is shown.
		var reason = KBN._Global.INT32(g_data["stealFail"]);
		if (reason <= 0) return string.Empty;
		
		var itemId = ServerSettingUtils.GetItemToDefendId();
		if (itemId <= 0) return string.Empty;
		
		// The reason picks the localized key, so reason 2 reads "StealItem.FailReason2". The
		// item's name is put into its {0} slot.
		var tip = KBN.Datas.getArString("StealItem.FailReason" + reason);
		var name = KBN.Datas.getArString("itemName.i" + itemId);
		var str = String.Empty;
		
		try {
			str = String.Format(tip, name);
		} catch (FormatException) {
			str = tip;
		}
		
		return str;
	}
	#endregion
	
	#region npc
	void AddObtainedOrLostItemsToScrollView()
	{
		// Loot is added before drops, so looted items come first in the item grid.
		var listOfData = new List<InventoryInfo>();
		
		AddLootItems(listOfData);
		AddDropItems(listOfData);
		
		UpdateScrollViewWithObtainedOrLostItems(listOfData);
	}
	
	/**
	*  items add to bag，抢到的
	**/
	void AddLootItems(List<InventoryInfo> listOfData)
	{
		//if data is null, return
		if (g_data["loot"] == null)
			return;
			
		//parse item area
		string[] keys = KBN._Global.GetObjectKeys(g_data["loot"]);
		
		if (keys.Length != 6 && keys.Length != 10)
			return;
			
		//get props
		HashObject items = g_data["loot"]["a" + (keys.Length - 1)];
		if (items == null)
			return;
			
		//取出所有的道具
		string[] itemKeys = KBN._Global.GetObjectKeys(items);
		
		if (itemKeys.Length <= 0)
			return;
		
		//parse
		int id = 0;
		for (int i = 0; i < itemKeys.Length; ++i)
		{
			var invItem = new InventoryInfo();
			
			// When the report has a defending city, each entry takes its id from items["a0"] with
			// quantity 1. Otherwise the item key is the id and its value is the quantity.
			if (KBN._Global.INT32(g_header["defCityId"]) != 0) //if defend, use item id instead
			{
				id = KBN._Global.INT32(items["a" + 0]);
				invItem.quant = 1;
			}
			else   //attack is item key
			{
				id = KBN._Global.INT32(itemKeys[i]);
				invItem.quant = KBN._Global.INT32(items[itemKeys[i]]);
			}
			
			// Items the museum does not know are dropped, except for march types 20 and 23, which
			// keep them.
			if (!(KBN.Museum.singleton.isItemExist(id)))
			{
				if (g_marchType != 20 && g_marchType != 23)
				continue;
			}
			invItem.id = id;
			
			listOfData.Add(invItem);
		}
	}
	
	/**
	*  items add to bag，掉落的
	**/
	void AddDropItems(List<InventoryInfo> listOfData)
	{
		//if data is null, return
		if (g_data["dropItems"] == null)
			return;
		
		//parse
		//reset itemIds, itemCounts, and itemsSet
		GearReport.Instance().ParseChest(g_data);
		List<int> itemIds = GearReport.Instance().ItemIds;
		
		if (itemIds == null || itemIds.Count <= 0)
			return;
			
		List<int> itemCounts = GearReport.Instance().ItemCounts;
		if (itemCounts == null || itemCounts.Count <= 0)
			return;
			
		for (int i = 0; i < itemIds.Count; ++i)
		{
			var listInventoryInfo = new InventoryInfo();
			listInventoryInfo.id = itemIds[i];
			listInventoryInfo.quant = itemCounts[i];
			// The double-reward flag is copied onto every dropped item for the item cell to show.
			listInventoryInfo.customParam1 = KBN._Global.INT32(g_data["isDoubleReward"]);
			listOfData.Add(listInventoryInfo);
		}
	}

	/** 把获得或失去的道具加入滚动列表 */
	private void UpdateScrollViewWithObtainedOrLostItems(List<InventoryInfo> listOfData)
	{
		// An empty list adds nothing, so no item header or grid appears.
		if (listOfData.Count <= 0)
			return;

		if (getAttackReportType().Contains("win") || getAttackReportType().Contains("victory") || g_marchType == 20)
			dropItemTitle.txt = KBN.Datas.getArString("WorldBoss.Report_Text2");
		else
			dropItemTitle.txt = KBN.Datas.getArString("WorldBoss.Report_Text2");

		// The world-boss score panel is added only for march type 101 when the body has a score,
		// and it goes above the item grid.
		if (g_marchType == 101 && g_data["worldBossScore"] != null)
		{
			scrollDisplay.addUIObject(worldboss_jifen);
			worldboss_title.txt = KBN.Datas.getArString("WorldBoss.Report_Text1") + "+" + KBN._Global.INT32(g_data["worldBossScore"]);
			
		}
		scrollDisplay.addUIObject(bg_1_com);
		// Items are laid out two per row, for example five items give rows (0,1), (2,3) and (4,
		// empty), so three clones are made.
		for (int i = 0; i < listOfData.Count; i += 2)
		{
			InventoryInfo inventoryInfo_1 = listOfData[i];
			InventoryInfo inventoryInfo_2 = (i + 1 < listOfData.Count) ? listOfData[i + 1] : null;
			NewSubItemPair subItemPair = UnityEngine.Object.Instantiate(dropItemPair) as NewSubItemPair;
			subItemPair.SetData(inventoryInfo_1,inventoryInfo_2);
			
			scrollDisplay.addUIObject(subItemPair);
		}
	}
	#endregion
	
	/// <summary>
	/// The single entry point for report bodies, whether shared or fetched; the body is stored
	/// before building because every builder reads g_data.
	/// </summary>
	void successFunc(HashObject result)
	{
		g_data = result;
		g_isDraw = true;
		initDisplayData(result);
	}
	
	public override void Update()
	{
		scrollDisplay.Update();
	}
	
	//运输战报
	void transportReport()
	{
		//调运
		g_transportTitle = KBN.Datas.getArString("ModalMessagesViewReports.TransportSuccessfull");
		
		//调运至
		g_transportHeader = KBN.Datas.getArString("ModalMessagesViewReports.TransportTo") ;
		
	    // renderReportTitle lays out the header line and the location button from the header's
	    // tile and coordinates.
	    renderReportTitle(g_transportHeader);
		
		//运输大地图场景
		g_transportScene = "transport_scene";
	}
	
	//调兵战报
	void reassignReport()
	{
		//调动兵士成功
		g_transportTitle = KBN.Datas.getArString("ModalMessagesViewReports.ReassignSuccessfull");
		
		//调兵至
		g_transportHeader = KBN.Datas.getArString("ModalMessagesViewReports.ReassignFrom");
		
	    // Reassign needs both the source and the target city in its title, so it uses its own
	    // layout.
	    renderTitleForReassign(g_transportHeader);
		
		//运输大地图场景
		g_transportScene = "transport_scene";
	}
	
	/// <summary>
	/// Sets labelTitle directly; InitDisplayData_Text leaves it alone unless the body has a winner.
	/// </summary>
	void carmotReport()
	{
		//调运
		if (KBN._Global.INT32(g_header["marchtype"].Value) == (int)MarchType.BMT_CARMOT)
		{
			labelTitle.txt = KBN.Datas.getArString("Newresource.Report_ResourcesGathered");
			g_transportHeader =
				KBN.Datas.getArString("Newresource.Report_Gatheredat") + " " + 
				KBN.Datas.getArString("Newresource.tile_name_Nolevel");
		}
		else //采集
		{
			labelTitle.txt = KBN.Datas.getArString("BattleReport.CollectionCompleteTitle");
			// For a collection report the resource name is put into the localized location format.
			var nType = KBN._Global.INT32(g_data["type"].Value);
			g_transportHeader = string.Format(KBN.Datas.getArString("BattleReport.CollectionLocation"), 
				CollectionResourcesMgr.instance().GetResourceName(nType));
		}
		renderTitleForCarmot(g_transportHeader);
	}
	
	/// <summary>
	/// Lays out the title line from left to right: the measured title text, then the location
	/// button placed at the title's right edge. The conquer label and second location button are
	/// hidden.
	/// </summary>
	void renderTitleForCarmot(string subString)
	{
		titleConquer.SetVisible(false);
		titleLocationBtn.SetVisible(true);
		titleLocationBtn1.SetVisible(false);
		
		string _subString = subString; 
		
		headerTitle.SetFont();
		string level = KBN._Global.ToString(g_header["tilelv"]);
		headerTitle.txt = _subString + " " + KBN.Datas.getArString("Common.Lv") + level;
		Vector2 sizeTitle = headerTitle.mystyle.CalcSize(new GUIContent(headerTitle.txt));
		headerTitle.rect.width = sizeTitle.x;
		
		titleLocationBtn.rect.x = headerTitle.rect.x + headerTitle.rect.width;
		titleLocationBtn.txt = " (" + g_header["xcoord"].Value + "," + g_header["ycoord"].Value + ")";
		titleLocationBtn.clickParam = new Hashtable{{"x", g_header["xcoord"].Value},
			{"y", g_header["ycoord"].Value}};
		titleLocationBtn.SetFont();
		sizeTitle = titleLocationBtn.mystyle.CalcSize(new GUIContent(titleLocationBtn.txt));
		titleLocationBtn.rect.width = sizeTitle.x;
		
		headerDate.txt = g_header["date"].Value + String.Empty;
        // Mining speed is shown only when it is positive; the label was hidden at the start of the
        // content pass.
        int heroSpeed = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(g_header["heroCarmotSpeed"].Value);
        if (heroSpeed > 0)
        {
            headerSpeed.SetVisible(true);
            headerSpeed.txt = Datas.getArString("Newresource.Report_Miningspeed", (Array)new int[] { heroSpeed });
        }
		//编号
		headerNo.txt = KBN.Datas.getArString("ModalMessagesViewReports.ReportNo") + ": " + g_header["rid"].Value;
	}
	
	/// <summary>
	/// Chains four pieces from left to right, each placed at the previous x plus its measured
	/// width: "from" city name, attacker coordinates, "to" city name, defender coordinates. For
	/// example, a title at x 10 with width 120 puts the first button at x 130.
	/// </summary>
	private void renderTitleForReassign(string subString)
	{
		titleLocationBtn.SetVisible(true);
		titleLocationBtn1.SetVisible(true);
		titleConquer.SetVisible(true);
			
		string _subString_1 = " " + GameMain.instance().getCityNameById(KBN._Global.INT32(g_header["atkCityId"]));
		string _subString_2 = " " + GameMain.instance().getCityNameById(KBN._Global.INT32(g_header["defCityId"]));
		string _subString = subString + _subString_1;
		
		headerTitle.SetFont();
		Vector2 sizeTitle = headerTitle.mystyle.CalcSize(new GUIContent(_subString));
		headerTitle.txt = _subString;
		headerTitle.rect.width = sizeTitle.x;
		
		titleLocationBtn.txt = " (" + g_header["atkxcoord"].Value + "," + g_header["atkycoord"].Value + ") " ;
		titleLocationBtn.clickParam = new Hashtable{{"x", g_header["atkxcoord"].Value},
			{"y", g_header["atkycoord"].Value}};
		titleLocationBtn.rect.x = headerTitle.rect.x + headerTitle.rect.width;
		titleLocationBtn.SetFont();
		sizeTitle = titleLocationBtn.mystyle.CalcSize(new GUIContent(titleLocationBtn.txt));
		titleLocationBtn.rect.width = sizeTitle.x;
		
		titleConquer.txt = " " + KBN.Datas.getArString("Common.To") + _subString_2;	
		titleConquer.rect.x = titleLocationBtn.rect.x + titleLocationBtn.rect.width;
		titleConquer.SetFont();
		sizeTitle = titleConquer.mystyle.CalcSize(new GUIContent(titleConquer.txt));
		titleConquer.rect.width = sizeTitle.x;
		
		titleLocationBtn1.txt = " (" + g_header["xcoord"].Value + "," + g_header["ycoord"].Value + ")";
		titleLocationBtn1.clickParam = new Hashtable{{"x", g_header["xcoord"].Value},
			{"y", g_header["ycoord"].Value}};
		titleLocationBtn1.rect.x = titleConquer.rect.x + titleConquer.rect.width;
		titleLocationBtn1.SetFont();
		sizeTitle = titleLocationBtn1.mystyle.CalcSize(new GUIContent(titleLocationBtn1.txt));
		titleLocationBtn1.rect.width = sizeTitle.x;
		
		headerDate.txt = g_header["date"].Value + String.Empty;
		headerNo.txt = KBN.Datas.getArString("ModalMessagesViewReports.ReportNo") + ": " + g_header["rid"].Value;
	}
	
	#region [595749 START - 用賊]
	private void setLootData(int _type)
	{
		// Every value is reset to a black "0" first, so fields the body does not include never
		// keep numbers from a previous report.
		numGold.txt = "0";
		numFood.txt = "0";
		numWood.txt = "0";
		numStone.txt = "0";
		numSteel.txt = "0";
		showTemp(false);
		
		// Below castle level 22 the carmot value is always " -- ", whatever the report holds.
		if (Resource.instance().GetCastleLevel() < 22)
			numCarmot.txt = " -- ";
		else
			numCarmot.txt = "0";
			
		numGold.SetNormalTxtColor(FontColor.Black);
		numFood.SetNormalTxtColor(FontColor.Black);
		numWood.SetNormalTxtColor(FontColor.Black);
		numStone.SetNormalTxtColor(FontColor.Black);
		numSteel.SetNormalTxtColor(FontColor.Black);
		numCarmot.SetNormalTxtColor(FontColor.Black);
		switch(_type)
		{
			//运输部队给资源
			case (int)MarchType.MARCH_TYPE_TRANSPORT:
				if (g_data["gold"] != null)
					numGold.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["gold"]));
				if (g_data["resource1"] != null)
					numFood.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource1"]));
				if (g_data["resource2"] != null)
					numWood.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource2"]));
				if (g_data["resource3"] != null)
					numStone.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource3"]));
				if (g_data["resource4"] != null)
					numSteel.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource4"]));
				if (g_data["resource7"] != null)
				{
					if (Resource.instance().GetCastleLevel() < 22)
						numCarmot.txt = " -- ";
					else
						numCarmot.txt = KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource7"]));
				}
			break;
			
			//野外资源点资源
			case (int)MarchType.MARCH_TYPE_ATTACK: 
			case (int)MarchType.MARCH_TYPE_COLLECTION_KILLED:
				// Attack and collection-killed loot is indexed a0 to a4 for the five basic
				// resources and a7 for carmot, and changeColorAndFormat marks each amount as lost.
				if (g_data["loot"] != null)
				{
					HashObject gloot = g_data["loot"];
					if (gloot["a" + 0] != null)
						changeColorAndFormat(numGold, KBN._Global.INT64(gloot["a" + 0]));
					if (gloot["a" + 1] != null)
						changeColorAndFormat(numFood, KBN._Global.INT64(gloot["a" + 1]));
					if (gloot["a" + 2] != null)
						changeColorAndFormat(numWood, KBN._Global.INT64(gloot["a" + 2]));
					if (gloot["a" + 3] != null)
						changeColorAndFormat(numStone, KBN._Global.INT64(gloot["a" + 3]));
					if (gloot["a" + 4] != null)
						changeColorAndFormat(numSteel, KBN._Global.INT64(gloot["a" + 4]));
					if (gloot["a" + 7] != null)
					{
						if (Resource.instance().GetCastleLevel() < 22)
							changeColorAndFormat(numCarmot, -1);
						else
							changeColorAndFormat(numCarmot, KBN._Global.INT64(gloot["a" + 7]));
					}
				}
			break;
			
			//采集Carmot成功战报
			case (int)MarchType.BMT_CARMOT:
				// Gathering reports switch the row to a single icon and amount.
				showTemp(true);
				if (g_data["resource7"] != null)
				{
					if (Resource.instance().GetCastleLevel() < 22)
						tempLabel.txt = " -- ";
					else
						tempLabel.txt = "+" + KBN._Global.NumSimlify(KBN._Global.INT64(g_data["resource7"]));
				}
				picTemp.mystyle.normal.background = TextureMgr.instance().LoadTexture("resource_Carmot_icon",TextureType.MAP17D3A_NEWRESOURCES);
			break;
			
			case (int)MarchType.BMT_COLLECT: //采集成功战报
				showTemp(true);
				if(g_data["amount"] != null)
				{
					var extraResource = KBN._Global.INT64(g_data["extraResource"]);
					// With a bonus, the text is the total followed by a localized breakdown. For
					// example, amount 1500 with extra 500 shows +1500 along with base 1000 and
					// extra 500, each passed through NumSimlify.
					if (extraResource > 0)
					{
						long downResource = KBN._Global.INT64(g_data["amount"]) - extraResource;
						tempLabel.txt = "+" + KBN._Global.NumSimlify(KBN._Global.INT64(g_data["amount"]))+" "+
							String.Format(KBN.Datas.getArString("Newresource.BattleReport_Text1"), 
							KBN._Global.NumSimlify(downResource), KBN._Global.NumSimlify(extraResource));
					}else
					{
						tempLabel.txt = "+" + KBN._Global.NumSimlify(KBN._Global.INT64(g_data["amount"]));
					}
				}
				var ntype = KBN._Global.INT32(g_data["type"].Value);
				picTemp.mystyle.normal.background = CollectionResourcesMgr.instance().GetResourceIcon(ntype);
				break;
		}
	}
	#endregion
	
	/// <summary>
	/// Switches the loot row between one temporary icon and amount and the six-resource row; the
	/// two sets are always shown the other way round from each other.
	/// </summary>
	private void showTemp(bool isShow)
	{
		tempLabel.SetVisible(isShow);
		picTemp.SetVisible(isShow);
		numGold.SetVisible(!isShow);
		numFood.SetVisible(!isShow);
		numWood.SetVisible(!isShow);
		numStone.SetVisible(!isShow);
		numSteel.SetVisible(!isShow);
		numCarmot.SetVisible(!isShow);
		picGold.SetVisible(!isShow);
		picFood.SetVisible(!isShow);
		picWood.SetVisible(!isShow);
		picStone.SetVisible(!isShow);
		picSteel.SetVisible(!isShow);
		picCarmot.SetVisible(!isShow);
	}
	
	/// <summary>
	/// Unless the report uses the win texture, positive amounts turn yellow and get a "-" prefix as
	/// losses; on a win they stay plain. For example, a defeat with 2000 shows "-" plus
	/// NumSimlify(2000), and -1 shows " -- ". The black color is reset by setLootData, not here.
	/// </summary>
	private void changeColorAndFormat(Label label, long num)
	{
		string str = string.Empty;
		if (texturePath != ATTACK_WIN)
		{
			if (num > 0)
			{
				label.SetNormalTxtColor(FontColor.Yellow);
				str += "-";
			}
		}
		str += KBN._Global.NumSimlify(num);
		label.txt = num < 0 ? " -- " : str;
	}

	public override int Draw()
	{
		if (!g_isDraw)
			return 0;
		if (!visible)
			return 0;
		// contentLabel is drawn after the scroll view and outside it; it is visible only for empty
		// gathering reports.
		scrollDisplay.Draw();
		contentLabel.Draw();
		return 0;
	}
	//探子战报
	void scoutReport()
	{
		// The title starts as the anti-scouting text and is replaced by the scouting text when
		// side is 1.
		int _side = KBN._Global.INT32(g_header["side"]);

		//击退了你正在侦查的部队
		g_scoutTitle = KBN.Datas.getArString("ModalMessagesViewReports.AntiScoutingAt") + " ";
		
		if (_side == 1) //探子战报
		{
			g_scoutTitle = KBN.Datas.getArString("ModalMessagesViewReports.ScoutingAt") + " ";
		
		}
        // Side 1 gets the scouter's success or fail header and side 0 gets the scoutee's. The
        // scene art depends only on the success flag.
        if (_side == 1)
        {
            //侦察信头文字
            g_scoutHeader = !Convert.ToBoolean(g_data["success"].Value) ? KBN.Datas.getArString("ModalMessagesViewReports.ScouterFail") : KBN.Datas.getArString("ModalMessagesViewReports.ScouterSuccess");
            //if the scouting is success, use win
            if (Convert.ToBoolean(g_data["success"].Value))
                g_scoutScene = "scout_win_city"; //scout_win_city 胜利
            else
                g_scoutScene = "scout_lose_barbarian";
        }
        else //守城战报，side==0；
        {
            g_scoutHeader = !Convert.ToBoolean(g_data["success"].Value) ? KBN.Datas.getArString("ModalMessagesViewReports.ScouteeFail") : KBN.Datas.getArString("ModalMessagesViewReports.ScouteeSuccess");
            if (Convert.ToBoolean(g_data["success"].Value))
            {
                g_scoutScene = "scout_win_city";
            }
            else
                g_scoutScene = "scout_lose_barbarian";

        }
		renderReportTitle(g_scoutTitle);
		// Detail panels appear only when score is positive, in this order: improvement tip, tile,
		// units, defending units, fortifications, population/gold/happiness, buildings, resources
		// and loot items, technology.
		if (g_data["score"] != null && KBN._Global.INT32(g_data["score"]) > 0)
		{
			g_scoutReportTitle = KBN.Datas.getArString("ModalMessagesViewReports.ScoutingReport") + "\n";
			bool isInstantScout = false;
			if (g_data["instant"] != null)
                isInstantScout = KBN._Global.INT32(g_data["instant"]) == 0 ? false : true;
			string scoutImproveDes = renderImproveEagleEyes(isInstantScout);
			// The report label and its description are added only when the tech tip is not empty.
			if (scoutImproveDes != string.Empty)
			{
				g_scoutReport = scoutImproveDes + "\n";
				scrollDisplay.addUIObject(labelScoutReport); //侦察结果
				scrollDisplay.addUIObject(labelDescription); //侦察结果描述
			}
            //地块信息
			if (g_data["tileSurveyInfo"] != null)
			{
                // Each panel gets a new HashObject holding just its own entry under the same key,
                // so every scout panel reads one key.
                HashObject temp = new HashObject(new Hashtable { { "tile", g_data["tileSurveyInfo"] } });
				scoutTile.setData(temp);
				scrollDisplay.addUIObject(scoutTile);
			}
            //当前的部队
			if (g_data["unts"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "unts", g_data["unts"] } });
				scoutUnit.setData(temp);
				scrollDisplay.addUIObject(scoutUnit);
			}
			//防守部队
			if (g_data["defending_unts"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "defending_unts", g_data["defending_unts"] } });
				scoutDefendingUnit.setData(temp);
				scrollDisplay.addUIObject(scoutDefendingUnit);
			}
			//城防
			if (g_data["frt"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "frt", g_data["frt"] } });
                scoutFrt.setData(temp);
                scrollDisplay.addUIObject(scoutFrt);
			}
			//用户人口、收入、幸福度信息
			if (g_data["pop"] != null || g_data["gld"] != null || g_data["hap"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "pop", g_data["pop"] }, { "gld", g_data["gld"] }, { "hap", g_data["hap"] } });
                scoutView.setData(temp);
                scrollDisplay.addUIObject(scoutView);
			}
			//建筑
			if (g_data["blds"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "blds", g_data["blds"] } });
                scoutBuild.setData(temp);
                scrollDisplay.addUIObject(scoutBuild);
			}

			AddResAndLootItems();
			
			//科技处理
			if (g_data["tch"] != null)
			{
                HashObject temp = new HashObject(new Hashtable { { "tch", g_data["tch"] } });
                scoutTec.setData(temp);
                scrollDisplay.addUIObject(scoutTec);
			}
			
			
		}
	}

	private void AddResAndLootItems()
	{
		//no have data, return
		if (g_data["rsc"] == null && g_data["lootitemcount"] == null)
			return;
			
		// Resources and loot item counts share one panel; whichever key is missing is left out of
		// the hashtable.
		Hashtable hashTable = new Hashtable();
		if(g_data["rsc"] != null)
			hashTable["rsc"] = g_data["rsc"];
		if(g_data["lootitemcount"] != null)
			hashTable["lootitemcount"] = g_data["lootitemcount"];
			
		HashObject temp2 = new HashObject(hashTable);
		
		scoutRes.setData(temp2);
		scrollDisplay.addUIObject(scoutRes);
	}

	string renderImproveEagleEyes(bool isInstantScout)
	{
		// Asks for more research when the player's tch6 level is below 11, the report scored, and
		// the scout was not instant; in any other case it returns an empty string.
		if (KBN._Global.INT32(seed["tech"]["tch6"]) < 11 && KBN._Global.INT32(g_data["score"]) > 0 && !isInstantScout)
		{
            return KBN.Datas.getArString("ModalMessagesViewReports.HigherResearchLevelNeeded");

		}
		else
		{
            return string.Empty;
        }
	}
	
	//目标头部
	string renderReportTitle(string _subString)
	{
		// Title pieces are collected and joined with spaces: an optional prefix, then a tile name
		// and level when they can be worked out.
		Array strings = new Array();
		if (!string.IsNullOrEmpty(_subString))
			strings.push(_subString);

		int type = KBN._Global.INT32(g_header["tiletype"]);
		if (Message.getInstance().ReportViewingType == ReportViewingType.REPORT_VIEW_AVA)
		{
			strings.push(KBN.Datas.getArString(AvaUtility.GetTileNameKey(type)));
		}
		else
		{
			// Tile type 51, or a missing tile type, skips the tile-name branch and falls through
			// to the barbarian-camp check below.
			if (g_header["tiletype"] != null && KBN._Global.INT32(g_header["tiletype"]) != 51)
			{
				if (g_marchType == (int)MarchType.BMT_CARMOT)  //野外采集战报
				{
					strings.push(KBN.Datas.getArString("Newresource.tile_name_Nolevel"));
				}
				else if (g_marchType == (int)MarchType.BMT_COLLECT)
				{
					strings.push(KBN.Datas.getArString("Newresource.tile_name_Nolevel"));
				}
				else if (KBN._Global.INT32(g_header["tiletype"]) >= 60 && KBN._Global.INT32(g_header["tiletype"]) <= 69)
				{
					// Tile types 60 to 69 get their name from AvaUtility, which also needs the
					// tile kind from the header's boxContent.
					var name = AvaUtility.ParseTileType(
						KBN._Global.INT32(g_header["tiletype"]),
						KBN._Global.INT32(g_header["tilelv"]),
						KBN._Global.INT32(g_header["boxContent"]["tileKind"]));
					strings.push(name + "");
				}
				else
				{
					strings.push(g_mapObject.TileTypeNames[KBN._Global.INT32(g_header["tiletype"]) + ""]);
				}
				strings.push(" " + KBN.Datas.getArString("Common.Lv") + g_header["tilelv"].Value);
			}
			else
			{
				if (g_header["defid"] != null && KBN._Global.INT32(g_header["defid"]) == 0)
				{ //大地图上的部落
					// Levels above 10 use the second camp name with 10 taken off, so tilelv 13
					// shows the second camp name and "Lv3".
					if( KBN._Global.INT32(g_header["tilelv"]) > 10 )
					{
						strings.push(KBN.Datas.getArString("Common.BarbarianCamp2"));
						strings.push(" " + KBN.Datas.getArString("Common.Lv") + (KBN._Global.INT32(g_header["tilelv"])-10));
					}
					else
					{
						strings.push(KBN.Datas.getArString("Common.BarbarianCamp"));
						strings.push(" " + KBN.Datas.getArString("Common.Lv") + g_header["tilelv"].Value );
					}
				}
			}
		}
		// Only the first location button is used here, and it gets the header coordinates for
		// locatePos.
		titleLocationBtn1.SetVisible(false);
		titleLocationBtn.SetVisible(true);
		titleLocationBtn.txt = " (" + g_header["xcoord"].Value + "," + g_header["ycoord"].Value + ")";
		titleLocationBtn.SetFont();
		Vector2 sizeLocation = titleLocationBtn.mystyle.CalcSize(new GUIContent(titleLocationBtn.txt));
		titleLocationBtn.rect.width = sizeLocation.x;
		titleLocationBtn.clickParam = new Hashtable{{"x", g_header["xcoord"].Value},
		{"y", g_header["ycoord"].Value}};
		
		titleConquer.SetVisible(false);
		// A "Conquered" suffix shows when the body has conquered equal to 1, except for transport
		// reports in the domestic view.
		if (g_header["marchtype"] != null)
			if ((KBN._Global.INT32(g_header["marchtype"]) != (int)MarchType.MARCH_TYPE_TRANSPORT) 
				|| Message.getInstance().ReportViewingType != ReportViewingType.REPORT_VIEW_DOMESTIC)
				if (g_data["conquered"] != null && KBN._Global.INT32(g_data["conquered"]) == 1)
				{
					titleConquer.SetVisible(true);
					titleConquer.rect.width = 300;
					titleConquer.txt = " - " + KBN.Datas.getArString("Common.Conquered");
				}
		
		headerTitle.txt = strings.join(" ");
		// In the domestic view, march types 10 and 12 replace the title with the prefix and
		// side0LevelName, and hide the location button.
		if (Message.getInstance().ReportViewingType == ReportViewingType.REPORT_VIEW_DOMESTIC)
			if (KBN._Global.INT32(g_header["marchtype"]) == 10 || KBN._Global.INT32(g_header["marchtype"]) == 12)
			{
				titleLocationBtn.SetVisible(false);
				string str = KBN._Global.ToString(g_header["side0LevelName"]);
				headerTitle.txt = _subString + " " + KBN.Datas.getArString(str);
			}
		
		headerTitle.SetFont();
		Vector2 sizeTitle = headerTitle.mystyle.CalcSize(new GUIContent(headerTitle.txt));
		headerTitle.rect.width = sizeTitle.x;

		// The button goes right after the measured title, and the conquer label after the button.
		titleLocationBtn.rect.x = headerTitle.rect.x + headerTitle.rect.width;
		titleConquer.rect.x = titleLocationBtn.rect.x + titleLocationBtn.rect.width;
		
		headerDate.txt = g_header["date"].Value + String.Empty;
		headerNo.txt = KBN.Datas.getArString("ModalMessagesViewReports.ReportNo") + ": " + g_header["rid"].Value;
		
		// Callers ignore the return value; the method works through the labels it sets.
		return null;
	}
	
	void attackReport()
	{
		// Order matters: the title line needs no fight data, but the breach text and the scene are
		// read later by InitAttackReportDisplayData.
		g_attackResult = renderAttackResult();
		
		string _subString = KBN.Datas.getArString("ModalMessagesViewReports.BattleAt");
		renderReportTitle(_subString);
		g_attackDescription = renderNoBreachResult();
		g_attackScene = renderAttackScenery();
		
		if (g_marchType == (int)MarchType.MARCH_TYPE_RALLY_ATTACK || g_marchType == (int)MarchType.MARCH_TYPE_RALLY_MISS)
			renderRallyBattleReport();
		else
			renderBattleReport();
	}
	
	string renderAttackScenery()
	{
		// The scene key is the same string as the attack report type, which is why the win art is
		// picked by searching it for "win" or "victory".
		return getAttackReportType();
	}

	void renderRallyBattleReport()
	{
		int i = 0;
		Array s0Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s0"]);
		Array s1Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s1"]);
		Array s2Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s2"]);

		// With no entries for either main side, the method returns and leaves the rally labels as
		// they were.
		if (s0Keys.length > 0 || s1Keys.length > 0)
		{
			g_isDisplayDetail = true;
		}
		else
		{
			return;
		}

		//attacker location
		string strAttacker = null;
		rallyLocationAttacker.SetVisible(false);
		// A missing or empty attacker name shows the generic enemy text, and the location button
		// stays hidden.
		if (g_header["atknm"] != null && !object.Equals(g_header["atknm"].Value, string.Empty))
		{
			strAttacker = g_header["atknm"].Value as string;
			
			if (g_header["atkxcoord"].Value != null)
			{
				rallyLocationAttacker.SetVisible(true);
				rallyLocationAttacker.txt = " (" + g_header["atkxcoord"].Value + " , " + g_header["atkycoord"].Value + ")";
				rallyLocationAttacker.clickParam = new Hashtable{{"x", g_header["atkxcoord"].Value},
				{"y", g_header["atkycoord"].Value}};
			}
		}
		else
		{
			strAttacker = KBN.Datas.getArString("Common.Enemy");
		}
		//attacker name
		reportRallyAttackerDes.txt = strAttacker;
		
		//defender location
		string strDefender = null;
		rallyLocationDefender.SetVisible(false);
		if (g_header["defnm"] != null && !object.Equals(g_header["defnm"].Value, string.Empty))
		{
			strDefender = g_header["defnm"].Value as string;
			if (g_header["xcoord"].Value != null)
			{
				rallyLocationDefender.SetVisible(true);
				rallyLocationDefender.txt = " (" + g_header["xcoord"].Value + " , " + g_header["ycoord"].Value + ")";
				rallyLocationDefender.clickParam = new Hashtable{{"x", g_header["xcoord"].Value},
				{"y", g_header["ycoord"].Value}};
			}
		}
		else
		{
			strDefender = KBN.Datas.getArString("Common.Enemy");
		}
		//defender name
		reportRallyDefenderDes.txt = strDefender;
		
		
        // Totals above this threshold go through NumSimlify, and smaller ones print in full;
        // exactly 10000 prints as "10000".
        int q = 10000;
		//report sum
		reportRallySum.txt = KBN.Datas.getArString("WarHall.Sum");
		long survivor_total = 0;
		long fought_total = 0;
		string key = null;
		long value;

		//assit s1 sum stat
		for (i = 0; i < s1Keys.length; i++)
		{
			//sum
			key = s1Keys[i] as string;  

			// Entries whose a0 is zero are skipped. For the others the left number adds up a0 and
			// the right adds up a1 plus a4. For example, {a0 12000, a1 5000, a4 1000} plus one
			// entry with a0 0 gives NumSimlify(12000) + "/6000".
			value = KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 0]);
			if (value == 0) continue;
			survivor_total += value;
			//survivor
			value = KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 1])
				+ KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 4]);
			fought_total += value;
		}
		
		//attacker fought/survive
        reportRallyAttackerSurvive.SetNormalTxtColor(FontColor.Yellow);
        if (survivor_total > q)
            reportRallyAttackerSurvive.txt = KBN._Global.NumSimlify(survivor_total) + "/";
        else
            reportRallyAttackerSurvive.txt = survivor_total.ToString() + "/";

        if (fought_total > q)
            reportRallyAttackerSurvive.txt += KBN._Global.NumSimlify(fought_total);
        else
            reportRallyAttackerSurvive.txt += fought_total.ToString();
		
		// The totals are reset before each side is summed.
		survivor_total = 0;
		fought_total = 0;
		
		//define stat
		for (i = 0; i < s0Keys.length; i++)
		{
			key = s0Keys[i] as string;
				
			value = KBN._Global.INT64(g_data["fght"]["s0"][key]["a" + 0]);
			survivor_total += value;
			
			value = KBN._Global.INT64(g_data["fght"]["s0"][key]["a" + 1]);
			fought_total += value;
		}
		
		// When the target could not be inspected, the defender line shows "Unknown" in yellow rich
		// text instead of numbers.
		if(KBN._Global.GetBoolean(g_data["tooWeakToInspect"]))
		{
            reportRallyDefenderSurvive.txt = string.Format("{0}:<color={1}>{2}</color>",
            		KBN.Datas.getArString("Common.Fought"),
            		KBN._Global.ColorToString(FontMgr.GetColorFromTextColorEnum(FontColor.Yellow)),
                    KBN.Datas.getArString("Common.Unknown"));
		}
		else
		{
            if (survivor_total > q)
                reportRallyDefenderSurvive.txt = KBN._Global.NumSimlify(survivor_total) + "/";
            else
                reportRallyDefenderSurvive.txt = survivor_total.ToString() + "/";

            if (fought_total > q)
                reportRallyDefenderSurvive.txt += KBN._Global.NumSimlify(fought_total);
            else
                reportRallyDefenderSurvive.txt += fought_total.ToString();
		}
		
		//self name
		if (g_data["playerName"] != null)
		{
			if(g_data["playerName"]["s2"] != null)
			{
				var tmpName = g_data["playerName"]["s2"].Value as string;
				reportRallySelfDes.txt = tmpName;
			}
			else
			{
				reportRallySelfDes.txt = string.Empty;
			}
		}
		
		survivor_total = 0;
		fought_total = 0;
		//target stat
		for (i = 0; i < s2Keys.length; i++)
		{
			key = s2Keys[i] as string;
				
			value = KBN._Global.INT64(g_data["fght"]["s2"][key]["a" + 0]);
			survivor_total += value;
			
			value = KBN._Global.INT64(g_data["fght"]["s2"][key]["a" + 1]);
			fought_total += value;
		}
		
		//self fought/survive
        if (survivor_total > q)
            reportRallySelfSurvive.txt = KBN._Global.NumSimlify(survivor_total) + "/";
        else
            reportRallySelfSurvive.txt = survivor_total.ToString() + "/";

        if (fought_total > q)
            reportRallySelfSurvive.txt += KBN._Global.NumSimlify(fought_total);
        else
            reportRallySelfSurvive.txt += fought_total.ToString();
	}
	
	void renderBattleReport()
	{
		int i = 0;
		Array s0Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s0"]);
		Array s1Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s1"]);

		if (s0Keys.length > 0 || s1Keys.length > 0)
		{
			g_isDisplayDetail = true;
		}
		else
		{
			return;
		}

		//attacker location
		string strAttacker = null;
		// The attacker location button shows only when the attacker has a name and coordinates.
		attackerLocationBtn.SetVisible(false);
		if (g_header["atknm"] != null && !object.Equals(g_header["atknm"].Value, string.Empty))
		{
			strAttacker = g_header["atknm"].Value as string;
			
			if (g_header["atkxcoord"].Value != null)
			{
				attackerLocationBtn.SetVisible(true);
				attackerLocationBtn.txt = " (" + g_header["atkxcoord"].Value + " , " + g_header["atkycoord"].Value + ")";
				attackerLocationBtn.clickParam = new Hashtable{{"x", g_header["atkxcoord"].Value},
				{"y", g_header["atkycoord"].Value}};
			}
		}
		else
		{
			strAttacker = KBN.Datas.getArString("Common.Enemy");
		}
		//attacker name
		reportAttackerDes.SetFont();
		// The name is clipped with "..." to the label width, and the location button is then
		// placed right after the clipped text's measured width.
		string clipedName = KBN._Global.GUIClipToWidth(reportAttackerDes.mystyle, strAttacker, reportAttackerDes.rect.width, 
				"...", null);
		reportAttackerDes.txt = clipedName;
		
		Vector2 sizeAttacker = reportAttackerDes.mystyle.CalcSize(new GUIContent(reportAttackerDes.txt));
		if (attackerLocationBtn.isVisible())
		{
			attackerLocationBtn.rect.x = reportAttackerDes.rect.x + sizeAttacker.x;
			attackerLocationBtn.SetFont();
			sizeAttacker = attackerLocationBtn.mystyle.CalcSize(new GUIContent(attackerLocationBtn.txt));
			attackerLocationBtn.rect.width = sizeAttacker.x;
		}

		//attacker stat
        long survivor_total = 0;
        long fought_total = 0;
		string key = null;
		long value;

		//assit s1 sum stat
		for (i = 0; i < s1Keys.length; i++)
		{
			key = s1Keys[i] as string;
				
			// Totals are built as in the rally report: entries whose a0 is zero are skipped, the
			// left number adds up a0, and the right adds up a1 plus a4.
			value = KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 0]);
			if (value == 0) continue;
			survivor_total += value;

			value = KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 1]) +
					KBN._Global.INT64(g_data["fght"]["s1"][key]["a" + 4]);
			fought_total += value;
		}
		
		//attacker fought/survive
        float outMinWidth = 0f;
        float outMaxWidth = 0f;
        int q = 10000;
        reprotAttackerSurvive.SetNormalTxtColor(FontColor.Yellow);
        if(survivor_total > q)
            reprotAttackerFought.txt = KBN.Datas.getArString("Common.Fought") + ":" + KBN._Global.NumSimlify(survivor_total) + "/";
        else
            reprotAttackerFought.txt = KBN.Datas.getArString("Common.Fought") + ":" + survivor_total.ToString() + "/";

        if (fought_total > q)
            reprotAttackerSurvive.txt = KBN._Global.NumSimlify(fought_total);
        else
            reprotAttackerSurvive.txt = fought_total.ToString();

        // The two labels read as one "Fought: a/b" string: the second starts at the first label's
        // x plus the rounded-up width of its text.
        reprotAttackerFought.mystyle.CalcMinMaxWidth(new GUIContent(reprotAttackerFought.txt), out outMinWidth, out outMaxWidth);
        reprotAttackerSurvive.rect.x = reprotAttackerFought.rect.x + Mathf.Ceil(outMaxWidth);

		
		//defender name
		if (g_data["winner"] != null && KBN._Global.INT32(g_data["winner"]) == 0)
		{
            clipedName = KBN._Global.GUIClipToWidth(reportDefenderDes.mystyle, g_header["defnm"].Value as string, reportDefenderDes.rect.width,
					"...", " - " + KBN.Datas.getArString("Common.Winner"));
			reportDefenderDes.txt = clipedName;
		}
		else
		{
			clipedName = KBN._Global.GUIClipToWidth(reportDefenderDes.mystyle, g_header["defnm"].Value as string, reportDefenderDes.rect.width, "...", null);
			reportDefenderDes.txt = clipedName;
		}
		
		survivor_total = 0;
		fought_total = 0;
		//target stat
		for (i = 0; i < s0Keys.length; i++)
		{
			key = s0Keys[i] as string;
				
			value = KBN._Global.INT64(g_data["fght"]["s0"][key]["a" + 0]);
			survivor_total += value;
			
			value = KBN._Global.INT64(g_data["fght"]["s0"][key]["a" + 1]);
			fought_total += value;
		}
		// World-boss reports use their own caption for the defender and always show the numbers,
		// whatever tooWeakToInspect says.
		if(g_marchType == (int)MarchType.MARCH_TYPE_WORLDBOSS)
		{
            if (survivor_total > q)
                reprotDefenderFought.txt = KBN.Datas.getArString("WorldBoss.Report_Text9") + ":" + KBN._Global.NumSimlify(survivor_total) + "/";
            else
                reprotDefenderFought.txt = KBN.Datas.getArString("WorldBoss.Report_Text9") + ":" + survivor_total.ToString() + "/";

            if (fought_total > q)
                reprotDefenderSurvive.txt = KBN._Global.NumSimlify(fought_total);
            else
                reprotDefenderSurvive.txt = fought_total.ToString();
		}
		else
		{
			if(KBN._Global.GetBoolean(g_data["tooWeakToInspect"]))
			{
				reprotDefenderFought.txt = string.Format("{0}:<color={1}>{2}</color>",
						KBN.Datas.getArString("Common.Fought"),
						KBN._Global.ColorToString(FontMgr.GetColorFromTextColorEnum(FontColor.Yellow)),
	                    KBN.Datas.getArString("Common.Unknown")
	                    );

				reprotDefenderSurvive.txt = string.Empty;
			}
			else
			{
                if (survivor_total > q)
                {
                    reprotDefenderFought.txt = KBN.Datas.getArString("Common.Fought") + ":" + KBN._Global.NumSimlify(survivor_total) + "/";
                }
                else
                {
                    reprotDefenderFought.txt = KBN.Datas.getArString("Common.Fought") + ":" + survivor_total.ToString() + "/";
                }

                if (fought_total > q)
                {
                    reprotDefenderSurvive.txt = KBN._Global.NumSimlify(fought_total);
                }
                else
                {
                    reprotDefenderSurvive.txt = fought_total.ToString();
                }
			}
		}

		// As for the attacker, the defender's second label is placed after the measured width of
		// the first.
		reprotDefenderFought.mystyle.CalcMinMaxWidth(new GUIContent(reprotDefenderFought.txt), out outMinWidth, out outMaxWidth);
		reprotDefenderSurvive.rect.x = reprotDefenderFought.rect.x + Mathf.Ceil(outMaxWidth);
	}

	
	//战报标题
	string renderAttackResult()
	{
		//---battle report result
		if (g_data["fght"] == null)
			return null;
		
		// Returns an empty string when both sides have no entries, and null when fght is missing.
		Array s0Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s0"]);
		Array s1Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s1"]);
		
		Array strings = new Array();
		if(s0Keys != null && s1Keys != null && (s0Keys.length > 0 || s1Keys.length > 0))
		{
			// Each known report type maps to a localized result. Wilderness and barbarian types
			// share the same texts, and any type not listed falls back to the ByEnemyLose text.
			string reportType = getAttackReportType();

			if (reportType == "wilderness_win")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianWin"));
			else if (reportType == "wilderness_lose")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianLose"));
			else if (reportType == "barbarian_win")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianWin"));
			else if (reportType == "barbarian_lose")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianLose"));
			else if (reportType == "attack_win")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.EnemyWin"));
			else if (reportType == "defend_victory")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyWin"));
			else if (reportType == "defend_defeat")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyLose"));
			else if (reportType == "attack_defeat")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.EnemyLose"));
			else if (reportType == "barbarianraid_win1" || reportType == "barbarianraid_win2")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReports.BarbariansWin"));
			else if (reportType == "barbarianraid_lose1" || reportType == "barbarianraid_lose2")
				strings.push(KBN.Datas.getArString("ModalMessagesViewReports.BarbariansLose"));
			else
				strings.push(KBN.Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyLose"));
		}

		return strings.join(String.Empty);
	}

	void renderMarchArtifacts()
	{
		
    }
	
	string getAttackReportType()
	{
		// This one type string decides the title, the scene art and the loot coloring, so a change
		// in Message's result affects all three.
		return Message.getInstance().GetAttackReportType(g_header, g_data);
	}
	
	/// break through report
	string renderNoBreachResult()
	{
		// The AVA view never shows breach text, and a missing header, body or fight side gives an
		// empty string.
		if (Message.getInstance().ReportViewingType == ReportViewingType.REPORT_VIEW_AVA)
			return string.Empty;
		//if data is null, return null
		if (g_data == null || g_header == null || g_data["fght"] == null || g_data["fght"]["s0"] == null || g_data["fght"]["s1"] == null)
			return string.Empty;
		Array strings = new Array();
		
		//check fight data
		if (g_data["fght"] == null)
			return string.Empty;
		
		Array s0Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s0"]);
		Array s1Keys = (Array)KBN._Global.GetObjectKeys(g_data["fght"]["s1"]);
		if (s0Keys.length > 0 || s1Keys.length > 0)
		{
			// Winner 1 with wall data on tile type 51 says the wall was breached; on any other
			// tile it says the wilderness was secured.
			if (g_data["winner"] != null && KBN._Global.INT32(g_data["winner"]) == 1 && g_data["wall"] != null)
			{
				if (g_header["tiletype"] != null && KBN._Global.INT32(g_header["tiletype"]) == 51)
					strings.push(KBN.Datas.getArString("ModalMessagesViewReports.WallBreach") + " ");
				else
					strings.push(KBN.Datas.getArString("ModalMessagesViewReports.SecuredWilderness") + " ");
			}
			
			// Winner 2 gives the matching failure text. On tiles other than 51 it also appends the
			// wall value and the percent-secured text, for example "40" plus that text.
			if (g_data["winner"] != null && KBN._Global.INT32(g_data["winner"]) == 2)
			{
				if (g_header["tiletype"] != null && KBN._Global.INT32(g_header["tiletype"]) == 51)
					strings.push(KBN.Datas.getArString("ModalMessagesViewReports.NoWallBreach") + " ");
				else
				{
					strings.push(KBN.Datas.getArString("ModalMessagesViewReports.NoSecuredWilderness") + " ");
					if (g_data["wall"] != null)
					{
						strings.push(g_data["wall"]);
						strings.push(KBN.Datas.getArString("ModalMessagesViewReports.WildernessPercSecured"));
					}
				}
			}
			
			// For a side-0 report on tile type 51 where winner is 1 and wall is exactly 100, a
			// pending-cancelled note is appended.
			if (g_data["winner"] != null && KBN._Global.INT32(g_data["winner"]) == 1 && g_header["side"] != null && KBN._Global.INT32(g_header["side"]) == 0 && g_header["tiletype"] != null && KBN._Global.INT32(g_header["tiletype"]) == 51)
			{
				if (g_data["wall"] != null && KBN._Global.INT32(g_data["wall"]) == 100)
					strings.push(" " + KBN.Datas.getArString("ModalMessagesViewReports.PendingCancelled"));
			}
		}
		
		return strings.join(string.Empty);
	}
}

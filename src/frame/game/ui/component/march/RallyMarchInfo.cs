/*
 * Shows the detail panel for one march, whose source is either a MarchVO or a wilderness tile
 * troop (Attack.TileTroopInfo). Init wires every button to buttonHandler through string click
 * parameters. showMarchInfo picks the source and fills the title, reusing a cached server reply
 * (c_marchInfo) when one exists. didShowed asks RallyPoint.viewMarch for the march when needed,
 * and the reply goes to updateData, which caches it on the source and lays out the labels, troop
 * list and buttons. Update refreshes the countdown each frame, and buttonHandler looks up the live
 * march before acting on a click.
 */
using System;

using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using KBN.DataTable;


[Serializable]
public class RallyMarchInfo : ComposedUIObj
{
	public Button btn_back;
	public Label l_title;
	public Label l_img;
	public Label l_bg1;
	public Label l_name;
	
	public Label l_type;
	public Label l_status;
	
	public Label l_tileType;
	public Label l_owner;
	public Label l_surving;
	
	public Label l_time;
	
	
	public ScrollList scroll_troop;
	public ListItem ins_troopItem;
	public Label seperateLine;
	
	public Button btn_recall;
	public Button btn_speedup;
	
	protected NavigatorController nc;
	
	
	/// <summary>
	/// Set from the same parameter in showMarchInfo; the code checks rmvo first and falls back to
	/// wildTroop when rmvo is null.
	/// </summary>
	protected MarchVO rmvo;
	
	protected Attack.TileTroopInfo wildTroop;
	
	
	
	/// <summary>
	/// Cleared on each showMarchInfo and set once updateData has run.
	/// </summary>
	protected bool data_loaded = false;
	/// <summary>
	/// Copied from the source in showMarchInfo and used by RECALL, by the wild-troop query in
	/// didShowed and by the city lookup in updateData.
	/// </summary>
	protected int marchId;
	protected int marchType;
	protected int fromCityId;
	
	
	
	
	/// <summary>
	/// Set in Init: 260 for a single centred button, 180 for two buttons side by side.
	/// </summary>
	private float buttonDefaultWidth;
		
	private float buttonDefaultRecallX;
	private float buttonDefaultSpeedupX;
	
	private float buttonSmallWidth;
	private float buttonSmalltHeight = 0;
	
	
	public SimpleLabel line;
	
	
	
	
	/// <summary>
	/// Must run before showMarchInfo, since it installs the click handlers and the troop row
	/// template.
	/// </summary>
	public virtual void Init(NavigatorController nc){
		this.nc = nc;
		btn_back.OnClick = new Action<object>(buttonHandler);
		scroll_troop.Init(ins_troopItem);
		
		
		btn_recall.OnClick = new Action<object>(buttonHandler);
		btn_speedup.OnClick = new Action<object>(buttonHandler);
		
		
		// Starting values only; updateData rewrites the recall and speedup parameters and labels
		// for each march.
		btn_back.clickParam = "BACK";
		btn_recall.clickParam = "RECALL";
		btn_speedup.clickParam = "SPEEDUP";
		
		
		btn_recall.txt = KBN.Datas.getArString("Common.Recall");
		btn_speedup.txt = KBN.Datas.getArString("Common.Speedup");
		
		buttonDefaultWidth = 260;
		buttonSmallWidth = 180;
		
		seperateLine.setBackground("between line", TextureType.DECORATION);
		
		line.setBackground("between line", TextureType.DECORATION);
	}
	
	public virtual void resetNC(NavigatorController nc)
	{
		this.nc = nc;
	}
	
	public virtual void showMarchInfo(object param)
	{
		rmvo = param as MarchVO;
		
		wildTroop = param as Attack.TileTroopInfo;
		
		data_loaded = false;
		
		// Coordinates are shown only when both are non-negative, e.g. target (120,45) gives
		// "Type(120,45)", while a negative coordinate leaves only the type name.
		if(rmvo != null){//check marchVo
			////refresh below
			if(rmvo.toXCoord >= 0 && rmvo.toYCoord >= 0)
				l_title.txt = March.getMarchTypeString(rmvo.marchType) +"("+ rmvo.toXCoord+","+rmvo.toYCoord + ")";
			else
				l_title.txt = March.getMarchTypeString(rmvo.marchType);
			
			marchId = rmvo.marchId;
			marchType = rmvo.marchType;
			fromCityId = rmvo.fromCityId;
			
			//check march info data
			if(rmvo.c_marchInfo != null){
				// A cached reply is drawn at once; didShowed decides whether to query the server
				// again.
				updateData(rmvo.c_marchInfo);
			}
		}else{
			wildTroop = param as Attack.TileTroopInfo;
			// Reset here because recall_back sets it to true after a successful recall.
			wildTroop.c_willBeRemoved = false;
			
			marchId = KBN._Global.INT32(wildTroop.marchId);
			// A wild troop is always handled as march type 2 for the title and for recall.
			marchType = 2;
			fromCityId = KBN._Global.INT32(wildTroop.fromCityId);
			
			l_title.txt = March.getMarchTypeString(2) +"("+ wildTroop.from +")";
			
			l_img.useTile = true;
			l_img.tile = TextureMgr.instance().GeneralSpt().GetTile(KBN.General.getGeneralTextureName(wildTroop.general, KBN._Global.INT32(wildTroop.fromCitySequence))); 
			
			
			// Hidden until updateData decides which buttons apply.
			btn_recall.SetVisible(false);
			btn_speedup.SetVisible(false);
			
			if(wildTroop.c_marchInfo != null){
				updateData(wildTroop.c_marchInfo as HashObject);
			}
		}
	}
	
	
	/// <summary>
	/// The countdown moves only after march info is loaded and l_time is visible, which updateData
	/// allows only for a surveying march. For a wild troop the remaining time is surveyEndTime
	/// minus now, e.g. 1000 - 940 = 60 seconds.
	/// </summary>
	public override void Update(){
		
		base.Update();
		
		if(rmvo != null && rmvo.c_marchInfo != null){//check marchVo
			
			//refresh time
			if(l_time.isVisible())
				l_time.txt = KBN._Global.timeFormatShortStr(rmvo.timeRemaining, true);
			
			
		}else if(wildTroop != null && wildTroop.c_marchInfo != null)
		{
			if(l_time.isVisible())
			{
				long unixtime = KBN.GameMain.unixtime();
				
				l_time.txt = KBN._Global.timeFormatShortStr(wildTroop.surveyEndTime - unixtime, true);
			}
		}
		
	}
	
	/// <summary>
	/// Queries the server when nothing is cached. Types 20 and 23 in status 2 are re-queried even
	/// when cached, so their status is current. When rmvo is null, wildTroop must be set, because
	/// it is dereferenced here.
	/// </summary>
	public virtual void didShowed()
	{
		if(rmvo != null)
		{
			if(rmvo.c_marchInfo == null)
			{
				RallyPoint.instance().viewMarch(rmvo.marchId, new Callback<HashObject>(updateData));//query march from server
			}
			else if (rmvo.marchType == 20 || rmvo.marchType == 23)//채취 또는 정령채취
			{
				if(KBN._Global.INT32( rmvo.marchStatus ) == 2)
				{
					RallyPoint.instance().viewMarch(rmvo.marchId, new Callback<HashObject>(updateData));//query march from server
				}
			}
		}
		else if(wildTroop.c_marchInfo == null)
		{
			RallyPoint.instance().viewMarch(marchId, new Callback<HashObject>(updateData));//query march from server
		}
	}
	
	/// <summary>
	/// Expects the reply to hold a "march" table. The reply is stored on whichever source is set,
	/// so a later showMarchInfo can reuse it. The city order comes from fromCityId, but a wild
	/// troop's own fromCitySequence overrides it.
	/// </summary>
	protected virtual void updateData(HashObject result)
	{
		
		HashObject march = result["march"];
		
		data_loaded = true;
		
		int fromCitySeq = GameMain.instance().getCityOrderWithCityId(fromCityId);
		if(rmvo != null){
			rmvo.c_marchInfo = result;
		}
		if(wildTroop != null){
			wildTroop.c_marchInfo = result;
			fromCitySeq = KBN._Global.INT32(wildTroop.fromCitySequence);
		}
		// This local value from the reply hides the field of the same name, and every choice below
		// uses the reply's type.
		int marchType = KBN._Global.INT32(march["marchType"]);
		
		// Types 1 and 5 get the transport icon and no general name; all others get the knight's
		// portrait and display name.
		if(marchType == 1 || marchType == 5){
			l_img.useTile=true;
			l_img.tile=TextureMgr.instance().ElseIconSpt().GetTile("icon_transport");
			
			l_name.txt = KBN.Datas.getArString("Common.General") + ": - " ;
			
		}else{
			l_img.useTile=true;
			l_img.tile=TextureMgr.instance().GeneralSpt().GetTile(KBN.General.getGeneralTextureName( march["knightName"].Value as string, fromCitySeq )); 
			
			l_name.txt = KBN.Datas.getArString("Common.General") + ": " + KBN.General.singleton.getKnightShowName(march["knightName"].Value as string, fromCitySeq);
		}
		
		l_type.txt = KBN.Datas.getArString("Common.Type") + ": " + March.getMarchTypeString(KBN._Global.INT32(result["march"]["marchType"]));
		
		string status;
		// The status line has three sources: type 9 in status 1 shows "Surveying", types 20 and 23
		// in status 2 use their own gathering strings, and any other case uses the generic status
		// string.
		if(marchType == 9 && KBN._Global.INT32(march["marchStatus"]) == 1)
		{			
			status = KBN.Datas.getArString("Common.Surveying");
		}else{
			
			status  = March.getMarchStatusString(KBN._Global.INT32(result["march"]["marchStatus"]));			
		}
		
		if(marchType == 20 && KBN._Global.INT32( result["march"]["marchStatus"] ) == 2)
		{
			l_status.txt = KBN.Datas.getArString("Common.Status") + ": " +  KBN.Datas.getArString("Newresource.march_gathering_Nolevel");
		}else if(marchType == 23 && KBN._Global.INT32( result["march"]["marchStatus"] ) == 2)
		{
			l_status.txt = KBN.Datas.getArString("Common.Status") + ": " +  KBN.Datas.getArString("Newresource.march_gathering_Nolevel1");
		}else{
			l_status.txt = KBN.Datas.getArString("Common.Status") + ": " + status;
		}
		
		int resType;
		string resName;
		
		// Gathering marches show the resource name in place of the target tile type.
		if(marchType == 20 || marchType == 23){//채취
			
			resType = KBN._Global.INT32(march["resourceType"]);
			resName = CollectionResourcesMgr.instance().GetResourceName(resType);
			
			l_tileType.txt = KBN.Datas.getArString("Common.TileType") + ": " + resName;
		}else{//tile type
			
			l_tileType.txt = KBN.Datas.getArString("Common.TileType") + ": " + March.getTileTypeString(KBN._Global.INT32(result["march"]["toTileType"]));	
			
		}
		
		// The owner shown is always the current player's name from the seed.
		l_owner.txt   = KBN.Datas.getArString("Common.Owner") + ": " + GameMain.instance().getSeed() ["player"]["name"].Value;
		
		// Both are hidden by default; only the survey branch with status 1 shows them.
		l_surving.txt = KBN.Datas.getArString("Common.Surveying");
		l_surving.SetVisible(false);
		
		l_time.SetVisible(false);
		
		
		// Rows are built heroes first, reading hero0, hero1 and so on until a key is missing, then
		// unit types 0 to 33 with a positive return count. For example, unit3Return = 50 adds one
		// row from creatTroopInfo(3, 50).
		UnityScript.Lang.Array troop = new UnityScript.Lang.Array();
		
		
		//hero
		
		if(HeroManager.Instance().GetHeroEnable())
		{
			for(int c_hero = 0; march["hero" + c_hero] != null; ++c_hero)
			{
				troop.Push(KBN._Global.GetString(march["hero" + c_hero]));
			}
		}
		
		//troop
		for(int unitType = 0; unitType < 34; unitType ++) {
			int count = KBN._Global.INT32(march["unit"+ unitType + "Return"]);
			if(count > 0)
			{
				var info = Barracks.instance().creatTroopInfo(unitType,count);
				troop.push(info);
			}
		}
		
		
		
		scroll_troop.SetData(troop);
		
		
		
		
		// The default layout puts recall 15 px from the right edge and speedup 5 px to its left,
		// both 180 wide. On a 640-wide panel recall sits at x=445 and speedup at x=260;
		// single-button cases below widen the button to 260 and centre it at (640-260)/2 = 190.
		btn_recall.rect.width = buttonSmallWidth;
		btn_recall.rect.x = rect.width - 15 - buttonSmallWidth;
		
		
		btn_speedup.rect.width = buttonSmallWidth;
		btn_speedup.rect.x = btn_recall.rect.x - 5 - buttonSmallWidth;
		
		// Green is the default; the SURVEY cases switch the button to blue.
		btn_speedup.changeToGreenNew();
		
		int tmpStatus =  KBN._Global.INT32( march["marchStatus"]);
		
		// A survey march has four modes, tested in order: status 1 (stop or speed up), an
		// uncollected reward, status 7 or 8 (speed up only), and otherwise recall or survey.
		if(marchType == 9)//survry type
		{
			btn_recall.SetVisible(true);
			btn_speedup.SetVisible(true);
			
			MarchVO marchOriginVo = March.instance().getMarchWithCityId(KBN._Global.INT32( march["marchId"].Value ), KBN._Global.INT32(march["fromCityId"].Value));
			
			if(tmpStatus == 1)
			{
				l_surving.SetVisible(true);
				l_time.SetVisible(true);
				
				if(rmvo != null)
					l_time.txt = KBN._Global.timeFormatShortStr(rmvo.timeRemaining, true);
				else
					l_time.txt = KBN._Global.timeFormatShortStr(wildTroop.surveyEndTime - KBN.GameMain.unixtime(), true);
				
				btn_recall.clickParam = "STOP";
				btn_speedup.clickParam = "SPEEDUP";
				
				btn_speedup.txt = KBN.Datas.getArString("Common.Speedup");
				btn_recall.txt = KBN.Datas.getArString("Common.Stop");
				
			}else if(marchOriginVo != null && !marchOriginVo.isOpenedReward && marchOriginVo.surveyRewardId != 0 && tmpStatus != 8 && tmpStatus != 7)//reward
			{
				btn_speedup.SetVisible(false);
				
				
				btn_recall.clickParam = "OPENREWARD";
				btn_recall.txt = KBN.Datas.getArString("Common.CollectBtn");
				
				
				btn_recall.rect.width = buttonDefaultWidth;
				btn_recall.rect.x = (rect.width - btn_recall.rect.width) / 2;
			}
			else if(tmpStatus == 8 || tmpStatus == 7)
			{
				btn_recall.SetVisible(false);
				
				
				btn_speedup.clickParam = "SPEEDUP";
				btn_speedup.txt = KBN.Datas.getArString("Common.Speedup");
				
				btn_speedup.rect.width = buttonDefaultWidth;
				btn_speedup.rect.x = (rect.width - btn_speedup.rect.width) / 2;
			}
			else
			{
				btn_recall.clickParam = "RECALL";
				btn_recall.txt = KBN.Datas.getArString("Common.Recall");
				
				btn_speedup.changeToBlueNew();
				btn_speedup.clickParam = "SURVEY";
				btn_speedup.txt = KBN.Datas.getArString("Common.SurveyBtn");
				
				// The survey button stays visible only when the survey feature is open and the
				// target tile is conquered wilderness.
				if(!March.instance().isSurveyOpen() || !WildernessMgr.instance().isConquedWild( KBN._Global.INT32( march["toXCoord"].Value ), KBN._Global.INT32( march["toYCoord"].Value )))
				{
					btn_speedup.SetVisible(false);
				}
			}
		}else
		{
			// Outside surveys, recall is offered only in status 2, where speedup becomes the
			// survey action; any other status leaves a single centred speedup button.
			btn_recall.SetVisible(tmpStatus == 2);//if running, visible
			btn_speedup.SetVisible(true);
			
			
			
			btn_recall.clickParam = "RECALL";
			btn_recall.txt = KBN.Datas.getArString("Common.Recall");
			
			if(tmpStatus == 2)//running, survery enable. can stop
			{
				btn_speedup.changeToBlueNew();
				btn_speedup.clickParam = "SURVEY";
				btn_speedup.txt = KBN.Datas.getArString("Common.SurveyBtn");
				
				if(!March.instance().isSurveyOpen() || !WildernessMgr.instance().isConquedWild( KBN._Global.INT32( march["toXCoord"].Value ), KBN._Global.INT32( march["toYCoord"].Value )))
				{
					btn_speedup.SetVisible(false);
				}
			}else{
				btn_speedup.clickParam = "SPEEDUP";
				btn_speedup.txt = KBN.Datas.getArString("Common.Speedup");
				
				btn_speedup.rect.width = buttonDefaultWidth;
				btn_speedup.rect.x = (rect.width - btn_speedup.rect.width)/2;
			}
			
		}
		
	}
	
	/// <summary>
	/// Every click resolves the live MarchVO by march id and city. If it no longer exists, the menu
	/// closes and nothing else runs.
	/// </summary>
	public virtual void buttonHandler(object clickParam)
	{
		MarchVO marchSo;
		
		
		
		if(rmvo != null)
		{
			marchSo = March.instance().getMarchWithCityId(rmvo.marchId, rmvo.cityId);
		}
		else
		{
			marchSo = March.instance().getMarchWithCityId(KBN._Global.INT32( wildTroop.marchId ), KBN._Global.INT32(wildTroop.fromCityId));
		}
		
		
		if(marchSo == null)
		{
			MenuMgr.getInstance().PopMenu("");
			return;
		}
		
		switch (Convert.ToString(clickParam)) 
		{
			case "STOP":
				// The survey is cancelled only after the user confirms; confirming also closes the
				// dialog and the menu.
				ConfirmDialog confirm = MenuMgr.getInstance().getConfirmDialog();
				confirm.setLayout(600, 320);
				confirm.setContentRect(70,75,0,140);
				confirm.setButtonText(KBN.Datas.getArString("Common.Confirm"),KBN.Datas.getArString("Common.Close_Button"));
				
				MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString("MessagesModal.CancelSurvey"), String.Empty, delegate(object param) {
					March.instance().cancelSurvey(marchSo, marchSo.marchId, marchSo.marchType, marchSo.cityId, null);
					confirm.close();
					MenuMgr.getInstance().PopMenu("");
				}, null);
				break;

			case "SURVEY":
				// Failures are routed to March's surveyError handler.
				March.instance().startSurvey( marchSo, marchSo.marchId, marchSo.marchType, marchSo.cityId, new Callback<HashObject>(March.instance().surveyError));

				MenuMgr.getInstance().PopMenu("");
				
				break;
			case "OPENREWARD":
				
				March.instance().openSurveyReward( marchSo, marchSo.marchId, marchSo.marchType, marchSo.cityId, new Callback<HashObject>(March.instance().surveyError));
				
				MenuMgr.getInstance().PopMenu("");
				
				break;
			
			case "BACK":
				nc.pop();
				break;
				
			case "SPEEDUP":
				
				MenuMgr.getInstance().PopMenu("");
				
				// Type 20 refreshes its info and opens the collect speedup menu with rmvo; every
				// other march opens the generic SpeedUpMenu with the live march.
				if(rmvo != null && rmvo.marchType == 20)
				{
					RallyPoint.instance().viewMarch(rmvo.marchId, new Callback<HashObject>(updateData));//query march from server
					MenuMgr.getInstance().PushMenu("CollectSpeedUpMenu", rmvo, "trans_zoomComp");
				}
				else
				{
					MenuMgr.getInstance().PushMenu("SpeedUpMenu", marchSo, "trans_zoomComp");
				}
				break;
				
			case "RECALL":
				// Clearing the cache makes the next didShowed query the server again. recall_back
				// flags a wild troop for removal and pops the navigator.
				RallyPoint.instance().recall(marchId, marchType, fromCityId, new Callback<object>(recall_back));
				
				if(rmvo != null)
					rmvo.c_marchInfo = null;
				
				if(wildTroop != null)
					wildTroop.c_marchInfo = null;
				
				break;
		}
	}
	
	protected virtual void recall_back(object result)
	{
		if(wildTroop != null)
			wildTroop.c_willBeRemoved = true;
		nc.pop();
	}
	
	public virtual Attack.TileTroopInfo getTileTroopInfo()
	{
		return wildTroop;
	}
	
	
	public virtual void Clear() {
		scroll_troop.Clear();
	}
	
	/// <summary>
	/// Adapts an Action to ICallable, passing the first argument cast to T, or null when it is
	/// absent or of another type; the return value is always null.
	/// </summary>
	private sealed class Callback<T> : ICallable where T : class
	{
		private readonly Action<T> action;
		
		public Callback(Action<T> action)
		{
			this.action = action;
		}
		
		public object Call(object[] args)
		{
			action(args != null && args.Length > 0 ? args[0] as T : null);
			return null;
		}
	}
	
}

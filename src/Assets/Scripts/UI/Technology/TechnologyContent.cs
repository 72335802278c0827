/*
 * Builds the detail panel for one technology and picks the action area below it. updateData takes
 * a TechVO, shows its requirements, and sets cur_statuc_con to one of four containers: researching
 * in another city, already queued here, requirements met, or instant purchase only. Draw then
 * renders that container and refreshes the time labels every frame from the research queue. The
 * four action buttons all route to buttonHandler, keyed by their clickParam strings.
 * setWaitingFlagTrue makes the next updateData that finds the queue empty start the upgrade
 * automatically.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TechnologyContent : UIObject {
	public Button btn_back;
	public Label l_title, l_icon, l_description;
	public ComposedUIObj status_con1;
	public Button btn_research;
	public Label l_cm_time;
	
	public ComposedUIObj status_con2;
	public Button btn_cancel, btn_speedup;
	
	public Button btn_instantResearch;
	public Label l_up_status, l_up_time, l_price;
	public SaleComponent sc_l_saleComp;
	public ComposedUIObj status_con3;
	public Label l_notmet, l_bg;
	
	public ComposedUIObj status_con4;
	public Label l_instanttip;
	
	/// <summary>
	/// Template for the requirement panel; Init clones it into requirecon, and Clear destroys only
	/// that clone.
	/// </summary>
	public RequireContent clone_requirecon;
	protected RequireContent requirecon;
	
	public ComposedUIObj cur_statuc_con;
	
	/// <summary>
	/// Called with no arguments when the back button is clicked; see onClick.
	/// </summary>
	public Boo.Lang.ICallable f_click_callBack;
	
	/// <summary>
	/// include Requirement var
	/// </summary>
	protected UnityScript.Lang.Array requirements;
	protected TechVO tvo;
	public static string ACTION_RESEARCH = "research";
	public static string ACTION_CANCEL = "cancel";
	public static string ACTION_SPEEDUP = "speed_up";
	public static string ACTION_INSTANT = "Instant";
	public static string ACTION_RESEARCH_PREVIOUS = "previous_research";
	
	protected bool req_ok;
	
	/// <summary>
	/// Set by setWaitingFlagTrue and consumed in updateData once the city's research queue is
	/// empty.
	/// </summary>
	private bool isWaitingTech = false;
	
	/// <summary>
	/// Adapts playEndSound to the ICallable that instantResearch expects as its completion
	/// callback.
	/// </summary>
	private class EndSoundCallable : Boo.Lang.ICallable
	{
		private readonly TechnologyContent owner;
		
		public EndSoundCallable(TechnologyContent owner)
		{
			this.owner = owner;
		}
		
		public object Call(object[] args)
		{
			owner.playEndSound();
			return null;
		}
	}
	
	// initializer
	public override void Init ()
	{
		requirecon = (RequireContent)Instantiate(clone_requirecon);
		requirecon.rect.y = 255;
		sc_l_saleComp.Init();
		
		// clickParam is what buttonHandler compares against; updateData may later swap
		// btn_research's value to ACTION_RESEARCH_PREVIOUS.
		btn_research.clickParam = ACTION_RESEARCH;
		btn_speedup.clickParam = ACTION_SPEEDUP;
		btn_cancel.clickParam = ACTION_CANCEL;
		btn_instantResearch.clickParam = ACTION_INSTANT;
		btn_research.OnClick = new System.Action<object>(buttonHandler);
		btn_cancel.OnClick = new System.Action<object>(buttonHandler);
		btn_speedup.OnClick = new System.Action<object>(buttonHandler);
		btn_instantResearch.OnClick = new System.Action<object>(buttonHandler);
		
		btn_cancel.txt = KBN.Datas.getArString("Common.Cancel");
		btn_speedup.txt = KBN.Datas.getArString("Common.Speedup");
		btn_research.txt = KBN.Datas.getArString("Common.Research");
		btn_instantResearch.txt = KBN.Datas.getArString("OpenAcademy.InstantResearch");
		
		requirecon.Init();
		l_up_status.SetVisible(false);
		btn_cancel.SetVisible(false);
		l_icon.useTile = true;
		isWaitingTech = false;

		if(KBN._Global.IsLargeResolution()){
			btn_back.rect.width = 62;
		}else if(KBN._Global.isIphoneX()){
			btn_back.rect.width = 85;
		}else {
			btn_back.rect.width = 75;
		}
		btn_back.rect.height = 64;
	}
	
	public override void Update()
	{
		requirecon.Update();
	}

	// draw logic
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		btn_back.Draw();
		l_title.Draw();
		l_icon.Draw();
		l_description.Draw();
		// queueStatus is set only while this technology heads the queue, so the remaining-time
		// label counts down live.
		if (tvo!=null&&tvo.queueStatus != null)
		{
			l_up_time.txt = KBN.Datas.getArString("Common.TimeRemining") + KBN._Global.timeFormatStr(tvo.queueStatus.timeRemaining);
		}
		else
		{
			// Otherwise, if another item holds the queue, l_cm_time is overwritten with when the
			// queue frees up, replacing the research time set in updateData.
			int cityId = GameMain.instance().getCurCityId();
			Research.ResearchQueueElement qitem = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, cityId);
			if (qitem != null) l_cm_time.txt = KBN.Datas.getArString("ModalBuild.AvailableTime") + KBN._Global.timeFormatStrPlus(qitem.timeRemaining);
		}
		if(cur_statuc_con) cur_statuc_con.Draw();
		requirecon.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void setWaitingFlagTrue()
	{
		isWaitingTech = true;
	}
	
	public override void updateData(object param)
	{
		// The back handler is rebound on every update, so it holds even before any TechVO arrives.
		btn_back.OnClick = new System.Action<object>(onClick);
		// A falsy param keeps the previous tvo, so calling with null just refreshes the current
		// technology.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(param)) tvo = param as TechVO;
		if(tvo == null) return;
		requirements = Research.instance().getTechnologyRequirements(tvo);
		requirecon.showRequire((Requirement[])requirements.ToBuiltin(typeof(Requirement)));
		
		// need_time is recomputed on every update from tid and level, not taken from the incoming
		// object.
		tvo.need_time = Research.getResearchAloneTime(tvo.tid, tvo.level);
		
		HashObject seed = GameMain.instance().getSeed();
		
		l_description.txt = tvo.description;
		l_title.txt = tvo.name + " (" + KBN.Datas.getArString("Common.Lv") + tvo.level + ")";
		l_cm_time.txt = KBN.Datas.getArString("Common.Time") + ":" + KBN._Global.timeFormatStr(tvo.need_time);
		l_icon.tile = TextureMgr.instance().ResearchSpt().GetTile(tvo.texturePath);
		req_ok = requirecon.req_ok;
		
		float tmpSale = KBN._Global.FLOAT(seed["buyUpgradeRateTech"].Value);
		HashObject rateSale = seed["upgradeRate"];
		// Discounted gem price, rounded up using four-decimal fixed point. For example, gold 33
		// with sale 0.75 gives 33*7500+9999 = 257499, and 257499/10000 = 25, which is the ceiling
		// of 24.75.
		int tmpTimeceil = KBN._Global.INT32(Research.instance().getInstantResearchGold(tvo.tid, tvo.level) * KBN._Global.INT32(tmpSale * 10000) + 9999) / 10000;
		int initialPrice = (int)Research.instance().getInstantResearchGold(tvo.tid, tvo.level);
		l_price.txt = string.Empty + tmpTimeceil;
		btn_instantResearch.txt = KBN.Datas.getArString("OpenAcademy.InstantResearch");
		// The check compares against the localized name. Technology t6 tops out at level 11 and
		// all others at 10, so the requirement list is hidden once the cap is reached.
		if(tvo.name == KBN.Datas.getArString("techName.t6")) requirecon.SetVisible(tvo.level < 11);
		else requirecon.SetVisible(tvo.level < 10);

		int cityId = GameMain.instance().getCurCityId();
		Research.ResearchQueueElement q = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, cityId);
		bool isOtherCityResearching = Research.instance().otherCityIsResearching(tvo.tid);
		
		// queueStatus is cleared on each update and set again only in the "queued here" branch.
		tvo.queueStatus=null;
		if(isOtherCityResearching)
		{
			cur_statuc_con = status_con3;
			setStatusConData(5);
		}
		else if(q != null && q.id == tvo.tid)
		{
				cur_statuc_con = status_con2;
				setStatusConData (2);
				tvo.queueStatus = q;
		}
		else if(req_ok)
		{
			// If directbuyType is missing or 0, the button is greyed while the queue is busy.
			// Either way it is rebound to finish the queued item instead of starting a new one.
			int curRSC_IsFree = 0;
			
			btn_research.SetVisible(true);
			btn_research.changeToBlueNew();

			if(q != null) 
			{
				if(!System.Object.ReferenceEquals(seed["directbuyType"],null))
					curRSC_IsFree = KBN._Global.INT32(seed["directbuyType"]);
				
				if(curRSC_IsFree == 0)
					btn_research.changeToGreyNew();

				btn_research.clickParam = ACTION_RESEARCH_PREVIOUS;
				// The time label is restyled in both branches because the same label object
				// persists across updates.
				l_cm_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFB3C48");
			}
			else
			{
				btn_research.clickParam = ACTION_RESEARCH;
				l_cm_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFFFFFF");
			}
			
			cur_statuc_con = status_con1;
			btn_research.rect.x = 115;
			
			// Instant research is offered only when the queue is empty and the player is allowed
			// to buy instant actions.
			if(Player.getInstance().CanBuyInstantBuildOrResearch && q == null)
			{
				btn_instantResearch.SetVisible(true);
				btn_instantResearch.changeToGreenNew();
				resetSaleComponent(rateSale, initialPrice, tmpTimeceil);
			}
			else
			{
				btn_instantResearch.SetVisible(false);
				l_price.SetVisible(false);
				sc_l_saleComp.SetVisible(false);
			}
			
			// Labels are positioned relative to their buttons so that they stay aligned if the
			// buttons move.
			l_cm_time.rect.x = btn_research.rect.x + 4;
			l_price.rect.x = btn_instantResearch.rect.x;
			sc_l_saleComp.rect.x = btn_instantResearch.rect.x + 2;
			
			//6 is the highest wall research
			if(tvo.name!= KBN.Datas.getArString("techName.t6") && tvo.level == 10)
			{
				btn_instantResearch.SetVisible(false);
				l_price.SetVisible(false);
				sc_l_saleComp.SetVisible(false);
				cur_statuc_con = status_con3;
				setStatusConData (3);
			}
			else
			{
				setStatusConData (1);
			}
		}
		else if (Utility.instance().checkInstantRequire(requirements.ToBuiltin(typeof(Requirement))) && Player.getInstance().CanBuyInstantBuildOrResearch && q == null)
		{	
			btn_research.rect.x = 115;
			btn_instantResearch.txt = KBN.Datas.getArString("ModalBuild.InstantUpgrade");
			btn_instantResearch.SetVisible(true);
			btn_instantResearch.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
			btn_instantResearch.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
			var initialGroldPrice = Research.instance().getInstantResearchGold(tvo.tid, tvo.level);
			
			var resGems = Utility.instance().calResouceToGems("t", (Requirement[])requirements.ToBuiltin(typeof(Requirement)), tvo.level, tvo.tid);
			// The discounted total is the rounded-up gold price plus the rounded-up discounted
			// resource gems. For example, gold 40, resGems 10.2 and sale 0.5 give 20 + ceil(5.1) =
			// 26, against an original 40 + ceil(10.2) = 51.
			var tmpGemsPriceWithSale = (int)(KBN._Global.INT32(initialGroldPrice * KBN._Global.INT32(tmpSale * 10000) + 9999)/10000 + Mathf.Ceil((resGems * tmpSale)));
			var tmpSaleInitial = (int)(initialGroldPrice + Mathf.Ceil(resGems));
			resetSaleComponent(rateSale, tmpSaleInitial, tmpGemsPriceWithSale);
			
			l_cm_time.rect.x = btn_research.rect.x + 4;
			l_price.rect.x = btn_instantResearch.rect.x;
			sc_l_saleComp.rect.x = btn_instantResearch.rect.x + 2;
			
			//6 is the highest wall research
			if(tvo.name!= KBN.Datas.getArString("techName.t6") && tvo.level == 10)
			{
				btn_instantResearch.SetVisible(false);
				l_price.SetVisible(false);
				sc_l_saleComp.SetVisible(false);
				cur_statuc_con = status_con3;
				setStatusConData (3);
			}
			else
			{
				l_instanttip.txt = KBN.Datas.getArString("ModalBuild.InstantDesc");
				cur_statuc_con = status_con4;	
			}
		}
		else
		{
			btn_instantResearch.SetVisible(false);
			l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(false);
			cur_statuc_con = status_con3;
			setStatusConData (3);		
		}
		
		if(sc_l_saleComp.gethasCutSale()) sc_l_saleComp.cutTimeLeftLabel();
		
		// This completes a research that was requested while the queue was busy: once the queue is
		// empty, the next level is started and the flag is reset.
		if(q == null && isWaitingTech) 
		{
			Research.instance().upgrade(tvo.tid, tvo.level+1);
			isWaitingTech = false;
		}
	}
	
	
	public override void FixedUpdate()
	{
		// The sale component is ticked only while a timed sale is active.
		if(sc_l_saleComp.gethasCutSale())
			sc_l_saleComp.Update();
	}
	
	/// <summary>
	/// If the seed's research rate entry has isShow equal to 1, the sale component shows the
	/// original and discounted prices with the sale's start and end times. Otherwise the plain
	/// price label shows the discounted price. In both cases the shown control is visible only if
	/// instant buying is allowed.
	/// </summary>
	void resetSaleComponent(HashObject rateSale, int initialPrice, int tmpTimeceil)
	{
		var getUserInfoArr = Player.getInstance().CanBuyInstantBuildOrResearch;
		if (!System.Object.ReferenceEquals(rateSale,null) && rateSale["research"]!=null && rateSale["research"]["isShow"] != null && KBN._Global.INT32(rateSale["research"]["isShow"]) == 1)
		{
			sc_l_saleComp.setData(initialPrice, tmpTimeceil, KBN._Global.INT64(rateSale["research"]["startTime"]), KBN._Global.INT64(rateSale["research"]["endTime"]),1,false);
			l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(getUserInfoArr);
		}
		else
		{
			l_price.SetVisible(getUserInfoArr);
			sc_l_saleComp.SetVisible(false);
			l_price.txt = string.Empty + tmpTimeceil;
		}
	}
	
	/// <summary>
	/// Sets only the message text of the chosen container. Index 1 needs no text, and any unknown
	/// index changes nothing.
	/// </summary>
	protected override void setStatusConData(int conIndex)
	{
		switch(conIndex)
		{
		case 1:
			break;
		case 2:
			l_up_status.txt = KBN.Datas.getArString("OpenAcademy.CurrentlyResearching");
			break;
		// Case 3 has two meanings: "top level" at the cap (11 for t6, 10 for the rest) and
		// "requirements not met" in every other case.
		case 3:
			//6 is the highest wall research
			if(tvo!=null && tvo.level == 10 && tvo.name != KBN.Datas.getArString("techName.t6"))
			{
				l_notmet.txt = KBN.Datas.getArString("BuildingModal.TopLevel");
			}
			else  if(tvo!=null && tvo.level == 11&& tvo.name == KBN.Datas.getArString("techName.t6"))
			{
				l_notmet.txt = KBN.Datas.getArString("BuildingModal.TopLevel");
			}
			else
			{
				l_notmet.txt = KBN.Datas.getArString("OpenAcademy.ReqNotMet");
			}			
			break;
		case 4:
			l_notmet.txt = KBN.Datas.getArString("OpenAcademy.ReseachAtOneTime");
			break;
		case 5:
			l_notmet.txt = KBN.Datas.getArString("OpenAcademy.ReseachAtOtherCity");
			break;
		default:break;
		}
	}

	// handler onclick
	protected override void buttonHandler(object param)
	{
		if(param == ACTION_RESEARCH)
		{
			Research.instance().upgrade(tvo.tid, tvo.level + 1);
		}
		else if(param == ACTION_CANCEL)
		{
		}
		else if(param == ACTION_SPEEDUP)
		{
			int cityId = GameMain.instance().getCurCityId();
			Research.ResearchQueueElement qitem = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, cityId);
			MenuMgr.getInstance().PushMenu("SpeedUpMenu", qitem, "trans_zoomComp");
		}
		else if(param == ACTION_INSTANT)
		{	
			float gems = 0;
			// Gems for missing resources are added only when those resources can be bought
			// instantly; otherwise 0 is passed.
			if(Utility.instance().checkInstantRequire(requirements)) gems = Utility.instance().calResouceToGems("t", (Requirement[])requirements.ToBuiltin(typeof(Requirement)), tvo.level, tvo.tid);
			Research.instance().instantResearch(tvo.tid, tvo.level + 1, new EndSoundCallable(this), requirements, gems);
		}
		else if(param == ACTION_RESEARCH_PREVIOUS)
		{
			// Finishes the item that currently blocks the queue, priced as a speed-up of its
			// remaining time.
			var cityId = GameMain.instance().getCurCityId();
			var qitem = Research.instance().getItemAtQueue(0, cityId);
			var gems = SpeedUp.instance().getTotalGemCost((int)qitem.timeRemaining);
			Utility.instance().instantFinishPreQueue( qitem, gems, SpeedUp.PLAYER_ACTION_RESEARCH);
		}
		else{}
	}
	
	void playEndSound()
	{
		// Invoke looks the method up by name, so renaming playSound would silently stop the sound.
		// The 1.5 s delay follows the completion callback.
		Invoke("playSound", 1.5f);
	}
	
	void playSound()
	{
		SoundMgr.instance().PlayEffect("end_construction", "Audio/");
	}
	
	void onClick(object param)
	{
		if(f_click_callBack != null)
		{
			f_click_callBack.Call(new object[0]);
		}
	}
	
	// destructor
	public override void Clear ()
	{
		requirecon.Clear();
		TryDestroy(requirecon);
	}
	
	/// <summary>
	/// Unlike Clear, this keeps the cloned panel alive so that it can be reused.
	/// </summary>
	public override void ClearScrollListOfRequireCon(){
		requirecon.Clear();
	}
}

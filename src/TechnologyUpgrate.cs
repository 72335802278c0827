/*
 * Shows a technology's details in a popup and offers the research actions that fit its state.
 * OnPush passes the TechnologyInfo to SetData. SetData hides everything with allHide, fills the
 * texts and level values (via SetMightValue), then turns on only the buttons and notices that
 * match the level, unlock state, requirements and research queue. DrawItem runs every frame and
 * refreshes the queue-time texts. handleNotification re-runs SetData when research completes. The
 * isWaitingTech flag makes a later SetData start the upgrade once the queue has room. Clear
 * destroys the requirement panel copy on pop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TechnologyUpgrate : PopMenu
{
	
	public Button btnResearch;
	public Button btnInstant;
	public Button btnSpeedUp;
	public Button btnCancel;
	public Label titleLabel;
	public Label description;
	public Label skillIcon;
	public Label upTime;
	public Label cmTime;
	public Label time;
	public Label oldTime;
	public Label timeIcon;
	public Label price;
	public Label notMet;
	public ProgressBarWithBg progressBar;
	public Label skillLevel;

	public Label techBg;
	public Label l_curLevel;
	public Label l_nextLevel;
	public Label l_curLevelValue;
	public Label l_curNextLevelValue;
	public Label l_curMignt;
	public Label l_nextMight;
	public Label l_curMightValue;
	public Label l_nextMightValue;
	
	public TechnologyRequireContent requireContentClone;
	public TechnologyRequireContent requireContent;
	public TechnologyInfo tech;

	[NonSerialized]
	static TechnologyUpgrate instance = null;
	private bool isWaitingTech = false;//2013.7.8新增变量，用来表示是否等待科技队列空出来

	/// <summary>
	/// Stored in btnResearch.clickParam; handleResearch compares against it with object.Equals to
	/// choose between upgrading and finishing the queued item.
	/// </summary>
	[NonSerialized]
	public static string ACTION_RESEARCH = "research";

	[NonSerialized]
	public static string ACTION_RESEARCH_PREVIOUS = "previous_research";

	public static TechnologyUpgrate getInstance(){
		return instance;
	}

	/// <summary>
	/// btnResearch gets an Action&lt;object&gt; so its clickParam reaches handleResearch. The other
	/// buttons take no parameter. requireContent is a new object instantiated from
	/// requireContentClone, and Clear destroys it later.
	/// </summary>
	public override void Init(){
		base.Init();
		instance = this;
		
		this.btnResearch.OnClick = new Action<object>(handleResearch);
		this.btnInstant.OnClick = new Action(handleInstant);
		this.btnCancel.OnClick = new Action(handleCancel);
		this.btnSpeedUp.OnClick = new Action(handleSpeedUp);
		
		this.btnCancel.txt =  KBN.Datas.getArString("Common.Cancel");
		this.btnSpeedUp.txt =  KBN.Datas.getArString("Common.Speedup");
		this.btnResearch.txt =  KBN.Datas.getArString("Common.Research");
		this.btnInstant.txt =  KBN.Datas.getArString("OpenAcademy.InstantResearch");
		
		requireContent = (TechnologyRequireContent)UnityEngine.Object.Instantiate(requireContentClone);
		requireContent.Init();
		
		progressBar.Init();
		progressBar.thumb.setBackground("payment_Progressbar_Orange",TextureType.DECORATION);
		progressBar.SetBg("pvpbuilding_hpmeter",TextureType.MAP17D3A_UI);
		
		skillIcon.tile = TextureMgr.instance().GetTechSkillSpt().GetTile(null);
		skillIcon.useTile = true;
		
		isWaitingTech = false;//2013.7.8新增，默认为不等待状态
	}
	
	/// <summary>
	/// The next SetData that finds the queue not full, with the technology below max level, sends
	/// the upgrade request and clears the flag.
	/// </summary>
	public override void setWaitingFlagTrue(){//2013.8.30增加，用来外部设置这个类的等待队列状态
		isWaitingTech = true;
	}

	public override void OnPush(object param){
		base.OnPush(param);

		TechnologyInfo temp = param as TechnologyInfo;
		SetData(temp);
	}

	public override void OnPop()
	{
		base.OnPop();
		
		Clear();
	}
	
	/// <summary>
	/// The effect index comes from getEffectIndex(skillID, 1). Indexes 1-4 show a plain number as a
	/// percent. Otherwise the text after the first '_' is divided by 100, so "x_250" shows "+2.5%".
	/// Indexes 5, 12 and 27-30 show the strings as they are. Any other index parses the current and
	/// next strings as floats divided by 100, so "150" shows "+1.5%".
	/// </summary>
	public override void SetMightValue(){
		this.l_curLevel.txt = KBN.Datas.getArString("TechModal.Lv") + tech.curLevel + ":";
		this.l_nextLevel.txt = KBN.Datas.getArString("TechModal.NextLv") + ":";
		this.l_curMignt.txt = KBN.Datas.getArString("TechModal.Might") + ":";
		this.l_nextMight.txt = KBN.Datas.getArString("TechModal.Might") + ":";
		
		this.l_curMightValue.txt = "+" + Technology.instance().getMightValue(tech.skillID, tech.curLevel);
		this.l_nextMightValue.txt = "+" + Technology.instance().getMightValue(tech.skillID, tech.curLevel+1);
		
		int effectIndex = Technology.instance().getEffectIndex(tech.skillID,1);
		string curV = Technology.instance().getEffectString(tech.skillID, tech.curLevel,effectIndex);
		string nextV = Technology.instance().getEffectString(tech.skillID, tech.curLevel+1,effectIndex);
		switch(effectIndex){
		case 1:
		case 2:
		case 3:
		case 4:
			if(curV != string.Empty && KBN._Global.IsNumber(curV)){
				this.l_curLevelValue.txt = "+" + curV + "%";
				this.l_curNextLevelValue.txt = "+" +  nextV + "%";
			}else{
				if(curV != string.Empty){
					string[] arrCurV = curV.Split("_"[0]);
					// With fewer than two parts the label keeps whatever text it had before.
					if(arrCurV.Length > 1){
						string curValue = arrCurV[1];
						float floatValue = KBN._Global.FLOAT(curValue)/100;
						this.l_curLevelValue.txt = "+" + floatValue + "%";
					}
				}

				if(nextV != string.Empty){
					string[] arrCurV = nextV.Split("_"[0]);
					if(arrCurV.Length > 1){
						string curValue = arrCurV[1];
						float floatValue = KBN._Global.FLOAT(curValue)/100;
						this.l_curNextLevelValue.txt = "+" + floatValue + "%";
					}
				}
			}
			break;
		case 12://EffectString.research_speed
		case 5://"queue_time_speed_up":
		case 27://"all_troops_capacity":
		case 28:// "deposit_protect":
		case 29:// "heal_304":
		case 30:// "search_hero":
			this.l_curLevelValue.txt ="+" +  curV.ToString();
			this.l_curNextLevelValue.txt = "+" +  nextV.ToString();
			break;
		default:
			float percentNextV = KBN._Global.FLOAT(curV)/100;
			float percentCurV = KBN._Global.FLOAT(nextV)/100;
			this.l_curLevelValue.txt = "+" + percentNextV +"%";
			this.l_curNextLevelValue.txt = "+" + percentCurV +"%";
			break;
		}
		
		//判断是否是满级
		if(tech.curLevel == tech.maxLevel){
			l_nextLevel.SetVisible(false);
			l_curNextLevelValue.SetVisible(false);
			l_nextMight.SetVisible(false);
			l_nextMightValue.SetVisible(false);
		}else{
			l_nextLevel.SetVisible(true);
			l_curNextLevelValue.SetVisible(true);
			l_nextMight.SetVisible(true);
			l_nextMightValue.SetVisible(true);
		}
		
		// Level 0 replaces the current values with zero, using the same plain or percent form as
		// the effect groups above.
		if(tech.curLevel == 0){
			switch(effectIndex){
			case 12://EffectString.research_speed
			case 5://"queue_time_speed_up":
			case 27://"all_troops_capacity":
			case 28:// "deposit_protect":
			case 29:// "heal_304":
			case 30:// "search_hero":
				this.l_curLevelValue.txt ="+0";
				this.l_curMightValue.txt = "+0";
				break;
			default:
				this.l_curLevelValue.txt = "+0%";
				this.l_curMightValue.txt = "+0";
				break;
			}
		}
	}

	public override void SetData(TechnologyInfo temp){
		// allHide runs first so every call starts from the default visibility, positions, texts
		// and click parameter. The branches below only turn things on or move them.
		allHide();
		tech = temp;
		if(tech == null){
			return ;
		}

		this.titleLabel.txt = tech.name;
		this.description.txt = tech.dicscribe;
		this.skillLevel.txt = "Lv";
		progressBar.SetValue(tech.curLevel, tech.maxLevel);

		skillIcon.tile = TextureMgr.instance().GetTechSkillSpt().GetTile(null);
		skillIcon.tile.name = tech.icon;

		SetMightValue();

		// At or above max level only the TopLevel notice is shown, moved to y 195 with a
		// background. allHide puts it back at y 560 with no background.
		if (tech.curLevel >= tech.maxLevel)
		{
			notMet.SetVisible(true);
			notMet.txt = KBN.Datas.getArString("BuildingModal.TopLevel");
			notMet.rect.y = 195;
			notMet.SetNormalTxtColor(FontColor.DarkRed);
			notMet.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup_scroll_background", TextureType.DECORATION);
		}
		else
		{
			this.cmTime.txt = KBN.Datas.getArString("Common.Time")+":"+KBN._Global.timeFormatStr(tech.time);
			
			cmTime.rect.x = 60f;
			cmTime.SetNormalTxtColor(FontColor.DarkGreen);

			HashObject seed = GameMain.instance().getSeed();
			float buyUpgradeRate = KBN._Global.FLOAT(seed["buyUpgradeRateTech"].Value);
			int gems = Technology.instance().getInstantTechnologyGems(tech.time);
			// Adding 9999 before the integer division by 10000 rounds gems × rate up. With gems 51
			// and rate 0.8: 51 × 8000 + 9999 = 417999, divided by 10000 gives 41 (51 × 0.8 =
			// 40.8).
			int buyGems = (KBN._Global.INT32(gems*KBN._Global.INT32(buyUpgradeRate*10000)+9999))/10000;
			price.txt = string.Empty + buyGems;
			if(tech.isUnlock)
			{ 
				// showRequire must run before req_ok is read, since the flag is taken from the
				// panel right after it.
				requireContent.showRequire(tech.requirements.ToArray());
				bool reqOk = requireContent.req_ok;
				bool isFull = Technology.instance().isTechnologyQueueFull();
				
				//判断科技队列是否有此科技在研究
				QueueItem queueItem = Technology.instance().getTechnologyQueueById(tech.skillID);
				// Cases are tried in order: already in the queue shows speed-up; requirements met
				// with a full queue reuses the research button to finish the queued item;
				// requirements met with room shows research and instant; unmet with a full queue
				// shows a notice; otherwise an instant upgrade may be offered.
				if(queueItem != null){//说明此科技在队列中有其队列
					btnSpeedUp.SetVisible(true);
					upTime.SetVisible(true);
				}else if(reqOk)
				{
					if(isFull)
					{
						int curType = 0;
						btnResearch.SetVisible(true);
						// With no directbuyType in the seed, curType stays 0 and the button is
						// greyed.
						if(seed["directbuyType"] != null)
							curType = KBN._Global.INT32(seed["directbuyType"]);
						if(curType == 0)
							btnResearch.changeToGreyNew();
						btnResearch.clickParam = ACTION_RESEARCH_PREVIOUS;
						btnResearch.rect.x = 187;
						cmTime.SetNormalTxtColor(FontColor.DarkRed);
						cmTime.rect.x = 184;
						cmTime.SetVisible(true);
					}else{
						// the flag isFull to check the queue is full
						// if not only the upgrade button
						btnResearch.SetVisible(true);
						btnInstant.SetVisible(true);
						price.SetVisible(true);
						// If the time differs from oldTime, the old and new times are both shown;
						// otherwise only cmTime is shown.
						if(tech.time != tech.oldTime)
						{
							time.SetVisible(true);
							oldTime.SetVisible(true);
							timeIcon.SetVisible(true);
							timeIcon.txt = KBN.Datas.getArString("Common.Time")+":";
							oldTime.txt = KBN._Global.timeFormatStr(tech.oldTime);
							time.txt = KBN._Global.timeFormatStr(tech.time);
						}else{
						cmTime.SetVisible(true);
						}
					}
				}else if(isFull)
				{
					// if the queue is full draw notMet tip
					notMet.SetVisible(true);
					notMet.txt = KBN.Datas.getArString("OpenAcademy.ReqNotMet");
				}else{
					//显示提示信息，是否可以立即完成
					if(Utility.instance().checkInstantRequire(tech.requirements) && Player.getInstance().CanBuyInstantBuildOrResearch){
						btnInstant.txt = KBN.Datas.getArString("ModalBuild.InstantUpgrade");
						btnInstant.SetVisible(true);
						btnInstant.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew",TextureType.BUTTON);
						btnInstant.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew",TextureType.BUTTON);
						btnInstant.rect.x = 187;
						price.rect.x = 167;
						
						int needGems = Technology.instance().getInstantTechnologyGems(tech.time);
						float needGems2 = Technology.instance().techCostResToGems(tech.requirements,tech.curLevel+1,tech.skillID);
						
						// The price is the rounded-up time cost plus the resource cost × rate,
						// rounded up. With needGems 50, needGems2 12.5 and rate 0.8: 40 +
						// ceil(10.0) = 50.
						int tempPrice = (int)((KBN._Global.INT32(needGems*KBN._Global.INT32(buyUpgradeRate*10000)+9999))/10000 + Mathf.Ceil(needGems2*buyUpgradeRate));
						price.txt = string.Empty + tempPrice;
						price.SetVisible(true);
					}else{
						notMet.SetVisible(true);
						notMet.txt = KBN.Datas.getArString("OpenAcademy.ReqNotMet");
					}
				}
			}else {
				//未解锁，显示提示信息
				//整合需求和解锁条件
				List<Requirement> reqs = new List<Requirement>();
				// For a locked technology the panel lists the level-1 upgrade requirements
				// followed by the unlock conditions.
				int index =0;
				//科技需求
				List<Requirement> nextReqs = Technology.instance().GetUpdateReqs(tech.skillID,1);
				for(index = 0; index<nextReqs.Count;index++)
				{
					reqs.Add(nextReqs[index]);
				} 
				//解锁条件
				for(index = 0; index<tech.unlockSkill.Count;index++)
				{
					reqs.Add(tech.unlockSkill[index]);
				}
				requireContent.showRequire(reqs.ToArray());
				notMet.SetVisible(true);
				notMet.txt = KBN.Datas.getArString("TechModal.Unlock");
			}
			// The waiting flag is only consumed here, in the below-max branch; at max level it
			// stays set.
			bool isFullQueue = Technology.instance().isTechnologyQueueFull();
			if(!isFullQueue && isWaitingTech){
				Technology.instance().upgradeTechnology(tech.skillID,tech.curLevel+1);
				isWaitingTech = false;
			}
		}
	}

	/// <summary>
	/// Undoes every change SetData can make. The instant button text is reset because the
	/// requirements-not-met branch changes it. The positions moved by the full-queue and
	/// instant-upgrade branches are restored, and the research button returns to blue with
	/// ACTION_RESEARCH.
	/// </summary>
	public override void allHide()
	{
		btnResearch.SetVisible(false);
		btnInstant.SetVisible(false);
		btnCancel.SetVisible(false);
		btnSpeedUp.SetVisible(false);
		
		time.SetVisible(false);
		oldTime.SetVisible(false);
		timeIcon.SetVisible(false);
		cmTime.SetVisible(false);
		upTime.SetVisible(false);
		price.SetVisible(false);
		notMet.SetVisible(false);
		notMet.rect.y = 560;
		notMet.mystyle.normal.background = null;
		notMet.SetNormalTxtColor(FontColor.DarkRed);

		this.btnCancel.txt =  KBN.Datas.getArString("Common.Cancel");
		this.btnSpeedUp.txt =  KBN.Datas.getArString("Common.Speedup");
		this.btnResearch.txt =  KBN.Datas.getArString("Common.Research");
		this.btnInstant.txt =  KBN.Datas.getArString("OpenAcademy.InstantResearch");
		btnInstant.rect.x = 315;
		price.rect.x = 298;
		btnResearch.clickParam = ACTION_RESEARCH;
		btnResearch.rect.x = 59;
		btnResearch.changeToBlueNew();
	}
	
	public override void Update()
	{
		if(requireContent != null){
			requireContent.Update();
		}
	}

	public override void DrawItem()
	{
		btnResearch.Draw();
		btnInstant.Draw();
		btnSpeedUp.Draw();
		btnCancel.Draw();
		titleLabel.Draw();
		description.Draw();
		skillIcon.Draw();
		progressBar.Draw();
		skillLevel.Draw();
		
		// The requirement panel is drawn only below max level, matching the TopLevel notice shown
		// at max.
		if(tech.curLevel < tech.maxLevel && requireContent != null)
			requireContent.Draw();

		cmTime.Draw();
		time.Draw();
		oldTime.Draw();
		timeIcon.Draw();
		upTime.Draw();
		price.Draw();
		notMet.Draw();
		
		//判断科技队列中是否有此科技
		QueueItem queueItem = Technology.instance().getTechnologyQueueById(tech.skillID);
		if(queueItem != null){//说明此科技在队列中有其队列
			// These texts are updated after upTime and cmTime were drawn, so the new value appears
			// on the next frame.
			upTime.txt = KBN.Datas.getArString("Common.TimeRemining")+KBN._Global.timeFormatStr(queueItem.timeRemaining);
		}else{
			QueueItem firstQueueItem = Technology.instance().getFirstQueue();
			if(firstQueueItem != null){
				// When this technology is not queued, cmTime shows how long until the first queued
				// item finishes.
				cmTime.txt = KBN.Datas.getArString("ModalBuild.AvailableTime") + KBN._Global.timeFormatStrPlus(firstQueueItem.timeRemaining);
			}
		}

		//drae the next level attr add
		techBg.Draw();
		
		l_curLevel.Draw();
		l_nextLevel.Draw();
		l_curLevelValue.Draw();
		l_curNextLevelValue.Draw();
		l_curMignt.Draw();
		l_nextMight.Draw();
		l_curMightValue.Draw();
		l_nextMightValue.Draw();
	}
	
	public override void handleNotification (string type,object body)
	{
		switch(type)
		{
		// The technology is reloaded by id so SetData sees the new level. If the lookup returns
		// null the popup keeps its old data.
		case "TechnologyCOMPLETE":
			TechnologyInfo temp = Technology.instance().GetTechnologySkillById(tech.skillID);
			if(temp != null){
				SetData(temp);
			}
			break;
		case "previous_progress_complete":
			isWaitingTech = true;//当科技完成后，将此值设置为true，以便等所有查询请求回来之后，再查询是否可以升级科技
			break;
		}
	}
	
	private void playEndSound(){
		// "playSound" is called by name 1.5 seconds later; handleInstant passes this method as the
		// completion callback.
		Invoke("playSound",1.5f);
	}
	
	/// <summary>
	/// ACTION_RESEARCH requests curLevel + 1. ACTION_RESEARCH_PREVIOUS finishes the first queued
	/// item for gems. If that cost reaches gemsMaxCost and the hint setting is off, a SpeedUpDialog
	/// with the price runs the callback after confirmation; otherwise it runs at once. With no
	/// queued item nothing happens.
	/// </summary>
	private void handleResearch (object param)
	{
		object type = param;
		if(object.Equals(type, ACTION_RESEARCH)){
			Technology.instance().upgradeTechnology(tech.skillID,tech.curLevel+1);
		}else if(object.Equals(type, ACTION_RESEARCH_PREVIOUS)){

			QueueItem item = Technology.instance().getFirstQueue();
		   if (item!=null){
			   int gemCost = global::SpeedUp.instance().getTechGemCost((int)item.timeRemaining);
			   Action callBack = () => Utility.instance().instantFinishPreQueue(item,gemCost ,global::SpeedUp.PLAYER_ACTION_TECHNOLOGYTREE);
			   bool isHint = global::SpeedUp.instance().GetSpeedUpIsOpenHint();
			   if (gemCost >= GameMain.instance().gemsMaxCost() && !isHint)
			   {
					Hashtable data = new Hashtable();
					data.Add("price",gemCost);

					MenuMgr.getInstance().PushMenu("SpeedUpDialog",data,"trans_zoomComp");

					SpeedUpDialog d = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
					if(d!=null)
						d.setAction(callBack);
					
				}
				else
					callBack();
		   }
			
		}
	}
	
	private void handleInstant(){
		// When checkInstantRequire fails, no gems are added for resources, so only the time cost
		// applies on the server call.
		var needGems = !Utility.instance().checkInstantRequire(tech.requirements) ? 0 : Technology.instance().techCostResToGems(tech.requirements,tech.curLevel+1,tech.skillID);//当前等级升级到下一等级需要资源换算的消耗的宝石
		Technology.instance().instantTechnology(tech.skillID,tech.curLevel+1,new CallableAction(playEndSound),tech.requirements.ToArray(),needGems);

	}
	
	private void handleCancel(){
	}
	
	/// <summary>
	/// Opens the speed-up menu for this technology's queue item; SetData only shows this button
	/// when such an item exists.
	/// </summary>
	private void handleSpeedUp(){
		int cityId = GameMain.instance().getCurCityId();
		QueueItem queueItem = Technology.instance().getTechnologyQueueById(tech.skillID);
		MenuMgr.getInstance().PushMenu("SpeedUpMenu",queueItem,"trans_zoomComp");
	}

	public override void Clear()
	{
		// The copy is cleared and destroyed on pop; OnPush alone does not create a new one, since
		// only Init instantiates it.
		if(requireContent != null){
			requireContent.Clear();
			UIObject.TryDestroy(requireContent);
		}
	}
}

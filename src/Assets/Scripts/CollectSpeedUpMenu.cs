/*
 * Shows the countdown for one queued task, lists items that can shorten it, and offers an instant
 * gem finish and an alliance-help request. OnPush takes the QueueItem, maps its queue type to a
 * speed-up action id, and asks the shop for data. The shop then calls back one of three list
 * builders. Update runs every frame: it refreshes the time label and progress bar, re-prices
 * instant finish as the timer falls, and pops the menu once the task ends and the bar is idle.
 * Notifications refresh gems, help state and the item rows. The static marchTotalTimeMap keeps
 * each task's total duration across openings.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class CollectSpeedUpMenu : PopMenu, IEventHandler
{
	public Label separateLine1;
	public Label timeTxtLabel;
	public Label timeIconLabel;
	public PercentBar percentBar;
	public Button instantFinishBtn;
	public Button btn_allianeHelp;
	public Label l_allianceHelpCount;
	public ScrollList listView;
	public SpeedUpItem speedUpItem;
	
	public Label l_gem_label;
	public Label l_gem;
	
	/// <summary>
	/// Task being sped up, set in OnPush; nearly every other method dereferences it, so OnPush must
	/// run before Update or any callback.
	/// </summary>
	private QueueItem speedUpData;
	/// <summary>
	/// Speed-up action id picked in OnPush from the queue type. If no case matches, it keeps its
	/// previous value.
	/// </summary>
	private int typeId;
	/// <summary>
	/// Time left when the instant-finish price was last written. Update re-prices only after the
	/// time has dropped more than 60 seconds below it: 600 then 539 gives 61, so the button is
	/// rewritten and this becomes 539.
	/// </summary>
	private long onMinAgo;
	/// <summary>
	/// Rows handed to listView; rebuilt by the Set*Items builders and trimmed in place by
	/// UpdateItems.
	/// </summary>
	private UnityScript.Lang.Array data = new UnityScript.Lang.Array();
	
	/// <summary>
	/// Set by UpdateItems when the task is complete, so Update closes only after the bar's
	/// completion animation returns it to NORMAL.
	/// </summary>
	private bool isCloseAfterAnimationFinish;
	
	[System.NonSerialized]
	private static HashObject marchTotalTimeMap = new HashObject();

	public override void Init()
	{
		base.Init();
		listView.Init(speedUpItem);
		title.txt = Datas.getArString("Common.Speedup");
		separateLine1.setBackground("between line", TextureType.DECORATION);
		
		l_gem_label.txt = Datas.getArString("Common.Gems");
		l_gem_label.Init();
		l_gem_label.SetFont();
		// Places the gem amount right after its caption; the caption needs its text and font set
		// first so GetWidth measures the real string.
		l_gem.rect.x = l_gem_label.rect.x + l_gem_label.GetWidth() ;
		isCloseAfterAnimationFinish = false;
		this.btnClose.OnClick = new Action(OnCloseClick);
		this.listView.itemDelegate = this;
	}

	public override void Update()
	{
		listView.Update();
		var _timeLeft = getTimeLeft();
		// getTimeLeft goes negative once endTime passes; clamping keeps the label at zero.
		if(_timeLeft < 0) _timeLeft = 0;
		timeTxtLabel.txt = _Global.timeFormatStr(_timeLeft);
		if(speedUpData.endTime > 0 && _timeLeft > 0)
		{
			var _totalTime = getDuration(speedUpData);
			// The bar takes elapsed time, e.g. total 3600 and 900 left gives 2700.
			percentBar.update(_totalTime - _timeLeft);
			if(onMinAgo - _timeLeft > 60){
				instantFinishBtn.txt = SpeedUp.instance().getTotalGemCost((int)_timeLeft) + " " + Datas.getArString("SpeedUp.BuyInstantFinish");
				onMinAgo = _timeLeft;
			}
			// A wilderness task counts as done once its tile status is 1, even before the timer
			// ends; the id goes out with the notification.
			if(speedUpData.classType == QueueType.WILDER && (speedUpData as WildernessVO).tileStatus == 1){
				this.close();
				MenuMgr.getInstance().sendNotification("speed_wilder_ok", speedUpData.id);
			}
		}else if(!isCloseAfterAnimationFinish && percentBar.getCurBarState() == PercentBar.PercentBarState.NORMAL){
			MenuMgr.getInstance().PopMenu("CollectSpeedUpMenu");
		}
		if(isCloseAfterAnimationFinish && percentBar.getCurBarState() == PercentBar.PercentBarState.NORMAL){
			MenuMgr.getInstance().PopMenu("CollectSpeedUpMenu");
		}

		percentBar.Update();
		
		if((MenuMgr.getInstance().Chat as ChatMenu).whetherGetChat(false))
		{
			(MenuMgr.getInstance().Chat as ChatMenu).getChat(true);
		}
		
		// checkAllianceHelp clears helpNeedCheck, so this runs once per time the flag is raised.
		if(speedUpData.helpNeedCheck)
			checkAllianceHelp();
	}
	
	public override void DrawItem()
	{
		separateLine1.Draw();
		listView.Draw();
		percentBar.Draw();
		timeIconLabel.Draw();
		timeTxtLabel.Draw();
		l_gem.Draw();
		l_gem_label.Draw();
	}
	
	public override void OnPush(object p)
	{
		base.OnPush(p);
		// p must be a QueueItem; anything else leaves speedUpData null and the switch throws.
		speedUpData = p as QueueItem;
		long timeLeft;
		switch(speedUpData.classType)
		{
			case QueueType.BUILD:
				typeId = SpeedUp.PLAYER_ACTION_CONSTRUCT;
				break;

			case QueueType.RESEARCH:
				typeId = SpeedUp.PLAYER_ACTION_RESEARCH;
				break;

			case QueueType.TRAIN:
				typeId = SpeedUp.PLAYER_ACTION_TRAIN;
				break;

			case QueueType.MARCH:
				var march = speedUpData as MarchVO;
				// PVE and alliance-boss marches share the PVE action; collect and carmot marches
				// get their own ids so the callback below lists their fixed items.
				if(march.marchType == MarchType.MARCH_TYPE_PVE || march.marchType == MarchType.MARCH_TYPE_ALLIANCE_BOSS)
					typeId = SpeedUp.PLAYER_ACTION_PVE;
				else if(march.marchType == MarchType.BMT_COLLECT)
					typeId = SpeedUp.PLAYER_ACTION_COLLECTMARCH;
				else if(march.marchType == MarchType.BMT_CARMOT)
					typeId = SpeedUp.RLAYER_ACTION_COLLECT_RESOURCE_MARCH;
				else
					typeId = SpeedUp.PLAYER_ACTION_MARCH;
				break;
			
			case QueueType.WILDER:
				typeId = SpeedUp.PLAYER_ACTION_WILDER;
				break;

			case QueueType.FORTIFY:
				typeId = SpeedUp.PLAYER_ACTION_FORTIFY;
				break;

			case QueueType.SCOUT:
				typeId = SpeedUp.PLAYER_ACTION_SCOUT;
				break;
				
			case QueueType.HEAL:
				typeId = SpeedUp.PLAYER_ACTION_HEAL;
				break;
				
			case QueueType.HERO:
				typeId = SpeedUp.PLAYER_ACTION_HERO;
				break;
				
			case QueueType.SelectiveDefense:
				typeId = SpeedUp.PLAYER_ACTION_SELECTIVE_DEFENSE;
				break;
		}
		timeLeft = speedUpData.timeRemaining;
		// Starting at the full remaining time delays the first re-price in Update until 60 seconds
		// have passed.
		onMinAgo = timeLeft;
		if(typeId == SpeedUp.PLAYER_ACTION_COLLECTMARCH)
			Shop.instance().getShopData(new CallableAction(SetCollectItems));
		else if(typeId == SpeedUp.RLAYER_ACTION_COLLECT_RESOURCE_MARCH)
			Shop.instance().getShopData(new CallableAction(SetCollectResourceItems));
		else
			Shop.instance().getShopData(new CallableAction(SetItems));
		var total = getDuration(speedUpData);
		// Same elapsed/total pair Update uses, e.g. total 3600 with 3000 left starts the bar at
		// 600.
		percentBar.Init(total - timeLeft, total, true);       
		checkAllianceHelp();
		l_gem.txt = Payment.instance().DisplayGems + string.Empty;
	}

	
	/// <summary>
	/// Duration is endTime minus startTime, cast to int. An item with no customKey gets the current
	/// unix time as its key. The first call stores the duration, and later calls return that stored
	/// value: start 1000, end 4600 stores 3600, and after a speed-up moves end to 4000 it still
	/// returns 3600.
	/// </summary>
	private int getDuration(QueueItem q)
	{
		var endTime = (int)(q.endTime - q.startTime);
		if(q.customKey == String.Empty)
		{
			q.customKey = string.Empty + GameMain.unixtime();
		}
		if( marchTotalTimeMap[q.customKey] == null )
		{
			marchTotalTimeMap[q.customKey] = new HashObject();
			marchTotalTimeMap[q.customKey].Value = string.Empty + endTime;
		}
		else
		{
			var _totalTime_str = marchTotalTimeMap[q.customKey].Value as string;
			endTime = _Global.INT32(_totalTime_str);
		}
		 
		return endTime;
	}
	
	public override void OnPopOver()
	{
		 listView.Clear();
	}
	
	public override void handleNotification(string type, object body)
	{
		switch(type)
		{
			// receive alliance help
			case "alliance_help_arrived":
				checkAllianceHelp();
				break;
			case "gems_updated":
				l_gem.txt =  Payment.instance().DisplayGems + string.Empty;
				break;
			
			case "speedup_items_updated":
				this.UpdateItems();
				break;

		}
	}
	
	/// <summary>
	/// Help is on unless config.allianceHelp equals false, and it also needs allianceDiplomacies in
	/// the seed. When on, the list shrinks from 600 to 520 to make room for the button. canUseHelp
	/// picks between the blue request handler and the grey one.
	/// </summary>
	protected override void checkAllianceHelp()
	{
		var toggleON = !object.Equals(KBN.Datas.getHashObjectValue(GameMain.instance().getSeed (), "config.allianceHelp"), false);
		if (toggleON) {
			toggleON = (GameMain.instance().getSeed () ["allianceDiplomacies"] != null);
		}
		if (toggleON)
		{
			btn_allianeHelp.SetVisible(true);
			l_allianceHelpCount.SetVisible(true);
			listView.rect.height = 520;
			if(speedUpData.canUseHelp())
			{
				btn_allianeHelp.changeToBlueNew();
				btn_allianeHelp.OnClick = new Action<object>(handler_AllianceHelp);
			}else{
				btn_allianeHelp.changeToGreyNew();
				btn_allianeHelp.OnClick = new Action<object>(handler_AllianceHelp_NotFit);
			}
			
		}else{
			btn_allianeHelp.SetVisible(false);
			l_allianceHelpCount.SetVisible(false);
			listView.rect.height = 600;
			btn_allianeHelp.OnClick = new Action<object>(handler_AllianceHelp_NotFit);
		}
		
		listView.ResetPos();
		btn_allianeHelp.txt = Datas.getArString("SpeedUp.Request_Alliance_Help");
		// Shows used versus allowed help, e.g. "(2/5)".
		l_allianceHelpCount.txt = "(" + speedUpData.help_cur + "/" + speedUpData.help_max + ")";

		speedUpData.helpNeedCheck = false;
	}
	
	public override void OnPop()
	{
		 KBN.FTEMgr.getInstance().hideFTE(FTEConstant.Step.SPEED_UP_CLICK_INSTANT);
	}
	
	public override long getTimeLeft()
	{
			// Negative after the end time; callers clamp or test the sign.
			return speedUpData.endTime - GameMain.unixtime();
	}
	
	/// <summary>
	/// Builds rows for regular tasks from the ids that sortSpeedUpItems returns for the remaining
	/// time. Ids above BASEITEM_NUM are shifted by STANDERDITEM_COMP_CODE. A shifted id with zero
	/// count is skipped, while base ids stay listed with count 0.
	/// </summary>
	public override void SetItems()
	{
		data.Clear();
		int itemId = 0;
		long timeLeft	= speedUpData.timeRemaining;
		var timeItems	= SpeedUp.instance().sortSpeedUpItems(timeLeft);
		instantFinishBtn.SetVisible(true);
		instantFinishBtn.txt = SpeedUp.instance().getTotalGemCost((int)timeLeft) + " " + Datas.getArString("SpeedUp.BuyInstantFinish");
		instantFinishBtn.clickParam = new Hashtable(){
				{"itemType", typeId}
		};
		// Ignores clicks while the bar animates, and prices from the remaining time at click
		// rather than the shown text.
		instantFinishBtn.OnClick = new Action<object>(delegate(object param) {
			if( percentBar.getCurBarState() != PercentBar.PercentBarState.NORMAL )
		      return;
			
			var _timeLeft	= speedUpData.timeRemaining;
			var _gemsNeed	= SpeedUp.instance().getTotalGemCost( (int)_timeLeft );
			SpeedUp.instance().useInstantSpeedUp((int)((param as Hashtable)["itemType"]), _gemsNeed, SpeedUp.instance().getItemListString((int)_timeLeft), speedUpData.id);
		});
		
		var datas 		= Datas.instance().itemlist();
		var seed 		= GameMain.instance().getSeed();
		int count 		= 0;
		Hashtable item 			= null;
		
		for(int i = 0; i < timeItems.length; i ++)
		{
			itemId 		= (int)timeItems[i];
			if(itemId > SpeedUp.BASEITEM_NUM)
				itemId += SpeedUp.STANDERDITEM_COMP_CODE;
			// Missing seed entries count as 0.
			count 		= seed["items"]["i" + itemId] == null ? 0 : _Global.INT32(seed["items"]["i" + itemId]);
			item			= Shop.instance().getItem(2, itemId);
			
			if(itemId > SpeedUp.STANDERDITEM_COMP_CODE && count == 0){
				continue;
			}
			
			data.push(new Hashtable(){
				{"itemType", typeId},
				{"itemId", itemId},
				{"itemName", Datas.getArString("itemName.i" + itemId)},
				{"itemDesc", Datas.getArString("itemDesc.i" + itemId)},
				{"targetId", speedUpData.id},
				{"targetData", this.speedUpData},
				{"count", count},
				{"item", item}
			});
			
		}	

		listView.SetData(data);
		listView.ResetPos();	
	}
	
	/// <summary>
	/// Lists two fixed item ids whatever their counts, hides instant finish and retitles the menu;
	/// used for collect marches.
	/// </summary>
	public override void SetCollectItems()
	{
		data.Clear();
		int itemId 		= 0;
		long timeLeft	= speedUpData.timeRemaining;
		var timeItems	= SpeedUp.instance().sortSpeedUpItems(timeLeft);
		instantFinishBtn.SetVisible(false);
		title.txt = Datas.getArString("Newresource.march_operate_title");
		var datas 		= Datas.instance().itemlist();
		var seed 		= GameMain.instance().getSeed();
		int count 		= 0;
		Hashtable item 			= null;
		var items = new UnityScript.Lang.Array();
		items.Add(6851);
		items.Add(6852);
		for(int i = 0; i < items.length; i ++)
		{
			itemId 		= (int)items[i];
			count 		= seed["items"]["i" + itemId] == null ? 0 : _Global.INT32(seed["items"]["i" + itemId]);
			
			item			= Shop.instance().getItem(2, itemId);
			
			data.push(new Hashtable(){
				{"itemType", typeId},
				{"itemId", itemId},
				{"itemName", Datas.getArString("itemName.i" + itemId)},
				{"itemDesc", Datas.getArString("itemDesc.i" + itemId)},
				{"targetId", speedUpData.id},
				{"targetData", this.speedUpData},
				{"count", count},
				{"item", item}
			});
			
		}	

		listView.SetData(data);
		listView.ResetPos();
	}
	
		/// <summary>
		/// Same as SetCollectItems but with the resource-march item ids and title.
		/// </summary>
		public override void SetCollectResourceItems()
	{
		data.Clear();
		int itemId 		= 0;
		long timeLeft	= speedUpData.timeRemaining;
		var timeItems	= SpeedUp.instance().sortSpeedUpItems(timeLeft);
		instantFinishBtn.SetVisible(false);
		title.txt = Datas.getArString("ResourceCollection.march_operate_title");
		var datas 		= Datas.instance().itemlist();
		var seed 		= GameMain.instance().getSeed();
		int count 		= 0;
		Hashtable item 			= null;
		var items = new UnityScript.Lang.Array();
		items.Add(4311);
		items.Add(4312);
		for(int i = 0; i < items.length; i ++)
		{
			itemId 		= (int)items[i];
			count 		= seed["items"]["i" + itemId] == null ? 0 : _Global.INT32(seed["items"]["i" + itemId]);
			
			item			= Shop.instance().getItem(2, itemId);
			
			data.push(new Hashtable(){
				{"itemType", typeId},
				{"itemId", itemId},
				{"itemName", Datas.getArString("itemName.i" + itemId)},
				{"itemDesc", Datas.getArString("itemDesc.i" + itemId)},
				{"targetId", speedUpData.id},
				{"targetData", this.speedUpData},
				{"count", count},
				{"item", item}
			});
			
		}	

		listView.SetData(data);
		listView.ResetPos();
	}

	
	public override void UpdateItems()
	{
		HashObject seed = GameMain.instance().getSeed();
		for(int i = 0; i < data.length; i ++)
		{
			var _itemData = data[i] as Hashtable;
			var itemId = _Global.INT32(_itemData["itemId"]);
			// Ids up to 7 and the four fixed collect ids stay listed at zero count, matching the
			// builders; other rows are dropped when the seed count reaches 0.
			if(itemId > 7 && itemId != 6851 && itemId != 6852 && itemId != 4311 && itemId != 4312 )
			{
				if(_Global.INT32(seed["items"]["i" + itemId]) == 0)
				{
					data.Splice(i, 1);
					// Splice shifts the next row into index i, so stepping back keeps it from
					// being skipped.
					i--;
				}
			}
		}

		listView.Update();
		var timeRemain = getTimeLeft();
		if(speedUpData.endTime > 0)
		{
			if(timeRemain > 0)
			{
				var duration = getDuration(speedUpData);
				percentBar.updateWithAnimation(duration - timeRemain);
			}else{
				// The task is done: play the completion animation and let Update close once it
				// ends.
				isCloseAfterAnimationFinish = true;
				percentBar.updateWithCompleteAnimation();
			}
		}else{
			isCloseAfterAnimationFinish = true;
			percentBar.updateWithCompleteAnimation();
		}		
	}
	
	
	protected override void handler_AllianceHelp_NotFit (object param)
	{
		// Only explains the no-alliance case; other refusals do nothing.
		if(GameMain.instance().getSeed()["allianceDiplomacies"]==null)
			ErrorMgr.instance().PushError("",Datas.getArString("SpeedUp.Need_Alliance_4_Request_Help"));
	}
	
	protected override void handler_AllianceHelp(object param)
	{
		ConfirmDialog _dialog = MenuMgr.getInstance().getConfirmDialog();
		_dialog.setDefautLayout();
		_dialog.setContentRect(70,140,0,400);
		_dialog.setButtonText(Datas.getArString("Common.post"),Datas.getArString("Common.Cancel"));
		// Confirming the dialog is the only path to requestHelp.
		MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("SpeedUp.Request_Alliance_Help_Content"), "", new Action<object>(o => requestHelp()), null, true);
	}
	
	protected override void requestHelp()
	{
		Alliance.getInstance().reqAllianceHelp(speedUpData, new CallableAction(o => requestOk(o as HashObject)));
	}
	
	protected override void requestOk(HashObject result)
	{
		// On success the item is marked as sent, the button is refreshed, and the task's level and
		// name are posted to chat.
		if(Convert.ToBoolean(result["ok"].Value) == true)
		{
			speedUpData.helpSended();
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Post_Alliance_Help_OK"));
			checkAllianceHelp();
			
			var d = new Hashtable()
				{
					{"dlv",speedUpData.level},
					{"dName",speedUpData.itemName}
				};
			
			MenuMgr.getInstance().Chat.helpInviterItem(d);
		}
	}
	
	private void OnCloseClick()
	{
		MenuMgr.getInstance().PopMenu("CollectSpeedUpMenu");
	}
	
	public override void handleItemAction(string action, System.Object @params){
		switch(action){
			case "use_speedup_item":
				// Item clicks are allowed only while the bar is idle and no close is pending, so a
				// use cannot race the completion animation.
				if(percentBar.GetCurstate() != PercentBar.PercentBarState.NORMAL || this.isCloseAfterAnimationFinish)
					SpeedUp.instance().CanClickSpeedUpItem = false;
				else
					SpeedUp.instance().CanClickSpeedUpItem = true;
			break;		

		}
	}
}

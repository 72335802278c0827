/*
 * Shows a speed-up popup for one queued action (a QueueItem) and lists the items, instant-finish
 * purchase and alliance-help request that can shorten it. OnPush takes the queue item, maps its
 * queue class to a SpeedUp action id, and asks Shop for its data; the callback fills the list
 * through one of SetItems, SetTechnologyItems, SetRallyItems or SetCollectItems. Update runs every
 * frame: it recomputes the time left, advances the progress bar, refreshes the instant-finish
 * price once a minute and pops the menu when the timer is done. Notifications refresh the gem
 * count, the alliance-help button or the item rows. The bar's full length comes from a static
 * cache keyed by the queue item, so it stays fixed across reopenings.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpeedUpMenu : PopMenu, IEventHandler
{
	public Label separateLine1;		
	
									   /*misc*/
	public Label timeTxtLabel;
	public Label timeIconLabel;	
	public PercentBar percentBar;
	public Button instantFinishBtn;			//秒完成按钮
	public Button btn_allianeHelp;			//联盟求助按钮
	public Label l_allianceHelpCount;		//(1/3)联盟求助文字

									   /*List section*/
	public ScrollList listView;				//用于显示速度列表
	public SpeedUpItem speedUpItem;		//速度表子项

										   /*gems*/
	public Label l_gem_label;
	public Label l_gem;					//自己有的gem量

	/// <summary>
	/// Set only in OnPush; Update, the list builders and the help logic all read it, so OnPush must
	/// run before any of them.
	/// </summary>
	private QueueItem speedUpData = null;//加速的事件数据
	/// <summary>
	/// Chosen in OnPush; a class type matching none of its branches leaves the previous value in
	/// place.
	/// </summary>
	private int typeId;				//事件类型
	/// <summary>
	/// Holds the time left at the last price refresh. Update reprices when more than 60 seconds
	/// have passed since then: with onMinAgo 600 and timeLeft 539, 600 - 539 = 61 &gt; 60, so the
	/// price is recomputed and onMinAgo becomes 539.
	/// </summary>
	private long onMinAgo;			//表示加速的价格每分钟变化一次

	/// <summary>
	/// Each row is a Hashtable with itemType, itemId, itemName, itemDesc, targetId, targetData,
	/// count and item. The Set*Items methods rebuild it, UpdateItems prunes it, and the list view
	/// is given this same array.
	/// </summary>
	private UnityScript.Lang.Array data;		//SpeedUpItem表项数据
	/// <summary>
	/// Set by UpdateItems or UpdateTechItems when the timer has ended. Update then pops the menu
	/// once the completion animation finishes, and handleItemAction blocks item use while it is
	/// set.
	/// </summary>
	private bool isCloseAfterAnimationFinish;

	public SpeedUpMenu()
	{
		data = new UnityScript.Lang.Array();
	}

	public override void Init()
	{
		base.Init();

		listView.Init(speedUpItem);

		title.txt = KBN.Datas.getArString("Common.Speedup");
		separateLine1.setBackground("between line", TextureType.DECORATION);

		//下方GEM框
		l_gem_label.txt = KBN.Datas.getArString("Common.Gems");
		l_gem_label.Init();

		l_gem_label.SetFont();
		// Places the gem count directly after the measured width of the "Gems" label.
		l_gem.rect.x = l_gem_label.rect.x + l_gem_label.GetWidth();

		isCloseAfterAnimationFinish = false;

		btnClose.OnClick = new System.Action(OnCloseClick);

		// Routes row actions back to handleItemAction.
		listView.itemDelegate = this;
	}
	[System.NonSerialized]//will not show in the editor properties window
	private static HashObject marchTotalTimeMap = new HashObject();//map for storage time;
	
	public override void Update()
	{
		listView.Update();
		long timeLeft = getTimeLeft();

		// getTimeLeft goes negative after endTime, so it is clamped before formatting.
		if (timeLeft < 0) timeLeft = 0;

		timeTxtLabel.txt = KBN._Global.timeFormatStr(timeLeft);
		// While running, the bar shows elapsed time: with a duration of 3600 and timeLeft 900, it
		// is updated to 2700.
		if (speedUpData.endTime > 0 && timeLeft > 0)
		{
			int duration = getDuration(speedUpData);
			percentBar.update((float)(duration - timeLeft));
			if (onMinAgo - timeLeft > 60)
			{
				// Tech tree queues are priced with getTechGemCost and all others with
				// getTotalGemCost, the same split as in GetInstantFinishCost.
				if (speedUpData.classType == QueueType.TECHNOLOGYTREE)
				{
					instantFinishBtn.txt = SpeedUp.instance().getTechGemCost((int)timeLeft) + " " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish");
				}
				else { instantFinishBtn.txt = SpeedUp.instance().getTotalGemCost((int)timeLeft) + " " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish"); }
				onMinAgo = timeLeft;
			}

			if (speedUpData.classType == QueueType.WILDERNESS)
			{
				// A wilderness queue whose tile has become empty closes the menu and sends
				// "speed_wilder_ok" with the queue id.
				if ((speedUpData as WildernessVO).tileStatus == (int)GameConstants.WILDERNESS_TILE_STATUS.EMPTY)
				{
					this.close();
					MenuMgr.getInstance().sendNotification("speed_wilder_ok", speedUpData.id);
				}
			}
		}
		else
		if (!isCloseAfterAnimationFinish)
		{
			// This is the finished branch (timer at zero or endTime not positive) when no
			// completion animation is pending; the menu pops as soon as the bar is idle.
			if (percentBar.getCurBarState() == PercentBar.PercentBarState.NOTPROCESSBAR)
				MenuMgr.getInstance().PopMenu("SpeedUpMenu");
		}
		if (isCloseAfterAnimationFinish)
		{
			// After UpdateItems or UpdateTechItems starts the completion animation, this waits for
			// the bar to reach NOTPROCESSBAR before popping.
			if (percentBar.getCurBarState() == PercentBar.PercentBarState.NOTPROCESSBAR)
				MenuMgr.getInstance().PopMenu("SpeedUpMenu");
		}

		percentBar.Update();

		if (MenuMgr.getInstance().Chat.whetherGetChat(false))
		{
			MenuMgr.getInstance().Chat.getChat(true);
		}

		// helpNeedCheck asks for a button refresh; the non-hidden branch of checkAllianceHelp
		// clears it.
		if (speedUpData.helpNeedCheck)
		{
			checkAllianceHelp();
		}
	}

	public override void DrawItem()
	{
		separateLine1.Draw();
		listView.Draw();
		percentBar.Draw();
		timeIconLabel.Draw();
		timeTxtLabel.Draw();
		instantFinishBtn.Draw();
		btn_allianeHelp.Draw();
		l_allianceHelpCount.Draw();
		l_gem.Draw();
		l_gem_label.Draw();
	}

	public override void OnPush(object p)
	{
		base.OnPush(p);

		// Anything other than a QueueItem gives null, and the classType read below then throws.
		speedUpData = p as QueueItem;
		long timeLeft;	//取得队列剩余时间 秒

		if (speedUpData.classType == QueueType.RESEARCH)
			typeId = SpeedUp.PLAYER_ACTION_RESEARCH;		//set the option id, then you can use the option id to call things
		else if (speedUpData.classType == QueueType.TECHNOLOGYTREE)
			typeId = SpeedUp.PLAYER_ACTION_TECHNOLOGYTREE;		//set the option id, then you can use the option id to call things
		else if (speedUpData.classType == QueueType.CONSTRUCT)
			typeId = SpeedUp.PLAYER_ACTION_CONSTRUCT;
		else if (speedUpData.classType == QueueType.TRAIN)
			typeId = SpeedUp.PLAYER_ACTION_TRAIN;
		else if (speedUpData.classType == QueueType.MARCH)
		{
			MarchVO m_MarchVO = speedUpData as MarchVO;
			// The marchType checks run before worldBossId, so a march of type 10, 12 or 20 to 23
			// keeps those ids even when worldBossId is set.
			if (m_MarchVO.marchType == 10
				|| m_MarchVO.marchType == 12)
			{
				typeId = SpeedUp.PLAYER_ACTION_PVE;
			}
			else if (m_MarchVO.marchType == 20 || m_MarchVO.marchType == 23)
			{
				typeId = SpeedUp.PLAYER_ACTION_COLLECTMARCH;
			}
			else if (m_MarchVO.marchType == 21
					 || m_MarchVO.marchType == 22)
			{
				typeId = SpeedUp.PLAYER_ACTION_RALLY;
			}
			else if (m_MarchVO.worldBossId != 0)
			{
				typeId = SpeedUp.PLAYER_ACTION_WORLDBOSS;
			}
			else
				typeId = SpeedUp.PLAYER_ACTION_MARCH;
		}
		else if (speedUpData.classType == QueueType.WILDERNESS)
			typeId = SpeedUp.PLAYER_ACTION_WILDER;
		else if (speedUpData.classType == QueueType.FORTIFY)
			typeId = SpeedUp.PLAYER_ACTION_FORTIFY;
		else if (speedUpData.classType == QueueType.SCOUT)
			typeId = SpeedUp.PLAYER_ACTION_SCOUT;
		else if (speedUpData.classType == QueueType.HEAL)
			typeId = SpeedUp.PLAYER_ACTION_HEAL;
		else if (speedUpData.classType == QueueType.HERO)
			typeId = SpeedUp.PLAYER_ACTION_HERO;
		else if (speedUpData.classType == QueueType.SELECTIVE_DEFENSE)
			typeId = SpeedUp.PLAYER_ACTION_SELECTIVE_DEFENSE;

		timeLeft = speedUpData.timeRemaining;
		// Seeding onMinAgo with the opening time left means the first reprice in Update comes only
		// after more than a minute has elapsed.
		onMinAgo = timeLeft;	//set the time cost based

		// The list is filled asynchronously once shop data arrives. Rally and world boss share
		// SetRallyItems; every id not named here uses SetItems.
		if (typeId == SpeedUp.PLAYER_ACTION_COLLECTMARCH)	//行军问题
		{
			Shop.instance().getShopData(new CallableAction(args => SetCollectItems()));
		}
		else if (typeId == SpeedUp.PLAYER_ACTION_TECHNOLOGYTREE)
		{
			Shop.instance().getShopData(new CallableAction(args => SetTechnologyItems()));
		}
		else if (typeId == SpeedUp.PLAYER_ACTION_RALLY || typeId == SpeedUp.PLAYER_ACTION_WORLDBOSS)
		{
			Shop.instance().getShopData(new CallableAction(args => SetRallyItems()));
		}
		else
		{
			Shop.instance().getShopData(new CallableAction(args => SetItems()));
		}
		
		int duration = getDuration(speedUpData);
		// The bar starts at elapsed/total: a cached duration of 3600 with 1200 seconds left starts
		// it at 2400 of 3600.
		percentBar.Init((float)(duration - timeLeft), (float)duration, true);

		checkAllianceHelp();

		l_gem.txt = Payment.instance().DisplayGems + "";	//得到自己有的宝石数

		listView.ResetPos();
	}
	/// <summary>
	/// Computes endTime - startTime only the first time a customKey is seen; afterwards it returns
	/// the cached value. For example, start 1000 and end 4600 store "3600", and a later call after
	/// endTime drops to 3000 still returns 3600, so progress is measured against the original
	/// total.
	/// </summary>
	private int getDuration(QueueItem q)
	{
		//set the maximum time
		int duration = (int)(q.endTime - q.startTime);


		// An item with an empty key gets the current unix time as its key. The key is written onto
		// the item, so later calls for that item hit the same cache entry.
		if (q.customKey == "") q.customKey = "" + KBN.GameMain.unixtime();
		//when the t time not exist in t
		if (marchTotalTimeMap[q.customKey] == null)
		{
			marchTotalTimeMap[q.customKey] = new HashObject();
			marchTotalTimeMap[q.customKey].Value = "" + duration;
		}
		else
		{
			string t = marchTotalTimeMap[q.customKey].Value as string;
			duration = KBN._Global.INT32(t);
		}
		return duration;
	}


	public override void OnPopOver()
	{
		// Clears the rows when the pop transition is over.
		listView.Clear();
	}

	public override void handleNotification(string type, object body)
	{
		switch (type)
		{
			case "alliance_help_arrived":
				checkAllianceHelp();
				break;

			case "gems_updated":
				{
					l_gem.txt = Payment.instance().DisplayGems + "";	//得到自己有的宝石数
					break;
				}
			case "speedup_items_updated":
				// Tech tree, world boss and rally lists only get their bar updated through
				// UpdateTechItems; other lists also drop items that have run out through
				// UpdateItems.
				if (speedUpData.classType == QueueType.TECHNOLOGYTREE || typeId == SpeedUp.PLAYER_ACTION_WORLDBOSS || typeId == SpeedUp.PLAYER_ACTION_RALLY)
					UpdateTechItems();
				else
					UpdateItems();
				break;
		}
	}

	/*-------------------------------------- helper -------------------------------------------*/

	protected override void checkAllianceHelp()
	{
		// The help button and count are hidden for tech tree and world boss queues, and
		// helpNeedCheck is left untouched there.
		if (speedUpData.classType == QueueType.TECHNOLOGYTREE || typeId == SpeedUp.PLAYER_ACTION_WORLDBOSS)
		{
			btn_allianeHelp.SetVisible(false);
			l_allianceHelpCount.SetVisible(false);
		}
		else
		{
			// object.Equals is true only for a boxed false, so a missing config.allianceHelp value
			// leaves the service enabled. Membership in an alliance (allianceDiplomacies present)
			// is also required.
			bool enableService = !object.Equals(KBN.Datas.getHashObjectValue(GameMain.instance().getSeed(), "config.allianceHelp"), false);
			enableService =
				enableService && GameMain.instance().getSeed()["allianceDiplomacies"] != null;

			if (enableService)
			{
				btn_allianeHelp.SetVisible(true);
				l_allianceHelpCount.SetVisible(true);
				// The list is shortened to 520 to leave room for the help button, or kept at 600
				// when the button is hidden.
				listView.rect.height = 520;
				// canUseHelp picks between the blue button, which requests help, and the grey one,
				// whose handler only explains a missing alliance.
				if (speedUpData.canUseHelp())
				{
					btn_allianeHelp.changeToBlueNew();
					btn_allianeHelp.OnClick = new System.Action<object>(handler_AllianceHelp);
				}
				else
				{
					btn_allianeHelp.changeToGreyNew();
					btn_allianeHelp.OnClick = new System.Action<object>(handler_AllianceHelp_NotFit);
				}
			}
			else
			{
				btn_allianeHelp.SetVisible(false);
				l_allianceHelpCount.SetVisible(false);
				listView.rect.height = 600;
				btn_allianeHelp.OnClick = new System.Action<object>(handler_AllianceHelp_NotFit);
			}

			btn_allianeHelp.txt = KBN.Datas.getArString("SpeedUp.Request_Alliance_Help");
			// Shows the count as "(cur/max)", e.g. "(1/3)".
			l_allianceHelpCount.txt = "(" + speedUpData.help_cur + "/" + speedUpData.help_max + ")";
			speedUpData.helpNeedCheck = false;
		}
	}


	/* 点击返回函数----- <此为点击返回函数 此为父类函数  可领悟>
	 */
	public override void OnPop()
	{
		KBN.FTEMgr.getInstance().hideFTE(FTEConstant.Step.SPEED_UP_CLICK_INSTANT); //加速界面
	}

	public override long getTimeLeft()
	{
		// Negative once endTime has passed; callers clamp it or test it against zero.
		return speedUpData.endTime - KBN.GameMain.unixtime();
	}

	/// <summary>
	/// Prices with the live time left, truncated to int, for the confirmation threshold check in
	/// the instant-finish click handlers.
	/// </summary>
	public override int GetInstantFinishCost()
	{
		long timeLeft = getTimeLeft();

		if (speedUpData.classType == QueueType.TECHNOLOGYTREE)
		{
			return SpeedUp.instance().getTechGemCost((int)timeLeft);
		}
		else
		{
			return SpeedUp.instance().getTotalGemCost((int)timeLeft);
		}

	}

	/// <summary>
	/// Prices from the item's timeRemaining and sends the matching item list string with the queue
	/// id; it is used for every queue except the tech tree.
	/// </summary>
	public override void useInstantSpeedUp()
	{
		long timeLeft = speedUpData.timeRemaining;
		int gemCost = SpeedUp.instance().getTotalGemCost((int)timeLeft);
		SpeedUp.instance().useInstantSpeedUp(typeId, gemCost, SpeedUp.instance().getItemListString((int)timeLeft), speedUpData.id);
	}

	public override void SetItems()
	{  //行军
		data.Clear();
		int kind;
		long timeLeft = speedUpData.timeRemaining;
		UnityScript.Lang.Array speedUpItemKind = SpeedUp.instance().sortSpeedUpItems(timeLeft);

		instantFinishBtn.SetVisible(true);
		instantFinishBtn.txt = SpeedUp.instance().getTotalGemCost((int)timeLeft) + " " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish");
		instantFinishBtn.clickParam = new Hashtable() { { "itemType", typeId } };
		// Clicks are ignored while the bar animates. A cost at or above gemsMaxCost, with the hint
		// setting off, opens SpeedUpDialog and gives it this purchase as its confirm action;
		// otherwise the purchase goes straight through.
		instantFinishBtn.OnClick = new System.Action<object>(param =>
		{
			if (percentBar.getCurBarState() != PercentBar.PercentBarState.NOTPROCESSBAR)
				return;
			int gemCost = GetInstantFinishCost();
			bool isOpenHint = SpeedUp.instance().GetSpeedUpIsOpenHint();
			if (gemCost >= GameMain.instance().gemsMaxCost() && !isOpenHint)
			{
				Hashtable param1 = new Hashtable() {
					{ "itemType", typeId }, { "price", gemCost }
				};
				MenuMgr.getInstance().PushMenu("SpeedUpDialog", param1, "trans_zoomComp");
				SpeedUpDialog menu = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
				if (menu != null)
					menu.setAction(new System.Action(useInstantSpeedUp));
			}
			else
			{
				useInstantSpeedUp();
			}
		});

		HashObject m_HashObjItem = Datas.instance().itemlist();
		HashObject seed = GameMain.instance().getSeed();

		int num = 0;//道具的数量

		Hashtable m_itemsVO = null;

		for (int i = 0; i < speedUpItemKind.length; i++)
		{ //顺序插入数据数组 data
			kind = (int)(speedUpItemKind[i]);	//道具的种类
			if (kind > SpeedUp.BASEITEM_NUM) kind += SpeedUp.STANDERDITEM_COMP_CODE;	//例如2011的换成4011
			// A missing seed entry counts as 0 owned.
			num = seed["items"]["i" + kind] == null ? 0 : KBN._Global.INT32(seed["items"]["i" + kind]);

			m_itemsVO = Shop.instance().getItem(2, kind);

			// Offset kinds the player owns none of are skipped; base kinds stay listed with a
			// count of 0.
			if (kind > SpeedUp.STANDERDITEM_COMP_CODE && num == 0)
			{
				continue;
			}
			data.Add(new Hashtable() {
				{ "itemType", typeId },
				{ "itemId",   kind },
				{ "itemName", KBN.Datas.getArString("itemName.i"+kind) },
				{ "itemDesc", KBN.Datas.getArString("itemDesc.i"+kind)},
				{ "targetId", speedUpData.id},
				{ "targetData", speedUpData},
				{ "count",    num },
				{ "item",     m_itemsVO}
			});
		}
		// Lists that show the instant-finish button start at y 280; SetRallyItems hides it and
		// starts at 200.
		listView.rect.y = 280;
		listView.SetData(data);

		listView.ResetPos();
	}

	/// <summary>
	/// The tech-tree counterpart of useInstantSpeedUp: it uses tech pricing and the tech item list
	/// string.
	/// </summary>
	public override void useTechInstantSpeedUp()
	{//仅仅适用于科技队列
		long timeLeft = speedUpData.timeRemaining;
		int gemCost = SpeedUp.instance().getTechGemCost((int)timeLeft);
		SpeedUp.instance().useInstantSpeedUp(typeId, gemCost, SpeedUp.instance().getTechSpeedUpItemListString((int)timeLeft), speedUpData.id);
	}
	/// <summary>
	/// Sets the technology items. 
	/// 研究的加速传入数据
	/// </summary>
	public override void SetTechnologyItems()
	{
		data.Clear();

		int kind;
		long timeLeft = speedUpData.timeRemaining;

		instantFinishBtn.SetVisible(false);
		UnityScript.Lang.Array speedUpItemKind = SpeedUp.instance().sortTechSpeedUpItems(timeLeft);
		instantFinishBtn.SetVisible(true);
		instantFinishBtn.txt = SpeedUp.instance().getTechGemCost((int)timeLeft) + " " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish");
		instantFinishBtn.clickParam = new Hashtable() { { "itemType", typeId } };
		instantFinishBtn.OnClick = new System.Action<object>(param =>
		{
			if (percentBar.getCurBarState() != PercentBar.PercentBarState.NOTPROCESSBAR)
				return;
			int gemCost = GetInstantFinishCost();
			bool isOpenHint = SpeedUp.instance().GetSpeedUpIsOpenHint();
			if (gemCost >= GameMain.instance().gemsMaxCost() && !isOpenHint)
			{
				Hashtable param1 = new Hashtable() {
					{ "itemType", typeId }, { "price", gemCost }
				};
				MenuMgr.getInstance().PushMenu("SpeedUpDialog", param1, "trans_zoomComp");
				SpeedUpDialog menu = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
				if (menu != null)
					menu.setAction(new System.Action(useTechInstantSpeedUp));
			}
			else
			{
				useTechInstantSpeedUp();
			}
		});

		HashObject m_HashObjItem = Datas.instance().itemlist();
		HashObject seed = GameMain.instance().getSeed();

		int num = 0;//道具的数量

		Hashtable m_itemsVO = null;
		for (int i = 0; i < speedUpItemKind.length; i++)
		{ //顺序插入数据数组 data
			kind = (int)(speedUpItemKind[i]);	//道具的种类
			num = seed["items"]["i" + kind] == null ? 0 : KBN._Global.INT32(seed["items"]["i" + kind]);

			m_itemsVO = Shop.instance().getItem(2, kind);
			data.Add(new Hashtable() {
				{ "itemType", typeId },
				{ "itemId",   kind },
				{ "itemName", KBN.Datas.getArString("itemName.i"+kind) },
				{ "itemDesc", KBN.Datas.getArString("itemDesc.i"+kind)},
				{ "targetId", speedUpData.id},
				{ "targetData", speedUpData},
				{ "count",    num },
				{ "item",     m_itemsVO}
			});
		}
		listView.rect.y = 280;
		listView.SetData(data);

		listView.ResetPos();
	}
	/// <summary>
	/// Sets the rally items.
	/// 集结的加速传入数据
	/// </summary>
	public override void SetRallyItems()
	{
		data.Clear();

		int kind;
		long timeLeft = speedUpData.timeRemaining;

		instantFinishBtn.SetVisible(false);

		title.txt = KBN.Datas.getArString("Newresource.march_operate_title");

		HashObject m_HashObjItem = Datas.instance().itemlist();
		HashObject seed = GameMain.instance().getSeed();

		int num = 0;//道具的数量

		Hashtable m_itemsVO = null;

		UnityScript.Lang.Array speedUpItemKind = new UnityScript.Lang.Array();

		//暂时只有两种针对集结的加速
		speedUpItemKind.Add((int)GameConstants.ItemType.STANDARD_MARCH_BOOK_ID);
		speedUpItemKind.Add((int)GameConstants.ItemType.HIGH_MARCH_BOOK_ID);

		for (int i = 0; i < speedUpItemKind.length; i++)
		{ //顺序插入数据数组 data
			kind = (int)(speedUpItemKind[i]);	//道具的种类
			num = seed["items"]["i" + kind] == null ? 0 : KBN._Global.INT32(seed["items"]["i" + kind]);

			m_itemsVO = Shop.instance().getItem(2, kind);
			data.Add(new Hashtable() {
				{ "itemType", typeId },
				{ "itemId",   kind },
				{ "itemName", KBN.Datas.getArString("itemName.i"+kind) },
				{ "itemDesc", KBN.Datas.getArString("itemDesc.i"+kind)},
				{ "targetId", speedUpData.id},
				{ "targetData", speedUpData},
				{ "count",    num },
				{ "item",     m_itemsVO}
			});
		}
		listView.rect.y = 200;
		listView.SetData(data);

		listView.ResetPos();
	}

	/// <summary>
	/// Lists the two collect-speed items rather than the sorted kinds, with instant finish hidden
	/// and the title renamed.
	/// </summary>
	public override void SetCollectItems()
	{
		data.Clear();

		int kind;
		long timeLeft = speedUpData.timeRemaining;
		UnityScript.Lang.Array speedUpItemKind = SpeedUp.instance().sortSpeedUpItems(timeLeft);

		instantFinishBtn.SetVisible(false);

		title.txt = KBN.Datas.getArString("Newresource.march_operate_title");

		HashObject m_HashObjItem = Datas.instance().itemlist();
		HashObject seed = GameMain.instance().getSeed();

		int num = 0;//道具的数量

		Hashtable m_itemsVO = null;

		UnityScript.Lang.Array speedUpItemKind1 = new UnityScript.Lang.Array();
		speedUpItemKind1.Add((int)GameConstants.ItemType.COLLECT_SPEED);
		speedUpItemKind1.Add((int)GameConstants.ItemType.COLLECT_SPEED2);

		for (int i = 0; i < speedUpItemKind1.length; i++)
		{ //顺序插入数据数组 data
			kind = (int)(speedUpItemKind1[i]);	//道具的种类
			num = seed["items"]["i" + kind] == null ? 0 : KBN._Global.INT32(seed["items"]["i" + kind]);

			m_itemsVO = Shop.instance().getItem(2, kind);

			data.Add(new Hashtable() {
				{ "itemType", typeId },
				{ "itemId",   kind },
				{ "itemName", KBN.Datas.getArString("itemName.i"+kind) },
				{ "itemDesc", KBN.Datas.getArString("itemDesc.i"+kind)},
				{ "targetId", speedUpData.id},
				{ "targetData", speedUpData},
				{ "count",    num },
				{ "item",     m_itemsVO}
			});
		}
		listView.rect.y = 280;
		listView.SetData(data);

		listView.ResetPos();
	}
	/// <summary>
	/// 更新技术科技树倒计时
	/// </summary>
	public override void UpdateTechItems()
	{
		if (speedUpData.endTime > 0)
		{
			long timeLeft = getTimeLeft();

			if (timeLeft > 0)
			{
				int duration = getDuration(speedUpData);
				percentBar.updateWithAnimation((float)(duration - timeLeft));
			}
			else
			{
				isCloseAfterAnimationFinish = true;
				percentBar.updateWithCompleteAnimation();
			}
		}
		else
		{
			isCloseAfterAnimationFinish = true;
			percentBar.updateWithCompleteAnimation();
		}
	}

	public override void UpdateItems()
	{
		HashObject seed = GameMain.instance().getSeed();

		Hashtable item;
		int itemId;
		for (int i = 0; i < data.length; i++)
		{
			item = data[i] as Hashtable;
			itemId = KBN._Global.INT32(item["itemId"]);
			// Only rows with an itemId above 7 are removed when the seed count reaches 0; lower
			// ids stay listed.
			if (itemId > 7)
			{
				if (KBN._Global.INT32(seed["items"]["i" + itemId]) == 0)
				{
					data.Splice(i, 1);
					// Splice shifts later rows down, so the index steps back: removing B from
					// [A,B,C] at i=1 sets i to 0, and the loop's increment then checks C at 1.
					i--;
				}
			}
		}

		listView.Update();
		long timeLeft = getTimeLeft();

		// The same bar and close handling as in UpdateTechItems.
		if (speedUpData.endTime > 0)
		{
			if (timeLeft > 0)
			{
				int duration = getDuration(speedUpData);
				percentBar.updateWithAnimation((float)(duration - timeLeft));
			}
			else
			{
				isCloseAfterAnimationFinish = true;
				percentBar.updateWithCompleteAnimation();
			}
		}
		else
		{
			isCloseAfterAnimationFinish = true;
			percentBar.updateWithCompleteAnimation();
		}
	}

	/// 处理点击请求帮助的函数
	protected override void handler_AllianceHelp_NotFit(object param)
	{
		// Shows an error only when the player has no alliance; otherwise the grey button does
		// nothing.
		if (GameMain.instance().getSeed()["allianceDiplomacies"] == null)
			ErrorMgr.instance().PushError("",
				KBN.Datas.getArString("SpeedUp.Need_Alliance_4_Request_Help"));
	}

	protected override void handler_AllianceHelp(object param)
	{
		// Configures the shared confirm dialog before pushing it; choosing post calls requestHelp.
		ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
		dialog.setDefautLayout();
		dialog.setContentRect(70, 140, 0, 400);
		dialog.setButtonText(KBN.Datas.getArString("Common.post"), KBN.Datas.getArString("Common.Cancel"));
		MenuMgr.getInstance().PushConfirmDialog(
			KBN.Datas.getArString("SpeedUp.Request_Alliance_Help_Content"), string.Empty, requestHelp);
	}

	protected override void requestHelp()
	{
		// The callback hands the first response argument to requestOk.
		Alliance.getInstance().reqAllianceHelp(speedUpData, new CallableAction(args => requestOk(args[0] as HashObject)));
	}

	protected override void requestOk(HashObject result)
	{
		// On success it records the sent help, shows a toast, refreshes the button and count, and
		// posts a chat invite with the item's level and name; a failed result does nothing.
		if ((System.Boolean)result["ok"].Value)
		{
			speedUpData.helpSended();
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.Post_Alliance_Help_OK"));
			checkAllianceHelp();
			Hashtable param3 = new Hashtable() { { "dlv", speedUpData.level }, { "dName", speedUpData.itemName} };
			MenuMgr.getInstance().Chat.helpInviterItem(param3);
		}
	}

	private void OnCloseClick()
	{
		MenuMgr.getInstance().PopMenu("SpeedUpMenu");
	}

	public override void handleItemAction(string action, object @params)
	{
		Hashtable param = @params as Hashtable;
		switch (action)
		{
			case "use_speedup_item":
				// Tells SpeedUp whether a row item may be used: not while the bar is animating or
				// the menu is waiting to close.
				if (percentBar.GetCurstate() != PercentBar.PercentBarState.NOTPROCESSBAR || isCloseAfterAnimationFinish)
					SpeedUp.instance().CanClickSpeedUpItem = false;
				else
					SpeedUp.instance().CanClickSpeedUpItem = true;
				return;
		}
	}

	/// <summary>
	/// Wraps a C# lambda as a Boo ICallable so Shop and Alliance can call it back; Call passes the
	/// arguments through and returns null.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		private readonly System.Action<object[]> action;

		public CallableAction(System.Action<object[]> action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action(args);
			return null;
		}
	}
}

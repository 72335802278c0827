/*
 * Shows a popup where the player picks how many of each wounded troop type to act on, and keeps
 * the resource, capacity, time and gem figures in step with those picks. Each wounded entry's
 * onValueChanged calls CalcCost, which reruns priv_updateHealInfo and refreshes the cached count,
 * enough-resource flag and gem cost. The click handlers read those cached values, so they reflect
 * the last refresh. The regular button goes through a confirm dialog to a dismiss request. The
 * instant button sends a heal request paid in gems. Init must run before OnPush, because Init
 * creates the list that OnPush fills.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HospitalDismissPopMenu : PopMenu
{
	[System.Serializable]
	public class HealWoundedInfo : TroopSelectionListItem.DisplayData
	{
		public virtual int troopHealCount{get{return selectCount;}set{selectCount = value;}}

		public HealWoundedInfo(){}

		public HealWoundedInfo(int id,int cnt):base(id,cnt){}

		public HealWoundedInfo(HospitalMenu.WoundedInfo info):this(info.troopId,info.troopCount){}

	}

	[System.Serializable]
	private enum ResourceType : int
	{
		ResourceFood = 0,
		ResourceOre = 1,
		ResourceStone = 2,
		ResourceCarmot = 3,
		ResourceWood = 4,
		ResourceGold = 5,
	}

	[SerializeField]
	private Label m_titleBar;

	[SerializeField]
	private Label m_resourceBar;

	[SerializeField]
	private Label m_resourceTitleBar;

	[SerializeField]
	private Label[] m_resourceListes;
	
	[SerializeField]
	private Label[] m_resourceCost;

	[SerializeField]
	private Label[] m_resourceOwner;

	[SerializeField]
	private Label m_healCount;

	[SerializeField]
	private Label m_healTime;
	
	[SerializeField]
	private Label m_healGems;
	
	[SerializeField]
	private ScrollList m_slWounded;
	[SerializeField]
	private TroopSelectionListItem m_healWoundedTemplate;

	[SerializeField]
	private Button m_btnHeal;
	
	[SerializeField]
	private Button m_btnInstantHeal;

	/// <summary>
	/// Built in Init and filled in OnPush; every cost, time and count calculation walks this list.
	/// </summary>
	private List<HealWoundedInfo> m_woundedHealList;

	/// <summary>
	/// Cached by priv_updateHealInfo; priv_checkIsCanHeal tests only whether it is zero.
	/// </summary>
	private int m_needHealCount;
	private bool m_calcedCacheIsHaveEnoughResource;
	private int	m_calcedCacheGemsCost;

	private int m_cityId;

	/// <summary>
	/// Base defaults to 1 and the A parameters to 0, so without a server healTime setting the level
	/// factor in priv_getCostTime is 1.
	/// </summary>
	private float healFormulaParamsBase = 1f;
	private float healFormulaParamsA1;
	private float healFormulaParamsA2;
	private float healFormulaParamsA3;

	/// <summary>
	/// Set when a gem speedup is bought from priv_directHeal; OnSpeedupOK clears it and reopens the
	/// confirm dialog.
	/// </summary>
	private bool m_isNeedCreateNewHealQueue;

	public override void Init ()
	{
		base.Init ();

		title.txt = KBN.Datas.getArString("Hospital.Dismiss_Title");
		m_woundedHealList = new List<HealWoundedInfo>();

		m_btnHeal.OnClick = new System.Action(priv_clickHeal);
		m_btnInstantHeal.OnClick = new System.Action(priv_clickInstantHeal);
		m_btnInstantHeal.changeToGreenNew();

		m_slWounded.Init(m_healWoundedTemplate);
		m_slWounded.SetResposeAngle(60);

		TextureMgr tmgr = TextureMgr.instance();
		m_resourceTitleBar.mystyle.normal.background = tmgr.LoadTexture("square_black2",TextureType.DECORATION);
		

		{//draw resource label
			
			
			m_resourceBar.mystyle.normal.background = tmgr.LoadTexture("square_black2",TextureType.DECORATION);
			
			m_titleBar.mystyle.normal.background = tmgr.LoadTexture("between line",TextureType.DECORATION);
			m_titleBar.rect.height = m_titleBar.mystyle.normal.background.height;
			
			
			// Six icons in ResourceType order; m_resourceListes is indexed into this array, so it
			// must not hold more than six labels.
			string[] icons = new string[]{"resource_Food_icon","resource_Ore_icon","resource_Stone_icon","resource_Steel_icon","resource_Wood_icon","resource_Gold_icon"};
			
			for(int i = 0; i != m_resourceListes.Length;++i)
			{
				Label l = m_resourceListes[i];
				l.mystyle.normal.background = tmgr.LoadTexture(icons[i],TextureType.ICON);
			}
		}
		
		m_btnHeal.txt = KBN.Datas.getArString("Hospital.Dismiss_Button");
		m_btnInstantHeal.txt = KBN.Datas.getArString("Hospital.InstantHealbutton");
				
		m_healCount.image = tmgr.LoadTexture("icon_solider",TextureType.ICON);
		m_healTime.image = tmgr.LoadTexture("icon_time",TextureType.ICON);
		m_healGems.image = tmgr.LoadTexture("resource_icon_gems",TextureType.ICON);

		// The last cost and owned labels hold captions; the refresh methods write only indices
		// 0–5, so the captions must sit past those slots.
		m_resourceCost[m_resourceCost.Length-1].txt = KBN.Datas.getArString("Common.Required");

		m_resourceOwner[m_resourceOwner.Length-1].txt = KBN.Datas.getArString("Common.youOwn");

		InitHealFormulaParams();
		m_isNeedCreateNewHealQueue = false;
	}

	private void InitHealFormulaParams()
	{
		// Reads the heal-time curve parameters from the seed's server settings; if that node is
		// missing the defaults stay in place.
		HashObject healTime = GameMain.instance().getSeed()["serverSetting"]["healTime"];
		if (healTime != null)
		{
			healFormulaParamsBase = KBN._Global.FLOAT(healTime["base"].Value);
			healFormulaParamsA1 = KBN._Global.FLOAT(healTime["a1"].Value);
			healFormulaParamsA2 = KBN._Global.FLOAT(healTime["a2"].Value);
			healFormulaParamsA3 = KBN._Global.FLOAT(healTime["a3"].Value);
		}
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
        // The parameter is either a ready wounded list, which is used with the current city, or a
        // boxed city id whose wounded list is fetched here; any other type makes the cast throw.
        var dataInHospital = param as List<HospitalMenu.WoundedInfo>;
        if(dataInHospital != null)
        {
            m_cityId = GameMain.instance().getCurCityId();
        }
        else
        {
            m_cityId = (int)param;
            dataInHospital = HospitalMenu.GetWoundedInHospital(m_cityId);
        }

		{
			//init wounded heal display item

			foreach(HospitalMenu.WoundedInfo info in dataInHospital)
			{
				var newInfo = new HealWoundedInfo(info);

				// Hooks each entry so that any count change recomputes the whole display.
				newInfo.onValueChanged = CalcCost;

				m_woundedHealList.Add(newInfo);
			}

			m_slWounded.SetData(m_woundedHealList.ToArray());
		}

		// Owned amounts are filled once here, while costs are recomputed on every change.
		priv_fillOwnerResource();
		CalcCost();
	}
	public override void DrawItem ()
	{
		m_slWounded.Draw();
		m_btnHeal.Draw();
		
		//draw line

		m_titleBar.Draw();
	}

    public override void Update()
    {
        m_slWounded.Update();
    }

	public override void OnPopOver ()
	{
		m_slWounded.Clear();
	}

	public override void CalcCost ()
	{
		priv_updateHealInfo();
	}

	private long[] priv_getCostResource()
	{
		// Sums the heal cost per resource over all selected troops. The cost row is read by
		// position: gold [0], food [1], wood [2], stone [3], ore [4] and the type-7 resource [7].
		// For example, a troop with food cost 10 and count 5 adds 50 to slot 0.
		KBN.GDS_Troop troopTable = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>();
		long[] r = new long[6];

		foreach(HealWoundedInfo info in m_woundedHealList)
		{
			if(info.troopHealCount == 0)
				continue;

			//get cur troop cost resource
			
			var tmpData = troopTable.GetTroopHealCostData(info.troopId);
			
			//cal total cost data

			r[(int)ResourceType.ResourceFood] += System.Convert.ToInt64(tmpData[1])*info.troopHealCount;
			r[(int)ResourceType.ResourceOre] += System.Convert.ToInt64(tmpData[4])*info.troopHealCount;
			r[(int)ResourceType.ResourceStone] += System.Convert.ToInt64(tmpData[3])*info.troopHealCount;
			r[(int)ResourceType.ResourceCarmot] += System.Convert.ToInt64(tmpData[7])*info.troopHealCount;
			r[(int)ResourceType.ResourceWood] += System.Convert.ToInt64(tmpData[2])*info.troopHealCount;
			r[(int)ResourceType.ResourceGold] += System.Convert.ToInt64(tmpData[0])*info.troopHealCount;

		}
		
		return r;
	}
	
	private int priv_calcCostGems()
	{
		//calc time add resource to gems + common
		int needTime = priv_getCostTime();

		//utility of speed gem
        var speedUp = global::SpeedUp.instance();
		int gemResTime = speedUp.getTotalGemCost(needTime);
		// Relies on the flag set by priv_updateHealInfo just before this call.
		if(m_calcedCacheIsHaveEnoughResource)
			return gemResTime;

		long[] costRes = priv_getCostResource();

		long surplusResValue = 0;
		float r2Gem = KBN._Global.FLOAT(GameMain.instance().getSeed()["r7togem"].Value);
		for(int i = 0;i != costRes.Length;++i)
		{
			if(i == 3)
				surplusResValue = (long)(surplusResValue + costRes[i]*r2Gem);
			else
				surplusResValue += (long)costRes[i];
		}

		int gemResValue = (int)KBN.Utility.CalcTotalResourceToGemsWithCost64(surplusResValue);

		return gemResTime + gemResValue;
	}

    private int priv_getCostTime()
    {
        //time cal

        KBN.GDS_Troop troopTable = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>();

        // Raw time is each troop's heal time multiplied by its count; with nothing selected the
        // result is 0 and the hospital lookup is skipped.
        float needTime = 0;
        int allCount = 0;
        foreach (HealWoundedInfo info in m_woundedHealList)
        {
            needTime += troopTable.GetTroopHealCostTime(info.troopId) * info.troopHealCount;
            allCount += info.troopHealCount;
        }

        if (allCount == 0)
            return 0;

        var hospitalList = Building.instance().getAllOfType(KBN.BuildingType.HOSPITAL, m_cityId);

		string lpHospitalLvKey = "a1";
        //hospitaly level param calculation
        int maxHospitalLv = 0;
        // Uses the highest hospital level in the city, read from each building's "a1" field and
        // capped at 10.
        foreach (HashObject item in hospitalList)
        {
            int loopValue = KBN._Global.INT32(item[lpHospitalLvKey]);
            if (loopValue > maxHospitalLv)
                maxHospitalLv = loopValue;
        }

        maxHospitalLv = Mathf.Min(10, maxHospitalLv);

        //base^(A1x²+A2x+A3): formula param
        needTime *= Mathf.Pow(healFormulaParamsBase, (healFormulaParamsA1 * maxHospitalLv * maxHospitalLv + healFormulaParamsA2 * maxHospitalLv + healFormulaParamsA3));

        // The research bonus divides the time; continuing the example, a bonus of 0.25 gives
        // 729/1.25 = 583.2, which rounds up to 584.
        int timeCost = Mathf.CeilToInt(needTime / (1.0f + Technology.instance().getIncreasesHospitalWoundedSoldiersSpeed()));

        return timeCost;
    }

    private long[] priv_getOwnerResource()
    {
		long[] r = new long[6];
		
		int[] resTypeId = new int[]{1,4,3,7,2,0};
		int aryIdx = 0; 
		// Loops over ids 0–7 and skips 5 and 6, which leaves six passes; only the pass count
		// matters, because the resource type comes from resTypeId[aryIdx].
		for (int id = 0; id <= 7;++id)
		{
			if(id == 5
			   || id == 6)
			{
				continue;
			}

			r[aryIdx] = (long)Resource.instance().getCountForType(resTypeId[aryIdx],m_cityId);
			++aryIdx;
		}
		
		return r;
    }

	private void priv_subOwnerResource(long[] r)
	{
		Resource res = Resource.instance();
		int[] resTypeId = new int[]{1,4,3,7,2,0};
		for (int id = 0; id != resTypeId.Length ;++id)
		{
			// Deducts each cost slot locally from the matching resource type, using the same slot
			// order as priv_getOwnerResource.
			res.addToSeed(resTypeId[id],-r[id],m_cityId);
		}
	}

	private void priv_fillOwnerResource()
	{
        long[] seedData = priv_getOwnerResource();
		for (int i = 0;i != seedData.Length;++i)
		{
			m_resourceOwner[i].txt = KBN._Global.NumSimlify(seedData[i]);
		}	
	}

	private int priv_calcCurNeedHealCount()
	{
		int total = 0;
		foreach(HealWoundedInfo info in m_woundedHealList)
		{
			total += info.troopHealCount;
		}
		
		return total;
	}

	/// <summary>
	/// Keeps only troops with a positive count, as (troopId, count) pairs for the server request
	/// and the local update.
	/// </summary>
	private List<KeyValuePair<int,int>> priv_getWoundedList()
	{
		var r = new List<KeyValuePair<int,int>>();
		foreach(HealWoundedInfo info in m_woundedHealList)
		{
			if(info.troopHealCount <= 0)continue;
            r.Add(new KeyValuePair<int, int>(info.troopId, info.troopHealCount));
		}

		return r;
	}

	/// <summary>
	/// If the city has no heal queue this goes straight to the confirm dialog. Otherwise it offers
	/// to finish the first queued item with gems. After the purchase, OnSpeedupOK uses the flag to
	/// reopen the confirm dialog.
	/// </summary>
	private void priv_directHeal()
    {
		if(!priv_checkIsCanHeal())return;
		

		var queue = HealQueue.instance().GetQueueByCityId(m_cityId);
		if(queue == null || queue.Count==0)
		{
			priv_clickHeal();
			return;
		}	

		HealQueue.HealQueueItem quequeItem = queue[0];
		// The gem price is based on that item's remaining seconds.
		int timeSec = (int)quequeItem.timeRemaining;
		SpeedUp speedUp = global::SpeedUp.instance();
		int costGems = speedUp.getTotalGemCost(timeSec);

		string data = KBN.Datas.getArString("HealModal.QueueFull");
        int type = 3033;

		Utility.instance().InstantFinishEvent(timeSec, costGems, data, type,
            delegate(int directBuyFlag, int curPrice, KBN.Payment.PaymentElement paymentDat)
            {
                string needTrainItems = speedUp.getItemListString(timeSec);
                m_isNeedCreateNewHealQueue = true;
                speedUp.useInstantSpeedUp(global::SpeedUp.PLAYER_ACTION_HEAL, costGems, needTrainItems, quequeItem.id, m_cityId);
            });
    }

	private void priv_clickHeal()
	{
        PushCustomDialog(KBN.Datas.getArString("Hospital.Dismiss_Waring"), string.Empty, obj => confirm_Destory(), null);
	}

	/// <summary>
	/// Sets the layout of the shared confirm dialog before pushing it.
	/// </summary>
	protected override ConfirmDialog PushCustomDialog(string content,string title,System.Action<object> okFun,System.Action<object> cancelFun)
	{
		var dialog = MenuMgr.getInstance().getConfirmDialog();
		dialog.setLayout(600,320);
		dialog.setContentRect(70,75,0,0+140);
		dialog.setDefaultButtonText();
		
		MenuMgr.getInstance().PushConfirmDialog(content,title,okFun,cancelFun);
        return dialog;
	}

	protected override void confirm_Destory()
    {
		
		// Checks again because the selection may have dropped to zero while the dialog was open.
		if(!priv_checkIsCanHeal())
			return;


        var tmp = priv_getWoundedList();

        // No resources or gems are deducted locally on this path; after the server answers ok, the
        // hospital data is updated, listeners are told and the popup closes.
        KBN.UnityNet.reqDoDismiss(m_cityId, 0, false, null, tmp, delegate(HashObject dat)
        {
            if (!object.Equals(dat["ok"].Value, true))
                return;
            HospitalMenu.DoneHealOK(m_cityId, tmp);
            MenuMgr.getInstance().sendNotification("hospital_data_changed", null);
            close();
        }
        );
	}

	private void priv_clickInstantHeal()
    {
		if(!priv_checkIsCanHeal())
			return;
		
		var payment = Payment.instance();
		// Compares against the gem cost cached by the last refresh and sends the player to the
		// payment menu when gems fall short.
		if(payment.Gems<m_calcedCacheGemsCost)
		{
			MenuMgr.getInstance().PushPaymentMenu();
			return;
		}

        var tmp = priv_getWoundedList();

        int needTime = priv_getCostTime();
        string needTrainItems = global::SpeedUp.instance().getItemListString(needTime);
        // The request carries the cached gem cost and the speedup item list for the computed time.
        // Local gems are deducted only after the server answers ok.
        KBN.UnityNet.reqDoHeal(m_cityId, m_calcedCacheGemsCost, false, needTrainItems, tmp, delegate(HashObject dat)
        {
            if (!object.Equals(dat["ok"].Value, true))
                return;

            Payment.instance().SubtractGems(m_calcedCacheGemsCost);
            DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.Heal, tmp);
            priv_doHealOK(tmp);
        });
	}

    /// <summary>
    /// Called after a speedup completes. It refreshes the hospital menu's items and, only if this
    /// popup started the speedup, clears the flag and shows the confirm dialog again.
    /// </summary>
    public static void OnSpeedupOK()
    {
        MenuMgr menuMgr = MenuMgr.getInstance();

        var hospitalMenu = menuMgr.getMenu("HospitalMenu") as HospitalMenu;
        if (hospitalMenu != null)
            hospitalMenu.InitTrainItem();

        var hospitalDismissPopMenu = menuMgr.getMenu("HospitalDismissPopMenu") as HospitalDismissPopMenu;
        if (hospitalDismissPopMenu == null || !hospitalDismissPopMenu.m_isNeedCreateNewHealQueue) return;
        hospitalDismissPopMenu.m_isNeedCreateNewHealQueue = false;
        hospitalDismissPopMenu.priv_clickHeal();
    }


	//check state
	private bool priv_checkIsCanHeal()
	{
		var isHeal = m_needHealCount == 0 ? 0 : 1;//count is 0,cant heal

        return isHeal != 0;
	}

	public override void handleNotification(string type, object body)
	{
        // These events can change queue capacity or speedup pricing, so the display is recomputed.
        if (type == "speedup_items_updated" || type == "heal_complete")
            priv_updateHealInfo();
	}

	//update display data
	private void priv_updateHealInfo()
	{

        // Colours each cost green when the amount owned covers it and red otherwise; any red slot
        // clears the enough-resource flag that the gem calculation reads.
        var d = priv_getCostResource();
        var ownerD = priv_getOwnerResource();

		m_calcedCacheIsHaveEnoughResource = true;
        for (int i = 0; i != d.Length; ++i)
        {
            m_resourceCost[i].txt = KBN._Global.NumSimlify(d[i]);
            if (d[i] <= ownerD[i])
            {
                m_resourceCost[i].SetNormalTxtColor(FontColor.Green);
            }
            else
            {
                m_resourceCost[i].SetNormalTxtColor(FontColor.Red);
                m_calcedCacheIsHaveEnoughResource = false;
            }
        }

		// Free capacity is the total heal slots minus the troops already healing in this city. The
		// red count is display only; healing is not blocked on it.
		int trainingPos = HospitalMenu.GetAllWorkSlotCountForHeal(m_cityId);
		
		trainingPos -= HealQueue.instance().GetTotalInHealCountInCity(m_cityId);
		
		string format = null;
		m_needHealCount = priv_calcCurNeedHealCount();
		if (m_needHealCount <= trainingPos)
		{
			format =  "<color=#9a6431>{0}/{1}</color>";
		}
		else
		{
			format = "<color=red>{0}</color><color=#9a6431>/{1}</color>";
		}
		m_healCount.txt = string.Format(format,m_needHealCount.ToString(),trainingPos.ToString());
		
		//draw heal time
		m_healTime.txt = KBN._Global.timeFormatStr(priv_getCostTime());
		
		//设置按钮，即时治疗
        if (m_needHealCount == 0) m_btnInstantHeal.changeToGreyNew(); else m_btnInstantHeal.changeToGreenNew();
			
		//可以治疗，btnHeal
        if (m_needHealCount != 0)
        {
            m_btnHeal.changeToRedNew();
            if(HealQueue.instance().GetQueueByCityId(m_cityId).Count == 0)
                m_btnHeal.OnClick = new System.Action(priv_clickHeal);
            else
                m_btnHeal.OnClick = new System.Action(priv_clickHeal);
        }
        else
        {
            m_btnHeal.changeToGreyNew();
        }
			
		// Runs last because the gem cost reads the enough-resource flag set above.
		m_calcedCacheGemsCost = priv_calcCostGems();
		m_healGems.txt = m_calcedCacheGemsCost.ToString();
	}

	//hospital do heal
	private void priv_doHealOK(List<KeyValuePair<int,int>> wounded)
	{
		// Updates the hospital's stored wounded counts, then notifies listeners.
		HospitalMenu.DoneHealOK(m_cityId,wounded);
		
		MenuMgr.getInstance().sendNotification("hospital_data_changed",null);
		
		//subtract resource
		if(m_calcedCacheIsHaveEnoughResource)
		{
			var ary = priv_getCostResource();
			priv_subOwnerResource(ary);
		}
		
		close();
	}
}

/*
 * Shows the current city's resources. OnPush builds one row per resource with GetList and fills
 * the population, happiness, tax and protection labels. The list draws the rows with the ResItem
 * template. menuHead is cloned in Init and destroyed in OnPopOver, so it exists only while the
 * menu is open. "AddResource" and "Boost_Resource" notifications rebuild the rows.
 */
using System;
using System.Collections;
using System.Text;
using KBN;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class ResourceMenu : Menu
{
	public ScrollList resourceList;
	
	public Label population;
	public Label idle;
	public Label populationCap;
	public Label happy;
	public Label taxRate;
	public Label protectLimit;
	public Label carmotLimit;
	public Label cityInfo;
	public ResItem itemTemplate;
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	
	public  SimpleLabel frame;
		
	public override void Init()
	{
		
		// Works on a copy of the header template, which OnPopOver destroys.
		menuHead = (MenuHead)Instantiate(clone_menuHead);
		menuHead.Init();
		itemTemplate.Init();
		resourceList.Init(itemTemplate);
	
		frameTop.rect = new Rect(0,69,frameTop.rect.width,frameTop.rect.height);		
	}
	
	public override void DrawItem()
	{
		population.Draw();
		idle.Draw();
		populationCap.Draw();
		happy.Draw();
		taxRate.Draw();
		protectLimit.Draw();
		carmotLimit.Draw();
		resourceList.Draw();
	}
	
	
	
	public override void Update()
	{
		menuHead.Update();
		resourceList.Update();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		GetList();

		int cityId = GameMain.instance().getCurCityId();
		SetMenuTitle(cityId);
		population.txt = Datas.getArString("Common.Population")+
			": "+_Global.NumFormat(Resource.instance().populationCount(cityId));
		populationCap.txt = Datas.getArString("ShowPopTooltip.PopLimit")+
			": "+_Global.NumFormat(Resource.instance().populationCap(cityId));
		idle.txt = Datas.getArString("ShowPopTooltip.IdlePop")+
			": "+_Global.NumFormat(Resource.instance().populationIdle(cityId));
	 	happy.txt= Datas.getArString("Common.Happiness")+
			": "+ Resource.instance().populationHappiness(cityId)+"%";
		
		taxRate.txt= Datas.getArString("Common.Tax")+
			": "+ Resource.instance().taxRate(cityId)+"%";
		
		protectLimit.txt = Datas.getArString("ResourceTips.ProtectionLimit")+":"
			+" "+KBN._Global.NumSimlify2(Resource.instance().GetProtCnt(cityId));
		
		var carmotProt = Resource.instance().GetCarmotProtCnt(cityId);
		// A negative carmot limit is shown as "--".
		if(carmotProt <0)
			carmotLimit.txt = "Carmot Protection Limit:--";
		else
			carmotLimit.txt = "Carmot Protection Limit:"+
				" "+KBN._Global.NumSimlify2(carmotProt);
	}
	
	void SetMenuTitle(int curCityId)
	{
		var cityInfo = GameMain.instance().GetCityInfo(curCityId);
		
		string cityName = KBN._Global.GetString(cityInfo["a"+"1"]);
		string cityX = KBN._Global.GetString(cityInfo["a"+"2"]);
		string cityY = KBN._Global.GetString(cityInfo["a"+"3"]);
		float titleWidth = menuHead.l_title.rect.width;
		GUIStyle titleSty = menuHead.l_title.mystyle;
		// Clips the city name with "..." to fit the title label's width, passing the "(x,y)"
		// coordinates as the last argument.
		string showTitle = KBN._Global.GUIClipToWidth(titleSty,
												cityName,titleWidth,"...",
												string.Format("({0},{1})",cityX,cityY));
		menuHead.setTitle(showTitle);
	}
	
	public override void OnPopOver()
	{
		resourceList.Clear();
		UIObject.TryDestroy(menuHead);
		menuHead = null;
	}
	
	public override void GetList()
	{
		//**********************
		//sample: resource type, total, upkeep, cap
		//4 resources
		UnityScript.Lang.Array arrayList =new UnityScript.Lang.Array();
		int cityId = GameMain.instance().getCurCityId();
		int sequence = GameMain.instance().getCurCityOrder();
		long foodUpkeep = Resource.instance().GetFoodUpkeep(cityId);
		var tmpSeed = GameMain.instance().getSeed();
		// The key is built from the city's order, so order 2 reads "bT3402". The flag is true
		// while that stored time is later than now.
		bool upkeepBuff = _Global.INT64(tmpSeed["bonus"]["bC3400"]["bT340"+sequence])
					> GameMain.unixtime();
		Hashtable dataAll= null;
		// Rows 1 to 4 share the city's food upkeep and the upkeep boost flag.
		for(int i=1; i<=4; i++)
		{
			dataAll = new Hashtable();
			dataAll["ID"] = i;
			dataAll["owned"] = Resource.instance().getCountForTypeInSeed(i,cityId);
			dataAll["product"]= Resource.instance().getFinalResourceProductivity(cityId,i);
			dataAll["cap"] = Resource.instance().GetLimitForType(i,cityId);
			dataAll["upkeep"] = foodUpkeep;
			dataAll["upkeepBuff"] = upkeepBuff;
			arrayList.Push(dataAll);
		}
		
		//gold upkeep
		dataAll = new Hashtable();
			// The id 0 row gets tax revenue as production and gold upkeep. It is given a capacity
			// of 0 and no flag, since ResItem's id 0 branch hides capacity and never reads the
			// flag.
			dataAll["ID"] = 0;
			dataAll["owned"] = Resource.instance().getCountForTypeInSeed(0,cityId);
			dataAll["product"]= Resource.instance().TaxRevenue(cityId);
			dataAll["cap"] = 0;
			dataAll["upkeep"] = Resource.instance().GetGoldUpkeep(cityId);
			arrayList.Push(dataAll);
		
		resourceList.SetData(arrayList);
	}
	
	
	
	public override void DrawBackground()
	{
		menuHead.Draw();
		// The header is drawn for every event, and the background and frames only on repaint.
		if(Event.current.type != EventType.Repaint)
			return;
		bgStartY = 70;
		DrawMiddleBg();
		
		frameTop.Draw();
		frame.Draw();
	}

	public override void handleNotification(string type, object body)
	{
		if (type == "AddResource")
		{
			GetList();
		}
		else if(type == "Boost_Resource")
		{
			GetList();;
		}
	}
}

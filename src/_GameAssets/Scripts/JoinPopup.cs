/*
 * Runs the alliance help request popup, which has three toolbar tabs: asking for resources, asking
 * for reinforcements, and viewing the chosen city's ongoing marches. CitySelector shows up to five
 * of the player's cities as toggles, and turning one on clears the Selected flag on the others.
 * The selected city is the destination for a request and, through the static curCityIdForRequest
 * and a MarchListCityChange notification, decides which city's marches the march tab lists. Each
 * ResRequestItem pairs a stepped ResourceBar with a number field. submit reads those fields, sends
 * the request, and on success posts a summary to alliance chat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AllianceRequestPopup : PopMenu
{

	public ResRequestItem barGold;
	public ResRequestItem barFood;
	public ResRequestItem barWood;
	public ResRequestItem barStone;
	public ResRequestItem barOre;
	public Label lblLight;
	public Label resTip;
	public Label citiesTip;
	public Label lbl0;
	public Label lbl1;
	public Label lbl2;
	public Label lbl3;
	public Label lbl4;

	public CitySelector selector;
	public ToolBar listBar;
	public Label lblFrame;
	public Label lblFTE;
	public Button btnSubmit;
	public Button btnCancel;

	private Label[] lblTitles;
	private ResRequestItem[] resourceItems;
	private Label[] reinforceItems;
	private int[] values = new int[]{0,1,2,3,4};

	/// <summary>
	/// 0 means resources, 1 reinforcements and 2 the march list; DrawItem overwrites it from the
	/// toolbar every frame.
	/// </summary>
	private int RequestIndex;
	/// <summary>
	/// Seconds left to show the lblLight highlight after a slider moves.
	/// </summary>
	private float timer;
	/// <summary>
	/// Highlight x positions, indexed by slider step 0 to 4.
	/// </summary>
	public int[] lightPos;

	public ScrollList allianHelpList;
	public AllianceHelpItem allianHelpTemplate;
	public Label allianPageLineUp;
	public AllianceHelpMarchData allianHelpListdata = new AllianceHelpMarchData ();
	public UnityScript.Lang.Array allianHelpDataArray = new UnityScript.Lang.Array ();
	/// <summary>
	/// Static so that CitySelectorItem can hand the newly chosen city id to this popup before it
	/// sends the notification.
	/// </summary>
	[NonSerialized] public static int curCityIdForRequest = 0;

	public AllianceRequestPopup()
	{
		lblTitles = new Label[]{ lbl0,lbl1,lbl2,lbl3,lbl4 };
		resourceItems = new ResRequestItem[]{ barGold,barFood,barWood,barStone,barOre};
		reinforceItems = new Label[]{ lblFrame,lblFTE };
	}

	public override void Init ()
	{
		base.Init();

		// Rebuilt here from the fields' values at Init time, so the arrays hold whatever those
		// fields reference now.
		resourceItems = new ResRequestItem[]{ barGold,barFood,barWood,barStone,barOre};
		reinforceItems = new Label[]{ lblFrame,lblFTE };
		lblTitles = new Label[]{ lbl0,lbl1,lbl2,lbl3,lbl4 };

		allianHelpList.Init (allianHelpTemplate);
		allianPageLineUp.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line",TextureType.DECORATION);

		for(int i=0;i < resourceItems.Length;i++)
		{
			// Each bar reports its slider step, so the shared highlight can move to it.
			resourceItems[i].ResourceBarChangingFunc = new CallableFunc((args)=>{
				resourceBarChanging(Convert.ToInt32(args[0]));
				return null;
			});
			// The index becomes the item's resource type, which picks its icon.
			resourceItems[i].Init(i);
		}


		resTip.txt = KBN.Datas.getArString("Alliance.ReqResource");
		citiesTip.txt = KBN.Datas.getArString("Common.Destination");
		// These tick labels match the slider step amounts in ResRequestItem: 0, 500000, 1000000,
		// 2000000 and 3000000.
		lbl0.txt = "0";
		lbl1.txt = "500k";
		lbl2.txt ="1m";
		lbl3.txt = "2m";
		lbl4.txt ="3m";

		selector.Init();
		listBar.Init ();
		listBar.toolbarStrings = new string[] { KBN.Datas.getArString ("Common.Resources"), KBN.Datas.getArString ("Common.Reinforce"),KBN.Datas.getArString ("Alliance.Request_March_Title") };
		// SelectType runs on a tab change, and on the march tab it starts a march fetch.
		listBar.indexChangedFunc = this.SelectType;

		lblFTE.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause",TextureType.FTE);
		lblFrame.txt = KBN.Datas.getArString("FTE.NPC_Map_5");

		btnSubmit.OnClick = new Action(submit);

		btnSubmit.txt = KBN.Datas.getArString("Common.Send_button");
		btnCancel.txt = KBN.Datas.getArString("Common.Cancel");
		btnCancel.OnClick = new Action(() => {
			MenuMgr.getInstance().PopMenu(string.Empty);
		});

		Rect bgRect = bgMiddleBodyPic.rect;
		bgRect.width = rect.width;
		bgMiddleBodyPic.rect = bgRect;

		title.txt = KBN.Datas.getArString("Alliance.ReqHelpModal");
		listBar.SetDefaultNormalTxtColor(FontColor.Yellow_button_38250B);
		listBar.SetDefaultOnNormalTxtColor(FontColor.Yellow_button_38250B);



	}
	void resourceBarChanging(int val)
	{
		lblLight.SetVisible(true);
		lblLight.rect.x = lightPos[val];
		// Update counts this down and DrawItem only draws the highlight while it is above zero, so
		// the highlight shows for about two seconds.
		timer = 2;
	}

	void submit()
	{
		bool val = true;
		CityInfo city = selector.SelectedCity();
		long[] resource = new long[5];
		// Runs when the server answers. The city and resource array captured here are the ones
		// that were sent.
		Boo.Lang.ICallable onResult = new CallableFunc((args)=>{
			HashObject result = args[0] as HashObject;
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Common.actionSucess"));
				AllianceRequest allianceRequest = new AllianceRequest ();
				allianceRequest.city = city;
				// Chat type 1 marks a resource request and 0 a reinforcement request. For
				// reinforcements, Res stays as five zeros.
				if(RequestIndex == 0)
					allianceRequest.Type = 1;
				else
					allianceRequest.Type = 0;
				allianceRequest.Res = resource;
				MenuMgr.getInstance().getChatMenu().sendAllianceChat(allianceRequest.ToString());
			}
			return null;
		});
		if(RequestIndex == 0)
		{
			val = false;
			// At least one amount must be above zero. For example 0,0,500000,0,0 is sent, while
			// all zeros pushes error err_1408 instead.
			for(int i = 0;i < resourceItems.Length;i++)
			{
				resource[i] = resourceItems[i].GetValue();
				if(resource[i] > 0)
					val = true;

			}
			if(val == true)
				UnityNet.AllianceResourceRequest(city.Id,resource,onResult);
			else

				ErrorMgr.instance().PushError(string.Empty,KBN.Datas.getArString("Error.err_1408"));
		}
		else if(RequestIndex == 1)
		{
			// Reinforcement requests carry only the city id, and the march tab (index 2) has no
			// submit.
			UnityNet.AllianceReinforceRequest(city.Id,onResult);
		}
	}

	void SelectType(int index)
	{
		RequestIndex = index;
		// Opening the march tab empties the old march list and asks for the selected city's
		// marches; handleNotification rebuilds the list on WorldMapMarchOK.
		if(RequestIndex==2)
		{
			var civityInfoOne = selector.SelectedCity();
			int cityIdOne = civityInfoOne.Id;
			if (PvPToumamentInfoData.instance().marchData != null)PvPToumamentInfoData.instance().marchData.marchList.Clear ();

			PvPToumamentInfoData.instance().RequestWorldMapMarch (cityIdOne);

		}
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// Every bar is reset to step 0 (text "0") and the highlight is hidden each time the popup
		// opens.
		selector.SetData();
		barGold.InitValue(0);
		barFood.InitValue(0);
		barWood.InitValue(0);
		barStone.InitValue(0);
		barOre.InitValue(0);
		lblLight.SetVisible(false);
	}

	public override void handleNotification (string type, object param)
	{
		switch(type){
		case "WorldMapMarchOK":
			// The help list is rebuilt from scratch from the fetched marches.
			allianHelpDataArray.Clear ();
			for (int i = 0; i < PvPToumamentInfoData.instance().marchData.marchList.Count; i++) {
				allianHelpListdata = new AllianceHelpMarchData ();
				int type1 = PvPToumamentInfoData.instance().marchData.marchList[i].marchType;
				int xCoord = PvPToumamentInfoData.instance().marchData.marchList[i].xcoord;
				int yCoord = PvPToumamentInfoData.instance().marchData.marchList[i].ycoord;

				// Only transport (1), reinforce (2), reassign (5) and attack (4 or 11) marches are
				// listed; other types are skipped.
				if (type1 == 1) {
					allianHelpListdata.marchInfo = Datas.getArString("March.TransportStatus",new int[]{xCoord,yCoord});
				} else if (type1 == 2) {
					allianHelpListdata.marchInfo = Datas.getArString("March.ReinforceStatus",new int[]{xCoord,yCoord});
				} else if (type1 == 5) {
					allianHelpListdata.marchInfo = Datas.getArString("March.ReassignStatus",new int[]{xCoord,yCoord});
				} else if (type1 == 4 || type1 == 11) {
					allianHelpListdata.marchInfo = Datas.getArString("March.AttackStatus",new int[]{xCoord,yCoord});
				}else{
					continue;
				}
				// Marches whose status is 7, 8 or 9 are left out as well.
				if(PvPToumamentInfoData.instance().marchData.marchList[i].status == 7||
					PvPToumamentInfoData.instance().marchData.marchList[i].status == 8||PvPToumamentInfoData.instance().marchData.marchList[i].status == 9)
				{
					continue;
				}
				long now = KBN.GameMain.unixtime();
				long endTime = PvPToumamentInfoData.instance().marchData.marchList[i].endTime;
				long startTime = PvPToumamentInfoData.instance().marchData.marchList[i].startTime;
                // The bar shows elapsed time over total time: start 1000, end 1600 and now 1300
                // give 300 of 600.
                long cur = now - startTime;
                long max = endTime - startTime;
                allianHelpListdata.barCurValue = (int)cur;
                allianHelpListdata.barMaxValue =(int)max;
                allianHelpListdata.m_cityID = PvPToumamentInfoData.instance().marchData.marchList[i].cityId;
                allianHelpListdata.m_marchID = PvPToumamentInfoData.instance().marchData.marchList[i].marchId;
                allianHelpListdata.m_marchType = PvPToumamentInfoData.instance().marchData.marchList[i].marchType;
                allianHelpListdata.marchEndTime = endTime;
                allianHelpListdata.marchStartTime = startTime;

				allianHelpDataArray.Add(allianHelpListdata);

			}


			allianHelpList.SetData (allianHelpDataArray);


			break;
		case "RefreshTheAllianceHelpList":
			

			// Entries whose bar has reached its maximum are removed before the list is set again.
			for (int j = 0; j < allianHelpDataArray.length; j++) {
				float barCurValue1 = (allianHelpDataArray [j] as AllianceHelpMarchData).barCurValue;
				int barMaxValue1 =(allianHelpDataArray [j] as AllianceHelpMarchData).barMaxValue;
				if (barCurValue1 >= barMaxValue1) {
					allianHelpDataArray.Remove (allianHelpDataArray [j]);
				}
			}
			allianHelpList.SetData (allianHelpDataArray);
			break;
		case "MarchListCityChange":
			// A refetch only happens while the march tab is showing.
			if(RequestIndex==2)
			{
				// The id comes from the static field that CitySelectorItem sets just before
				// sending this notification.
				int cityIdTwo = curCityIdForRequest;

				if (PvPToumamentInfoData.instance().marchData != null) {
					PvPToumamentInfoData.instance().marchData.marchList.Clear ();
					allianHelpDataArray.Clear ();
					allianHelpList.SetData (allianHelpDataArray);
				}

				PvPToumamentInfoData.instance().RequestWorldMapMarch (cityIdTwo);

			}
			break;
		default:
			break;
		}

	}


	public override void Start ()
	{
	
	}
	public override void Update ()
	{
		if(timer > 0)
			timer -= Time.deltaTime;
		allianHelpList.Update ();

	}
	public override void DrawItem ()
	{
		// The city selector and the destination tip draw on every tab, and the toolbar drawn last
		// sets RequestIndex for the next frame.
		if(RequestIndex == 0)
		{
			if(timer >0)
				lblLight.Draw();
			for(int i=0;i< resourceItems.Length; i++)
				resourceItems[i].Draw();
			foreach(var t in lblTitles)
				t.Draw();
			resTip.Draw();
			
			btnSubmit.Draw();
			btnCancel.Draw();
		}else if(RequestIndex == 1)
		{
			for(int i=0;i < reinforceItems.Length; i++)
				reinforceItems[i].Draw();
			btnSubmit.Draw();
			btnCancel.Draw();
		}else
		{
			allianPageLineUp.Draw ();
			allianHelpList.Draw ();

		}

		citiesTip.Draw();
		selector.Draw();
		RequestIndex =listBar.Draw();
	}

	public override void DrawMiddleBg ()
	{
		// Tiles the body image down the popup at width 560. With repeatTimes 3, height 100 and
		// bgStartY 50, tiles start at 50 and 150, and the last one at 249, one pixel higher.
		for(int i=0;i<repeatTimes-1;++i)
		{
			bgMiddleBodyPic.Draw(new Rect(0,bgStartY+ i*bgMiddleBodyPic.rect.height,560,bgMiddleBodyPic.rect.height),true);
		}
		bgMiddleBodyPic.Draw(new Rect(0,bgStartY+ (repeatTimes-1)*bgMiddleBodyPic.rect.height-1,560,bgMiddleBodyPic.rect.height), false);
	}

	public override void OnPopOver ()
	{
		allianHelpList.Clear ();
	}
}

[Serializable]
public class CitySelector : UIObject
{
	public CitySelectorItem city0;
	public CitySelectorItem city1;
	public CitySelectorItem city2;
	public CitySelectorItem city3;
	public CitySelectorItem city4;
	CitySelectorItem[] citiesUI;

	public CitySelector()
	{
		citiesUI = new CitySelectorItem[]{ city0,city1,city2,city3,city4};
	}

	public override void Init ()
	{
		citiesUI = new CitySelectorItem[]{ city0,city1,city2,city3,city4};
		for(int i=0;i< citiesUI.Length;i++)
		{
			// Every toggle reports to selectedIndexChanged, which clears all cities before the
			// item marks its own city.
			citiesUI[i].On_SelectedIndexChanged = new CallableFunc((args)=>{
				selectedIndexChanged(args[0] as ToggleButton,(bool)args[1]);
				return null;
			});
			citiesUI[i].Init();
		}
	}



	public override void selectedIndexChanged (ToggleButton tb, bool val)
	{
		// Deselects every city. The item that raised the call marks its own city selected right
		// afterwards, so that city stays on.
		List<CityInfo> cities = MyCitiesController.MyCities();
		for(int i=0;i < cities.Count;i++)
		{
			cities[i].Selected = false;
		}
	}
	public override CityInfo SelectedCity ()
	{
		CityInfo ret = null;
		List<CityInfo> cities = MyCitiesController.MyCities();
		// Returns the first item whose toggle is on, checking only slots that have a city, and
		// null when none is on.
		for(int i=0;i < cities.Count && i< citiesUI.Length;i++)
		{
			if(citiesUI[i].Selected)
			{
				ret = citiesUI[i].City;
				break;
			}
		}
		return ret;
	}

	public override void SetData()
	{
		List<CityInfo> cities = MyCitiesController.MyCities();
		// The first city starts selected, and Draw copies that flag onto its toggle.
		if(cities.Count > 0)
			cities[0].Selected = true;
		// Cities beyond the five slots get no item.
		for(int i = 0;i < cities.Count && i < citiesUI.Length;i++)
		{
			citiesUI[i].SetData(cities[i]);
		}
	}
	public override void Update ()
	{
		
	}
	public override int Draw ()
	{
		List<CityInfo> cities = MyCitiesController.MyCities();
		for(int i = 0;i < cities.Count && i < citiesUI.Length;i++)
		{
			citiesUI[i].Draw();
		}
		return 0;
	}
}

[Serializable]
public class CitySelectorItem : UIObject
{
	public Label lblCityName;
	public ToggleButton rb;
	public ComposedUIObj com;
	public Boo.Lang.ICallable On_SelectedIndexChanged;

	private CityInfo cityInfo;
	public override bool Selected { get{return rb.selected; }}
	public override CityInfo City { get{return cityInfo; }}
	public override void Init ()
	{
		com.rect = rect;
		com.component = new SimpleUIObj[]{lblCityName,rb};
		rb.valueChangedFunc2 = selectedIndexChanged; 
	}
	public override void SetData (CityInfo city)
	{
		// The label holds the localized city word, the city's order and its coordinates, for
		// example order 2 at (120,340) gives the word followed by "2 (120,340)".
		int num  = GameMain.instance().getCityOrderWithCityId(city.Id);
		lblCityName.txt = string.Format("{0} {1} ({2},{3})",KBN.Datas.getArString("Common.City"),num,city.X,city.Y);
		cityInfo = city;
	}
	public override void selectedIndexChanged (ToggleButton tb, bool val)
	{
		bool isTrue = true;
		// Only turning a toggle on has an effect; turning it off is ignored.
		if(val == isTrue)
		{
			// The selector's handler runs first and clears every city, and only then is this city
			// marked, so this order matters.
			if(On_SelectedIndexChanged!=null)
				On_SelectedIndexChanged.Call(new object[]{tb,val});
			if(cityInfo != null)
			{
				cityInfo.Selected = true;
				// Stores the id for the popup, then notifies it so it can refetch marches if its
				// march tab is open.
				AllianceRequestPopup.curCityIdForRequest = cityInfo.Id;
				KBN.MenuMgr.instance.SendNotification ("MarchListCityChange", null);
			}
		}
	}
	public override void Update ()
	{
		
	}
	public override int Draw ()
	{
		if(rb != null &&  cityInfo!=null)
			rb.selected = cityInfo.Selected;
		com.Draw();	
		return 0;
	}
}
[Serializable]
public class ResRequestItem : UIObject
{
	public int Type;
	[NonSerialized]
	private static int[] values = new int[]{ 0,500000,1000000,2000000,3000000};
	public ResourceBar resourceBar;
	public Label lblIcon;
	public Label lblK;
	public InputText txt;
	public ComposedUIObj com;
	public Boo.Lang.ICallable ResourceBarChangingFunc;

	public override long GetValue ()
	{
		// The typed number is what gets sent, not the slider position.
		return KBN._Global.INT64(txt.txt);
	}
	public override void Init (int type)
	{
		Type = type;
		com.rect = rect;
		resourceBar.Init(4);
		resourceBar.sliderStyle.normal.background = TextureMgr.instance().LoadTexture("ScaleBarIndex_Resource",TextureType.DECORATION);
		
		lblK.txt = string.Empty;
		lblK.mystyle.normal.textColor = KBN._Global.RGB(101,76,44);
		txt.type = TouchScreenKeyboardType.NumberPad;
		txt.filterInputFunc = InputText.FilterInputForNumber;
		// Nine digits keep typed amounts below one billion.
		txt.maxChar = 9;
		txt.hidInput = false;
		txt.Init();
		lblIcon.mystyle.normal.background = KBN.Resource.getResourceTexure(Type);
		resourceBar.valueChangingFunc = new CallableFunc((args)=>{
			resBarChanging(Convert.ToInt32(args[0]));
			return null;
		});
	}
	public override void InitValue (int val)
	{
		resourceBar.SetCurValue(val);
		txt.txt = values[val] + string.Empty;
	}
	public override void Update ()
	{
		
	}
	

	void resBarChanging(int val)
	{
		// Moving the slider overwrites the text with that step's amount, for example step 3 gives
		// "2000000", and then tells the popup to move the highlight.
		txt.txt = values[val] + string.Empty;
		if(ResourceBarChangingFunc != null)
			ResourceBarChangingFunc.Call(new object[]{val});
	}
	public override int Draw ()
	{
		com.Draw();
		return 0;
	}
}

[Serializable]
public class ResourceBar : Slider
{
	public Boo.Lang.ICallable valueChangingFunc;
	
	public override int Draw ()
	{
		// This is a fix on the horizontalslider
		if(Event.current.type == EventType.MouseDown
		   && rect.Contains(Event.current.mousePosition))
		{
			// isDown tracks a press that started inside the bar, until any release.
			isDown = true;
		}else if(Event.current.type == EventType.MouseUp)
		{
			isDown = false;
		}
		
		// A new value is only taken while the pointer is over actRect; elsewhere the slider is
		// drawn but its result is ignored.
		if(actRect.Contains(Event.current.mousePosition))
			tmpV = (long)GUI.HorizontalSlider(rect,m_curValue,m_min,m_max,sliderStyle,thumbStyle);
		else
			GUI.HorizontalSlider(rect,m_curValue,m_min,m_max,sliderStyle,thumbStyle);
		// While no press is held, every non-repaint event reports the current value through
		// valueChangedFunc.
		if(!isDown && Event.current.type != EventType.Repaint )
			if(valueChangedFunc != null) valueChangedFunc(tmpV);
		// The change callback and the stored value only update during a held press over actRect,
		// or on a repaint.
		if((!isDown || !actRect.Contains(Event.current.mousePosition))
		   && Event.current.type != EventType.Repaint ) return 0;
		
		if(tmpV != m_curValue && valueChangingFunc != null)
			valueChangingFunc.Call(new object[]{tmpV});
		m_curValue = tmpV;
		return 0;
	}
	
	
	public override void SetCurValue (long v)
	{
		// Setting both values stops a later Draw from reporting an old pending value.
		m_curValue = v;
		tmpV = v;
	}
}

/// <summary>
/// Wraps a Func so that lambdas can be stored where a Boo ICallable is required; Call passes the
/// argument array through and returns the lambda's result.
/// </summary>
internal sealed class CallableFunc : Boo.Lang.ICallable
{
	private readonly Func<object[], object> func;

	public CallableFunc(Func<object[], object> func)
	{
		this.func = func;
	}

	public object Call(object[] args)
	{
		return func(args);
	}
}

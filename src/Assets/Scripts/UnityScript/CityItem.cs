/*
 * Renders one row of a city list, with a layout chosen by the city's state. A valid city shows its
 * stats, a rename field and a buy-or-use button for item 923; a buildable slot shows three
 * requirement rows and a create button; a locked slot shows a locked notice. SetRowData binds a
 * City, picks the layout and click handler, and may store a countdown method in m_updateOpenTime,
 * which Update calls on every run so the dependency countdown text stays current. UpdateItem is
 * shared by SetRowData and UpdateData and recomputes button styles, the rename price and the
 * title. Init fills the fixed labels and initializes the child requirement rows and price
 * component.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class CityItem : ListItem
{
	public Label population;
	public Label food;

	public Label happy;

	public Texture2D normalBlueBtn;

	public Texture2D downBlueBtn;

	public Texture2D normalGreenBtn;

	public Texture2D downGreenBtn;

	/// <summary>
	/// True when this row's city is the player's current city, in which case the View button is
	/// hidden.
	/// </summary>
	private bool bCurCity;

	public Label iconbg;

	public SimpleLabel commingSoon;

	public SimpleLabel frame;

	public Label populationContent;

	public Label foodContent;

	public Label happyContent;

	public ComposedUIObj componentObj;

	public Label changeName;

	public TextField txtField;

	public Label cLimit;

	public SaleComponent money_priceObj;

	public Label owned;

	public Button btnBuy;

	/// <summary>
	/// Owned count of item 923, set in UpdateItem; above zero, Draw shows the owned count instead
	/// of the price, and the buy button uses the item directly.
	/// </summary>
	private int itemNum;

	public Label line;

	public Label line2;

	public Label line3;

	public Label line4;

	public Button btnCity;

	public City cityInfo;

	public CityRequirement reqItem;

	public CityRequirement reqLevel;

	public CityRequirement reqPlain;

	[SerializeField]
	private Label m_noticeOpenTime;

	/// <summary>
	/// Countdown refresher chosen in SetRowData, or null for none; Update invokes it each time it
	/// runs.
	/// </summary>
	private System.Action m_updateOpenTime;

	public Label cityLocked;

	/// <summary>
	/// Last seen sale flag of money_priceObj, kept so Update repositions the price only when the
	/// flag changes.
	/// </summary>
	private bool isCutSale;

	public override void Init()
	{
		population.txt = KBN.Datas.getArString("Common.Population");
		food.txt = KBN.Datas.getArString("ShowCityToolTip.FoodSupply");
		happy.txt = KBN.Datas.getArString("Common.Happiness");
		money_priceObj.Init();

		// Groups the stat captions and values so they draw and move as one; SetRowData shifts
		// componentObj.rect.y depending on whether the View button shows.
		componentObj.component = new Label[] { population,food,happy,populationContent,foodContent,happyContent};
		cLimit.txt = KBN.Datas.getArString("Common.CharacterLimit") + ": " + GameMain.instance().MaxPlayerNameCharactor;
        changeName.txt = KBN.Datas.getArString("RenameCity.EnterNameCaption");
		

		txtField.maxChar = 15;

		cityLocked.Init();
		
		reqItem.Init();
		reqLevel.Init();
		reqPlain.Init();
	}

	public override void SetRowData(object data)
	{
		// Countdown text and callback are cleared first so nothing from a previously bound city
		// carries over into this one.
		m_noticeOpenTime.txt = string.Empty;
		m_updateOpenTime = null;
		cityInfo = data as City;
		population.txt = KBN.Datas.getArString("Common.Population") + ":";
		food.txt = KBN.Datas.getArString("ShowCityToolTip.FoodSupply") + ":";
		happy.txt = KBN.Datas.getArString("Common.Happiness") + ":";
		int curCityId = GameMain.instance().getCurCityId ();
		bCurCity	  = (curCityId == cityInfo.cityId);
		object city = GameMain.instance().GetCityInfo(curCityId);
		// Title starts as the default sequence name; UpdateItem later replaces it with name and
		// coordinates for a valid city.
		priv_setDefaultCityName();
		title.SetFont(FontSize.kLarge,FontType.kGothicRound);
		title.image = null;
        title.rect.y = 18;
		icon.SetVisible(true);

		if (cityInfo.state == CityState.kValid)
		{
			int state = GameMain.instance().getCityOrderWithCityId(cityInfo.cityId);
			// Flag icon is picked by the city's order number, e.g. order 2 loads
			// "icon_map_view_flag_yellow_2"; the title sits at y 7 with this image and y 18
			// without it.
			title.image = TextureMgr.instance().LoadTexture("icon_map_view_flag_yellow_" + state,TextureType.ICON_ELSE);
			title.rect.y = 7;
			title.txt += "-" + cityInfo.cityName + "(" + cityInfo.x +", " + cityInfo.y + ")";
			populationContent.txt = "" + KBN._Global.NumFormat(Resource.instance().populationCount(cityInfo.cityId));
			foodContent.txt = KBN._Global.NumSimlify(Resource.instance().getCountForType(1,cityInfo.cityId),3,true);
			happyContent.txt = "" + Resource.instance().populationHappiness(cityInfo.cityId);

			// For the current city the View button is hidden and stats sit at y 20; otherwise the
			// button appears at y 165 and the stats move up to y -10.
			if (bCurCity)
			{
				btnCity.SetVisible(false);
				componentObj.rect.y = 20;

			}
			else
			{
				btnCity.SetVisible(true);
				btnCity.txt = KBN.Datas.getArString("Common.View");
				btnCity.mystyle.normal.background = normalBlueBtn;
				btnCity.rect.y = 145 + 20;
                componentObj.rect.y = -10;


            }
			btnCity.OnClick = new System.Action(this.EnterCity);
			m_updateOpenTime = null;
		}
		else if (cityInfo.state == CityState.kBuildable)
		{
			reqItem.SetVisible(true);
			reqLevel.SetVisible(true);
			reqPlain.SetVisible(true);
			btnCity.SetVisible(true);
			populationContent.txt = string.Empty;
			foodContent.txt = string.Empty;
			happyContent.txt = string.Empty;
			
			reqItem.SetRowData(cityInfo.reqItem);
			reqLevel.SetRowData(cityInfo.reqLevel);
			reqPlain.SetRowData(cityInfo.reqPlain);
			btnCity.OnClick = new System.Action(this.CreatCity);
			
			// The -1 turns dependencyCityId into the index GetCreatedCityByIdx takes, so
			// dependency 2 checks index 1; if that city is not created yet, a red countdown to
			// closeDependTimeEnd is shown.
			if (CityQueue.instance().GetCreatedCityByIdx(cityInfo.dependencyCityId - 1) == null)
			{
				m_noticeOpenTime.SetNormalTxtColor(FontColor.kRed);

				m_updateOpenTime = this.priv_updateStartDependTime;
			}
		}
		else
		{
			reqItem.SetVisible(false);
			reqLevel.SetVisible(false);
			reqPlain.SetVisible(false);
			btnCity.SetVisible(false);
			icon.SetVisible(false);
			string str = KBN.Datas.getArString("PlayerInfo.CityLocked");
			cityLocked.txt = str;
			cityLocked.mystyle.normal.textColor = KBN._Global.ARGB("0xFFe6cfaa");
			// Same dependency check for a locked slot, but counting down to closeDependTimeStart.
			if (CityQueue.instance().GetCreatedCityByIdx(cityInfo.dependencyCityId - 1) == null)
			{
				m_noticeOpenTime.SetNormalTxtColor(FontColor.kRed);

				m_updateOpenTime = this.priv_updateStopDependTime;
			}
		}
		// Sprite name comes from the city's sequence, e.g. sequence 3 gives "f3_0_4_1".
		icon.Background = TextureMgr.instance().loadBuildingTextureFromSprite("f" + cityInfo.citySequence +"_0_4_1");
		// Runs after the state branches so its button style and title choices win over those set
		// above.
		UpdateItem ();
		txtField.ClearField();
	}

	/// <summary>
	/// Remaining seconds are closeDependTimeStart minus now; a negative start leaves the text
	/// empty, and a time already passed shows "0", e.g. start 1000 with now 1100 gives dt -100 and
	/// "0".
	/// </summary>
	void priv_updateStopDependTime()
	{
		m_noticeOpenTime.txt = string.Empty;

		if (cityInfo.closeDependTimeStart < 0)
			return;

		long dt = cityInfo.closeDependTimeStart - GameMain.unixtime();
		string szTime =  "0";
		if (dt > 0)
			szTime = KBN._Global.timeFormatStr(dt);

		m_noticeOpenTime.txt = string.Format(KBN.Datas.getArString(@"City.Dependencytip_1"), szTime);
	}
	
	/// <summary>
	/// Same as priv_updateStopDependTime, but using closeDependTimeEnd and the second tip string.
	/// </summary>
	void priv_updateStartDependTime()
	{
		m_noticeOpenTime.txt = string.Empty;

		if (cityInfo.closeDependTimeEnd < 0)
			return;
		
		long dt = cityInfo.closeDependTimeEnd - GameMain.unixtime();
		string szTime =  "0";
		if (dt > 0)
			szTime = KBN._Global.timeFormatStr(dt);

		m_noticeOpenTime.txt = string.Format(KBN.Datas.getArString(@"City.Dependencytip_2"), szTime);
	}

	public override int Draw()
	{	
		// Children are drawn inside a group so their rects are relative to this row's rect.
		GUI.BeginGroup(rect);
		frame.Draw();
		title.Draw();
		icon.Draw();
		if (cityInfo.state == CityState.kValid)
		{
			line.Draw();
			componentObj.Draw();
			changeName.Draw();
			txtField.Draw();
			cLimit.Draw();
			btnBuy.Draw();
			if(itemNum > 0)
				owned.Draw();
			else
				money_priceObj.Draw();
		} 
		else if (cityInfo.state == CityState.kBuildable)
		{
			line.Draw();
			
			reqItem.Draw();
			reqLevel.Draw();
			reqPlain.Draw();
			
			line2.Draw ();
			line3.Draw ();
			line4.Draw ();
			
			m_noticeOpenTime.Draw();
		}
		else if (cityInfo.state == CityState.kLocked)
		{
			cityLocked.Draw();
			m_noticeOpenTime.Draw();
		}
		// Drawn in every state; for locked slots SetRowData has hidden it.
		btnCity.Draw();
		GUI.EndGroup();
		return -1;
	}

	public override void Update()
	{
		// The price is repositioned only when the sale flag flips: x 160 with a sale shown, 280
		// without, matching UpdateItem.
		if (cityInfo.state == CityState.kValid)
		{
			money_priceObj.Update();
			if (this.isCutSale != money_priceObj.isShowSale)
			{
				this.isCutSale = money_priceObj.isShowSale;
				
				if (this.isCutSale)
					money_priceObj.rect.x = 160;
				else
					money_priceObj.rect.x = 280;
			}
		}
		else if (cityInfo.state == CityState.kBuildable)
		{
			reqItem.Update();
		}
		
		if (m_updateOpenTime != null)
			m_updateOpenTime();
	}


	public override void UpdateData()
	{
		this.UpdateItem();
	}

	private void UpdateItem()
	{
		// Re-enabled first so a disabled state from an earlier binding does not persist; a
		// buildable slot stays enabled only when cityInfo.bCreat is true, otherwise it turns grey
		// and disabled.
		btnCity.disabled = false;
		
		if (cityInfo.state == CityState.kBuildable)
		{
			btnCity.SetVisible(true);
			
			if (cityInfo.bCreat == true)
			{
				btnCity.disabled = false;
				btnCity.mystyle.normal.background = normalBlueBtn;
			}
			else
			{
				btnCity.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew", TextureType.BUTTON);
				btnCity.disabled = true;
			}
			btnCity.OnClick = new System.Action(this.CreatCity);
			btnCity.txt = KBN.Datas.getArString("PlayerInfo.AddCityButton");
            btnCity.rect.y = 105;

        }
		
		itemNum = (int)MyItems.instance().countForItem(923);
		if(itemNum > 0)
		{
			money_priceObj.SetVisible(false);
			owned.SetVisible(true);
			owned.txt =	KBN.Datas.getArString("Common.Owned") + ": " + MyItems.instance().countForItem(923);
			btnBuy.txt =	KBN.Datas.getArString("Common.Use_button");
			btnBuy.mystyle.normal.background = normalBlueBtn;
			btnBuy.mystyle.active.background = downBlueBtn;
			// With the item owned, the button goes straight to RenameCity.
			btnBuy.OnClick = new System.Action<object>((object p) => this.RenameCity());
		}
		else
		{
			money_priceObj.SetVisible(true);
			owned.SetVisible(false);
			
			// The item's category comes from the item list, then the shop entry for that category
			// gives the price, sale price, sale window and show flag passed to money_priceObj.
			HashObject __itemInfo  = Datas.instance().itemlist()["i" + 923];
			int category 	   = KBN._Global.INT32( __itemInfo["category"] );
			System.Collections.Hashtable cimelia_123 = Shop.instance().getItem(category, 923);

			money_priceObj.setData(
				RuntimeServices.UnboxInt32(cimelia_123["price"]),
				RuntimeServices.UnboxInt32(cimelia_123["salePrice"]), 
				KBN._Global.INT64(cimelia_123["startTime"]),
				KBN._Global.INT64(cimelia_123["endTime"]),
				KBN._Global.INT32(cimelia_123["isShow"]),
				false);

			// Synced here so the next Update sees no change and does not move the price again.
			isCutSale = money_priceObj.isShowSale;
			if (isCutSale)
				this.money_priceObj.rect.x = 160;
			else
				this.money_priceObj.rect.x = 280;

			btnBuy.txt = KBN.Datas.getArString("Common.BuyAndUse_button");
			btnBuy.mystyle.normal.background = normalGreenBtn;
			btnBuy.mystyle.active.background = downGreenBtn;
			// RenameCity is passed as the purchase callback, so renaming runs after the buy.
			btnBuy.OnClick = new System.Action<object>((object p) => Shop.instance().swiftBuy(923,
								                             this.RenameCity));
		}
		
		var seed = GameMain.instance().getSeed();
		if(cityInfo.state == CityState.kValid)
			title.txt = cityInfo.cityName + " (" + cityInfo.x +", " + cityInfo.y + ")";
		else
		   priv_setDefaultCityName();
	}

	/// <summary>
	/// Looks up a localized key such as "CityName.2thCity" for sequence 2; if missing, falls back
	/// to the "Common.City" string followed by the sequence number.
	/// </summary>
	private void priv_setDefaultCityName()
	{
		string strName = string.Format("CityName.{0}thCity", cityInfo.citySequence.ToString());
		if (KBN.Datas.IsExistString(strName))
			title.txt = KBN.Datas.getArString(strName);
		else
			title.txt =KBN.Datas.getArString("Common.City") +  cityInfo.citySequence;
	}


	public override void RenameCity()
	{
		// Refreshes the row first, so the owned count and button reflect the item just used or
		// bought.
		this.UpdateData();

		MyItems.instance().setNewCityName(txtField.txt, cityInfo.cityId);
	}
	
	public override void EnterCity()
	{
		
		// Switches to this city and then closes the menu with the "trans_pop" transition.
		GameMain.instance().changeCity(cityInfo.cityId);
		MenuMgr.getInstance().PopMenu("", "trans_pop");
	}
	
	public override void CreatCity()
	{	
		// Opens the city-creation menu with no plain chosen and this City passed as buildCity.
		MenuMgr.getInstance().PushMenu("CreatNewCity", new Boo.Lang.Hash(){{"plainId",null},{"buildCity",cityInfo}}, "trans_zoomComp");
	}
}

/*
 * Shows a paged pop-up of payment offers. OfferPopMenu takes the offer list from
 * PaymentOfferManager and gives it to a ScrollList, which fills one OfferPopItem per offer through
 * SetRowData. Each row lays out the offer art, the gem-count images, the price, a countdown and a
 * chest-contents view. While a row is drawn it checks the offer's end time and remaining
 * purchases, and sends "refreshOfferMenuList" when the offer has run out. The menu handles that
 * notice by dropping the offer, and closes itself when no offers are left. OfferSubItemsDetailView
 * builds an item list for one offer, and OfferPopCallback wraps an Action for payment and seed
 * requests.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBN;
using Array = UnityScript.Lang.Array;

[Serializable]
public class OfferPopItem : ListItem
{
	/// <summary>
	/// Compared with the offer's PricePointType in SetRowData: on a match the plus image is shown
	/// and the "{price}g" tile is checked with FindTile before it is used.
	/// </summary>
	private const int PricePointTypeGem = 2;

	[SerializeField]
	private Label timerLabel = null;
	[SerializeField]
	private string timerColor;
	[SerializeField]
	private string timerLabelShowTimeKey;
	[SerializeField]
	private string timerLabelLimitedTimeKey;
	
	[SerializeField]
	private Label timerHighlightImage = null;
	[SerializeField]
	private Label topBgImage = null;

	[SerializeField]
	private Label descLabel = null;
	[SerializeField]
	private Rect descLabelRectNotLessThan;
	string descKeyNotLessThan = "With a single purchase no less than <i><color=#f9ed91>{0} gems</color></i> to win the {1}!"; 	
	[SerializeField]
	private Rect descLabelRectEqual;
	string descKeyEqual = "buy {0} Gems,Get {1}!";
	
	[SerializeField]
	private Label queen = null;
	[SerializeField]
	private Label banner;
	
	[SerializeField]
	private Label hugeGemsBg;
	[SerializeField]
	private Label hugeGems;
	
	[SerializeField]
	private Label gemsCountImage;
	[SerializeField]
	private Label gemsPlusImage;
	[SerializeField]
	private Label gemsTextImage;

	[SerializeField]
	private Label worthImage;
	[SerializeField]
	private Label hotTitleBack;
	
	[SerializeField]
	private Label worthGems;
	[SerializeField]
	private Label worthGemsImage;
	[SerializeField]
	private Label worthLabel;
	
	[SerializeField]
	private Label arrow;
	[SerializeField]
	private Label oldPrice;
	[SerializeField]
	private Label titleContent;
	[SerializeField]
	private Label oldPriceImage;
	
	[SerializeField]
	private int gemsCountImageMarginLeft = 5;
	
	[SerializeField]
	private Label chestDetailOutline = null;
	
	[SerializeField]
	private Label chestDetailTitle = null;
	
	[SerializeField]
	private RectOffset chestDetailMargin = null;
	
	[SerializeField]
	private PaymentOfferChestDetailView chestDetailView = null;

	[SerializeField]
	private Button buyButton = null;

	[SerializeField]
	private Button monthlyCardTag = null;

	/// <summary>
	/// Stays -1 until SetRowData copies RewardChestId from the offer.
	/// </summary>
	private int chestId = -1;
	private HashObject subItems = null;
	private bool isMonthlyCard = false;
	
	private int pricePointType = -1;
	private int pricePoint;
	private int chestValue;
	private int chestValuePercentage;
	
	/// <summary>
	/// Set only by OnChestInfoLoaded; while it is false, OnPushOver shows a loading label and waits
	/// for chest data.
	/// </summary>
	private bool chestInfoReady = false;

	private bool shouldDirectBuy = false;
	private LoadingLabelImpl loadingLabel;
	private int curType;
	
	/// <summary>
	/// Seconds left until the offer's EndTime, recomputed on each draw; at zero or below,
	/// UpdateInfo stops updating the chest view and the timer.
	/// </summary>
	long timeSurplus = 0;

	private Label titleBg;
	public PaymentOfferData offerData;
	
	public OfferPopItem():base()
	{
	}

	public override PaymentOfferChestDetailView GetChestDetailView()
	{
		return chestDetailView;
	}
	
	/// <summary>
	/// Loads the fixed textures, places the chest view inside its outline, and wires both buttons;
	/// this must run before SetRowData, which uses titleBg and the wired views.
	/// </summary>
	public override void Init()
	{
		loadingLabel = null;
		chestInfoReady = false;
		SetChestDetailVisible(false);
		
		this.hugeGemsBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light",TextureType.DECORATION);
		this.hugeGems.mystyle.normal.background = TextureMgr.instance().LoadTexture("gems",TextureType.DECORATION);
		
		this.gemsCountImage.useTile = true;
		
		this.gemsPlusImage.useTile = true;
		this.gemsPlusImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("plus");
		
		this.gemsTextImage.useTile = true;
		this.gemsTextImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("gems");
		chestDetailTitle.mystyle.normal.background = TextureMgr.instance().LoadTexture("Event_mytiao", TextureType.DECORATION);
		chestDetailTitle.txt = KBN.Datas.getArString("PaymentOffer.FreeGift_Title");
		
		// Shrinks the outline by the margin, e.g. outline (10,20,300,200) with left 5, right 5,
		// top 4, bottom 6 gives (15,24,290,190).
		chestDetailView.rect.Set(
				chestDetailOutline.rect.x + chestDetailMargin.left, 
				chestDetailOutline.rect.y + chestDetailMargin.top, 
				chestDetailOutline.rect.width - chestDetailMargin.horizontal,
				chestDetailOutline.rect.height - chestDetailMargin.vertical);
		
		buyButton.changeToBlueNew();
		buyButton.OnClick = new Action<object>(OnClickBuyButton);
		// Relies on the fourth entry of componetList being the title background Label; otherwise
		// `as` yields null and SetRowData throws when it sets titleBg's texture.
		titleBg = componetList[3] as Label;
		monthlyCardTag.OnClick = new Action<object>(OnClickMonthlyCardHelp);
	}
	
	/// <summary>
	/// Accepts either the offer object itself or a Hashtable that holds it under "data", and
	/// rebuilds every part of the row from that offer.
	/// </summary>
	public override void SetRowData(object param)
	{
		PaymentOfferData data = param as PaymentOfferData != null
			? param as PaymentOfferData : (param as Hashtable)["data"] as PaymentOfferData;
		offerData = data;
		chestId = data.RewardChestId;
		pricePoint = data.PricePoint;
		pricePointType = data.PricePointType;
		chestValue = data.RewardChestValue;
		chestValuePercentage = data.RewardChestValuePercentage;
		worthGems.txt = KBN.Datas.getArString("PaymentOffer.Worth");
		
		subItems = data.subItems;
		isMonthlyCard = data.IsMonthlyCard;
		monthlyCardTag.SetVisible(isMonthlyCard);
		if (isMonthlyCard)
				titleBg.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("monthlyCard_title", TextureType.ICON_ELSE);
		else
				titleBg.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("eventcenter_Begin_tiao", TextureType.ICON_ELSE);
		
		// An empty picture name clears the top background instead of loading a texture.
		if (data.OfferPictureName != string.Empty)
			topBgImage.mystyle.normal.background = TextureMgr.instance().LoadTexture(data.OfferPictureName, TextureType.PAYMENT_OFFER);
		else
			topBgImage.mystyle.normal.background = null;
		
		Texture2D queenTexture = TextureMgr.instance().LoadTexture(data.OfferImageName, TextureType.PAYMENT_OFFER);

		if (data.OfferImageName != string.Empty) {
				this.queen.mystyle.normal.background = queenTexture;
		}else{
				this.queen.mystyle.normal.background = null;
		}

		// Keeps the texture's aspect ratio: height 300 with a 512x600 texture gives width 256, and
		// outside large resolution 40 is added, giving 296.
		if (KBN._Global.IsLargeResolution())
			this.queen.rect.width = KBN._Global.INT32(KBN._Global.FLOAT(queen.rect.height * queenTexture.width) / KBN._Global.FLOAT(queenTexture.height));
		else
			this.queen.rect.width = KBN._Global.INT32(KBN._Global.FLOAT(queen.rect.height * queenTexture.width) / KBN._Global.FLOAT(queenTexture.height)) + 40;
		
		titleContent.txt = data.Name;
		
		// Gem-priced offers show count, plus and "gems" images; other offers hide the plus image.
		bool needGemsPlusImage = pricePointType == PricePointTypeGem;
		Tile UseTile = null;
		this.gemsCountImage.SetVisible(true);
		this.gemsTextImage.SetVisible(true);
		this.gemsPlusImage.SetVisible(needGemsPlusImage);
		
		chestDetailTitle.txt = data.BannerDesc;
		// A description of "." is treated as no description.
		if (data.Desc != ".")
			this.descLabel.txt = data.Desc;
		else
			this.descLabel.txt = string.Empty;
		
		if (needGemsPlusImage)
		{
			// Tile name is the price point plus "g", e.g. 500 gives "500g"; if the sprite has no
			// such tile, all three gem images are hidden.
			string gemsNameKey = string.Format("{0}g", pricePoint);
			if (null != TextureMgr.instance().ItemSpt().FindTile(gemsNameKey))
			{
				UseTile = TextureMgr.instance().ItemSpt().GetTile(gemsNameKey);
				this.gemsCountImage.tile = UseTile;
				// Scales the width to the tile's aspect ratio, e.g. height 40 with a 120x60 tile
				// gives 80; the plus and text images are then placed to its right.
				this.gemsCountImage.rect.width = this.gemsCountImage.rect.height * UseTile.rect.width / UseTile.rect.height;
				
				this.gemsPlusImage.rect.x = this.gemsCountImage.rect.xMax;
				this.gemsTextImage.rect.x = this.gemsPlusImage.rect.xMax + this.gemsCountImageMarginLeft;
			}
			else
			{
				this.gemsCountImage.SetVisible(false);
				this.gemsTextImage.SetVisible(false);
				this.gemsPlusImage.SetVisible(false);
			}
		}
		else
		{
			UseTile = TextureMgr.instance().ItemSpt().GetTile(string.Format("{0}g", pricePoint));
			this.gemsCountImage.tile = UseTile;
			this.gemsCountImage.rect.width = this.gemsCountImage.rect.height * UseTile.rect.width / UseTile.rect.height;
			// With no plus image, the text image sits straight after the count image, plus the
			// margin.
			this.gemsTextImage.rect.x = this.gemsCountImage.rect.xMax + this.gemsCountImageMarginLeft;
		}
		
		this.SetBuyButtonTextWithPrice();
		// Must follow SetBuyButtonTextWithPrice, which fills oldPrice.txt when a price is known.
		worthLabel.txt = oldPrice.txt;
		worthGemsImage.SetVisible(false);
		
		const int imageMarginLeft = 60;
		// Moves the button text 60 units right within the button.
		Vector2 pos = buyButton.mystyle.contentOffset;
		pos.x = imageMarginLeft;
		buyButton.mystyle.contentOffset = pos;
		// Builds the chest view now and sets chestInfoReady, so the OnPushOver call below
		// registers no load callback.
		OnChestInfoLoaded();

		long endTime = offerData.EndTime;
		timeSurplus = endTime - KBN.GameMain.unixtime();
		// An offer already expired or sold out when the row is filled asks the menu to drop it.
		if (timeSurplus <= 0 || offerData.SurplusTimes <= 0)
				MenuMgr.getInstance ().sendNotification ("refreshOfferMenuList", null);

		OnPushOver();
	}
	
	/// <summary>
	/// Sets a fixed position and width for each known image name; any other name leaves the queen
	/// rect unchanged.
	/// </summary>
	void SetQueenWidth(string queenName)
	{
		switch (queenName)
		{
		case "offerImage1":
			queen.rect.x = -25;
			queen.rect.y = 37;
			queen.rect.width = 255;
			break;
			
		case "offerImage2":
			queen.rect.x = -25;
			queen.rect.y = 37;
			queen.rect.width = 255;
			
			if (KBN._Global.IsLargeResolution()) queen.rect.height = 330;
			break;
			
		case "offerImage3":
			queen.rect.x = -9;
			queen.rect.y = 27;
			queen.rect.width = 388;
			break;
			
		case "offerImage4":
			queen.rect.x = -11;
			queen.rect.y = 28;
			queen.rect.width = 360;
			break;
			
		case "offerImage5":
			queen.rect.x = -28;
			queen.rect.y = 30;
			queen.rect.width = 420;
			break;
		case "offerImage6":
			queen.rect.x = 2;
			queen.rect.y = 55;
			queen.rect.width = 285;

			if (KBN._Global.IsLargeResolution()) queen.rect.height = 290;
			else queen.rect.height = 247;
			break;
		case "offerImage7":
			queen.rect.x = -26;
			queen.rect.y = 8;
			queen.rect.width = 470;
			break;
		}
	}

	/// <summary>
	/// While chest data is not ready, shows a loading label centred on the chest outline and queues
	/// a callback with MystryChest; that callback does nothing unless MenuMgr finds a menu named
	/// "PaymentOfferMenu".
	/// </summary>
	public override void OnPushOver ()
	{
		if (!chestInfoReady) {
			loadingLabel = new LoadingLabelImpl(false, chestDetailOutline.rect.center);
			MystryChest.instance().AddLoadMystryChestCallback(delegate()
			{
				var menu = MenuMgr.getInstance().getMenu("PaymentOfferMenu", false) as PaymentOfferMenu;
				if (menu == null)
					return;
				OnChestInfoLoaded();
			});
		}
	}
	
	public override void OnPop()
	{
		// Clearing the label stops UpdateInfo from updating it.
		loadingLabel = null;
	}
	
	public override void OnPopOver()
	{
		chestDetailView.OnPopOverOrDestroy();
	}
	
	public override void OnDestroy()
	{
		if (chestDetailView != null) chestDetailView.OnPopOverOrDestroy();
	}
	
	public override void resetLayout()
	{
	}

	/// <summary>
	/// Runs from Draw on every GUI pass. The loading label updates even after expiry. After the
	/// early return below, the chest view and timer freeze. Setting timeSurplus to 0 on expiry
	/// makes this path send the refresh notice only once per row.
	/// </summary>
	private void UpdateInfo ()
	{
		if (loadingLabel != null) loadingLabel.Update();

		if (timeSurplus <= 0) return;

		chestDetailView.Update();

		if (offerData == null) return;

		long endTime = offerData.EndTime;
		timeSurplus = endTime - KBN.GameMain.unixtime();
		// The timer shows only when less than 259200 seconds (three days) remain, e.g. 100000
		// seconds left shows it.
		bool bIsShowTime = (endTime - KBN.GameMain.unixtime() < 3 * 24 * 3600);

		if (timeSurplus <= 0 || offerData.SurplusTimes <= 0) {
			MenuMgr.getInstance().sendNotification("refreshOfferMenuList", null);
			timeSurplus = 0;
		}

		timerLabel.SetVisible(bIsShowTime);
		timerHighlightImage.SetVisible(bIsShowTime);
		if (bIsShowTime)
			timerLabel.txt = string.Format("{0} <color=#{1}><i>{2}</i></color>", 
				KBN.Datas.getArString(timerLabelShowTimeKey), timerColor, KBN._Global.timeFormatStr(timeSurplus));
	}
	
	public override void Update ()
	{
	}

	private void OnChestInfoLoaded()
	{
		chestInfoReady = true;
		loadingLabel = null;

		// Monthly cards that have sub-items use the month-card layout; all other offers use the
		// plain chest layout.
		if (isMonthlyCard && subItems != null)
			chestDetailView.InitMonthCard(chestId, subItems);
		else
			chestDetailView.Init(chestId, subItems);

		SetChestDetailVisible(true);

	}
	
	private void SetChestDetailVisible(bool visible)
	{
		chestDetailView.SetVisible(visible);
	}
	
	private void OnClickMonthlyCardHelp(object param)
	{
		if (isMonthlyCard)
				MenuMgr.getInstance().PushMenu("MonthlyCardHelpMenu", null, "trans_zoomComp");
	}

	/// <summary>
	/// Looks up the store product by the offer's gem amount and passes the product id, payout id
	/// and offer id to GameMain; if no product matches, the click does nothing.
	/// </summary>
	private void OnClickBuyButton(object param)
	{
		string naid = Datas.instance().getHashedNaid();

		KBN.Payment.PaymentElement product = KBN.Payment.singleton.GetOrderByGems(offerData.PricePoint);
		
		if (product != null) {
			string itunesProductId = product.itunesProductId;
			
			GameMain.instance().buyAppOfferProduct(itunesProductId, product.payoutId, offerData.Id);			
		}
	}

	/// <summary>
	/// When the payment list is empty, requests it and continues in DoDirectBuy once it arrives;
	/// otherwise buys at once.
	/// </summary>
	private void DirectBuy()
	{
		var paymentItems = Payment.instance().getPaymentItems();
		if (paymentItems.length <= 0)
			Payment.instance().reqPaymentList(new OfferPopCallback(DoDirectBuy), null, true, true);
		else
			DoDirectBuy();
	}
	
	private void DoDirectBuy()
	{
		KBN.Payment.PaymentElement product = Payment.instance().getProductIdByCurrency(this.pricePoint);
		if (product != null)
		{
			// Closes this pop-up before starting the purchase.
			MenuMgr.getInstance().PopMenu("");
			Payment.instance().BuyItem(product);
		}
	}

	/// <summary>
	/// Records the notice type. If PaymentMenu is already open, only this pop-up is popped.
	/// Otherwise it pops at once and pushes the payment menu with argument 0 for type 3 during
	/// month-card paying status, and 5 for everything else.
	/// </summary>
	private void OpenPayment()
	{
		KBN.Payment.setCurNoticeType(this.curType);
			
		if (MenuMgr.getInstance().hasMenuByName("PaymentMenu")) {
			MenuMgr.getInstance().PopMenu("");
		} else {
			MenuMgr.getInstance().PopMenu("", "trans_immediate");
			var seed = GameMain.instance().getSeed();
				
			if (this.curType == 3 && PaymentOfferManager.Instance.PayingStatus == PaymentOfferManager.PayingStatusType.MONTH_CARD)
				MenuMgr.getInstance().PushPaymentMenu(0);
			else
				MenuMgr.getInstance().PushPaymentMenu(5);
		}
	}
	
	/// <summary>
	/// With no price string for the gem amount, or no offer data, it requests payment data, hides
	/// the old price and greys out and disables the button. With a price, it shows the original
	/// price derived from WorthBonus and enables the button.
	/// </summary>
	private void SetBuyButtonTextWithPrice()
	{
		string itemPrice = Payment.instance().getPriceByGems(this.pricePoint);
		if (itemPrice == null || itemPrice.Length == 0 || offerData == null)
		{
			Payment.instance().reqPaymentData();
			oldPrice.SetVisible(false);
			oldPriceImage.SetVisible(false);
			buyButton.txt = string.Empty;
			buyButton.SetDisabled(true);
			buyButton.changeToGreyNew();
		}
		else
		{
			string strOrignalPrice = KBN.Payment.getOriginalPrice(itemPrice, offerData.WorthBonus);
			oldPrice.SetVisible(true);
			oldPrice.txt = strOrignalPrice;
			oldPriceImage.SetVisible(true);
			buyButton.txt = itemPrice;
			buyButton.SetDisabled(false);
			buyButton.changeToBlueNew();
		}
	}
	
	/// <summary>
	/// In the editor, an empty product price re-requests the payment list, with this method as the
	/// callback that retries.
	/// </summary>
	private void DoSetBuyButtonTextWithPrice()
	{
		KBN.Payment.PaymentElement product = Payment.instance().getProductIdByCurrency(this.pricePoint);
		if (product != null)
		{
			if (UnityEngine.Application.isEditor && string.IsNullOrEmpty(product.price))
			{
				Payment.instance().reqPaymentList(new OfferPopCallback(DoSetBuyButtonTextWithPrice), null, true, true);
				return;
			}
			
			this.buyButton.txt = product.price;
		}
	}

	/// <summary>
	/// A hidden row returns before UpdateInfo runs, so the countdown and expiry checks advance only
	/// while the row is drawn.
	/// </summary>
	public override int Draw()
	{
		if ( false == visible)
			return -1;
		
		GUI.BeginGroup(this.rect);
		
		for (int i = 0; i < componetList.Count; i++)
		{
			componetList[i].Draw();
		}
		
		GUI.EndGroup();

		UpdateInfo ();

		return -1;
	}
}


//===============================================================
//=======================OfferPopMenu============================
//===============================================================
[Serializable]
public class OfferPopMenu : ComposedMenu, IEventHandler
{
	/// <summary>
	/// Holds one OfferPopItem page per entry in listData.
	/// </summary>
	public ScrollList scroll = null;
	public Array listData = new Array();
	public OfferPopItem offerItem;
	
	public int selectShow = 1;
	
	public Label bgFrame = null;
	public Label menuTitleBg = null;
	public Label menuTitle = null;
	public Button closeBtn = null;

	/// <summary>
	/// -1 makes the first Update call SetTitle for the current page.
	/// </summary>
	public int lastPage = -1;
	private int curType;
	private Rect backRect;
	private PaymentOfferData offerData;

	public OfferPopMenu():base()
	{
	}
	
	public override void Init()
	{
		base.Init();
		TextureMgr tex_mgr = TextureMgr.instance();
		
		//init background
		bgFrame.useTile = true;
		bgFrame.tile = tex_mgr.IconSpt().GetTile("popup1_transparent");
		
		//init scroll menu
		this.scroll.Init(this.offerItem);
		scroll.updateable = false;
		menuTitle.txt = KBN.Datas.getArString("paymentLabel.beginnerOfferTtile");

		scroll.btnNextPage.mystyle.normal.background = tex_mgr.LoadTexture("button_flip_right_normal", TextureType.BUTTON);
		scroll.btnNextPage.mystyle.active.background = tex_mgr.LoadTexture("button_flip_right_down", TextureType.BUTTON);
		scroll.btnPrevPage.mystyle.normal.background = tex_mgr.LoadTexture("button_flip_left_normal", TextureType.BUTTON);
		scroll.btnPrevPage.mystyle.active.background = tex_mgr.LoadTexture("button_flip_left_down", TextureType.BUTTON);
		
		bgStartY = 16;
		
		closeBtn.OnClick = new Action<object>(CloseMenu);
	}

	/// <summary>
	/// When a drag that is not rightward ends on the last page, calls setToPage(-1).
	/// </summary>
	private void OnDragFnished()
	{
		int curPage = scroll.CurrentPage ();
		int pageNum = scroll.PageNum ();
		bool rightDrag = scroll.bIsMoveRight ();
		if (!rightDrag && curPage + 1 >= pageNum)
			setToPage (-1);
	}

	public override void CloseMenu(object param)
	{
		MenuMgr.getInstance().PopMenu("");
	}
	
	/// <summary>
	/// Offer data and notice type are stored only when param is a PaymentOfferData. The background
	/// tile count is derived from height, e.g. height 600 with a 100-high tile gives (585/100)+1 =
	/// 6.85, truncated to 6.
	/// </summary>
	public override void OnPush(object param)
	{
		base.OnPush(param);

		showIphoneXFrame = false;
		PaymentOfferData data = null;
		if (param as PaymentOfferData != null)
		{
			offerData = param as PaymentOfferData;
			curType = KBN.Payment.currentNoticeType;
		}
		lastPage = -1;

		GetOfferList();
		
		TextureMgr tex_mgr = TextureMgr.instance();
		Texture2D tex = tex_mgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(tex, "ui_paper_bottomSystem");
		
		this.repeatTimes = (int)((this.rect.height - 15) / this.bgMiddleBodyPic.rect.height + 1);

		backRect = new Rect(5.0f, 5.0f, this.rect.width, this.rect.height-10.0f);
	}

	public override void GetOfferList()
	{
		listData.length = 0;
		listData = new Array(PaymentOfferManager.Instance.GetPopOfferDatas());
		scroll.SetData(listData);
		scroll.ResetPos();

		// Page numbers are drawn only when there is more than one offer.
		if (listData.Count <= 1)
		{
			scroll.drawPageNum = false;
		}
		else
		{
			scroll.drawPageNum = true;
		}
	}

	public override void refreshOfferList()
	{
		listData.length = 0;
		listData = new Array(PaymentOfferManager.Instance.GetPopOfferDatas());
		// An empty list closes the pop-up instead of rebuilding the scroll.
		if (listData.Count == 0)
			MenuMgr.getInstance().PopMenu("");
		else
		{
			scroll.Clear();
			scroll.SetData(listData);
			scroll.ResetPos();
			if (listData.Count <= 1)
			{
				scroll.drawPageNum = false;
			}
			else
			{
				scroll.drawPageNum = true;
			}
		}
	}
	
	/// <summary>
	/// Rows send "refreshOfferMenuList"; "refreshOfferPaymentData" carries an offer id in body;
	/// "payment_close" pops "OfferMenu" and asks for a seed refresh.
	/// </summary>
	public override void handleNotification(string type, object body)
	{
		switch (type)
		{
		case "refreshOfferMenuList":
			this.refreshData();
			break;
		case "refreshOfferPaymentData":
			int offerId = KBN._Global.INT32(body);
			this.refreshOfferPaymentData(offerId);
			break;
		case "payment_close":
			KBN._Global.Log("MonthCard   buy monthCard finished");
			MenuMgr.getInstance().PopMenu("OfferMenu");
			UpdateSeed.instance().update_seed_ajax(true, new OfferPopCallback(afterUpdateSeed));
			break;
		}
	}
	
	public override void afterUpdateSeed()
	{
	}
	
	public override void refreshOfferPaymentData(int offerId)
	{
		PaymentOfferData PaymentOfferData = PaymentOfferManager.Instance.GetPaymentOfferDataById(offerId);
		// Monthly cards skip UpdateSurplusTimes, but the list is reloaded either way.
		if (PaymentOfferData != null && !PaymentOfferData.IsMonthlyCard)
				PaymentOfferManager.Instance.UpdateSurplusTimes(offerId);
		refreshOfferList();
	}
	
	/// <summary>
	/// Drops offers that have expired or have no purchases left, removing each one from the manager
	/// as well. The scroll is rebuilt only when something was removed, and the menu closes when
	/// none are left.
	/// </summary>
	public override void refreshData()
	{
		bool isChange = false;
		for (int i = 0; i < listData.Count; i++)
		{
			PaymentOfferData data = listData[i] as PaymentOfferData;
			long endTime = data.EndTime;
			long timeSurplus = endTime - KBN.GameMain.unixtime();
			
			if (timeSurplus <= 0 || data.SurplusTimes <= 0)
			{
				listData.splice(i, 1);
				// Steps back after splice so the next entry is not skipped: with [A,B] and A
				// expired at i=0, i becomes -1, then 0, and B is checked.
				i--;
				isChange = true;
				PaymentOfferManager.Instance.RemovePaymentOfferByOfferId(data.Id);
			}
		}
		if (listData.Count <= 1)
		{
			scroll.drawPageNum = false;
		}
		else
		{
			scroll.drawPageNum = true;
		}
		if (isChange)
		{
			if (listData.Count == 0)
				MenuMgr.getInstance().PopMenu("");
			else
			{
				scroll.Clear();
				scroll.SetData(listData);
				scroll.ResetPos();
			}
		}
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();

		KBN._Global.Log("MonthCard   offerMenu OnPopOver");
		// Closing the pop-up always requests a seed refresh.
		UpdateSeed.instance().update_seed_ajax(true, new OfferPopCallback(afterUpdateSeed));
	}
	
	public override void DrawItem()
	{		
		//绘制背景
		bgFrame.Draw();
		scroll.Draw();
		menuTitleBg.Draw();
		menuTitle.Draw();
		closeBtn.Draw();
	}
	
	public override void DrawBackground()
	{
		var e = Event.current;
		// Draws the background only during Repaint events, skipping layout and input passes.
		if (e.type != EventType.Repaint)
			return;
		
		GUI.BeginGroup (backRect);
		this.DrawMiddleBg((int)(rect.width - 22),6);
		this.prot_drawFrameLine();

		GUI.EndGroup();
	}

	public override void getPageIndex(int type)
	{
	}

	public override void setToPage(int pageIndex)
	{
		scroll.SetToPage(pageIndex);
	}

	public override void UpdateTouch()
	{
		scroll.updateable = false;
	}
	
	public override void Update()
	{
		scroll.Update();
		UpdateTouch();

		int curPage = scroll.CurrentPage ();

		// Calls SetTitle only on a page change to an index inside listData, which SetTitle needs.
		if (curPage >= 0 && curPage < listData.Count && curPage != lastPage) {
			lastPage = curPage;
			SetTitle(lastPage);
		}
	}

	public override void SetTitle(int curPage)
	{
		if (listData [curPage] != null) {
						var data = listData [curPage] as PaymentOfferData;
						menuTitle.txt = data.Name;			
				}
	}

	/// <summary>
	/// Returns the index of the offer with the same Id, or 0 when data is null or not found, which
	/// cannot be told apart from the first page.
	/// </summary>
	public override int getPageIndex(PaymentOfferData data)
	{
		if (data != null)
		{
			for (int i = 0; i < listData.Count; i++)
			{
				var item = listData [i] as PaymentOfferData;
				
				if (data.Id == item.Id)
						return i;
			}
		}

		return 0;
	}
}

[Serializable]
public class OfferSubItemsDetailView : UIObject
{
	[SerializeField]
	private ScrollList subItemsScrollList = null;
	
	[SerializeField]
	private NewSubItem subItemTemplate = null;
	
	[SerializeField]
	private PaymentOfferData offerData = null;
	
	public override ScrollList GetItemsScrollList()
	{
		return subItemsScrollList;
	}
	
	/// <summary>
	/// A nonzero chest id gives a one-entry list of that chest with quantity 1. Otherwise the items
	/// are built from the offer's sub-items, and null entries are left as empty slots in the copy.
	/// With no items, the list stays as ClearData left it.
	/// </summary>
	public override void Init(PaymentOfferData data)
	{
		offerData = data as PaymentOfferData;
		
		ClearData();

		int chestId = offerData.RewardChestId;
		if (chestId != 0)
		{
			List<InventoryInfo> items = new List<InventoryInfo>();
			InventoryInfo item = new InventoryInfo();
			item.id = chestId;
			item.quant = 1;
			item.category = KBN._Global.INT32(KBN.MyItems.GetItemCategoryByItemId(chestId));
			items.Add(item);
			InventoryInfo[] displayItems = items.ToArray();
			
			subItemsScrollList.Init(subItemTemplate);
			subItemsScrollList.SetData(displayItems);
			subItemsScrollList.ResetPos();
		}
		else
		{
			HashObject subItems = offerData.subItems;
			subItemsScrollList.Init(subItemTemplate);
			InventoryInfo[] displayItems = ChestDetailDisplayData.GetOfferItems(subItems);
			
			int count = displayItems.Length;
			if (count > 0)
			{
				InventoryInfo[] itemsArray = new InventoryInfo[count];
				for(int i = 0; i < count; i++)
				{
					if (displayItems[i] == null)
						continue;
					
					itemsArray[i] = displayItems[i];
				}

				subItemsScrollList.SetData(itemsArray);
				subItemsScrollList.ResetPos();
			}
		}
	}
	
	public override void OnPopOverOrDestroy()
	{
		ClearData();
	}
	
	public override void ClearData()
	{
		if (subItemsScrollList != null)
			subItemsScrollList.Clear();
	}
	
	public override void Update()
	{
		if (!visible)
		return;
		
		if (subItemsScrollList != null)
		{
			// updateable is cleared before each Update call.
			subItemsScrollList.updateable = false;
			subItemsScrollList.Update();
		}
	}
	
	public override int Draw()
	{
		if (!visible)
			return 0;
		
		GUI.BeginGroup(rect);
		
		subItemsScrollList.Draw();
		
		GUI.EndGroup();

		return 0;
	}
}

/// <summary>
/// Adapts an Action to the Boo ICallable interface: Call ignores its arguments, runs the action if
/// there is one, and returns null.
/// </summary>
internal sealed class OfferPopCallback : Boo.Lang.ICallable
{
	private readonly Action action;

	public OfferPopCallback(Action action)
	{
		this.action = action;
	}

	public object Call(object[] args)
	{
		if (action != null)
			action();
		return null;
	}
}

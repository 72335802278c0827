/*
 * Renders one payment offer card and handles its purchase. SetRowData copies the offer's chest,
 * price point, sub-items and monthly-card flag into fields. It then sets the tags, monthly-card
 * state, images, gem-count layout, price button and worth label, and starts the chest detail view.
 * Update is empty, so Draw does the per-frame work: it paints the components inside the card's
 * rect and then calls UpdateInfo, which counts down the remaining time and asks the offer menu to
 * refresh once the offer runs out. The buy button looks up an order by price point and hands it to
 * GameMain.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;

[Serializable]
public class OfferItem : ListItem
{
   
    public override OfferSubItemsDetailView GetChestDetailView()
    {
        return chestDetailView;
    }

    [SerializeField]
    Label timerLabel = null;
    /// <summary>
    /// Hex colour without the leading #, inserted into rich-text color tags for the timer and for
    /// the monthly day count.
    /// </summary>
    [SerializeField]
    string timerColor;
    [SerializeField]
    string timerLabelShowTimeKey;
    [SerializeField]
    string timerLabelLimitedTimeKey;
    [SerializeField]
    Label timerHighlightImage = null;
    [SerializeField]
    Label topBgImage = null;
    [SerializeField]
    Label queen = null;
    [SerializeField]
    Label banner = null;
    [SerializeField]
    Label hugeGems = null;
    [SerializeField]
    Label worthImage = null;
    [SerializeField]
    Label worthLabel = null;
    [SerializeField]
    Label arrow = null;
    [SerializeField]
    Label oldPrice = null;
    [SerializeField]
    Label titleContent = null;
    [SerializeField]
    Label gemsCountImage = null;
    /// <summary>
    /// Gap in pixels between the gem count image (or the plus image) and the gems text image.
    /// </summary>
    [SerializeField]
    int gemsCountImageMarginLeft = 5;
    [SerializeField]
    Label gemsPlusImage = null;
    [SerializeField]
    Label gemsTextImage = null;
    [SerializeField]
    Label chestDetailOutline = null;
    [SerializeField]
    Label chestDetailTitle = null;
    [SerializeField]
    OfferSubItemsDetailView chestDetailView = null;
    [SerializeField]
    Button buyButton = null;
    [SerializeField]
    Button monthlyTag = null;
    [SerializeField]
    Button hotTag = null;
    [SerializeField]
    Label monthlyTagLabel = null;
    [SerializeField]
    Label hotTagLabel = null;

    [SerializeField]
    Label getTitle = null;

    [SerializeField]
    Label monthlyTimmer = null;

    [SerializeField]
    Button detailBtn = null;
    /// <summary>
    /// Stays -1 from the constructor until SetRowData copies RewardChestId.
    /// </summary>
    private int chestId;
	private Label titleBg;
    private HashObject subItems = null;
    private bool isMonthlyCard = false;
    /// <summary>
    /// Gem amount of the offer; it names the count tile and is the key for price and order lookups.
    /// </summary>
    private int pricePoint = 0;
	public PaymentOfferData offerData;
	[SerializeField]
	public ComposedUIObj offerBanner;
    /// <summary>
    /// Becomes true in OnChestInfoLoaded; OnPushOver waits on the chest loader only while it is
    /// false.
    /// </summary>
    private bool chestInfoReady = false;
    private LoadingLabelImpl loadingLabel = null;
	private int curType;
    /// <summary>
    /// Seconds left until offerData.EndTime; once it is zero or less, UpdateInfo stops at its early
    /// return.
    /// </summary>
    private long timeSurplus;
    public OfferItem()
        : base()
    {
        chestId = -1;
    }

    public override void Init()
    {
        loadingLabel = null;
        chestInfoReady = false;
        // The detail view stays hidden until OnChestInfoLoaded shows it.
        SetChestDetailVisible(false);

		hugeGems.mystyle.normal.background = TextureMgr.instance().LoadTexture("gems",TextureType.DECORATION);

        chestDetailTitle.txt = Datas.getArString("PaymentOffer.FreeGift_Title");
        gemsCountImage.useTile = true;
        gemsPlusImage.useTile = true;
        gemsPlusImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("plus");
        gemsTextImage.useTile = true;
        gemsTextImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("gems");
        buyButton.changeToBlueNew();
        buyButton.OnClick = OnClickBuyButton;
        detailBtn.OnClick = OnClickDetailButton;        
		// Relies on the fourth entry of componetList being the title background label, whose
		// background SetMonthlyTime replaces.
		titleBg = componetList[3] as Label;
		monthlyTag.OnClick = OnClickMonthlyCardHelp;
    }
	void SetTag()
	{
		// Labels 1 and 2 show the hot tag, 3 to 5 show the monthly tag, and any other value shows
		// neither. The text key is Offer.label plus the number, e.g. 4 gives Offer.label4.
		if(offerData.offerLabel ==1 || offerData.offerLabel == 2)
		{
			
			hotTag.SetVisible(true);
			hotTagLabel.SetVisible(true);				
			hotTagLabel.txt = Datas.getArString("Offer.label"+offerData.offerLabel);
			
			monthlyTag.SetVisible(false);
			monthlyTagLabel.SetVisible(false);
		}else if(offerData.offerLabel ==3 || offerData.offerLabel ==4 || offerData.offerLabel == 5)
		{
			hotTag.SetVisible(false);
			hotTagLabel.SetVisible(false);				
			
			monthlyTag.SetVisible(true);			
			monthlyTagLabel.SetVisible(true);
			monthlyTagLabel.txt = Datas.getArString("Offer.label"+offerData.offerLabel);
			
		}else
		{
			hotTag.SetVisible(false);
			hotTagLabel.SetVisible(false);				
			monthlyTag.SetVisible(false);
			monthlyTagLabel.SetVisible(false);
		}
	}
	private void SetMonthlyTime()
	{
		if(isMonthlyCard)
		{       
			titleBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("monthlyCard_title",TextureType.ICON_ELSE);
			// A day count above zero shows the remaining days and hides the buy button. Below zero
			// it shows the monthpack3 text and also hides the button. Exactly zero leaves the card
			// buyable.
			if(offerData.day>0)
			{
				// E.g. day 12 with timerColor ff0000 gives <color=#ff0000><i>12</i></color>, which
				// is inserted into the monthpack2 text.
				string day = string.Format("<color=#"+timerColor+"><i>{0}</i></color>",offerData.day);				
				monthlyTimmer.txt = string.Format(Datas.getArString("Offer.monthpack2"),day);
				monthlyTimmer.SetVisible(true);
				monthlyTimmer.rect.y = 312f;
				monthlyTimmer.rect.height = 32f;
				buyButton.SetVisible(false);
			}else if(offerData.day <0)
			{
				monthlyTimmer.txt = Datas.getArString("Offer.monthpack3");
				monthlyTimmer.SetVisible(true);	
				monthlyTimmer.rect.y = 304f;
				monthlyTimmer.rect.height = 50f;
				buyButton.SetVisible(false);
			}else
			{
				monthlyTimmer.SetVisible(false);
				buyButton.SetVisible(true);
			}
		}else
		{
			monthlyTimmer.SetVisible(false);
			buyButton.SetVisible(true);
			titleBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("eventcenter_Begin_tiao",TextureType.ICON_ELSE);			
		}
	}

	public override void SetRowData(object param)
	{
		PaymentOfferData data = null;
		// Accepts either the offer itself or a Hashtable holding it under the data key.
		if(param as PaymentOfferData != null)
		{
			data = param as PaymentOfferData;
		}else
		{
			Hashtable hash = param as Hashtable;				
			data = hash["data"] as PaymentOfferData;
		}
		offerData = data;
        chestId = data.RewardChestId;
        pricePoint = data.PricePoint;
        subItems = data.subItems;
        isMonthlyCard = data.IsMonthlyCard;
		// SetTag and SetMonthlyTime read offerData and isMonthlyCard, so the fields above must be
		// assigned first.
		SetTag();
		SetMonthlyTime();


		if(data.OfferPictureName!=string.Empty)
		{
			topBgImage.mystyle.normal.background = TextureMgr.instance().LoadTexture(data.OfferPictureName,TextureType.PAYMENT_OFFER);
		}else
		topBgImage.mystyle.normal.background = null;
		var offerTex = TextureMgr.instance().LoadTexture(data.OfferImageName,TextureType.PAYMENT_OFFER); 
		if(data.OfferImageName!=string.Empty)
		{			
			queen.mystyle.normal.background = offerTex;
		}else
		queen.mystyle.normal.background = null;
		// Keeps the image's aspect ratio at its fixed height, e.g. height 200 with a 300x400
		// texture gives width 150, or 190 when the resolution is not large.
		if(_Global.IsLargeResolution())
			queen.rect.width = _Global.INT32(_Global.FLOAT(queen.rect.height * offerTex.width)/_Global.FLOAT(offerTex.height));
		else
			queen.rect.width = _Global.INT32(_Global.FLOAT(queen.rect.height * offerTex.width)/_Global.FLOAT(offerTex.height))+40;

		var pricePointType = data.PricePointType;
		// Price point type 2 adds a plus image between the gem count and the gems text.
		bool isGemsPlus = (pricePointType == 2);

        // gems count image
		Tile gems = null;
		gemsCountImage.SetVisible(true);
        gemsTextImage.SetVisible(true);
		gemsPlusImage.SetVisible(isGemsPlus);
		if(isGemsPlus)
		{
			// E.g. price point 500 looks up the tile 500g; if that tile is missing, all three gem
			// images are hidden.
			var name = string.Format("{0}g", pricePoint);
			if(null != TextureMgr.instance().ItemSpt().FindTile(name))
			{
				gems = TextureMgr.instance().ItemSpt().GetTile(name);
				gemsCountImage.tile = gems;
				// Scales the width to the tile's aspect ratio at the image's fixed height. The
				// plus is then placed at the image's right edge, and the text goes after the plus
				// with the margin added.
				gemsCountImage.rect.width = gemsCountImage.rect.height * gems.rect.width / gems.rect.height;

				gemsPlusImage.rect.x = gemsCountImage.rect.xMax;

				gemsTextImage.rect.x = gemsPlusImage.rect.xMax + gemsCountImageMarginLeft;
			}else
			{
				gemsCountImage.SetVisible(false);
                gemsTextImage.SetVisible(false);
				gemsPlusImage.SetVisible(false);
				
			}
		}
		else
		
		{
			gems = TextureMgr.instance().ItemSpt().GetTile(string.Format("{0}g", pricePoint));
			gemsCountImage.tile = gems;
			gemsCountImage.rect.width = gemsCountImage.rect.height * gems.rect.width / gems.rect.height;
			
			gemsTextImage.rect.x = gemsCountImage.rect.xMax + gemsCountImageMarginLeft;
		}
		           		
		titleContent.txt = data.Name;

        if (isMonthlyCard)
            chestDetailTitle.txt = Datas.getArString("Offer.monthlytest2");
        else
            chestDetailTitle.txt = string.Format(Datas.getArString("Offer.test2"), data.offerWorth);

		SetBuyButtonTextWithPrice();
		// E.g. a value percentage of 0.5 and a worth bonus of 2 give 100%.
		worthLabel.txt = (data.RewardChestValuePercentage * data.WorthBonus * 100) + "%";
        // This sets chestInfoReady, so the OnPushOver call below finds it true and registers no
        // loader callback.
        OnChestInfoLoaded();

        long endTime = offerData.EndTime;
        timeSurplus = endTime - GameMain.unixtime();
        // An offer already past its end time, or with no purchases left, asks the offer menu list
        // to refresh.
        if (timeSurplus <= 0 || offerData.SurplusTimes <= 0)
            MenuMgr.getInstance().sendNotification("refreshOfferMenuList", null);
        OnPushOver();
    }
	public override void OnPushOver ()		
	{
        if (!chestInfoReady)
        {
            // Shows a loading indicator centred on the detail outline until the chest data
            // arrives; UpdateInfo advances it each frame.
            loadingLabel = new LoadingLabelImpl(false, chestDetailOutline.rect.center);
            MystryChest.instance().AddLoadMystryChestCallback(() =>
            {
                PaymentOfferMenu menu = MenuMgr.getInstance().getMenu("PaymentOfferMenu", false) as PaymentOfferMenu;
                // Skips the update when getMenu finds no PaymentOfferMenu.
                if (null == menu) return;
                OnChestInfoLoaded();
            });
        }
    }
    public override void OnPop()
    {
        // Dropping the label stops UpdateInfo from advancing it.
        loadingLabel = null;
    }
    public override void OnPopOver ()
	{
        chestDetailView.OnPopOverOrDestroy();	       
	}

    public override void OnDestroy()
    {
        if(chestDetailView != null )
            chestDetailView.OnPopOverOrDestroy();
            
    }
    public override void resetLayout()
    {
        
    }

    void UpdateInfo()
    {
        if (loadingLabel != null)
        {
            loadingLabel.Update();
        }
        // Expired offers skip the detail view update and the timer. The field is zeroed below when
        // expiry is first seen, so UpdateInfo sends the refresh notification only once.
        if (timeSurplus <= 0) return;
        chestDetailView.Update();
        if (offerData != null)
        {
            long endTime = offerData.EndTime;
            timeSurplus = endTime - GameMain.unixtime();

            // The timer shows only when fewer than 259200 seconds remain; e.g. 3600 seconds left
            // displays the label text followed by that time formatted by _Global.timeFormatStr.
            bool timerVisible = endTime - GameMain.unixtime() < 259200L;
            if (timeSurplus <= 0 || offerData.SurplusTimes <= 0)
            {
                MenuMgr.getInstance().sendNotification("refreshOfferMenuList", null);
                timeSurplus = 0;
            }
            timerLabel.SetVisible(timerVisible);
            timerHighlightImage.SetVisible(timerVisible);
            if (timerVisible)
                timerLabel.txt = string.Format("{0} <color=#{1}><i>{2}</i></color>", Datas.getArString(timerLabelShowTimeKey), timerColor, _Global.timeFormatStr(timeSurplus));
        }
    }

    public override void Update()
    {
    }

    void OnChestInfoLoaded()
    {
        chestInfoReady = true;
        loadingLabel = null;
        chestDetailView.Init(offerData);
        SetChestDetailVisible(true);
    }
    void SetChestDetailVisible(bool visible)
    {
        chestDetailView.SetVisible(visible);

    }

    void OnClickMonthlyCardHelp(object param)
    {
        if (isMonthlyCard)
		{
			MenuMgr.getInstance().PushMenu("MonthlyCardHelpMenu", null, "trans_zoomComp");
		}
			
    }

    void OnClickBuyButton(object param)
    {
		// If there is no order for the price point, the click does nothing.
		var data = Payment.singleton.GetOrderByGems(pricePoint);
		if(data!=null)
		{
			string PayId = data.itunesProductId;
			GameMain.instance().buyAppOfferProduct(PayId, data.payoutId, offerData.Id);
		}
    }
    void OnClickDetailButton(object param)
    {
        MenuMgr.getInstance().PushMenu("PopOfferSubItemsView", offerData, "trans_zoomComp");
    }
    void DirectBuy()
    {
        // If no payment items are loaded yet, the list is requested and DoDirectBuy runs as its
        // callback; otherwise DoDirectBuy runs at once.
        var paymentItems = Payment.instance().getPaymentItems();
        if(paymentItems.length <= 0)
            Payment.instance().reqPaymentList(new CallableAction(DoDirectBuy), null, true, true);
        else
            DoDirectBuy();
    }
    void DoDirectBuy()
    {
        var paymentItem = Payment.instance().getProductIdByCurrency(pricePoint);
        if (paymentItem != null)
        {
            MenuMgr.getInstance().PopMenu("");
            Payment.instance().BuyItem(paymentItem);
        }
    }
	void OpenPayment()
	{		
		Payment.setCurNoticeType(curType);
		// If PaymentMenu is already on the stack, popping this menu returns to it. Otherwise this
		// menu is popped without a transition and a payment menu is pushed, with argument 0 only
		// for type 3 while an offer payment is in progress.
		if(MenuMgr.getInstance().hasMenuByName("PaymentMenu"))
				MenuMgr.getInstance().PopMenu("");
		else
		{
			MenuMgr.getInstance().PopMenu("", "trans_immediate");
			
			HashObject data = GameMain.instance().getSeed();

			if (curType == 3 && PaymentOfferManager.Instance.PayingStatus == PaymentOfferManager.PayingStatusType.PayingStatus_Paying)
			{
				MenuMgr.getInstance().PushPaymentMenu(0);				
			}
			else
			{				
				MenuMgr.getInstance().PushPaymentMenu(5);
			}
		}
	}
	private void SetBuyButtonTextWithPrice()
	{
		string strPrice = Payment.instance().getPriceByGems(pricePoint);
		// Until a price and an offer are both present, payment data is requested and the button is
		// left empty, disabled and grey.
		if(strPrice == null || strPrice.Length==0 || offerData == null)
		{
			Payment.instance().reqPaymentData();
			buyButton.txt = string.Empty;
			buyButton.SetDisabled(true);
			buyButton.changeToGreyNew();
		}	
		else
		{	
			string orgPrice = Payment.getOriginalPrice(strPrice, offerData.WorthBonus);
			buyButton.txt = strPrice;
			buyButton.SetDisabled(false);
			buyButton.changeToBlueNew();
		}
	}

	private void DoSetBuyButtonTextWithPrice()
	{
		var pp = Payment.instance().getProductIdByCurrency(pricePoint);
		if(pp != null)
		{
			// In the editor, an empty price triggers a list request that calls this method again
			// when it completes.
			if(Application.isEditor && string.IsNullOrEmpty(pp.price))
			{
				Payment.instance().reqPaymentList(new CallableAction(DoSetBuyButtonTextWithPrice), null, true, true);
			}
			else
			{
				buyButton.txt = pp.price;
			}
		}
	}
	
	public override int Draw (){
		
		if(!visible)
		{
			return -1;
		}

		GUI.BeginGroup(rect);
		// Components are drawn inside the card's group, so their rects are relative to it.
		for (int i = 0; i < componetList.Count; i++) {
			componetList[i].Draw();
		}            
		GUI.EndGroup();
        // Update is empty, so the countdown, the loading label and the detail view advance here
        // once per drawn frame.
        UpdateInfo();
		return -1;
	}

    /// <summary>
    /// Wraps an Action as an ICallable for reqPaymentList callbacks; Call ignores its arguments and
    /// returns null.
    /// </summary>
    private class CallableAction : ICallable
    {
        private readonly Action action;

        public CallableAction(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }
}

/*
 * Builds and runs the in-game gem purchase menu: a scrolling list of purchasable gem packages, an
 * optional notice or offer row, a banner that opens the offer menu, and a Buy button. OnPush saves
 * the package filter passed in, resets the remembered selection and calls resetAll, which fetches
 * the current notice and then rebuilds the list through PrepareItemList, GetPaymentListForShow,
 * RepermutateShowList and AddPayItemsToScrollView. Each list row reports its own selection back
 * through handleItemAction, which keeps select_item and selectedCurrency in step so that buyClick
 * knows what to buy. Notifications can rebuild the list without the notice or close the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using UnityEngine;
using Object=UnityEngine.Object;

[System.Serializable]
public class PaymentMenu : PopMenu, IEventHandler
{
	public  Label 					lineLabel 	= null;
	
	public  ScrollView 				paymentList = null;
	public  PaymentNewItem 			payItem 	= null;
	public  PaymentNewItem 			offerPayItem 	= null;
	public  Button 					btn_buy 	= null;
	public  Button  				gotoOfferMenu 	= null;
	
	public  PaymentNotice 			payNotice 	= null;
	public  PaymentNotice			Offer3Notice = null;
	public  BlueLightBar 			bl			= null;
	
	public  TapJoyItem				tapJoyItem	= null;
	private PaymentNewItem 			select_item = null;

	/// <summary>
	/// Currency of the package the user last picked; -1 after OnPush means nothing picked yet, and
	/// it survives list rebuilds so the choice is restored.
	/// </summary>
	private int						selectedCurrency;
	
	public Label l_gems;
	
    protected UIObject 				cur_notice 	= null;
	
	/// <summary>
	/// Filter passed to OnPush and handed to Payment.getPaymentListForShow each time the list is
	/// rebuilt.
	/// </summary>
	private UnityScript.Lang.Array 	plist;
	
	private bool					isInitnotice = false;
	
	public Label freeGiftTips = null;
	
	[SerializeField] private Button gemsInfoButton = null;
	
	[SerializeField] private float gemsInfoButtonLeftMargin = 5.0f;
	
	public override void Init() {
		base.Init();
		m_lockRadio = false;
	
		paymentList.Init();
		
		payNotice.Init();
		Offer3Notice.Init();
		isInitnotice = true; 
		
		title.txt = Datas.getArString("paymentLabel.MenuTitle");
		freeGiftTips.txt = KBN.Datas.getArString("PaymentOffer.FreeGift_Tips");
		
		float minWidth,maxWidth;
		title.mystyle.CalcMinMaxWidth(new GUIContent(title.txt),out minWidth,out maxWidth);
		// Places the gem count just right of the title text, using the title's minimum rendered
		// width plus a 5 px gap.
		l_gems.rect.x = title.rect.x + minWidth + 5; 
		
		btn_buy.OnClick = buyClick;
		btnClose.OnClick = delegate( System.Object param ){
			UnityNet.SendPaymentBI(3);
            MenuMgr.getInstance().PopMenu("");
        };
		
		gotoOfferMenu.OnClick = GotoOfferMenu;
		btn_buy.txt = Datas.getArString("Temple_BuyGoldModal.BuyGold_Button");
		
		l_gems.txt = Payment.instance().Gems+"";
		
		UpdateGemsInfoButton();
    }
	
	private void UpdateGemsInfoButton()
	{
		// Shown only when shadow gems exist; the text reads "(normal + shadow)".
		gemsInfoButton.OnClick = OnClickGemsInfo;
		gemsInfoButton.SetVisible(Payment.instance().ShadowGems > 0);
		gemsInfoButton.txt = string.Format("({0} + {1})", Payment.instance().NormalGems, Payment.instance().ShadowGems);
		// Positions the button right after the rendered gem label. For example, l_gems at x 200
		// with text 40 px wide and a 5 px margin puts the button at x 245, sized to its own text
		// width.
		gemsInfoButton.rect = new Rect(
			l_gems.rect.x + l_gems.mystyle.CalcSize(new GUIContent(l_gems.txt, l_gems.image)).x + gemsInfoButtonLeftMargin,
			gemsInfoButton.rect.y,
			gemsInfoButton.mystyle.CalcSize(new GUIContent(gemsInfoButton.txt)).x,
			gemsInfoButton.rect.height
		);
	}
	
	private void OnClickGemsInfo(System.Object param)
	{
		MenuMgr.getInstance().PushMenu("GemsInfoMenu", null, "trans_zoomComp");
	}
	
    public override void OnPush( System.Object param ) {
        base.OnPush(param);
        checkIphoneXAdapter();
		plist = param as UnityScript.Lang.Array;
		// Clearing the remembered currency makes the rebuild fall back to the notice price point
		// or the default package for the first selection.
		selectedCurrency = -1;
		resetAll(Payment.currentNoticeType,true);
		
		SetBackImage();
		
		TextureMgr tm = TextureMgr.instance();
		Texture2D texture = tm.LoadTexture( "ui_paper_bottomSystem", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottomSystem");
		repeatTimes = -6; 
		
		//guidance
		if(GameMain.instance().getPlayerLevel() <= 4)
		{
			String text = KBN.Datas.getArString("ToastMsg.GemsPurpose");
			MenuMgr.getInstance().PushMessage(text);
		}
    }
	
	/// <summary>
	/// Lays out the offer banner and list: when an offer exists the banner sits on top and pushes
	/// the list down (y 270 on large resolutions, 230 otherwise); with no offer the banner is
	/// hidden and the list starts near the top.
	/// </summary>
	private void SetBackImage()
	{
		if(PaymentOfferManager.Instance.IsHaveOffer())
		{
			gotoOfferMenu.SetVisible(true);
			
			if(_Global.IsLargeResolution ())
			{
				gotoOfferMenu.rect = new Rect(11,94,548,150);
				paymentList.rect =  new Rect(10,270,550,490);
			}
			else
			{
				gotoOfferMenu.rect = new Rect(11,94,548,130);
				paymentList.rect =  new Rect(10,230,550,540);
			}
		}
		else
		{
			gotoOfferMenu.SetVisible(false);
			
			if(_Global.IsLargeResolution())
				paymentList.rect = new Rect(10,105,550,660);
			else
				paymentList.rect = new Rect(10,85,550,670);
		}
	}

	/// <summary>
	/// Rebuilds the whole list. The notice is only fetched when updateNotice is true, and it is
	/// only shown when its type matches noticetype; removeNotice passes -1 and false so the list
	/// comes back without any notice.
	/// </summary>
	protected override void resetAll(int noticetype, bool updateNotice)
	{
		paymentList.clearUIObject();
		cur_notice= null;
		select_item = null; 
		
		Payment.Notice notice = null; 
		
		if(updateNotice)
		{
			Payment.instance().reqNotice();
			notice = Payment.instance().notice;
		}
		
		
		// Types 1 and 2 share payNotice, type 3 uses Offer3Notice, and type 8 uses the blue light
		// bar only while the offer payment status is TimeRemaining; any other type leaves
		// cur_notice unset.
		if( notice != null && notice.type == noticetype )
		{
	    	switch( notice.type ) {
				case 1:
				case 2:

		            cur_notice = payNotice;
		            payNotice.Init( Payment.instance().notice );
					break;
				
				case 3:
		            cur_notice = Offer3Notice;
		            Offer3Notice.Init( Payment.instance().notice );
				break;
				
				case 8:
					if(PaymentOfferManager.Instance.PayingStatus == PaymentOfferManager.PayingStatusType.TimeRemaining)
					{
						cur_notice = bl;
						bl.Init();
					}
				break;
	    	}
		}
		
		bool needSpecialItem = false;
    	if( cur_notice && notice != null && notice.type == noticetype) {
			// Type 8 notices, or a notice whose reward chest id is 10005, are added as a separate
			// row at the top; any other matching notice is shown instead by swapping the matching
			// package row for the offer item.
			if(notice.type == 8 || notice.rewardChestId == 10005 )
        		paymentList.addUIObject( cur_notice );
			else
				needSpecialItem = true;
		}
		
    	PrepareItemList( needSpecialItem, notice );
		if(Payment.instance().isTapjoyOpen())
		{
			tapJoyItem.Init();
			paymentList.addUIObject(tapJoyItem);
		}
    }
	
	/// <summary>
	/// Offer order: the package list is fetched, the offer package is moved to the front when
	/// needed, and then rows are created.
	/// </summary>
	protected override void PrepareItemList(bool needSpecialItem, Payment.Notice notice){
		List<Payment.PaymentElement> showList = GetPaymentListForShow();
    	if(needSpecialItem) RepermutateShowList(showList, notice);
    	AddPayItemsToScrollView( needSpecialItem, showList, notice );
	}
	
	protected override void AddPayItemsToScrollView(bool needSpecialItem, List<Payment.PaymentElement> showList , Payment.Notice notice)
	{
		for(int i = 0; i < showList.Count; ++i){
    		Payment.PaymentElement item = showList[i];
    		PaymentNewItem paymentItem = null;
    		// The package whose currency equals the notice price point is built from the offer
    		// prefab; every other package uses the plain prefab.
    		if(needSpecialItem && notice.pricePoint == item.currency)
			{
				paymentItem = (PaymentNewItem)Object.Instantiate(offerPayItem);
    		}
			else
			{
				paymentItem = (PaymentNewItem)Object.Instantiate(payItem);
			}
			paymentItem.Init();
    		// The handler and row data must be set before SetSelected, because selecting a row
    		// calls back into handleItemAction, which reads the row's data.
    		paymentItem.handlerDelegate = this;
    		paymentList.SetItemAutoScale(paymentItem);
    		paymentList.addUIObject(paymentItem);
    		paymentItem.SetRowData(new Hashtable(){
    			{ "PayItem",item },
				{ "Notice", notice }
    		});
    		// Selection priority: the user's earlier choice, then the offer package, then the
    		// single package with a fixed product id. Selecting a row is also what sets
    		// select_item.
    		if(selectedCurrency > 0)
            {
                paymentItem.SetSelected(selectedCurrency == item.currency);
            }
            else if(needSpecialItem)
            {
                paymentItem.SetSelected(notice.pricePoint == item.currency);
            }
            else
            {
                paymentItem.SetSelected(item.itunesProductId == "com.privetor.kocmobile.tier20");
            }
    	}
    	
    	paymentList.AutoLayout();
        paymentList.MoveToTop();
	}
	
	protected override List<Payment.PaymentElement> GetPaymentListForShow()
	{
		// Converts the untyped array from Payment into a typed list; entries that are not
		// PaymentElement become null.
		UnityScript.Lang.Array infos = Payment.instance().getPaymentListForShow(plist);
		List<Payment.PaymentElement> list = new List<Payment.PaymentElement> ();
        for (int i = 0; i < infos.length; i++)
		{
			list.Add(infos[i] as Payment.PaymentElement);
		}
		return list;
	}
	
	/// <summary>
	/// Moves the last package whose currency equals the notice price point to the front and keeps
	/// the others in order. Example: [A,B,C,D] with C matching finds C at index 2, swaps indices 1
	/// and 2 to get [A,C,B,D], then 0 and 1 to get [C,A,B,D]. With no match the list is unchanged.
	/// </summary>
	protected override void RepermutateShowList(List<Payment.PaymentElement> showList , Payment.Notice notice)
	{
    	bool needMove = false;
    	for(int i = showList.Count - 1;i >= 0;--i)
    	{
    		if( !needMove)
    		{
	    		if(notice.pricePoint == showList[i].currency)
	    		{
					needMove = true;
	    		}
    		}
    		else
    		{
    			Payment.PaymentElement temp = showList[i];
    			// Safe from going out of range because i+1 is at most the index where the match
    			// was found.
    			showList[i] = showList[i+1];
    			showList[i+1] = temp;
    		}
    	}
	}

    protected override void removeNotice()
    {
        resetAll(-1,false);
    }

    public override void  handleNotification(string type, System.Object body) {
        switch ( type ) {
        case "payment_notice_end":
            removeNotice();
            break;
        case "payment_close":
            close();
            break;
        }
    }
	
	/// <summary>
	/// This menu is popped before the display data is checked, so when no data exists both the
	/// payment menu and the offer menu end up closed.
	/// </summary>
	public override void GotoOfferMenu(System.Object clickParam)
	{
		if(PaymentOfferManager.Instance.IsHaveOffer())
		{
			MenuMgr.getInstance().PopMenu("");
			Payment.setCurNoticeType(3);
			PaymentOfferData data = PaymentOfferManager.Instance.GetDisplayDataByDisplayPosition();
			if(data == null)
			{
				return;
			}
			MenuMgr.getInstance().PushMenu("OfferMenu", new Hashtable(){
				{"data",""},
				{"curType",3}
			}, "trans_zoomComp");
		}
	}

    /// <summary>
    /// Does nothing while purchases are blocked (a message is shown instead) or when no row is
    /// selected. The order info is recorded before the menu is popped and the purchase starts.
    /// </summary>
    public override void  buyClick( System.Object clickParam) {
    	if(Payment.instance().CheckBlockAndPopMessage ())
    	{
    		return;
    	}
		
		if(select_item != null) {
			Payment.PaymentElement data = select_item.getData();
			Payment.instance().AddOrderInfo(data);
			MenuMgr.getInstance().PopMenu("");
			Payment.instance().BuyItem(data);
		}
    }

    public override void  handleItemAction( string action, System.Object data) {
        switch ( action ) {
        case "payment_item_selecte":
        {
			// Rows only report being selected, so this is where the previous row gets cleared;
			// clearing it sends no callback.
			if(select_item && select_item != data)
				select_item.SetSelected(false);
			
			select_item = data as PaymentNewItem;
	
			// Saves the currency so that a rebuild (for example after the notice ends) selects the
			// same package again.
			selectedCurrency = select_item.getData().currency;
        }
            break;
        }
    }

	public override void Update(){
        paymentList.Update();
		return;
	}

    public override void DrawTitle(){
        title.Draw();
		l_gems.Draw();
		gemsInfoButton.Draw();
    }
    
    public override void DrawItem() {
		lineLabel.Draw();
		// Everything in the body is drawn inside a group inset 20 px on each side, so child rects
		// are relative to that group.
		GUI.BeginGroup(new Rect(20,0,rect.width - 40,rect.height));
		paymentList.Draw();
		freeGiftTips.Draw();
		btn_buy.Draw();
		gotoOfferMenu.Draw();
		GUI.EndGroup();
	}

	public override void OnPop(){
		base.OnPop();
		MenuMgr.getInstance().floatMessage.forceFinish();
	}
	
	public override void OnPopOver()
	{
		// Releases the list rows once the pop transition has finished.
		paymentList.clearUIObject();
	}
	
	/// <summary>
	/// Same effect as the close button: sends the close analytics event and pops the menu.
	/// </summary>
	internal void  bvr() {
		UnityNet.SendPaymentBI(3);
		MenuMgr.getInstance().PopMenu("");
	}
}

/*
 * Drives a purchase menu with a row of category tabs: tab 0 is a gem payment list, and every other
 * tab is a list of offers fetched by category priority. OnPush loads the payment items and tab
 * row, then opens either the payment tab or the offer chosen by display position. Tab clicks come
 * back from OfferPageItem as a "payment_offer_click_page" notification, and handleNotification
 * routes that to SetMyItemPageTab. offerPageIndex is shared state that picks which list DrawItem
 * and DrawMiddleBg show. The tab row scrolls with a time-based lerp: SetPageListFromAndToPos arms
 * it, and each Update call moves it forward through UpdatePageListPos.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using KBN;
using UnityEngine;

[Serializable]
public class OfferMenu : ComposedMenu, IEventHandler
{
	public ScrollList scroll;
	public UnityScript.Lang.Array listData;
	public OfferItem offerItem;
	/// <summary>
	/// Set to 1 in the constructor.
	/// </summary>
	public int selectShow;
	public Label bgFrame;
	public Label menuTitleBg;
	public Label menuTitle;
	/// <summary>
	/// Offer tab shown now: 0 is the payment list, any other value is an offer category priority,
	/// and -1 is the value set on push before a tab is chosen.
	/// </summary>
	public int lastPage;
	
	UnityEngine.Rect backRect;
	
	PaymentOfferData offerData;
	public ScrollList pageScrList;
	public OfferPageItem offerPageItem;
	public UnityScript.Lang.Array pageDatas;
	public List<ListItem> offerPageItems;
	public int offerPageIndex;
	
	//payment tabs
	public ScrollView paymentList;
	public PaymentNewItem payItem;
	public PaymentNewItem offerPayItem;
	public Button btn_buy;
	public Button gotoOfferMenu;
	public PaymentNotice payNotice;
	public PaymentNotice Offer3Notice;
	public BlueLightBar bl;
	public TapJoyItem tapJoyItem;
	
	PaymentNewItem select_item;
	/// <summary>
	/// Currency of the last clicked payment item. When the list is rebuilt, a value above zero
	/// takes priority when choosing which row to select.
	/// </summary>
	int selectedCurrency;
	protected UIObject cur_notice;
	
	/// <summary>
	/// Payment items loaded on push. If it is null or empty when the payment tab opens, the list is
	/// requested again.
	/// </summary>
	UnityScript.Lang.Array plist;
	
	bool isInitnotice;
	
	/// <summary>
	/// Length in seconds of the current tab-row scroll; it is the divisor in UpdatePageListPos.
	/// </summary>
	public float timeTakenDuringLerp;
	public bool _isLerping;
	public float _timeStartedLerping;
	/// <summary>
	/// Scroll offset of the far right end of the tab row. It is the negated maximum offset, so it
	/// is zero or negative, and it is set in RefreshOfferPage.
	/// </summary>
	float pagePosMax;
	
	public Button l_pageLeft;
	public Button l_pageRight;
	public Label l_noOfferNotice;
	/// <summary>
	/// Stays true from OnPush until the first SetMyItemPageTab call, so the first tab shown does
	/// not animate the tab row.
	/// </summary>
	public bool isFirstOpen;
	
	float pagePosFrom;
	float pagePosTo;
	
	public OfferMenu()
	{
		listData = new UnityScript.Lang.Array();
		selectShow = 1;
		timeTakenDuringLerp = 0.02f;
	}
	
	public override void Init()
	{
		base.Init();
		
		scroll.Init(offerItem);
		menuTitle.txt = Datas.getArString("paymentLabel.beginnerOfferTtile");
		TextureMgr _tmgr = TextureMgr.instance();
		
		pageScrList.itemDelegate = this;
		
		offerPageItem.Init();
		pageScrList.Init(offerPageItem);
		paymentList.Init();
		payNotice.Init();
		Offer3Notice.Init();
		
		// Unlike the fields above, cur_notice and select_item are not set here; resetAll sets them
		// each time the payment list is rebuilt.
		isInitnotice = true;
		
		float width;
		float height;
		btn_buy.OnClick = buyClick;
		btn_buy.txt = Datas.getArString("Temple_BuyGoldModal.BuyGold_Button");
		l_pageLeft.OnClick = OnPageLeft;
		l_pageRight.OnClick = OnPageRight;
		l_noOfferNotice.txt = Datas.getArString("Offer.nonoffer");
	}
	
	/// <summary>
	/// Rebuilds the payment list from scratch: the notice bar goes first as the list header, then
	/// one row per payment element. needSpecialItem is fixed to false, so no row is moved to the
	/// front and the offer row prefab is not used.
	/// </summary>
	protected override void resetAll(int noticetype,bool updateNotice)
	{
		paymentList.clearUIObject();
		cur_notice = null;
		select_item = null;
		
		Payment.Notice notice = null;
		
			
		Payment.instance().reqNotice();
		notice = Payment.instance().notice;
		cur_notice = bl;
		bl.Init();
	
		bool needSpecialItem = false;
		paymentList.addUIObject(cur_notice);
		PrepareItemList(needSpecialItem ,notice);
	}
	
	protected override void PrepareItemList (bool needSpecialItem, Payment.Notice notice)
	{
		List<KBN.Payment.PaymentElement> showList = GetPaymentListForShow();
		if(needSpecialItem)
            RepermutateShowList(showList,notice);
        AddPayItemsToScrollView(needSpecialItem, showList,notice);
	}

    /// <summary>
    /// Each row is a fresh Instantiate of a prefab. Selection order: a remembered currency first,
    /// then the notice price point when special items are on, and otherwise the row with a fixed
    /// product id.
    /// </summary>
    protected override void AddPayItemsToScrollView(bool needSpecialItem, List<KBN.Payment.PaymentElement> showList, Payment.Notice notice)
    {
        for (int i = 0; i < showList.Count; ++i)
        {
            KBN.Payment.PaymentElement element = showList[i];
            PaymentNewItem item = null;
            if(needSpecialItem && notice.pricePoint == element.currency)
                item = UnityEngine.Object.Instantiate(offerPayItem) as PaymentNewItem;
            else
                item = UnityEngine.Object.Instantiate(payItem) as PaymentNewItem;
            
            item.Init();
			item.handlerDelegate = this;
			paymentList.SetItemAutoScale(item);
			paymentList.addUIObject(item);
            item.SetRowData(new Boo.Lang.Hash{{"PayItem",element},{"Notice",notice}});
            if(this.selectedCurrency > 0)
                item.SetSelected(selectedCurrency == element.currency); 
            else if (needSpecialItem)
                item.SetSelected(notice.pricePoint == element.currency);
            else
                item.SetSelected(element.itunesProductId == "com.privetor.kocmobile.tier20");
        }
        // Layout runs once, after all rows are added, and the view then scrolls back to the top.
        paymentList.AutoLayout();
		paymentList.MoveToTop();
    }
	
	protected override List<KBN.Payment.PaymentElement> GetPaymentListForShow ()
	{
		// Copies the untyped array into a typed list. Elements that are not PaymentElement end up
		// as null entries.
		UnityScript.Lang.Array origList = Payment.instance().getPaymentListForShow(plist);
        List<KBN.Payment.PaymentElement> showList = new List<KBN.Payment.PaymentElement>();
        for(int i =0; i < origList.length; i ++)
            showList.Add(origList[i] as KBN.Payment.PaymentElement);
		return showList;
	}

    /// <summary>
    /// Walks backward and, once the row matching the notice price point is found, swaps it down one
    /// slot on each later step. For example, [A,B,C,D] with C matching becomes [A,C,B,D], then
    /// [C,A,B,D]. The match ends up first and the other rows keep their order.
    /// </summary>
    protected override void RepermutateShowList(List<KBN.Payment.PaymentElement> showList, Payment.Notice notice)
    {
        bool swap = false;
        for (int i = showList.Count - 1; i >= 0; i--)
        {
            if (!swap)
            {
                if (notice.pricePoint == showList[i].currency)
                    swap = true;
            }
            else //find it already, now swap elements
            {
                KBN.Payment.PaymentElement tmp = showList[i];
                showList[i] = showList[i + 1];
                showList[i + 1] = tmp;
            }
        }
    }
	
	protected override void removeNotice(){
		resetAll(-1, false);
	}
	
	/// <summary>
	/// Does nothing when the payment system reports a block or when no row is selected. The order
	/// info is recorded before the menu is popped and the purchase starts.
	/// </summary>
	public override void buyClick(object clickParam)
	{
		if(Payment.instance().CheckBlockAndPopMessage()) 
			return;
		if(select_item != null)
		{
			KBN.Payment.PaymentElement element = select_item.getData();
			Payment.instance().AddOrderInfo(element);
			MenuMgr.getInstance().PopMenu("");
			Payment.instance().BuyItem(element);
		}
	}

	public override void handleItemAction(string action, object data)
	{
		string _cmd = action ;
		
		switch(_cmd){
		// Single selection: the previously selected row is cleared unless it is the same one. The
		// currency is stored so that a rebuilt list can select it again.
		case "payment_item_selecte":
			//single selection		
			if(select_item && select_item != data )
			{
				select_item.SetSelected(false);
			}
			select_item = data as PaymentNewItem;
			selectedCurrency = select_item.getData().currency;
			break;
		}
	}
	
	/// <summary>
	/// Switches the content to a tab. Page 0 rebuilds the payment list, requesting the item list
	/// first if none is cached. Any other page loads offers of that priority and shows the "no
	/// offer" label when there are none.
	/// </summary>
	void SetMyItemPageTab(int pageType)
	{
		OfferMenu _this = this;
	    l_noOfferNotice.SetVisible(false);
		if(pageType == 0){
			
			if(plist == null || plist.length == 0)
			{
				Boo.Lang.ICallable callB = new CallableAction(delegate(object result)
				{
					plist = result as UnityScript.Lang.Array;
					resetAll(KBN.Payment.currentNoticeType, true);
				});
				Payment.instance().reqPaymentList(callB, null, true, true);
			}
			else
			{
				resetAll(KBN.Payment.currentNoticeType, true);
			}
		}
		else 
		{
			listData = PaymentOfferManager.Instance.GetPaymentListByPriority(pageType);
			if(listData.Count == 0)
				l_noOfferNotice.SetVisible(true);
			scroll.Clear();
			scroll.SetData(listData);
			scroll.ResetPos();									
		}
		// When the chosen tab lies outside the visible strip, the row scrolls to it over 0.3 s.
		// Example: width 400, colDist 100, item x 900, offset 0. leftPos is 500 and rightPos is
		// 600, which is past 400, so the target is 400 - 600 = -200, clamped to between -maxOffset
		// and 0.
		if(!isFirstOpen)
		{
			OfferPageItem selectPageItem = GetSelectPageItem(pageType);
			int leftPos = (int)(selectPageItem.rect.x - pageScrList.rect.width );
			int rightPos = (int)(selectPageItem.rect.x - pageScrList.rect.width + pageScrList.colDist);
			if(leftPos+pageScrList.m_nOffSet<0 || rightPos+pageScrList.m_nOffSet> pageScrList.rect.width)
			{
				int topPos = (int)( selectPageItem.rect.x - pageScrList.rect.width+pageScrList.colDist);
				int toTopPos = (int)( pageScrList.rect.width - topPos);
				int to =	Mathf.Clamp(toTopPos, - pageScrList.m_nMaxOffset, 0);
				_this.SetPageListFromAndToPos(pageScrList.m_nOffSet, to, 0.3f);
			}
		}
		isFirstOpen = false;
		offerPageIndex = pageType;
	}
	
	/// <summary>
	/// Finds the tab whose priority equals page. If none matches, it falls back to the first tab.
	/// </summary>
	public override OfferPageItem GetSelectPageItem(int page)
	{
		for(int i =0;i < offerPageItems.Count; i++)
		{
			OfferPageItem item = offerPageItems[i] as OfferPageItem;
			if(item.GetPageType() == page)
				return item;
		}
		return offerPageItems[0] as OfferPageItem;
	}
	
	/// <summary>
	/// While the tab row is scrolling, every tab is drawn unselected. Once it stops, only the tab
	/// matching page is highlighted.
	/// </summary>
	public override void SetPageSelect(int page)
	{
		if(_isLerping)
		{
			for(int i =0 ; i < offerPageItems.Count; i++)
			{
				OfferPageItem item = offerPageItems[i] as OfferPageItem;
				item.SetPageNormal();
			}
		}
		else
		{
			for(int i =0 ; i < offerPageItems.Count; i++)
			{
				OfferPageItem item = offerPageItems[i] as OfferPageItem;
				item.SetPageTab(page);
			}
		}
	}
	
	public override void RefreshOfferPage()
	{
		pageScrList.Clear();
		pageScrList.ClearData();
		pageDatas = PaymentOfferManager.Instance.GetOfferCategoryList();
		pageScrList.SetData(pageDatas);
		pagePosMax = -pageScrList.m_nMaxOffset;
		offerPageItems = pageScrList.GetItemLists();
        // Arrows and dragging are enabled only when there are more than four categories.
        pageScrList.updateable  = pageDatas.length <=4 ? false : true;
	}
	
	public override void OnPush( object param)
	{
		OfferMenu _this = this;
		base.OnPush(param);
		isFirstOpen = true;
		offerPageIndex = -1;
		// The push parameter is a tab index: 0 opens the payment tab, and anything else opens the
		// offer picked by display position.
		int tabindex = _Global.INT32(param);
		
		plist = Payment.instance().getPaymentItems();
		
		RefreshOfferPage();
		// The offset is reset after the tab list is refreshed, so the row starts at its left end.
		pageScrList.m_nOffSet = 0;
		
		if(tabindex == 0){
			if(GameMain.instance().getPlayerLevel() <= 4)
			{
				string text = Datas.getArString("ToastMsg.GemsPurpose");
				MenuMgr.getInstance().PushMessage(text);
			}
			_this.SetMyItemPageTab(0);
		}
		else
		{
			offerData = PaymentOfferManager.Instance.GetDisplayDataByDisplayPosition();
			// When no offer is returned, no tab is set. offerPageIndex stays -1, so DrawItem shows
			// the offer scroll list.
			if(offerData != null)
				_this.SetMyItemPageTab(offerData.offerPriority);
		}
		
		menuHead.rect.height =  150;
        menuHead.offerGemsDataSet();
		
		TextureMgr _tmgr = TextureMgr.instance();
		Texture2D t = _tmgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(t, "ui_paper_bottomSystem");
	}
	
	/// <summary>
	/// Arrow visibility follows the tab row offset. At 0 only the right arrow shows, at pagePosMax
	/// only the left arrow shows, and between the two both show.
	/// </summary>
	public override void UpdateItemList()
	{
        if (pageScrList.updateable)
        {
            if (pageScrList.m_nOffSet == 0)
            {
                l_pageLeft.SetVisible(false);
                l_pageRight.SetVisible(true);
            }
            else if (pageScrList.m_nOffSet == pagePosMax)
            {
                l_pageLeft.SetVisible(true);
                l_pageRight.SetVisible(false);
            }
            else
            {
                l_pageLeft.SetVisible(true);
                l_pageRight.SetVisible(true);
            }
        }
        else
        {
            l_pageLeft.SetVisible(false);
            l_pageRight.SetVisible(false);           
        }
	}
	
	/// <summary>
	/// Both arrows jump the row to one end over 0.01 s rather than moving by a single tab.
	/// </summary>
	public override void OnPageLeft()
	{
		OfferMenu _this = this;
		_this.SetPageListFromAndToPos(pageScrList.m_nOffSet, 0, 0.01f);
	}
	
	public override void OnPageRight()
	{
		OfferMenu _this = this;
		_this.SetPageListFromAndToPos(pageScrList.m_nOffSet, pagePosMax, 0.01f);
	}
	
	/// <summary>
	/// Only stores the lerp parameters and start time; the movement itself happens in
	/// UpdatePageListPos, which is called on each Update.
	/// </summary>
	void SetPageListFromAndToPos(float from, float to, float moveTime)
	{
		_timeStartedLerping = Time.time;
		pagePosFrom = from;
		pagePosTo = to;
		timeTakenDuringLerp = moveTime;
        _isLerping = true;
	}
	
	/// <summary>
	/// Mathf.Lerp clamps its fraction to 0..1. For example, going from 0 to -300 over 0.3 s gives
	/// -150 after 0.15 s. When the fraction reaches 1, the offset snaps to the target and the lerp
	/// stops.
	/// </summary>
	void UpdatePageListPos()
	{
		if(_isLerping)
		{
			float timeSinceStarted =  Time.time - _timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			float currentValue = Mathf.Lerp(pagePosFrom, pagePosTo, percentageComplete);
			pageScrList.SetOffSet((int)currentValue);
			if (percentageComplete >=1)
			{
				_isLerping = false;
				pageScrList.SetOffSet((int)pagePosTo);
			}
		}
	}
	
	/// <summary>
	/// Loads every offer at once, with no priority filter, into the offer scroll list.
	/// </summary>
	public override void GetOfferList()
	{
		listData.length = 0;
		listData = PaymentOfferManager.Instance.GetPaymentList();
		scroll.SetData(listData);
		scroll.ResetPos();
	}

	public override void handleNotification( string type ,  object body)
	{
		OfferMenu _this = this;
		
		switch(type){
		case "refreshOfferMenuList":
			refreshData();
			break;
		case "refreshOfferPaymentData":
			int offerId =_Global.INT32(body);
			refreshOfferPaymentData(offerId);
			break;
		// Closes this menu after a payment finishes and then requests a seed update.
		case "payment_close":
			_Global.Log("MonthCard   buy monthCard finished");
			MenuMgr.getInstance().PopMenu("OfferMenu", "trans_zoomComp");
			UpdateSeed.instance().update_seed_ajax(true,new CallableAction(this.afterUpdateSeed));
			break;
		case "payment_offer_click_page":
			int pageType = System.Convert.ToInt32(body);
			_this.SetMyItemPageTab(pageType);
			break;
		case "payment_notice_end":
			this.removeNotice();
			break;
		}
	}
	
	public override void afterUpdateSeed()
	{ 
	}
	
	/// <summary>
	/// Decrements remaining purchases only for offers that are not monthly cards, then redraws the
	/// current tab so the counts update.
	/// </summary>
	public override void refreshOfferPaymentData(int offerId )
	{
		OfferMenu _this = this;
		PaymentOfferData pod = PaymentOfferManager.Instance.GetPaymentOfferDataById(offerId);
		if (pod != null && !pod.IsMonthlyCard)
		{
			PaymentOfferManager.Instance.UpdateSurplusTimes(offerId);
		}
		_this.SetMyItemPageTab(offerPageIndex);
	}
	
	/// <summary>
	/// Removes offers that have expired or have no purchases left, both from this list and from the
	/// manager. The current tab is redrawn only if something was removed.
	/// </summary>
	public override void refreshData()
	{
		OfferMenu _this = this;
		bool needRefresh = false;
		for (int i = 0; i < listData.Count; )
		{
			PaymentOfferData offerData = listData[i] as PaymentOfferData;
		
            //限时促销需要结合时间和次数
			long endTime = offerData.EndTime;
			long timeLeftSpamp = endTime - GameMain.unixtime();
			if (timeLeftSpamp <= 0 || offerData.SurplusTimes <=0)
			{	
				// i is not advanced after a splice, because the next element shifts into slot i.
				listData.splice(i,1);
				needRefresh = true;
				PaymentOfferManager.Instance.RemovePaymentOfferByOfferId(offerData.Id);
			}
			else
			{
				i++;
			}
		}
		
		if (needRefresh)
            _this.SetMyItemPageTab(offerPageIndex);
	}
	
	public override void OnPop()
	{
		base.OnPop();
		MenuMgr.getInstance().floatMessage.forceFinish();
	}
	
	
	/// <summary>
	/// Clears the lists and stops any tab scroll, so the next push starts from an empty state.
	/// </summary>
	public override void OnPopOver()
	{
		base.OnPopOver();
		_Global.Log("MonthCard   offerMenu OnPopOver");
		UpdateSeed.instance().update_seed_ajax(true, new CallableAction(this.afterUpdateSeed));
		_isLerping = false;
		paymentList.clearUIObject();
		pageScrList.Clear();
		pageScrList.m_nOffSet = 0;
		scroll.Clear();
	}
	
	public override void DrawItem()
	{
		bgFrame.Draw();
		menuTitleBg.Draw();
		menuTitle.Draw();
		pageScrList.Draw();
		l_pageLeft.Draw();
		l_pageRight.Draw();
		if(offerPageIndex == 0)
		{
			paymentList.Draw();
			btn_buy.Draw();
		}
		else
		{
			scroll.Draw();
			l_noOfferNotice.Draw();
		}
	}

	public override void DrawBackground()
	{
		base.DrawBackground();
	}

	public override void DrawMiddleBg()
	{
		base.DrawMiddleBg();
		if(offerPageIndex == 0)
			gotoOfferMenu.Draw();
	}
	
	public override void DrawTitle()
	{
	}

	/// <summary>
	/// Turns off dragging of the outer offer list while the first offer's inner item list is
	/// visible and being moved, so the two scrolls do not both react.
	/// </summary>
	public override void UpdateTouch()
	{
		OfferItem item = (OfferItem)scroll.GetItem(0);
		if(item != null && item.GetChestDetailView().GetItemsScrollList().IsMoved() && item.GetChestDetailView().GetItemsScrollList().isVisible())
			scroll.updateable = false;
		else
			scroll.updateable = true;
	}
	
	/// <summary>
	/// Order matters here. Child lists update first, then tab highlighting and arrow visibility are
	/// worked out from the current offset, and last the lerp moves the offset for the next frame.
	/// </summary>
	public override void Update()
	{
		OfferMenu _this = this;
		
		scroll.Update();
		paymentList.Update();
		pageScrList.Update();
		SetPageSelect(offerPageIndex);
        UpdateItemList();
        _this.UpdatePageListPos();
	}
}
	
/// <summary>
/// One tab in the category row. Its page type is the category priority, and clicking it sends a
/// notification that OfferMenu handles.
/// </summary>
[Serializable]	
public class OfferPageItem : ListItem
{
	public Label tabBack;
	public Label tabName;
	public Button clickButton;
	public OfferCategoryData pageData;
	public bool isSelected;
	
	public OfferPageItem()
	{
	}

	public override void Init()
	{
		base.Init();
		clickButton.OnClick = handlePageChange;
	}
	
	public override int GetPageType()
	{
        // With no data bound, the tab reports 0, which is the payment tab page.
        return pageData != null ? pageData.priority : 0;
	}
	
	/// <summary>
	/// Highlights this tab only when pageType equals its own priority. The texture is loaded again
	/// on every call, and OfferMenu calls this on every Update.
	/// </summary>
	public override void SetPageTab(int pageType)
	{
		if(pageType == GetPageType())
		{
			tabBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_selectedmail", TextureType.BUTTON);
			isSelected = true;
		}
		else
		{
			tabBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_normalEmail", TextureType.BUTTON);
			isSelected = false;
		}
	}
	
	public override void handlePageChange(object param)
	{
		//send to offermenu
		int pageType = GetPageType();
		MenuMgr.getInstance().sendNotification("payment_offer_click_page", pageType);
	}

	public override void DrawItem()
	{
		clickButton.Draw();
		tabBack.Draw();
		tabName.Draw();
	}
	
	public override void SetPageNormal()
	{
		tabBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_normalEmail", TextureType.BUTTON);
	}

	public override void Update()
	{
	}
	
	/// <summary>
	/// Binds a category: the name sets the tab label, and the background starts unselected. A null
	/// argument leaves the tab unchanged.
	/// </summary>
	public override void SetRowData(object data)
	{
		if(data != null)
		{
			pageData = data as OfferCategoryData;
			tabName.txt = pageData.categoryName;
			tabBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_normalEmail", TextureType.BUTTON);
		}
	}
}

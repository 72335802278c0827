/*
 * Shows a pop-up offer for a gem purchase that comes with a free reward chest, and sends the
 * player either straight to a store purchase or to the payment menu. Init loads the fixed textures
 * and wires the buy button. OnPush reads a PaymentOfferData, either passed directly or inside a
 * Hashtable, and lays out one of two variants depending on the price point type. The chest detail
 * stays hidden until OnChestInfoLoaded runs, either during OnPush or later through a MystryChest
 * load callback that OnPushOver registers while a loading label is shown. Drawing happens only in
 * repaint events, except for the buy button's input handling.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;
using Boo.Lang;
using UnityScript.Lang;


[System.Serializable]
public class PaymentOfferMenu : PopMenu
{
    [SerializeField] private RectOffset frameOffset;

    [SerializeField] private SimpleLabel titleLabelBg;
    [SerializeField] private SimpleLabel titleLabel;

    [SerializeField] private SimpleLabel timerLabel;
    [SerializeField] private string timerColor;
    [SerializeField] private string timerLabelShowTimeKey;
    [SerializeField] private string timerLabelLimitedTimeKey;

    [SerializeField] private SimpleLabel timerHighlightImage;

    [SerializeField] private SimpleLabel topBgImage;

    [SerializeField] private SimpleLabel descLabel;
    [SerializeField] private Rect descLabelRectNotLessThan;
    /// <summary>
    /// Passed through Datas.getArString and then String.Format, so pricePoint fills the {0}
    /// placeholder.
    /// </summary>
    [SerializeField] private string descKeyNotLessThan = "With a single purchase no less than <i><color=#f9ed91>{0} gems</color></i> to win the free chest!";
    [SerializeField] private Rect descLabelRectEqual;
    [SerializeField] private string descKeyEqual = "with a free chest below!";

    [SerializeField] private SimpleLabel queen;
    [SerializeField] private SimpleLabel banner;

    [SerializeField] private SimpleLabel hugeGemsBg;
    [SerializeField] private SimpleLabel hugeGems;
    [SerializeField] private SimpleLabel gemsCountImage;
    [SerializeField] private SimpleLabel gemsPlusImage;
    [SerializeField] private SimpleLabel gemsTextImage;
    /// <summary>
    /// Pixel gap placed before the gems text image, after the plus image in the type-2 layout and
    /// after the count image otherwise.
    /// </summary>
    [SerializeField] private int gemsCountImageMarginLeft = 5;

    /// <summary>
    /// Angle given to MultiplyRotateScaleMatrix around valueBgLabel's rect, so all four value
    /// labels are drawn rotated as one badge.
    /// </summary>
    [SerializeField] private float valueRotate;
    [SerializeField] private SimpleLabel valueBgLabel;
    [SerializeField] private SimpleLabel valueMainLabel;
    [SerializeField] private SimpleLabel valueSecondLabel;
    [SerializeField] private SimpleLabel valueGemsLabel;
    [SerializeField] private string valueGemsKey = "paymentLabel.beginnerOfferSummary_2";

    [SerializeField] private SimpleLabel chestDetailOutline;
    [SerializeField] private SimpleLabel chestDetailTitle;
    [SerializeField] private RectOffset chestDetailMargin;
    [SerializeField] private PaymentOfferChestDetailView chestDetailView;

    [SerializeField] private Button buyButton;

    private int chestId;
    /// <summary>
    /// A value of 2 selects the "no less than" layout in OnPush, and any other value selects the
    /// "equal" layout; it stays -1 until OnPush runs.
    /// </summary>
    private int pricePointType = -1;
    private int pricePoint; // price point of the offer
    private int chestValue; // value of the reward chest
    private int chestValuePercentage;
    /// <summary>
    /// Set only by OnChestInfoLoaded; OnPushOver reads it to decide whether it must wait for chest
    /// data.
    /// </summary>
    private bool chestInfoReady = false;
    private bool shouldDirectBuy;

    /// <summary>
    /// While this is non-null the buy button gets no input events in DrawItem, so the offer cannot
    /// be bought before the chest detail is ready.
    /// </summary>
    private LoadingLabelImpl loadingLabel;

    /// <summary>
    /// Taken from Payment.currentNoticeType or from the Hashtable's "curType"; OpenPayment compares
    /// it with 3.
    /// </summary>
    private int curType;

    /// <summary>
    /// Wraps an Action as an ICallable so that methods can be given to Payment.reqPaymentList as
    /// completion callbacks; Call ignores its arguments and returns null.
    /// </summary>
    private class MethodCallable : ICallable
    {
        private readonly Action action;

        public MethodCallable(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }

    /// <summary>
    /// Clears the loading state and hides the chest detail, so a reused menu starts out waiting for
    /// chest info again.
    /// </summary>
    public override void Init()
    {
        this.loadingLabel = null;

        chestInfoReady = false;

        this.SetChestDetailVisible(false);

        titleLabelBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("hiddenbossname", TextureType.DECORATION);

        titleLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("title_colour", TextureType.DECORATION);
        titleLabel.txt = KBN.Datas.getArString("paymentLabel.beginnerOfferTtile");

        topBgImage.useTile = true;
        topBgImage.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_assign_bg");

        timerHighlightImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("timeleft_ditu", TextureType.DECORATION);

        queen.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause", TextureType.FTE);

        banner.mystyle.normal.background = TextureMgr.instance().LoadTexture("chat_announcement_light", TextureType.DECORATION);

        hugeGemsBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);

        hugeGems.mystyle.normal.background = TextureMgr.instance().LoadTexture("gems", TextureType.DECORATION);

        gemsPlusImage.useTile = true;
        gemsPlusImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("plus");
        gemsTextImage.useTile = true;
        gemsTextImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("gems");

        chestDetailOutline.mystyle.normal.background = TextureMgr.instance().LoadTexture("Quest_kuang2", TextureType.DECORATION);

        chestDetailTitle.mystyle.normal.background = TextureMgr.instance().LoadTexture("Event_mytiao", TextureType.DECORATION);
        chestDetailTitle.txt = Datas.getArString("PaymentOffer.FreeGift_Title");

        // Insets the view inside the outline by the margin; for example, outline (10,20,300,200)
        // with margins left 5, right 5, top 8, bottom 4 gives (15,28,290,188).
        chestDetailView.rect = new Rect(chestDetailOutline.rect.x + chestDetailMargin.left,
                                        chestDetailOutline.rect.y + chestDetailMargin.top,
                                        chestDetailOutline.rect.width - chestDetailMargin.horizontal,
                                        chestDetailOutline.rect.height - chestDetailMargin.vertical);

        valueBgLabel.tile = TextureMgr.instance().BackgroundSpt().GetTile("Recommended_box");
        // Both text labels take the badge's rect, so they overlay it and are aligned by their own
        // styles.
        valueMainLabel.rect = valueSecondLabel.rect = valueBgLabel.rect;
        valueGemsLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("resource_icon_gems", TextureType.ICON);

        buyButton.changeToBlueNew();
        buyButton.txt = KBN.Datas.getArString("PaymentOffer.Button_Buy");
        buyButton.OnClick = new Action<object>(OnClickBuyButton);

        base.Init();
    }
    /// <summary>
    /// Accepts either a bare PaymentOfferData, which uses Payment.currentNoticeType, or a Hashtable
    /// with "data", "curType" and "fromPayment" keys.
    /// </summary>
    public override void OnPush(object param)
    {
        bool fromPayment = true;
        PaymentOfferData data = null;
        if (param as PaymentOfferData != null)
        {
            data = param as PaymentOfferData;
            curType = Payment.currentNoticeType;
        }
        else
        {
            Hashtable paramHash = param as Hashtable;
            data = (PaymentOfferData)paramHash["data"];
            curType = Convert.ToInt32(paramHash["curType"]);
            // When opened from the payment flow, closing this menu goes back through OpenPayment
            // instead of simply closing.
            if (_Global.GetBoolean(paramHash["fromPayment"]) == fromPayment)
            {
                if (this.btnClose != null)
                    this.btnClose.OnClick = new Action<object>((object p) => {
                        OpenPayment();
                    });
            }
        }

        chestId = data.RewardChestId;
        pricePoint = data.PricePoint;
        pricePointType = data.PricePointType;
        chestValue = data.RewardChestValue;
        chestValuePercentage = data.RewardChestValuePercentage;
        shouldDirectBuy = data.IsBuyDirect;

        titleLabel.txt = data.Name;

        bool showPriceNotLess = (pricePointType == 2);
        gemsCountImage.SetVisible(true);
        gemsTextImage.SetVisible(true);
        Tile gemsCountTile = null;
        gemsPlusImage.SetVisible(showPriceNotLess);
        if (showPriceNotLess)
        {
            descLabel.rect = descLabelRectNotLessThan;
            // With no positive price point there is no amount to format, so a generic description
            // is used.
            if (pricePoint <= 0)
                descLabel.txt = KBN.Datas.getArString("PaymentOffer.BeginnerDesc");
            else descLabel.txt = String.Format(KBN.Datas.getArString(descKeyNotLessThan), pricePoint);

            valueMainLabel.txt = KBN.Datas.getArString("PaymentOffer.Worth");
            valueSecondLabel.txt = chestValue.ToString();

            // The gem-count tile is looked up by the price point followed by "g"; for example, 500
            // gives "500g". If that tile is missing, all three gem images are hidden.
            String localIAP_ProductString = String.Format("{0}g", pricePoint);
            if (null != TextureMgr.instance().ItemSpt().FindTile(localIAP_ProductString))
            {
                gemsCountTile = TextureMgr.instance().ItemSpt().GetTile(localIAP_ProductString);
                gemsCountImage.tile = gemsCountTile;
                // Scales the width to keep the tile's aspect ratio; for example, height 40 with a
                // 60x30 tile gives width 80. The plus and text images are then chained to the
                // right of it.
                gemsCountImage.rect.width = gemsCountImage.rect.height * gemsCountTile.rect.width / gemsCountTile.rect.height;
                gemsPlusImage.rect.x = gemsCountImage.rect.xMax;
                gemsTextImage.rect.x = gemsPlusImage.rect.xMax + gemsCountImageMarginLeft;
            }
            else
            {
                gemsCountImage.SetVisible(false);
                gemsTextImage.SetVisible(false);
                gemsPlusImage.SetVisible(false);
            }

            queen.mystyle.normal.background = TextureMgr.instance().LoadTexture("npc_wheelgame", TextureType.DECORATION);
            queen.rect.x = -4;
            queen.rect.width = 216;
        }
        else
        {
            descLabel.rect = descLabelRectEqual;
            descLabel.txt = KBN.Datas.getArString(descKeyEqual);

            valueMainLabel.txt = String.Format(KBN.Datas.getArString("PaymentOffer.Percent"), chestValuePercentage);
            valueSecondLabel.txt = KBN.Datas.getArString("PaymentOffer.Value2");

            // Unlike the type-2 branch, this uses GetTile without a FindTile check.
            gemsCountTile = TextureMgr.instance().ItemSpt().GetTile(String.Format("{0}g", pricePoint));
            gemsCountImage.tile = gemsCountTile;
            gemsCountImage.rect.width = gemsCountImage.rect.height * gemsCountTile.rect.width / gemsCountTile.rect.height;
            // This layout has no plus image, so the text image follows the count image directly.
            gemsTextImage.rect.x = gemsCountImage.rect.xMax + gemsCountImageMarginLeft;

            queen.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause", TextureType.FTE);
            queen.rect.x = -10;
            queen.rect.width = 290;

            // The price is shown on the button only in this layout, and only for direct-buy
            // offers.
            if (shouldDirectBuy)
                SetBuyButtonTextWithPrice();
        }

        valueSecondLabel.SetVisible(true);
        valueGemsLabel.SetVisible(true);

        Vector2 valueMainSize = valueSecondLabel.mystyle.CalcSize(new GUIContent(valueSecondLabel.txt));
        // Puts the gems icon 2 pixels past the measured text, as if the text and a 32-pixel icon
        // were centered together; for example, rect x 100, width 120 and text width 40 give 220 -
        // 24 - 32 + 2 = 166.
        valueGemsLabel.rect.x = valueSecondLabel.rect.xMax - (valueSecondLabel.rect.width - valueMainSize.x - 32) * 0.5f - 32 + 2;

        // A MystryChest whose data has not finished loading skips OnChestInfoLoaded here, which
        // leaves chestInfoReady false so that OnPushOver will wait for it.
        if (MystryChest.IsMystryChest_Temp(this.chestId))
        {
            if (MystryChest.instance().IsLoadFinish)
                OnChestInfoLoaded();
        }
        else
            OnChestInfoLoaded();

        base.OnPush(param);
    }

    public override void OnPushOver()
    {
        // Shows a spinner centered on the chest outline and waits for the MystryChest load
        // callback, which ends the wait through OnChestInfoLoaded.
        if (!chestInfoReady)
        {
            this.loadingLabel = new LoadingLabelImpl(false, this.chestDetailOutline.rect.center);
            MystryChest.instance().AddLoadMystryChestCallback(new MystryChest.PFNLoadOK(OnMystryChestLoadOK));
        }
    }

    internal void OnMystryChestLoadOK()
    {
        // The callback can arrive after this menu has gone, so it returns early unless MenuMgr
        // still holds a menu named "PaymentOfferMenu".
        PaymentOfferMenu me = (object)MenuMgr.getInstance().getMenu("PaymentOfferMenu", false) as PaymentOfferMenu;
        if (me == null)
            return;

        this.OnChestInfoLoaded();
    }

    public override void OnPop()
    {
        // Dropping the loading label here keeps the spinner from being drawn or updated after the
        // menu is popped.
        this.loadingLabel = null;
    }

	public override void OnPopOver()
	{
		// Lets the chest detail view release its state both on a normal pop and on destruction,
		// the latter guarded against a null view.
		chestDetailView.OnPopOverOrDestroy();
	}

	public override void OnDestroy()
	{
    	if (this.chestDetailView != null)
    		this.chestDetailView.OnPopOverOrDestroy();
	}

    public override void resetLayout()
    {
        ResetLayoutWithRectOffset(this.frameOffset);
    }

    public override void DrawLastItem()
    {
        // Only repaint events draw these decorations; the labels here take no input.
        if (Event.current.type != EventType.Repaint)
            return;

        titleLabelBg.Draw();
        titleLabel.Draw();

        queen.Draw();
        banner.Draw();
        hugeGemsBg.Draw();
        hugeGems.Draw();
        gemsCountImage.Draw();
        gemsPlusImage.Draw();
        gemsTextImage.Draw();

        // Saves the GUI matrix before rotating for the value badge and restores it afterwards, so
        // that anything drawn later is not rotated.
        Matrix4x4 matrix = GUI.matrix;
        _Global.MultiplyRotateScaleMatrix(valueBgLabel.rect, valueRotate, Vector3.one);
        valueBgLabel.Draw();
        valueMainLabel.Draw();
        valueSecondLabel.Draw();
        valueGemsLabel.Draw();

        GUI.matrix = matrix;
    }

    public override void DrawItem()
    {
        // In non-repaint events only the buy button is handled, for input, and it is skipped while
        // the loading label is active.
        if (Event.current.type != EventType.Repaint)
        {
            if (this.loadingLabel == null)
                buyButton.Draw();
            return;
        }

        topBgImage.Draw();
        timerHighlightImage.Draw();
        timerLabel.Draw();
        descLabel.Draw();

        chestDetailOutline.Draw();
        chestDetailView.Draw();
        chestDetailTitle.Draw();

        buyButton.Draw();

        if (this.loadingLabel != null)
            this.loadingLabel.Draw();
    }

    public override void Update()
    {
        if (this.loadingLabel != null)
            this.loadingLabel.Update();

        chestDetailView.Update();
    }

    /// <summary>
    /// Clearing the loading label re-enables the buy button's input in DrawItem.
    /// </summary>
    private void OnChestInfoLoaded()
    {
        chestInfoReady = true;
        
        this.loadingLabel = null;

        // Loads the chest contents into the detail view before making it visible.
        chestDetailView.Init(chestId, null);

        this.SetChestDetailVisible(true);
    }

    private void SetChestDetailVisible(bool visible)
    {
        chestDetailView.SetVisible(visible);
    }

    private void OnClickBuyButton(object param)
    {
        if (shouldDirectBuy)
            DirectBuy();
        else 
            OpenPayment();
    }

    /// <summary>
    /// If the payment item list has not been fetched yet, it is requested first and the purchase
    /// continues in DoDirectBuy from the callback.
    /// </summary>
    private void DirectBuy()
    {
        UnityScript.Lang.Array localIAP_ItemArray = Payment.instance().getPaymentItems();
        if (localIAP_ItemArray.length <= 0)
            Payment.instance().reqPaymentList(new MethodCallable(this.DoDirectBuy), null, true, true);
        else this.DoDirectBuy();
    }
    private void DoDirectBuy()
    {
        // Looks up the store product matching pricePoint; if none matches, nothing happens and the
        // menu stays open.
        Payment.PaymentElement localIAP_Element = Payment.instance().getProductIdByCurrency(pricePoint);
        if (localIAP_Element != null)
        {
            MenuMgr.getInstance().PopMenu(String.Empty);
            Payment.instance().BuyItem(localIAP_Element);
        }
    }

    private void OpenPayment()
    {
        // If a PaymentMenu is already open, popping this menu is enough to return to it.
        if (MenuMgr.getInstance().hasMenuByName("PaymentMenu"))
        {
            MenuMgr.getInstance().PopMenu(String.Empty);
            return;
        }

        // Pops this menu immediately, then pushes the payment menu with 0 for type 3 during the
        // beginner paying status, or with 5 otherwise.
        MenuMgr.getInstance().PopMenu(string.Empty, "trans_immediate");
        HashObject seed = GameMain.instance().getSeed();
        if (this.curType == 3 && PaymentOfferManager.Instance.PayingStatus == PaymentOfferManager.PayingStatusType.PayingBeginner)
            MenuMgr.getInstance().PushPaymentMenu(0);
        else MenuMgr.getInstance().PushPaymentMenu(5);
    }
    private void SetBuyButtonTextWithPrice()
    {
        UnityScript.Lang.Array localIAP_ItemArray = Payment.instance().getPaymentItems();
        // The price text needs the product list, so an empty list is fetched first and the button
        // is updated from the callback.
        if (localIAP_ItemArray.length <= 0)
            Payment.instance().reqPaymentList(new MethodCallable(this.DoSetBuyButtonTextWithPrice), null, true, true);
        else this.DoSetBuyButtonTextWithPrice();
    }
    private void DoSetBuyButtonTextWithPrice()
    {
        Payment.PaymentElement localIAP_Element = Payment.instance().getProductIdByCurrency(pricePoint);
        if (localIAP_Element != null)
        {
            // In the editor a product may arrive with no price, so the list is requested again and
            // this method retries from the callback.
            if (UnityEngine.Application.isEditor && String.IsNullOrEmpty(localIAP_Element.price))
            {
                Payment.instance().reqPaymentList(new MethodCallable(this.DoSetBuyButtonTextWithPrice), null, true, true);
                return;
            }
            // Once a price is known the button turns green and shows the localized store price
            // instead of the default buy text.
            this.buyButton.changeToGreenNew();
            this.buyButton.txt = localIAP_Element.price;
        }
    }

    public PaymentOfferMenu()
    {
        // Stays -1 until OnPush copies the offer's reward chest id.
        chestId = -1;
        pricePointType = -1;
    }
}

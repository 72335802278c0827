/*
 * Popup offering one purchasable product. OnPush reads Reason, Desc, ProductId and Discount from a
 * HashObject, then sets the buy button's text to that product's price. If Payment has no product
 * list yet, it requests one and fills in the price from the callback. Buy closes the popup,
 * records the order info and starts the purchase. Cancel just closes the popup.
 */
using UnityEngine;
using UnityScript.Lang;


using KBN;
using static KBN.Payment;

[System.Serializable]
public class BuyPeacePopMenu : PopMenu {
	
	[SerializeField]
	private SimpleLabel tipLabel;
	[SerializeField]
	private SimpleLabel itemRegionBg;
	[SerializeField]
	private SimpleLabel itemIcon;
	[SerializeField]
	private SimpleLabel itemName;
	[SerializeField]
	private Button cancelButton;
	[SerializeField]
	private Button buyButton;
	
	[SerializeField]
	private SimpleLabel discountBg;
	[SerializeField]
	private SimpleLabel discountPercentage;
	[SerializeField]
	private SimpleLabel discountDesc;
	
	[SerializeField]
	private string discountDescKey = "Off";
	
	private string productId;

	/// <summary>
	/// Wraps a delegate as the Boo ICallable that Payment's callbacks take, invoking it through
	/// DynamicInvoke.
	/// </summary>
	private sealed class CallableAction : Boo.Lang.ICallable
	{
		private readonly System.Delegate target;

		public CallableAction (System.Delegate target)
		{
			this.target = target;
		}

		public object Call (object[] args)
		{
			return target.DynamicInvoke (args);
		}
	}
	
	public override void Init ()
	{
		base.Init ();
		buyButton.changeToGreenNew ();
		buyButton.OnClick = new System.Action<object> (OnBuyButton);
		buyButton.txt = Datas.getArString ("paymentLabel.buyNow");
		cancelButton.changeToBlueNew ();
		cancelButton.OnClick = new System.Action<object> (OnCancelButton);
		cancelButton.txt = Datas.getArString ("PopUpInfor.ButtonIgnore");
	    
		itemRegionBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile("buff_0_icon");
		discountBg.tile = TextureMgr.instance().BackgroundSpt().GetTile("Recommended_box");
		// The percentage and description labels take the discount box's rect, so both draw inside
		// it.
		discountPercentage.rect = discountBg.rect;
		discountDesc.rect = discountBg.rect;
		discountDesc.txt = Datas.getArString(discountDescKey);
	}
	
	public override void OnPush (object param)
	{
		base.OnPush (param);
		
		var hashData = param as HashObject;
		tipLabel.txt = _Global.GetString(hashData["Reason"]);
		itemName.txt = _Global.GetString(hashData["Desc"]);
		productId = _Global.GetString(hashData["ProductId"]);
		discountPercentage.txt = _Global.GetString(hashData["Discount"]);
		
		SetItemPrice();
	}
	
	public override void DrawItem ()
	{
		// Static labels draw only on Repaint. The buttons draw on every event, because they must
		// see input events in order to be clicked.
		if(Event.current.type == EventType.Repaint)
		{
			tipLabel.Draw();
			itemRegionBg.Draw();
			itemIcon.Draw();
			itemName.Draw();
			discountBg.Draw();
			discountPercentage.Draw();
			discountDesc.Draw();
		}
		
		cancelButton.Draw ();
		buyButton.Draw ();
	}
	
	private void OnBuyButton(object param)
	{
		PaymentElement payment = Payment.instance ().GetPaymentItem (productId);
		// If productId is not in the payment list, nothing happens and the popup stays open.
		if (payment != null) {
			// The popup is closed before the order is recorded and the purchase starts.
			MenuMgr.getInstance ().PopMenu (string.Empty);
			Payment.instance ().AddOrderInfo (payment);
			Payment.instance ().BuyItem (payment);
		}
	}
	
	private void OnCancelButton (object param)
	{
		MenuMgr.getInstance ().PopMenu (string.Empty);
	}
	
	private void SetItemPrice ()
	{
		Array paymentItems = Payment.instance ().getPaymentItems ();
		// A null or empty list triggers a request, and its callback runs DoSetItemPrice once the
		// list arrives.
		if (paymentItems == null || paymentItems.length <= 0) {
			Payment.instance ().reqPaymentList (new CallableAction (new System.Action (delegate() {
				DoSetItemPrice ();
			})), null, true, true);
		} else {
			DoSetItemPrice();
		}
	}
	
	private void DoSetItemPrice()
	{
		PaymentElement paymentElement = Payment.instance ().GetPaymentItem (productId);
		
		if(paymentElement != null)
		{
						
			// In the editor, an empty price triggers another list request and retry, repeated for
			// as long as the price stays empty. Until a price is set, the button keeps the buy-now
			// text from Init.
			if (Application.isEditor && string.IsNullOrEmpty (paymentElement.price)) //test only
				Payment.instance ().reqPaymentList (new CallableAction (new System.Action (delegate() {
					DoSetItemPrice ();
				})), null, true, true);
			else
			{				
				buyButton.txt = paymentElement.price;
			}	
		}
	}
}

/*
 * Asks the player to confirm buying one payment item. OnPush reads a HashObject with description,
 * productname and productid keys, localizes the first two through Datas.getArString, and resolves
 * the item with Payment.GetPaymentItem before SetPaymentItem fills the labels and icon. Confirming
 * pops the menu and passes the stored item to Payment.BuyItem. Closing or cancelling pops the
 * menu, restores the default button text and sends a BI event. Both handlers do nothing until an
 * item has been stored.
 */
using System; using Boo.Lang.Runtime; using Boo.Lang; using UnityScript.Lang; using UnityEngine; using KBN;

[System.Serializable]
public class DirectPurchaseDlg : PopMenu
{
	public Label contentBg = null;
	public Label contentIcon = null;
	public Label contentText = null;
	public Label contentMoney = null;
	public Button btnY = null;
	public Button btnN = null;
	public Label seperateLine = null;
	/// <summary>
	/// Set only by SetPaymentItem; OnY and OnClose act only when it is non-null, and nothing here
	/// clears it.
	/// </summary>
	public KBN.Payment.PaymentElement _PayItem = null;

	public override void Init()
	{		
		base.Init();
		btnClose.OnClick = OnClose;
		btnY.OnClick = OnY;
		btnN.OnClick = OnN;
		setDefaultButtonText();
	}

	public override int Draw()
	{
		base.Draw();
		return 0;
	}

	public override void DrawItem()
	{
		title.Draw();
		btnClose.Draw();
		contentBg.Draw();
		contentIcon.Draw();
		contentText.Draw();
		contentMoney.Draw();
		// Controls are drawn in this order, so later ones paint over earlier ones where they
		// overlap.
		btnY.Draw();
	}
	
	public override void setDefautLayout()
	{
		setDefaultButtonText();
	}

	public override void setDefaultButtonText ()
	{
		setButtonText(Datas.getArString("paymentLabel.purchase"), Datas.getArString("MessagesModal.BegProtectionLaterButton"));
	}

	public override void setButtonText(string confirmTxt, string cancelTxt)
	{
		btnY.txt = confirmTxt;
		btnN.txt = cancelTxt;
	}
	
	public override void SetCloseAble(bool b)
	{
		btnClose.SetVisible(b);
	}

	public override void SetPaymentItem (string Description, string ProductName, KBN.Payment.PaymentElement PayItem)
	{
		this._PayItem = PayItem;
		contentText.txt = ProductName;
		title.txt = Description;  
		contentMoney.txt = PayItem.price;

		contentIcon.useTile = true;
		// SetRectWHFromTile sizes the icon from the tile just assigned, so the tile must be set
		// first.
		contentIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(PayItem.icon);
		contentIcon.SetRectWHFromTile();

	}
	
	public override void OnPush(object param)
	{		
		SetCloseAble(true);
		// With no param the dialog keeps whatever item it held before.
		if(RuntimeServices.EqualityOperator(param, null))
			return;

		HashObject data = ((param as HashObject));		
		SetPaymentItem(KBN.Datas.getArString(Convert.ToString(data["description"].Value)),KBN.Datas.getArString(Convert.ToString(data["productname"].Value)),Payment.instance().GetPaymentItem(Convert.ToString(data["productid"].Value)));
		
	}
	protected override void OnClose(object param)
	{
		if (this._PayItem != null) 
		{
			MenuMgr.getInstance().PopMenu("");
			setDefautLayout();
			// Sends the item's bi value less one, e.g. bi 7 sends 6.
			UnityNet.SendPaymentBI((this._PayItem.bi-1));		
		}
	}

	protected override void OnY(object param)
	{	
		if (this._PayItem != null) 
		{
			MenuMgr.getInstance().PopMenu("");
			Payment.instance().BuyItem(this._PayItem);

		}		
	}
		
	
	protected override void OnN(object param)
	{
		OnClose(param);
	}	

	public override void OnPopOver ()
	{
		setDefaultButtonText();
	}
}

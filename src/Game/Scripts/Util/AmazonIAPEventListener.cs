/*
 * Bridges the AmazonIAPManager plugin events to the game. One shared instance subscribes its
 * handlers in startListen and removes them in stopListen. A listening flag guards both, so
 * repeated calls neither subscribe twice nor remove twice. Item-data results become a JSON product
 * list for GameMain.valideProducts, purchase results go to GameMain payment calls, and the
 * SDK-availability and user-id events only store state that later callbacks use.
 */
using UnityEngine;
using KBN;
using System;
using System.Text;
using System.Collections.Generic;


[System.Serializable]
public class AmazonIAPEventListener
{
	[System.NonSerialized]
	private static AmazonIAPEventListener instance;
	[System.NonSerialized]
	public static int AMAZON_INVALID = 0;
	/// <summary>
	/// Store environment set by onSdkAvailableEvent: AMAZON_SANDBOX in test mode, AMAZON_PRODUCT
	/// otherwise, and AMAZON_INVALID before that event arrives.
	/// </summary>
	private int env = AMAZON_INVALID;
	/// <summary>
	/// Set by the user-id response and passed along with each successful receipt; it is null until
	/// that response arrives.
	/// </summary>
	private string userId;
	private bool listening;
	[System.NonSerialized]
	public static int AMAZON_SANDBOX = 1;
	[System.NonSerialized]
	public static int AMAZON_PRODUCT = 2;

	public static AmazonIAPEventListener getInstance()
	{
		if (instance == null) {
			instance = new AmazonIAPEventListener();
			// The flag starts false so that the first startListen subscribes.
			instance.listening = false;
		}
		return instance;
	}

	public virtual void startListen()
	{
		if (listening)
			return ;
		listening = true;
		KBN._Global.Log("Amazon Event Listener start listen");
		//Item Data Response
		AmazonIAPManager.itemDataRequestFailedEvent += new System.Action(this.itemDataRequestFailedEvent);
		AmazonIAPManager.itemDataRequestFinishedEvent += new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonItem>>(this.itemDataRequestFinishedEvent);
		//Purchase Response
		AmazonIAPManager.purchaseFailedEvent += new System.Action<string>(this.purchaseFailedEvent);
		AmazonIAPManager.purchaseSuccessfulEvent += new System.Action<AmazonReceipt>(this.purchaseSuccessfulEvent);
		//Purchase Updates response
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent += new System.Action(this.purchaseUpdatesRequestFailedEvent);
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonReceipt>>(this.purchaseUpdatesRequestSuccessfulEvent);
		//SDK availability
		AmazonIAPManager.onSdkAvailableEvent += new System.Action<bool>(this.onSdkAvailableEvent);
		//User ID
		AmazonIAPManager.onGetUserIdResponseEvent += new System.Action<string>(this.onGetUserIdResponseEvent);
	}

	public virtual void stopListen()
	{
		if (!listening)
			return ;
		//Item Data Response
		AmazonIAPManager.itemDataRequestFailedEvent -= new System.Action(this.itemDataRequestFailedEvent);
		AmazonIAPManager.itemDataRequestFinishedEvent -= new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonItem>>(this.itemDataRequestFinishedEvent);
		//Purchase Response
		AmazonIAPManager.purchaseFailedEvent -= new System.Action<string>(this.purchaseFailedEvent);
		AmazonIAPManager.purchaseSuccessfulEvent -= new System.Action<AmazonReceipt>(this.purchaseSuccessfulEvent);
		//Purchase Updates response
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= new System.Action(this.purchaseUpdatesRequestFailedEvent);
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonReceipt>>(this.purchaseUpdatesRequestSuccessfulEvent);
		//SDK availability
		AmazonIAPManager.onSdkAvailableEvent -= new System.Action<bool>(this.onSdkAvailableEvent);
		//User ID
		AmazonIAPManager.onGetUserIdResponseEvent -= new System.Action<string>(this.onGetUserIdResponseEvent);
		listening = false;
	}

	//Events
	// Item Data Response
	public virtual void itemDataRequestFailedEvent()
	{
		KBN._Global.Log("itemDataRequestFailedEvent");
		// A failed request reports an empty products array, which has a different shape from the
		// object built on success.
		GameMain.instance().valideProducts("{\"Products\":[]}");

	}

	/// <summary>
	/// Builds {"Products":{"a0":sku,...}} by hand, numbering only the available items. Example:
	/// SKUs x and y give {"Products":{"a0":"x","a1":"y"}}, with the trailing comma after the last
	/// entry removed; with no items the result is {"Products":{}}. Unavailable SKUs appear only as
	/// a count in the log.
	/// </summary>
	public virtual void itemDataRequestFinishedEvent(System.Collections.Generic.List<string> unavailableSkus, System.Collections.Generic.List<AmazonItem> availableItems)
	{
		KBN._Global.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
		//create json
		var sb = new StringBuilder("{\"Products\":{");
		int i = 0;
		if (availableItems.Count > 0) {
			foreach (AmazonItem item in availableItems) {
				sb.Append("\"a");
				sb.Append(i++);
				sb.Append("\":\"");
				sb.Append(item.sku);
				sb.Append("\",");
			}
			sb.Remove(sb.Length-1, 1);
		}
		sb.Append("}}");
		KBN._Global.Log("valideProducts:" + sb.ToString());
		GameMain.instance().valideProducts(sb.ToString());
	}

	//Purchase Respponse
	public virtual void purchaseFailedEvent(string reason)
	{
		KBN._Global.Log("purchaseFailedEvent: " + reason);
		GameMain.instance().paymentError(reason);
	}

	public virtual void purchaseSuccessfulEvent(AmazonReceipt receipt)
	{
		KBN._Global.Log("purchaseSuccessfulEvent: " + receipt);
		// The receipt is paired with the last stored user id, which is null if no user-id response
		// has come yet.
		GameMain.instance().AmazonVerifyPayment(userId, receipt);
	}

	//Purchase Updates response
	public virtual void purchaseUpdatesRequestFailedEvent()
	{
		KBN._Global.Log("purchaseUpdatesRequestFailedEvent");
	}

	/// <summary>
	/// Receipts and revoked SKUs are only logged; nothing is sent to verification from here.
	/// </summary>
	public virtual void purchaseUpdatesRequestSuccessfulEvent(System.Collections.Generic.List<string> revokedSkus, System.Collections.Generic.List<AmazonReceipt> receipts)
	{
		KBN._Global.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
		AmazonReceipt receipt;
		var enumerator = receipts.GetEnumerator();
		while (enumerator.MoveNext()) {
			receipt = (AmazonReceipt)enumerator.Current;
			Debug.Log(receipt);
		}
	}

	//SDK availability
	public virtual void onSdkAvailableEvent(bool isTestMode)
	{
		env = (!isTestMode ? AmazonIAPEventListener.AMAZON_PRODUCT : AmazonIAPEventListener.AMAZON_SANDBOX);
		KBN._Global.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
	}

	//User ID
	public virtual void onGetUserIdResponseEvent(string userId)
	{
		KBN._Global.Log("onGetUserIdResponseEvent: " + userId);
		this.userId = userId;
	}

}

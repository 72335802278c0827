// Stand-in for AmazonIAPManager (Amazon In-App Purchasing plug-in): the events by which the
// store answers the requests of AmazonIAP.
using System;
using System.Collections.Generic;

/// <summary>
/// Each event fires only when its internal Raise method is called; that method runs the handlers at
/// once on the caller's thread and skips the call while none is subscribed.
/// </summary>
public class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void RaiseItemDataRequestFailed()
	{
		if (itemDataRequestFailedEvent != null)
			itemDataRequestFailedEvent();
	}

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(unavailableSkus, availableItems);
	}

	internal static void RaisePurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(reason);
	}

	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null)
			purchaseSuccessfulEvent(receipt);
	}

	internal static void RaisePurchaseUpdatesFailed()
	{
		if (purchaseUpdatesRequestFailedEvent != null)
			purchaseUpdatesRequestFailedEvent();
	}

	internal static void RaisePurchaseUpdatesSuccessful(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		if (purchaseUpdatesRequestSuccessfulEvent != null)
			purchaseUpdatesRequestSuccessfulEvent(revokedSkus, receipts);
	}

	internal static void RaiseSdkAvailable(bool isTestMode)
	{
		if (onSdkAvailableEvent != null)
			onSdkAvailableEvent(isTestMode);
	}

	internal static void RaiseGetUserIdResponse(string userId)
	{
		if (onGetUserIdResponseEvent != null)
			onGetUserIdResponseEvent(userId);
	}
}

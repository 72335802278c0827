// Stand-in for AmazonIAP (Amazon In-App Purchasing plug-in): the requests to the Amazon store.
// There is no Amazon store here: product lookups offer nothing and purchases fail (unpaid),
// each answered at once through the AmazonIAPManager events.
using System.Collections.Generic;

public class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		List<string> unavailable = new List<string>();
		if (items != null)
			unavailable.AddRange(items);
		AmazonIAPManager.RaiseItemDataRequestFinished(unavailable, new List<AmazonItem>());
	}

	public static void initiatePurchaseRequest(string sku)
	{
		AmazonIAPManager.RaisePurchaseFailed("store unavailable: " + sku);
	}

	public static void initiatePurchaseUpdatesRequest()
	{
		AmazonIAPManager.RaisePurchaseUpdatesSuccessful(new List<string>(), new List<AmazonReceipt>());
	}

	public static void initiateGetUserIdRequest()
	{
		AmazonIAPManager.RaiseGetUserIdResponse(string.Empty);
	}
}

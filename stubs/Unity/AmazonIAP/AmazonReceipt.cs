// Stand-in for AmazonReceipt (Amazon In-App Purchasing plug-in): the receipt of a purchase.
using System.Collections;

public class AmazonReceipt
{
	public string type;
	public string token;
	public string sku;

	public AmazonReceipt(Hashtable hash)
	{
		if (hash == null)
			return;
		type = hash["type"] as string;
		token = hash["token"] as string;
		sku = hash["sku"] as string;
	}

	public override string ToString()
	{
		return string.Format("<AmazonReceipt> type: {0}, token: {1}, sku: {2}", type, token, sku);
	}
}

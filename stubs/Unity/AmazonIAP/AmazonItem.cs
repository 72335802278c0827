// Stand-in for AmazonItem (Amazon In-App Purchasing plug-in): a product the store offers.
using System.Collections;

public class AmazonItem
{
	public string description;
	public string type;
	public string price;
	public string sku;
	public string smallIconUrl;
	public string title;

	public AmazonItem(Hashtable hash)
	{
		if (hash == null)
			return;
		description = hash["description"] as string;
		type = hash["type"] as string;
		price = hash["price"] as string;
		sku = hash["sku"] as string;
		smallIconUrl = hash["smallIconUrl"] as string;
		title = hash["title"] as string;
	}
}

namespace KBN
{
	// A page (tab) of the offer menu: the offers of one priority, and the page's title.
	public class OfferCategoryData
	{
		public int priority;
		public string categoryName = string.Empty;

		public OfferCategoryData(int priority)
		{
			this.priority = priority;
			categoryName = Datas.getArString("Offer.Category_" + priority);
		}
	}
}

namespace KBN
{
	// A sale notice shown in the chat and on the main chrome (seed chatSales, chatSalesChrome).
	public class Notice
	{
		public int SaleId;
		public string Title = string.Empty;
		public string Detail = string.Empty;
		public string Image = string.Empty;
		public string Destination = string.Empty;
		public string Param = string.Empty;
		public long EndTime;

		public static Notice FromHash(HashObject h)
		{
			Notice n = new Notice();
			n.SaleId = _Global.INT32(h["saleId"]);
			n.Title = _Global.GetString(h["title"]);
			n.Detail = _Global.GetString(h["detail"]);
			n.Image = _Global.GetString(h["image"]);
			n.Destination = _Global.GetString(h["destination"]);
			n.Param = _Global.GetString(h["param"]);
			n.EndTime = _Global.INT64(h["endTime"]);
			return n;
		}
	}
}

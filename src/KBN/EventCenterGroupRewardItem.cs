namespace KBN
{
	// One reward of an event's rank or score reward: an item id and how many.
	public class EventCenterGroupRewardItem
	{
		public int Id;
		public int Qty;

		public EventCenterGroupRewardItem(int id, int qty)
		{
			Id = id;
			Qty = qty;
		}

		// {itemId, count}
		public static EventCenterGroupRewardItem CreateFromHashObject(HashObject h)
		{
			if (h == null)
				return null;
			return new EventCenterGroupRewardItem(_Global.INT32(h["itemId"]), _Global.INT32(h["count"]));
		}
	}
}

namespace KBN
{
	// An item a hero's elevation needs: the item id, how many it takes, and how many the player owns.
	public class HeroElevateReqItem
	{
		public int ID;
		public long ReqNum;

		public long CurNum
		{
			get { return MyItems.singleton == null ? 0 : MyItems.singleton.countForItem(ID); }
		}
	}
}

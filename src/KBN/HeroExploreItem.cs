namespace KBN
{
	// A reward of the hero's current exploration (heroExplore.php items: { type: item id, count }).
	public class HeroExploreItem
	{
		public int Type;
		public int Count;
	}
}

namespace KBN
{
	// One of the player's cities as the city pickers list it.
	public class CityInfo
	{
		public int Id;
		public string Name = string.Empty;
		public int X;
		public int Y;
		public bool Selected;
	}
}

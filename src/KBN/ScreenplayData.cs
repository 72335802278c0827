namespace KBN
{
	// Where a screenplay is: T seconds played, S the part played (0..1), V its value from..to.
	public class ScreenplayData
	{
		public float T;
		public float S;
		public float V;
	}
}

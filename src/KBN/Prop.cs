/*
 * Holds the player's props table, read from the seed by init; a missing seed or props entry leaves
 * it empty.
 */
namespace KBN
{
	// The player's props (seed["props"]: prop id -> count).
	public class Prop
	{
		private static Prop instance;

		private HashObject props = new HashObject();

		public static Prop getInstance()
		{
			if (instance == null)
			{
				instance = new Prop();
			}
			return instance;
		}

		public void init(HashObject seed)
		{
			props = seed == null || seed["props"] == null ? new HashObject() : seed["props"];
		}
	}
}

namespace KBN
{
	// March kinds as the rally messages name them; each value is the march type the march menu
	// takes ("type" of its param, as KBN.MarchType numbers them).
	public class march_t
	{
		public enum action_t
		{
			// Joining a rally with troops (MarchType.MARCH_TYPE_RALLY_JOIN).
			MARCH_RELIEF = 13
		}
	}
}

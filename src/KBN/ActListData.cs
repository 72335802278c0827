namespace KBN
{
	// A row of the activity board: which activity (actType: 0 tournament, 1 alliance boss,
	// 2 alliance vs alliance, 3 world boss) and whether it is on now.
	public class ActListData
	{
		/// <summary>
		/// Only the four type numbers in the class comment are listed.
		/// </summary>
		public int actType;
		public bool isActivityTurnedOn;
	}
}

namespace KBN
{
	// A march of an alliance member that the player may help (speed up), as the alliance help
	// list shows it: what it is, and how far along.
	public class AllianceHelpMarchData
	{
		public int m_cityID;
		public int m_marchID;
		public int m_marchType;
		public string marchInfo = string.Empty;
		public long marchStartTime;
		public long marchEndTime;
		/// <summary>
		/// The progress bar's current value, a float, measured against the int barMaxValue.
		/// </summary>
		public float barCurValue;
		public int barMaxValue;
	}
}

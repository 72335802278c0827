namespace KBN
{
	// Gear level-up settings from the server.
	public class GearLevelUpData
	{
		public class GearLevelUpItem
		{
			// the highest level any gear reaches (serverSetting.gearMaxLevel), -1 for no limit
			public static int GlobalMaxLevel = -1;
		}
	}
}

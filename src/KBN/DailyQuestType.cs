namespace KBN
{
	// What a daily quest asks for; the game reports progress with DailyQuestManager.CheckQuestProgress.
	public enum DailyQuestType
	{
		None = 0,
		QUEST_TYPE_UPGRADE_BUILDING = 1,
		TRAIN_UNITS = 2,
		TRAIN_TROOP = 3,
		UseMarch = 4,
		Heal = 5,
		HE = 6,
		FightWorldMap = 7,
		ForgeGear = 8
	}
}

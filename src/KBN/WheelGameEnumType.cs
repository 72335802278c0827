namespace KBN
{
	// The kind of a wheel game prize (WheelGameData.itemsType, and the "WheelGamePrizeType" that
	// ChestDetail titles by): the common prizes by rank, a key to the grand prize's chest, the grand prize.
	public enum WheelGameEnumType
	{
		CommonPrize1 = 0,
		CommonPrize2 = 1,
		CommonPrize3 = 2,
		CommonPrize4 = 3,
		Key = 4,
		GrandPrize = 5
	}
}

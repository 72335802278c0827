namespace KBN
{
	// A place for a hero in the hero house of a city (heroHouse.php "slots"): locked until the
	// player reaches UnlockLevel, empty, or holding the assigned hero.
	public class HeroSlot
	{
		public int Index;
		public int CityId;
		public int UnlockLevel;
		public bool Locked;
		public HeroInfo AssignedHero;

		public HeroSlotStatus Status
		{
			get
			{
				if (Locked)
					return HeroSlotStatus.Locked;
				return AssignedHero == null ? HeroSlotStatus.Empty : HeroSlotStatus.Occupied;
			}
		}

		public string ActiveMessage
		{
			get { return string.Format(Datas.getArString("HeroHouse.Slot_Locked_Text"), UnlockLevel); }
		}
	}
}

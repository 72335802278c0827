namespace KBN
{
	// One requirement of a hero skill's next level (heroHouse.php skill "levelUpReq"): type 1 an
	// item (ReqNum of item ID), type 2 the hero's level (ReqNum).
	public class HeroSkillLevelUpReqItem
	{
		public const int TYPE_ITEM = 1;
		public const int TYPE_HERO_LEVEL = 2;

		public int Type;
		public int ID;
		public long ReqNum;
		public HeroInfo Hero;

		public long CurNum
		{
			get
			{
				if (Type == TYPE_ITEM)
					return MyItems.singleton == null ? 0 : MyItems.singleton.countForItem(ID);
				return Hero == null ? 0 : Hero.Level;
			}
		}

		public bool bEnough
		{
			get { return CurNum >= ReqNum; }
		}

		public string Title
		{
			get
			{
				if (Type == TYPE_ITEM)
					return Datas.getArString("itemName.i" + ID);
				return Datas.getArString("HeroSkill.LevelUp_HeroLevel");
			}
		}

		public string Desc
		{
			get
			{
				if (Type == TYPE_ITEM)
					return Datas.getArString("itemDesc.i" + ID);
				return string.Format(Datas.getArString("HeroSkill.LevelUp_HeroLevelDesc"), ReqNum);
			}
		}

		public string IconName
		{
			get
			{
				if (Type == TYPE_ITEM)
					return TextureMgr.instance().LoadTileNameOfItem(ID);
				return "icon_herolevel";
			}
		}
	}
}

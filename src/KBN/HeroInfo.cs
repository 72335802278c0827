using System.Collections.Generic;

namespace KBN
{
	// One of the player's heroes (heroHouse.php "heroes"): where it serves, whether it sleeps, its
	// renown and level, its elevations (each raises the highest level and skill level and asks for
	// items), its skills and fates, and what they improve.
	public partial class HeroInfo
	{
		// One elevation of the hero (heroHouse.php hero "elevates", index = elevation).
		private class ElevateStep
		{
			public int maxLevel;
			public int maxSkillLevel;
			public List<HeroElevateReqItem> items = new List<HeroElevateReqItem>();
		}

		public long Id;
		public string Name = string.Empty;
		public int Type;
		public int Level;
		public HeroStatus Status;
		public int CityId;
		public int SlotIndex;
		public long Might;
		public long Attack;
		public long Health;
		public long Load;
		public long SleepEndTime;
		public bool AvaDeployable;
		public long TotalSleepTime;
		public int Elevate;
		public int CurTotalRenown;
		public int Explored;
		public int MaxExplore;
		public string Legend = string.Empty;
		public string UnlockDescription = string.Empty;
		private List<int> renownOfLevel = new List<int>();
		private List<ElevateStep> elevates = new List<ElevateStep>();

		private DataTable.HeroBasic Basic
		{
			get { return GameMain.GdsManager.GetGds<GDS_HeroBasic>().GetItemById(Type); }
		}

		// The hero's portrait tile (game data HeroBasic.HEAD_ICON), its small form and its background.
		public string Head
		{
			get
			{
				DataTable.HeroBasic b = Basic;
				return b == null ? string.Empty : b.HEAD_ICON;
			}
		}

		public string HeadSmall
		{
			get
			{
				string head = Head;
				return head == string.Empty ? string.Empty : head + "_small";
			}
		}

		public string HeadBack
		{
			get
			{
				DataTable.HeroBasic b = Basic;
				return b == null ? string.Empty : b.HEADBACKGROUND_ICON;
			}
		}

		// The renown that ends a level (the total from level 1; 0 for level 0).
		public int GetRenownOfLevel(int level)
		{
			if (level <= 0 || renownOfLevel.Count == 0)
				return 0;
			if (level >= renownOfLevel.Count)
				return renownOfLevel[renownOfLevel.Count - 1];
			return renownOfLevel[level];
		}

		// The renown got within the current level, and what the level needs.
		public int Renown
		{
			get { return CurTotalRenown - GetRenownOfLevel(Level - 1); }
		}

		public int NextRenown
		{
			get { return GetRenownOfLevel(Level) - GetRenownOfLevel(Level - 1); }
		}

		private ElevateStep StepOf(int elevate)
		{
			if (elevates.Count == 0)
				return null;
			if (elevate < 0)
				elevate = 0;
			return elevates[elevate < elevates.Count ? elevate : elevates.Count - 1];
		}

		public int MaxLevelOfElevate(int elevate)
		{
			ElevateStep step = StepOf(elevate);
			return step == null ? Level : step.maxLevel;
		}

		public int MaxSkillLevelOfElevate(int elevate)
		{
			ElevateStep step = StepOf(elevate);
			return step == null ? 0 : step.maxSkillLevel;
		}

		public int ElevateMaxSkillLevel(int elevate)
		{
			return MaxSkillLevelOfElevate(elevate);
		}

		// Renown still raises the level: the level is below the highest of the elevation.
		public bool CanLevelup
		{
			get { return Status != HeroStatus.Hero_Status_Locked && Level < MaxLevelOfElevate(Elevate); }
		}

		// At the highest level of the elevation, and a next elevation exists.
		public bool CanElevate
		{
			get { return Status != HeroStatus.Hero_Status_Locked && !CanLevelup && Elevate + 1 < elevates.Count; }
		}

		// The items the next elevation asks for.
		public List<HeroElevateReqItem> GetElevateReqList()
		{
			if (Elevate + 1 >= elevates.Count)
				return new List<HeroElevateReqItem>();
			return elevates[Elevate + 1].items;
		}

		public string SleepTimeDescripiton
		{
			get
			{
				long left = SleepEndTime - GameMain.unixtime();
				return _Global.timeFormatStr(left < 0 ? 0 : left);
			}
		}

		public static HeroInfo FromHash(HashObject h)
		{
			HeroInfo info = new HeroInfo();
			info.Fill(h);
			return info;
		}

		// Takes the hero's state from a heroHouse.php hero (the screens keep this object, so an
		// answer that changes the hero fills it again).
		public void Fill(HashObject h)
		{
			HeroInfo info = this;
			info.renownOfLevel.Clear();
			info.elevates.Clear();
			info.Id = _Global.INT64(h["heroId"]);
			info.Name = Datas.getArString(_Global.GetString(h["name"]));
			info.Type = _Global.INT32(h["type"]);
			info.Level = _Global.INT32(h["level"]);
			info.Status = (HeroStatus)_Global.INT32(h["status"]);
			info.CityId = _Global.INT32(h["cityId"]);
			info.SlotIndex = _Global.INT32(h["slot"]);
			info.Might = _Global.INT64(h["might"]);
			info.Attack = _Global.INT64(h["attack"]);
			info.Health = _Global.INT64(h["health"]);
			info.Load = _Global.INT64(h["load"]);
			info.SleepEndTime = _Global.INT64(h["sleepEndTime"]);
			info.TotalSleepTime = _Global.INT64(h["totalSleepTime"]);
			info.AvaDeployable = _Global.INT32(h["avaDeployable"]) != 0;
			info.Elevate = _Global.INT32(h["elevate"]);
			info.CurTotalRenown = _Global.INT32(h["renown"]);
			info.Explored = _Global.INT32(h["explored"]);
			info.MaxExplore = _Global.INT32(h["maxExplore"]);
			info.Legend = Datas.getArString(_Global.GetString(h["legend"]));
			info.UnlockDescription = Datas.getArString(_Global.GetString(h["unlockDesc"]));
			object[] renowns = _Global.GetObjectValues(h["renownOfLevel"]);
			for (int i = 0; i < renowns.Length; i++)
				info.renownOfLevel.Add(_Global.INT32(renowns[i]));
			object[] steps = _Global.GetObjectValues(h["elevates"]);
			for (int i = 0; i < steps.Length; i++)
			{
				HashObject e = steps[i] as HashObject;
				if (e == null)
					continue;
				ElevateStep step = new ElevateStep();
				step.maxLevel = _Global.INT32(e["maxLevel"]);
				step.maxSkillLevel = _Global.INT32(e["maxSkillLevel"]);
				object[] items = _Global.GetObjectValues(e["items"]);
				for (int j = 0; j < items.Length; j++)
				{
					HashObject it = items[j] as HashObject;
					if (it == null)
						continue;
					HeroElevateReqItem req = new HeroElevateReqItem();
					req.ID = _Global.INT32(it["id"]);
					req.ReqNum = _Global.INT64(it["num"]);
					step.items.Add(req);
				}
				info.elevates.Add(step);
			}
			FillSkills(h);
		}

		// The hero's skills and fates (HeroInfo.Skills.cs).
		partial void FillSkills(HashObject h);

		partial void AddSkillRatio(HeroSkillAffectedProperty property, ref float sum);

		// What the hero's active skills and fates add to a property of the city it serves.
		public float GetSkillRatio(HeroSkillAffectedProperty property)
		{
			float sum = 0f;
			AddSkillRatio(property, ref sum);
			return sum;
		}
	}
}

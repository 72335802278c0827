using System.Collections.Generic;

namespace KBN
{
	// One of the player's heroes (heroHouse.php "heroes"): where it serves, whether it sleeps,
	// and what its skills improve.
	public class HeroInfo
	{
		public class SkillEffect
		{
			public HeroSkillAffectedProperty property;
			public float ratio;
		}

		public long Id;
		public string Name = string.Empty;
		public int Type;
		public int Level;
		public HeroStatus Status;
		public int CityId;
		public long Might;
		public long Attack;
		public long Health;
		public long Load;
		public long SleepEndTime;
		public bool AvaDeployable;
		public long TotalSleepTime;
		public List<SkillEffect> Skills = new List<SkillEffect>();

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

		public static HeroInfo FromHash(HashObject h)
		{
			HeroInfo info = new HeroInfo();
			info.Id = _Global.INT64(h["heroId"]);
			info.Name = _Global.GetString(h["name"]);
			info.Type = _Global.INT32(h["type"]);
			info.Level = _Global.INT32(h["level"]);
			info.Status = (HeroStatus)_Global.INT32(h["status"]);
			info.CityId = _Global.INT32(h["cityId"]);
			info.Might = _Global.INT64(h["might"]);
			info.Attack = _Global.INT64(h["attack"]);
			info.Health = _Global.INT64(h["health"]);
			info.Load = _Global.INT64(h["load"]);
			info.SleepEndTime = _Global.INT64(h["sleepEndTime"]);
			info.AvaDeployable = _Global.INT32(h["avaDeployable"]) != 0;
			object[] skills = _Global.GetObjectValues(h["skills"]);
			for (int i = 0; i < skills.Length; i++)
			{
				HashObject s = skills[i] as HashObject;
				if (s == null)
					continue;
				SkillEffect e = new SkillEffect();
				e.property = (HeroSkillAffectedProperty)_Global.INT32(s["property"]);
				e.ratio = _Global.FLOAT(s["ratio"]);
				info.Skills.Add(e);
			}
			return info;
		}
	}
}

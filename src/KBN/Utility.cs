using System;
using System.Collections;

namespace KBN
{
	// Requirement checks and gem prices of builds, research, crafts and instant finishes. The global
	// Utility (src/Utility.cs) fills in the checks.
	public abstract class Utility
	{
		public static Utility singleton;

		protected HashObject seed;

		// gems one resource unit costs: 55 gems per 250000 resources
		public const double GemsPerResource = 55.0 / 250000.0;

		public static Utility instance()
		{
			return singleton;
		}

		public virtual void init(HashObject seed)
		{
			this.seed = seed;
		}

		// "Lv" and "Your level" as the requirement rows show them.
		protected string LV
		{
			get
			{
				return Datas.getArString("Common.Lv");
			}
		}

		protected static string Population
		{
			get
			{
				return Datas.getArString("Common.Population");
			}
		}

		protected string YourLv
		{
			get
			{
				return Datas.getArString("Common.YourLevel");
			}
		}

		// The gems the given resources cost (rounded up).
		public static double CalcTotalResourceToGemsWithCost64(long resources)
		{
			if (resources <= 0)
			{
				return 0;
			}
			return Math.Ceiling(resources * GemsPerResource);
		}

		private static bool isResourceType(string type)
		{
			for (int i = 0; i <= 7; i++)
			{
				if (type == Datas.getArString("ResourceName.a" + i))
				{
					return true;
				}
			}
			return false;
		}

		// An instant finish can buy missing resources with gems, not other missing requirements.
		public bool checkInstantRequire(IEnumerable requirements)
		{
			if (requirements == null)
			{
				return true;
			}
			foreach (object o in requirements)
			{
				Requirement r = o as Requirement;
				if (r == null || r.ok)
				{
					continue;
				}
				if (!isResourceType(r.type))
				{
					return false;
				}
			}
			return true;
		}

		public abstract void SubResAndItemAfterCraftSuccess(string recipeId);
		public abstract Requirement[] checkRecipeStudyReq(string recipeId);
		public abstract string getCraftCostRes(string recipeId);
		public abstract bool isCraftCostResEnough(string recipeId);
		public abstract Requirement[] checkreq(string type, int targetId, int targetLevel);
		public abstract float calResouceToGems(string type, System.Collections.Generic.IEnumerable<Requirement> requirements, int curLevel, int targetId);
		public abstract void instantFinishPreQueue(QueueItem element, int gems, int type);
		public abstract void InstantFinishEvent(long totalTime, int gems, string msg, int BiType, CompilerGenerated.uf onOKCallback);
	}
}

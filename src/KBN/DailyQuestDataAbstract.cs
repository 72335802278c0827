using System;

namespace KBN
{
	// One daily quest: what it asks for, how far the player got and what it gives.
	// The kinds of quest differ in their icon and in where "go" leads (PopulateImageInfo, RunLink).
	public abstract class DailyQuestDataAbstract
	{
		public class Reward
		{
			public int ItemId;
			public int ItemCount;

			public Reward(int itemId, int itemCount)
			{
				ItemId = itemId;
				ItemCount = itemCount;
			}
		}

		protected int id;
		protected DailyQuestType type;
		protected string desc = string.Empty;
		protected int doneCount;
		protected int requestedCount;
		protected bool claimed;
		protected Reward[] rewards = new Reward[0];

		public int Id
		{
			get
			{
				return id;
			}
		}

		public DailyQuestType Type
		{
			get
			{
				return type;
			}
		}

		public string Desc
		{
			get
			{
				return desc;
			}
		}

		public int DoneCount
		{
			get
			{
				return doneCount;
			}
		}

		public int RequestedCount
		{
			get
			{
				return requestedCount;
			}
		}

		public bool HasCompleted
		{
			get
			{
				return doneCount >= requestedCount;
			}
		}

		public bool Claimed
		{
			get
			{
				return claimed;
			}
			set
			{
				claimed = value;
			}
		}

		public bool CanClaim
		{
			get
			{
				return HasCompleted && !claimed;
			}
		}

		public Reward[] Rewards
		{
			get
			{
				return rewards;
			}
		}

		// Counts progress up to the requested count; true when the count changed.
		public bool AddProgress(int amount)
		{
			if (claimed || amount <= 0 || doneCount >= requestedCount)
			{
				return false;
			}
			doneCount = Math.Min(requestedCount, doneCount + amount);
			return true;
		}

		public abstract void PopulateImageInfo(Label icon);

		public abstract void RunLink();
	}
}

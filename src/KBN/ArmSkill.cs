using System;

namespace KBN
{
	// One skill slot of a piece of gear: the skill id, its slot position and the stone set into it.
	[Serializable]
	public class ArmSkill
	{
		public int mID;
		public int mPosition;
		public int mStone;

		public int ID
		{
			get
			{
				return mID;
			}
		}

		public int Position
		{
			get
			{
				return mPosition;
			}
		}

		public int Stone
		{
			get
			{
				return mStone;
			}
		}
	}
}

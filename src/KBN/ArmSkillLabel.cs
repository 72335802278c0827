using System;
using UnityEngine;

namespace KBN
{
	// The icon of a gear skill in a tip or list: grey while the skill is not active, with an alpha.
	[Serializable]
	public class ArmSkillLabel : Label
	{
		public bool Active = true;

		protected ArmSkill skill;

		public ArmSkill Skill
		{
			get
			{
				return skill;
			}
			set
			{
				skill = value;
				if (value != null)
				{
					useTile = true;
					tile = TextureMgr.instance().GetGearSpt().GetTile("skill_" + value.ID);
				}
				else
				{
					tile = null;
				}
			}
		}

		public float Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
				alphaEnable = true;
			}
		}

		public override int Draw()
		{
			grey = !Active;
			return base.Draw();
		}
	}
}

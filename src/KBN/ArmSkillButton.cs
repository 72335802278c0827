using System;
using UnityEngine;

namespace KBN
{
	// A skill slot of a piece of gear: the skill's icon (or the empty slot's), lit when the skill
	// is active, darkened or lightened as the panel asks; it is a touchable button.
	[Serializable]
	public class ArmSkillButton : Button
	{
		public bool Active;
		public bool IsDefault;
		public bool IsShowSkill = true;
		public Tile defaultTile;

		protected ArmSkill skill;
		protected Tile skillTile;
		protected bool darkened;

		public ArmSkill Skill
		{
			get
			{
				return skill;
			}
			set
			{
				skill = value;
				skillTile = value == null ? null : TextureMgr.instance().GetGearSpt().GetTile("skill_" + value.ID);
			}
		}

		public override void Init()
		{
			base.Init();
			if (defaultTile == null)
			{
				defaultTile = TextureMgr.instance().GetGearSpt().GetTile("skill_default");
			}
			darkened = false;
		}

		public void Darken()
		{
			darkened = true;
		}

		public void Hilighten()
		{
			darkened = false;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			int ret = base.Draw();
			Tile t = IsDefault ? defaultTile : (IsShowSkill ? skillTile : null);
			if (t != null)
			{
				Color old = GUI.color;
				float light = darkened ? 0.5f : 1.0f;
				float grey = Active || IsDefault ? 1.0f : 0.6f;
				GUI.color = new Color(old.r * light * grey, old.g * light * grey, old.b * light * grey, old.a);
				t.Draw(rect);
				GUI.color = old;
			}
			return ret;
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// One skill slot of the chosen piece on the skill screen: the skill's picture (lit when the slot is
	// open for a stone: Active), the stone set in it, a circle while a dragged stone fits (SkillActive,
	// ShowCircle) and the text of what the stone would add (addition). Mount/Drop put a stone in and
	// take it out of the slot's skill (ArmSkill.mStone). Touches go to the screen (ITouchable).
	public class StonePanel : UIObject, ITouchable
	{
		public Label skillIcon;
		public Label stoneIcon;
		public Label circle;
		public Label addition;
		public Label highlight;

		private ArmSkill skill;
		private bool active;
		private bool skillActive;
		private bool circleShown;
		private bool lit;
		private int stoneCount;

		public override void Init()
		{
			base.Init();
			if (skillIcon == null)
			{
				skillIcon = new GameObject("skillIcon").AddComponent<Label>();
			}
			if (stoneIcon == null)
			{
				stoneIcon = new GameObject("stoneIcon").AddComponent<Label>();
			}
			if (addition == null)
			{
				addition = new GameObject("addition").AddComponent<Label>();
			}
			addition.txt = string.Empty;
			// the skill screen finds the slot a dragged stone is released on among the touchables
			NeedScreenRect = true;
			// above the screen it lies on, so that the slot takes the release before the screen does
			m_zOrder = 10;
			circleShown = false;
			lit = false;
			priv_updateView();
		}

		public ArmSkill Skill
		{
			get
			{
				return skill;
			}
			set
			{
				skill = value;
				priv_updateView();
			}
		}

		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				active = value;
				priv_updateView();
			}
		}

		public bool SkillActive
		{
			get
			{
				return skillActive;
			}
			set
			{
				skillActive = value;
			}
		}

		public int Stone
		{
			get
			{
				return skill == null ? 0 : skill.mStone;
			}
		}

		public int StoneCount
		{
			get
			{
				return stoneCount;
			}
		}

		// Sets a stone into the slot's skill.
		public void Mount(int stoneId, int count)
		{
			if (skill == null)
			{
				return;
			}
			skill.mStone = stoneId;
			stoneCount = count;
			priv_updateView();
		}

		// Takes the stone out of the slot; returns its id (0: there was none).
		public int Drop()
		{
			if (skill == null)
			{
				return 0;
			}
			int last = skill.mStone;
			skill.mStone = 0;
			stoneCount = 0;
			priv_updateView();
			return last;
		}

		public void ShowCircle()
		{
			circleShown = true;
		}

		public void HideCircle()
		{
			circleShown = false;
		}

		public void Hilighten()
		{
			lit = true;
		}

		public void Darken()
		{
			lit = false;
		}

		private void priv_updateView()
		{
			if (skillIcon != null)
			{
				if (skill != null && skill.ID > 0)
				{
					string name = GameMain.GdsManager.GetGds<GDS_GearSkill>().GetIconSkill(skill.ID, active);
					GearManager.Instance().SetImage(skillIcon, name);
				}
				else
				{
					skillIcon.tile = null;
				}
				skillIcon.rect = new Rect(0, 0, rect.width, rect.height);
			}
			if (stoneIcon != null)
			{
				if (skill != null && skill.mStone > 0)
				{
					stoneIcon.useTile = true;
					stoneIcon.tile = TextureMgr.instance().ItemSpt().GetTile("i" + skill.mStone);
				}
				else
				{
					stoneIcon.tile = null;
				}
				stoneIcon.rect = new Rect(rect.width / 4, rect.height / 4, rect.width / 2, rect.height / 2);
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			if (lit && highlight != null)
			{
				highlight.Draw();
			}
			if (skill != null)
			{
				skillIcon.Draw();
				if (skill.mStone > 0)
				{
					stoneIcon.Draw();
				}
			}
			if (circleShown && circle != null)
			{
				circle.Draw();
			}
			if (addition != null && !string.IsNullOrEmpty(addition.txt))
			{
				addition.Draw();
			}
			GUI.EndGroup();
			prot_calcScreenRect();
			prot_activateTouch();
			return 0;
		}

		public override void OnPopOver()
		{
			skill = null;
			if (skillIcon != null)
			{
				skillIcon.tile = null;
			}
			if (stoneIcon != null)
			{
				stoneIcon.tile = null;
			}
			base.OnPopOver();
		}
	}
}

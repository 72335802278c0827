/*
 * Shows a tip box for one gear skill. Set TheArm and Skill, then Show fills the icon and the text
 * from GearManager.GetSkillData and makes the tip visible until Hide. Init creates any missing
 * labels and lays them out inside rect, so rect must be set before Init.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A tip over a gear skill: its icon and its text for the piece of gear, shown until hidden.
	[Serializable]
	public class ArmSkillTip : UIObject
	{
		public Label background;
		public ArmSkillLabel icon;
		public Label content;

		protected Arm arm;
		protected ArmSkill skill;
		protected bool showing;

		public new Arm TheArm
		{
			get
			{
				return arm;
			}
			set
			{
				arm = value;
			}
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
			}
		}

		public override void Init()
		{
			if (background == null)
			{
				background = new Label();
				background.setBackground("square_black2", TextureType.DECORATION);
			}
			if (icon == null)
			{
				icon = new ArmSkillLabel();
			}
			if (content == null)
			{
				content = new Label();
				content.mystyle.wordWrap = true;
				content.SetNormalTxtColor(FontColor.White);
			}
			// The icon is 60x60 at (10,10) and the text starts at x=80 with 10 px margins, so a
			// 300x100 tip gives a 210x80 text area.
			background.rect = new Rect(0, 0, rect.width, rect.height);
			icon.rect = new Rect(10, 10, 60, 60);
			content.rect = new Rect(80, 10, rect.width - 90, rect.height - 20);
			showing = false;
			visible = false;
		}

		public void Show()
		{
			icon.Skill = skill;
			// The text is empty unless both the piece and the skill are set, and Show reads them
			// when it is called, so set them first.
			content.txt = arm == null || skill == null ? string.Empty : GearManager.Instance().GetSkillData(arm, skill);
			showing = true;
			visible = true;
		}

		public override void Hide()
		{
			showing = false;
			visible = false;
		}

		public bool IsShow()
		{
			return showing;
		}

		protected override void prot_drawItems()
		{
			background.Draw();
			icon.Draw();
			content.Draw();
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// A row of the gear skill help (SkillInformationMenu): for one gear skill id, its icon, the icon of
	// the troops it benefits and its name, under the menu's columns attribute, benefit and type.
	[Serializable]
	public class SkillInformationItem : ListItem
	{
		public Label skillIcon;
		public Label targetIcon;
		public Label typeText;

		private int skillId;

		public override void SetRowData(object data)
		{
			skillId = _Global.INT32(data);
			GDS_GearSkill gds = GameMain.GdsManager.GetGds<GDS_GearSkill>();
			GearSysHelpUtils.ChangeLabelToTile(skillIcon, gds.GetIconSkill(skillId, true));
			GearSysHelpUtils.ChangeLabelToTile(targetIcon, gds.GetIconTarget(skillId, true));
			if (typeText != null)
			{
				typeText.txt = Datas.getArString("GearSkill.Name_" + skillId);
			}
		}

		public override void DrawItem()
		{
			if (skillIcon != null)
			{
				skillIcon.Draw();
			}
			if (targetIcon != null)
			{
				targetIcon.Draw();
			}
			if (typeText != null)
			{
				typeText.Draw();
			}
		}
	}
}

/*
 * Shows one gear skill as three tile icons (target, skill and level) plus a value text. Assigning
 * Data either hides the icons or loads their tiles from the skill ID. ArmData supplies the gear
 * piece that the value text is built from, so it has to be assigned before Data. SetPropLabelLight
 * reloads the same three tiles in lit or unlit form for the last assigned skill. Draw lays the
 * children out again only when the rect or the value text has changed.
 */
using UnityEngine;
using System;

[Serializable]
public partial class ItemSkillProperty : UIObject
{
	////初始位置 & 大小
	private readonly Rect BaseRect 			    = new Rect(	0, 		0, 105, 		105);
	private readonly Rect ApStarBaseRect    = new Rect( 0,    	0, 105,      105);
	private readonly Rect PropBaseRect  	  = new Rect( 18.59f,  18.27f,  70,      70); 
	private readonly Rect JobBaseRect 		  = new Rect( 70.63f,   56.78f,  38,      38);
	private readonly Rect ValBaseRect 		  = new Rect( 52.5f,  125,   38,      38);
	
	public Label apertureStarLabel;
	public Label propLabel;
	public Label jobLabel;
	public Label valLabel;

	/// <summary>
	/// These cache what the children were last laid out for. Draw compares against them so it
	/// doesn't redo the layout every frame.
	/// </summary>
	private Rect lastRect;
	private string lastValText;
	/// <summary>
	/// Kept untyped and cast to Arm only when the value text is built.
	/// </summary>
	private System.Object armData			= null;
	private ArmSkill armSkillData 			= null;

	public override void Awake()
	{
		base.Awake();

		lastRect = BaseRect;
		lastValText = string.Empty;
		armData = null;
		armSkillData = null;
		
		// The value text colour is set once here; later data changes only alter the text.
		valLabel.mystyle.normal.textColor = Constant.ColorValue.ToRGBA(209, 192, 165);
	}
	
	public override int Draw()
	{
		if (!visible)
			return 0;
		
		GUI.BeginGroup(rect);

		// Any change in position, size or value text re-runs AdjustChildrenRect. For example, a
		// new skill changes valLabel.txt and triggers a layout even if the rect stays the same.
		if ((rect.width != lastRect.width
		    || rect.height != lastRect.height
		    || rect.x != lastRect.x
		    || rect.y != lastRect.y
		    || valLabel.txt != lastValText) )
		{
			lastRect = rect;
			lastValText = valLabel.txt;
			AdjustChildrenRect(rect);
		}
		
		apertureStarLabel.Draw();
		propLabel.Draw();
		jobLabel.Draw();
		GUI.EndGroup();
		
		// Drawn after EndGroup, so valLabel's rect is in the parent's coordinates rather than
		// relative to this item's rect.
		valLabel.Draw();
		
		return 0;
	}
	
	public override System.Object Data
	{ 
		set{
			armSkillData  = value as ArmSkill;
			// A null value, a non-ArmSkill value or the ID 20000000 is shown as an empty slot.
			// armSkillData still keeps the cast result.
			if(armSkillData == null || 20000000 == armSkillData.ID){
				NullItemPropData();
			}else{
				SetItemPropData(armSkillData);
			}
		}
	}
	
	public override System.Object ArmData
	{ 
		set
		{
			armData = value;
		}
	}
	
	private void NullItemPropData()
	{	
		jobLabel.SetVisible(false);
		propLabel.SetVisible(false); 
		apertureStarLabel.SetVisible(false);
		valLabel.txt = string.Empty;
	}
	
	private void SetItemPropData(ArmSkill data)
	{
		jobLabel.SetVisible(true); 
		propLabel.SetVisible(true);
		apertureStarLabel.SetVisible(true);
		// 根据技能ID生成目标，技能类型，开光等级图标ID
		string jobTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconTarget(data.ID, false);
		string propTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconSkill(data.ID, false);
		string apertureStarTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconLevel(data.ID, false);

        GearSysHelpUtils.ChangeLabelToTile(jobLabel, jobTile);
		GearSysHelpUtils.ChangeLabelToTile(propLabel, propTile);
		GearSysHelpUtils.ChangeLabelToTile(apertureStarLabel, apertureStarTile);
		
		// The value text needs the gear piece, so ArmData must already be assigned. With no gear
		// piece the text is blanked.
		if( armData != null )
		{
			valLabel.txt = GearManager.Instance().GetSkillData(armData as Arm, data);
		}else{
			valLabel.txt = string.Empty;
		}
	}
	
	/// <summary>
	/// 显示条目值文字标签
	/// </summary>
	/// <param name='show'>
	/// 是否需要显示？
	/// </param>
	public override void ShowValLabel(bool show)
	{
		valLabel.SetVisible(show);
	}
	
	/// <summary>
	/// 设置属性大框是否高亮
	/// </summary>
	/// <param name='light'>
	/// true  ： 高亮
	/// false ： 不高亮
	/// </param>
	public override void SetPropLabelLight(bool light)
	{
		// Reads the skill stored by the last Data assignment, so Data must have been given a skill
		// first.
		string jobTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconTarget(armSkillData.ID, light);
		string propTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconSkill(armSkillData.ID, light);
		string apertureStarTile = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>().GetIconLevel(armSkillData.ID, light);

        GearSysHelpUtils.ChangeLabelToTile(jobLabel, jobTile);
        GearSysHelpUtils.ChangeLabelToTile(propLabel, propTile);
        GearSysHelpUtils.ChangeLabelToTile(apertureStarLabel, apertureStarTile);
	}
}

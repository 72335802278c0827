/*
 * Shows one list row for an arm skill. Setting Skill rebuilds the target labels, one for each
 * target id that GearManager returns for the skill, stacked vertically. Init must run before Skill
 * is set, because it creates the label list that CreateTargets clears and fills. Only the divider
 * line is updated and drawn here.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class InformationItem : ListItem
{
	public Label line;
	public TargetLabel target;
	public ArmSkillLabel skilllabel;
	public Label attack;
	ArmSkill skill;
	System.Collections.Generic.List<TargetLabel> targetlabels;
	System.Collections.Generic.List<Label> attacks;

	public override ArmSkill Skill
	{
		get
		{
			return this.skill;
		}
		set
		{
			InformationItem self = this;
			skill = value;
			self.OnChanged(skill);
		}
	}

	void OnChanged(ArmSkill skill)
	{
		this.CreateTargets(skill);
	}

	/// <summary>
	/// A null skill or null targets leave the previous labels untouched. Old label objects are
	/// destroyed before new clones of the target template are made. Each row sits 32 pixels below
	/// the last, starting at y 20, so the third row is at y 84.
	/// </summary>
	void CreateTargets(ArmSkill skill)
	{
		InformationItem self = this;
		if (RuntimeServices.EqualityOperator(skill, null))
		{
			return;
		}
		int[] targets = GearManager.Instance().GetTargets(skill);
		if (targets == null)
		{
			return;
		}
		int num = targets.Length;
		self.DestroyResource();
		targetlabels.Clear();
		for (int i = 0; i < num; i++)
		{
			TargetLabel label = (TargetLabel)(Object.Instantiate(target));
			targetlabels.Add(label);
			label.rect = new Rect(150, (20 + i * 32), 115, 38);
			label.Init();
			label.DrawName = true;
			label.ID = targets[i];
		}
	}

	public override void Init()
	{
		// Stretches the divider across the item's full width as a 5-pixel strip along its bottom
		// edge.
		this.line.Init();
		this.line.rect.x = 0;
		this.line.rect.height = 5;
		this.line.rect.y = (this.rect.height - this.line.rect.height);
		this.line.rect.width = this.rect.width;
		this.targetlabels = new System.Collections.Generic.List<TargetLabel>();
	}

	public override void Update()
	{
		this.line.Update();
	}

	public override int Draw()
	{
		this.line.Draw();
		return 0;
	}

	void DestroyResource()
	{
		if (!RuntimeServices.EqualityOperator(this.targetlabels, null))
		{
			int count = this.targetlabels.Count;
			for (int i = 0; i < count; i++)
			{
				UIObject.TryDestroy(this.targetlabels[i]);
			}
		}
	}

	public override void OnPopOver()
	{
		InformationItem self = this;
		self.DestroyResource();
	}
}

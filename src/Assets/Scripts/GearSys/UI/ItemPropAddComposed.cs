/*
 * Draws a fixed set of property labels inside this object's rect and sets them from an Arm.
 * Assigning Data fills one label for each arm skill, and assigning null resets every label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class ItemPropAddComposed : UIObject
{
	public Label[] itemPropAdditives;
	Arm data;

	public override void Awake()
	{
		base.Awake();
		data = null;
	}

	public override void Init()
	{
		base.Init();
	}

	public override int Draw()
	{
		if( !visible ){
			return 0;
		}
		
		// The labels are positioned relative to this object's rect through the GUI group.
		GUI.BeginGroup(rect);
		
		if( !RuntimeServices.EqualityOperator(null, itemPropAdditives ) ){
			for( int iter = 0; iter < itemPropAdditives.Length; ++iter ){
			itemPropAdditives[iter].Draw();
			}
		}
		GUI.EndGroup();
		
		return 0;
	}

	public new Arm Data
	{
		get
		{
			return this.data;
		}
		set
		{
			ItemPropAddComposed self = this;
			data = value;
			if (RuntimeServices.EqualityOperator(null, data))
			{
				self.NullAdditiveData();
			}
			else
			{
				self.SetAdditiveData(data);
			}
		}
	}

	public override void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	public override void SetPosition(Vector2 pos)
	{
		this.rect.x = pos.x;
		this.rect.y = pos.y;
	}

	/// <summary>
	/// Passes the same fixed arguments to every label.
	/// </summary>
	void NullAdditiveData()
	{
		for (int i = 0; i < this.itemPropAdditives.Length; i++)
		{
			GearSysHelpUtils.SetKnightProp(this.itemPropAdditives[i], -10000, 0);
		}
	}

	/// <summary>
	/// Labels are filled in the order the skills are enumerated. Skills beyond the label count are
	/// ignored, and labels beyond the skill count keep their previous values.
	/// </summary>
	void SetAdditiveData(Arm data)
	{
		int i = 0;
		foreach(KeyValuePair<int, ArmSkill> entry in data.ArmSkills)
		{
			if (i >= this.itemPropAdditives.Length)
			{
				return;
			}
			GearSysHelpUtils.SetKnightProp(this.itemPropAdditives[i++], 2, 0);
		}
	}
}

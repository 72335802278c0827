/*
 * Draws one equipped item together with a row of StonePanel rune slots inside a group at rect. The
 * slots come from the serialized field or from Init(StonePanel[]), and each slot is registered
 * with GestureManager. SetUIData and OnPush fill the slots from an Arm's Skills.
 */
using System;
using UnityEngine;

using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class MountPanel : UIObject{
	
	public KnightInfoEquipItem item; //武将装备的主物品
	[SerializeField]
	private StonePanel[] panels;//武将装备的符文
	
	public override void Init()
	{
		item.Init();
		InitPanel();
	}
	
	/// <summary>
	/// The array passed in replaces the serialized panels before they are initialized and
	/// registered.
	/// </summary>
	public virtual void Init(StonePanel[] p)
	{
		item.Init();
		panels=p;
		InitPanel();
	}
	
	private void InitPanel()
	{
		for(int i=0;i<panels.Length;i++)
		{
			panels[i].Init();
			GestureManager.Instance().RegistTouchable(panels[i]);
		}
	}
	
	private void UpdatePanels()
	{
		for(int i=0;i<panels.Length;i++)
			panels[i].Update();
	}
	
	private void DrawPanels()
	{
		for(int i=0;i<panels.Length;i++)
			panels[i].Draw();
	}
	
	public override void Update()
	{
		UpdatePanels();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		DrawArmInformation();
		DrawPanels();
		GUI.EndGroup();
		return 0;
	}
	
	void DrawArmInformation()
	{
		item.Draw();
	}

	
	public override void SetUIData(object data)
	{
		KnightInfoEquipItem.UIData uiData=(data as KnightInfoEquipItem.UIData);
		
		// Null data returns before the item or the slots are touched.
		if(data == null) return;
		item.SetUIData(data);
		
		SetPanels(uiData.arm);
	}
	
	public override void OnPopOver()
	{
		item.OnPopOver();
		if(panels!=null)
		{
			for(int i=0;i<panels.Length;i++)
				panels[i].OnPopOver();
		}
		// The item and all slots are released first, then the panel itself.
		TryDestroy(this);
	}
	
	public override void OnPush(object param)
	{
		Arm arm = GearData.Instance().CurrentArm;
		SetPanels(arm);
	}
	
	
	public override void SetPanels(Arm arm)
	{
		if(arm!=null)
		{
			// Only the shorter of Skills and panels is filled. For example, 2 skills and 3 panels
			// set slots 0 and 1, while slot 2 keeps its previous skill.
			int length=Mathf.Min(arm.Skills.Count,panels.Length);
			for(int i=0;i<length;i++)
			{
				panels[i].Skill=arm.Skills[i];
				// Active comes from IsReadyForMount for that skill, and SkillActive is reset to
				// false on every fill.
				panels[i].Active = GearManager.Instance().IsReadyForMount(arm,arm.Skills[i]);
				panels[i].SkillActive=false;
			}		
		}
	}
}

/*
 * Shows full details of one gear piece in a tip: icon, name, life, attack, troop limit and skill
 * entries, all drawn inside the panel's own rect group. Assigning Data fills the labels from the
 * Arm's own HP, Attack and TroopLimit values, or hides the stats and skills when the value is not
 * an Arm. The icon is initialised on the first non-empty assignment, and clicking the background
 * hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 详尽的道具属性，显示在tips中
/// </summary>
[Serializable]
public class KnightItemFullInfo
	: UIObject
{
	public Button backgroundBtn;
	public Label backgroundLabel;
	public KnightItemIcon itemIcon;
	public Label itemName;
	public Label itemPropLife;
	public Label itemPropAttack;
	public Label itemPropTroopsLimit;
	public ItemSkillProperty[] skillProps;
	
	/// <summary>
	/// Set after the first itemIcon.Init so later assignments skip it. Init resets it, so the next
	/// assignment after an Init initialises the icon again.
	/// </summary>
	private bool hasItemIconInited = false;
	
	private Arm data = null;

	public override void Init()
	{
		base.Init();
        InitBackground();
        RegisterGUIEvents();
        InitVariables();
	}
	
	private void InitBackground()
	{
		// Only the sizes are stretched to the panel; the background positions are left as they
		// were set.
		backgroundBtn.rect.width = rect.width;
		backgroundBtn.rect.height = rect.height;
		
		backgroundLabel.rect.width = rect.width;
		backgroundLabel.rect.height = rect.height;	
	}
	
	private void InitVariables()
	{
		hasItemIconInited = false;
	}
	
	private void RegisterGUIEvents()
	{
        backgroundBtn.OnClick = OnClickBackgroundBtn;
	}
	
	public override int Draw()
	{
		if (!visible)
			return 0;
		
		// Every child is drawn inside the group, so the child rects are relative to this panel.
		GUI.BeginGroup(rect);
		backgroundBtn.Draw();
		backgroundLabel.Draw();
		itemIcon.Draw();
		itemName.Draw();
		itemPropLife.Draw();
		itemPropAttack.Draw();
		itemPropTroopsLimit.Draw();
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; ++i)
				skillProps[i].Draw();
		}
		GUI.EndGroup();
		
		return 0;
	}
	
	public override void OnClear()
	{
		base.OnClear();
	}
	
	public override System.Object Data
	{
		[Boo.Lang.DuckTyped] 
		get { return data; }
		set
		{
			// Anything that is not an Arm, including null, hides the stats and skills.
			data = value as Arm;
			if (data == null)
				NullEquipItemData();
			else
				SetEquipItemData(data);
		}
	}
	
	private void NullEquipItemData()
	{	
		itemIcon.Data = null;
		itemName.txt = string.Empty;
		
		ShowBaseData(false);
		ShowSkillsData(false);
	}
	
	private void SetEquipItemData(Arm data)
	{
		if (!hasItemIconInited)
		{
			itemIcon.Init();
			hasItemIconInited = true;
		}
		
		// 设置图片
		itemIcon.Data = data;
		
		// 设置姓名
		if(string.IsNullOrEmpty(data.RemarkName))
		{
			itemName.txt = KBN.Datas.getArString("gearName.g" + data.GDSID);
		}else{
			itemName.txt = data.RemarkName;
			itemName.SetNormalTxtColor(FontColor.Gold3); 
		}
		
		// Unlike the list row, these stats come straight from the Arm's fields, without
		// GearManager computation or GetShowData.
		GearSysHelpUtils.SetItemProp(itemPropLife, (int)Constant.GearProp.GP_Type.BloodAdd, (object)data.HP);
		GearSysHelpUtils.SetItemProp(itemPropAttack, (int)Constant.GearProp.GP_Type.AtkAdd, (object)data.Attack);
		GearSysHelpUtils.SetItemProp(itemPropTroopsLimit, (int)Constant.GearProp.GP_Type.TroopAdd, (object)data.TroopLimit);
		
		ShowSkillsData(true);
		SetSkillData(data);
	}
	
	private void SetSkillData(Arm data)
	{
		if (null == skillProps){
			return;
		}
		
		int i = 0;
		
		// 清空技能属性条显示
		for (i = 0; i < skillProps.Length; ++i)
		{
			// Entries get only Data here, never ArmData. Their value text is built only if ArmData
			// was assigned to them elsewhere, and no lit tiles are applied.
			skillProps[i].Data = null;
		}
		
		// 设置技能属性
		if(data != null){
			i = 0;
			// 两个技能按顺序存储,默认开光等级为0
			foreach(KeyValuePair<int,ArmSkill> item in data.ArmSkills)
			{
				if (i >= skillProps.Length){
					return;
				}
				skillProps[i].Data = item.Value;
				i++;
			}
		}
	}
	
	private void ShowBaseData(bool show)
	{
		itemPropLife.SetVisible(show);
		itemPropAttack.SetVisible(show);
		itemPropTroopsLimit.SetVisible(show);
	}
	
	private void ShowSkillsData(bool show)
	{
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; ++i)
				skillProps[i].SetVisible(show);
		}
	}
	
	private void OnClickBackgroundBtn()
	{
		// Once hidden, Draw returns early until visible is set again.
		visible = false;
	}
}

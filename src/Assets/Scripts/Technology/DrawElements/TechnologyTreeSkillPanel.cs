/*
 * Builds and draws every row of one technology tree type, using row items cloned from a template.
 * It also relays prerequisite down-line updates to each stored row. updateData creates the rows
 * for a type, and Clear destroys them.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class TechnologyTreeSkillPanel : ListItem
{

	public TechnologyTreeRowItem rowItem;
	private List<TechnologyTreeRowItem> regions;
	
	public override void SetPreposeSkillDownLine(int skillID,bool isUnlock)
	{
		for(int i=0;i<regions.Count;i++)
		{
			regions[i].SetPreposeSkillDownLine(skillID,isUnlock);
		}
	}
	
	public override void Init()
	{
		rowItem.Init();
		regions = new List<TechnologyTreeRowItem>();
	}
	
	public override void Update()
	{
		
	}
	
	
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		
		for(int i =0;i<regions.Count;i++)
		{
			regions[i].Draw();
		}
		
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void updateData(object param)
	{
		regions = new List<TechnologyTreeRowItem>();
		int type = KBN._Global.INT32( param);
		System.Collections.Generic.List< OneRowSkill > regionsInfo  =  KBN.GameMain.GdsManager.GetGds<GDS_TechnologyShow>().GetRowSkills(type);
		int rowCount = regionsInfo.Count;
		float scaleX = this.GetScreenScale().x;
		float scaleY = this.GetScreenScale().y;
		for(int i=0 ; i < rowCount;i++)
		{
			TechnologyTreeRowItem item = UnityEngine.Object.Instantiate(rowItem) as TechnologyTreeRowItem;
			UnityEngine.GameObject itemObject = item.gameObject;
			// Parenting ties the rows to this panel, so destroying the panel's game object also
			// destroys them.
			itemObject.transform.parent = this.gameObject.transform;
			
			// Position code for the row: 1 for the first, 999 for the last, 0 for the middle; a
			// single-row tree gets 1.
			if(i==0)
			{
				item.Init(regionsInfo[i],1);
			}
			else if(i == rowCount - 1)
			{
				item.Init(regionsInfo[i],999);
			}
			else
			{
				item.Init(regionsInfo[i],0);
			}
			// Init runs before the row joins regions, so down-line updates sent during its Init
			// reach only earlier rows.
			AddItem(item);
			regions.Add(item);
		}
	}
	
	public override void FixedUpdate()
	{
		
	}
	
	public override void Clear()
	{
		if(regions == null)
			return;
		foreach(TechnologyTreeRowItem item in regions)
		{
			if(item == null) continue;
			UnityEngine.Object.Destroy(item.gameObject);
		}
		regions.Clear();
	}
}

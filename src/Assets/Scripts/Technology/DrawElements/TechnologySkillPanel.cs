/*
 * Shows one technology skill tree in a scroll view, under a two-tab sub toolbar that picks the
 * tree type. Each tab change or refresh destroys the previous panel clone and builds a new one
 * from the template for type equal to tab index plus one. It then lays the new panel out in the
 * scroll view.
 */
using System;

[System.Serializable]
public class TechnologySkillPanel : UIObject
{
	public TechnologyTreeSkillPanel skillPanelItem;
	public TechnologyTreeSkillPanel skillPanelItemClone;
	public ScrollView scrollView;
	public ToolBar troopSubTab;
	
	public TechnologySkillPanel ():base()
	{}
	
	public virtual TechnologyTreeSkillPanel GetSkillPanel()
	{
		return skillPanelItemClone;
	}
	
	/// <summary>
	/// Turns the zero-based tab into the one-based tree type: tab 0 gives type 1 and tab 1 gives
	/// type 2.
	/// </summary>
	public override int GetSkillPanelTabIndex()
	{
		return troopSubTab.selectedIndex + 1;
	}
	
	public override void Init()
	{
		troopSubTab.Init();
		troopSubTab.toolbarStrings = new String[]{KBN.Datas.getArString("DivinationLab.Mode_Text1"),KBN.Datas.getArString("DivinationLab.Mode_Text2")};
		troopSubTab.indexChangedFunc=this.TroopSubTabChanged;
		troopSubTab.selectedIndex=0;
	}
	
	public override void Update()
	{
		scrollView.Update();
	}
	
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		scrollView.Draw();
		troopSubTab.Draw();
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void TroopSubTabChanged(int index)
	{
		Clear();
		troopSubTab.selectedIndex=index;
		switch(index)
		{
		case 0:
			updateData(1);
			break;
		case 1:
			updateData(2);
			break;
		}
	}
	
	public override void updateData(object param)
	{
		completeResearch(param);
		scrollView.MoveToTop();
	}
	
	public override void completeResearch(object param)
	{
		Clear();
		int type =  KBN._Global.INT32(param);
		// Keeps the tab in step when this runs directly, for example on a research-complete
		// refresh: type 2 selects tab 1.
		troopSubTab.selectedIndex = type - 1;
		scrollView.Init();
		// Works on a copy so the template itself stays unfilled.
		skillPanelItemClone =  UnityEngine.Object.Instantiate(skillPanelItem) as TechnologyTreeSkillPanel;
		skillPanelItemClone.Init();
		skillPanelItemClone.updateData(type);
		scrollView.addUIObject(skillPanelItemClone);
		scrollView.AutoLayout();
	}
	
	public override void FixedUpdate()
	{
		
	}
	
	public override void Clear()
	{
		if(skillPanelItemClone!=null)
		{
			skillPanelItemClone.Clear();
			UnityEngine.Object.Destroy(skillPanelItemClone.gameObject);	
		}
		
	}
	
}

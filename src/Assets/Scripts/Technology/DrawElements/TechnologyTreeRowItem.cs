/*
 * Renders one row of the technology tree. Each slot of the row's skill id list, where 0 marks an
 * empty slot, gets a panel with icon, name, level bar, lock, research timer and vertical
 * connectors. A shared strip of horizontal segments and points joins skills to prerequisites in
 * other slots. Init runs its steps in a fixed order: hide everything, fill panels and connectors
 * from Technology data, fix points for prerequisites in the same slot, then wire clicks. Down
 * connectors are set from outside, by the rows of dependent skills, through the open
 * TechnologyTreeBuilding menu.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class TechnologyTreeRowItem : UIObject
{
	/// <summary>
	/// Widgets and state for one slot; skillID is 0 for an empty slot, and isLight chooses lit or
	/// grey styling.
	/// </summary>
	[Serializable]
	public class SkillPanel
	{
		public Label skillLight;
		
		public Button skillBack;
		public Label skillIcon;
		public Label skillName;
		public Label skillLevel;
		public Label skillUpLine;
		public Label skillDownLine;
		public Label skillUpLineGrey;
		public Label skillDwonLineGrey;
		public Label skillLock;
		public Label skillTimeBack;
		public Label skillTimeIcon;
		public Label skillTimeLabel;
		public ProgressBarWithBg progressBar;
	
		public int skillID;
		public bool isUnlockSkill;
		public bool isLight;
		public bool isIconGrey;

		public bool isResearch;
	}
	
	/// <summary>
	/// Horizontal connectors between slots: segment d joins slots d and d+1, and point p marks slot
	/// p. Each lit list has a grey twin that the code toggles opposite to it.
	/// </summary>
	[Serializable]
	public class SkillAcrossUpLinePanel
	{
		public List<Label> skillUpLine;
		public List<Label> skillUpLineGrey;
		public List<Label> skillUpPoint;
		public List<Label> skillUpPointGrey;
		
	}
	
	public SkillAcrossUpLinePanel skillAcrossUpLinePanel;
	
	[UnityEngine.SerializeField]
	public List<SkillPanel> skillPanels;
	
	public List<ComposedUIObj> composeUIObjs;
	public OneRowSkill data;
	/// <summary>
	/// 1 for the first row, 999 for the last and 0 otherwise, as passed by
	/// TechnologyTreeSkillPanel. Draw uses it to hide up lines on the first row and down lines on
	/// the last.
	/// </summary>
	public int rowCount;
	 
	public override void Init(OneRowSkill param,int rowCount)
	{
		base.Init();
		data  = param as OneRowSkill;
		this.rowCount = rowCount;
		// The reset must come first: later steps keep any connector that is already visible, so
		// visible state carried over from the instantiated template would otherwise stay lit.
		ResetPanelInfo();
		DrawSkillPanelAndSetData();
		SetLightLinePassPointSetVisible();
		SetButtonClick();
		
	}
	public override void Update()
	{
		
	}
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		// Indexes skillPanels and composeUIObjs by slot, so both need at least as many entries as
		// rowSkill.
		for(int i=0;i<data.rowSkill.Count;i++)
		{
			if(data.rowSkill[i] != 0)
			{
				composeUIObjs[i].Draw();
				
				// isResearch is fixed at Init. Only the remaining time is refreshed here, and the
				// glow shows once the research queue holds an entry for this skill.
				if(skillPanels[i].isResearch)
				{
					TechnologyQueueElement query =  Technology.instance().getTechnologyQueueById(skillPanels[i].skillID);
					if(query!=null)
					{
						skillPanels[i].skillTimeLabel.txt = KBN._Global.timeFormatStrPlus(query.timeRemaining);
						skillPanels[i].skillLight.SetVisible(true);
					}
				}
				else
				{
					skillPanels[i].skillLight.SetVisible(false);
				}
			}
		}
		
		// The first row hides panel up lines and skips the horizontal strip. The last row draws
		// the strip and hides down lines, and middle rows draw the strip only.
		if(rowCount==1)
		{
			LineFlag(true);
		}
		else if(rowCount==999)
		{
			DrawSkillAcrossUpLinePanel();
			LineFlag(false);
		}
		else
		{
			DrawSkillAcrossUpLinePanel();
		}
		
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	private void SetButtonClick()
	{
		for(int i=0;i<skillPanels.Count;i++)
		{
			// clickParam holds the slot's skill id, so onClick receives that id.
			skillPanels[i].skillBack.OnClick = new Action<object>(onClick);
		}
		
	}
	
	protected override void onClick(object param)
	{
		// Looks up the clicked skill and broadcasts it; TechnologyTreeBuilding answers by opening
		// the upgrade menu for it.
		int skillID = KBN._Global.INT32(param);
		TechnologyInfo info = Technology.instance().GetTechnologySkillById(skillID);
		MenuMgr.getInstance().sendNotification("TechnologySkillOnClick",info);
			
	}

	//set TechnologyLine of PreposeSkill Light or not
	public override void SetPreposeSkillDownLine(int skillID,bool isLight)
	{
		// Runs once per dependent skill, and a down line once lit stays lit. So a prerequisite
		// with one lit and one grey dependent ends up lit whatever the call order.
		for(int i=0;i<skillPanels.Count;i++)
		{
			if(skillPanels[i].skillID ==  skillID)
			{
				// Lit only when both this prerequisite panel and the calling dependent are lit.
				if(skillPanels[i].isLight && isLight !=false )
				{
					skillPanels[i].skillDownLine.SetVisible(true);
					skillPanels[i].skillDwonLineGrey.SetVisible(false);
				}
				else
				{
					if(skillPanels[i].skillDownLine.isVisible())
					{
						skillPanels[i].skillDwonLineGrey.SetVisible(false);
						continue;
					}
						
					skillPanels[i].skillDownLine.SetVisible(false);
					skillPanels[i].skillDwonLineGrey.SetVisible(true);
				}
			}
		}
	}
	
	//according to preposeskill-condition,set corresponding uplines show or hide
	public override void SetLightLinePassPointSetVisible()
	{
		// Second pass for prerequisites sharing the skill's own slot, whose point the first pass
		// hid. Each visible lit neighbour segment (index-1 or index+1) lights the point. Each
		// visible grey neighbour shows the grey point instead, unless the skill's own up line is
		// lit.
		for(int i=0;i<data.rowSkill.Count;i++)
		{
			if(data.rowSkill[i] != 0)
			{
				int skillID = data.rowSkill[i];
				int index = Technology.instance().GetIndexOfRow(skillID);
				String condition = Technology.instance().GetUnlockSkillCondition(skillID);
				
				// "0" means no prerequisite.
				if(condition =="0")
				{continue;}
				else
				{
					String [] split =  condition.Split(";"[0]);
					for(int j=0;j<split.Length;j++)
					{
						String [] preSplit = (split[j] as String).Split("_"[0]);
						int preId = KBN._Global.INT32(preSplit[1]);
						int preIndex = Technology.instance().GetIndexOfRow(preId);
						if(preIndex==index){
						   // Neighbouring segment indices; the bounds checks below skip any that
						   // fall outside the strip.
						   int jjj0 = index - 1;
						   int jjj1 = index + 1;
						   
						   if(jjj0>=0)
						   {
						   		if(skillAcrossUpLinePanel.skillUpLine[jjj0].isVisible())
						   		{
						   			skillAcrossUpLinePanel.skillUpPoint[index].SetVisible(true);
						   			skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(false);
						   		}
						   		if(skillAcrossUpLinePanel.skillUpLineGrey[jjj0].isVisible())
						   		{
						   			skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(true);
						   		
						   			if(skillPanels[index].skillUpLine.isVisible())
						   			{
						   				skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(false);
						   				skillAcrossUpLinePanel.skillUpPoint[index].SetVisible(true);
						   			}
						   		}
						   }
						   if(jjj1<skillAcrossUpLinePanel.skillUpLine.Count)
						   {
						   		if(skillAcrossUpLinePanel.skillUpLine[jjj1].isVisible())
						   		{
						   			skillAcrossUpLinePanel.skillUpPoint[index].SetVisible(true);
						   			skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(false);
						   		}
						   		if(skillAcrossUpLinePanel.skillUpLineGrey[jjj1].isVisible())
						   		{
						   			skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(true);
						   			
						   			if(skillPanels[index].skillUpLine.isVisible())
						   			{
						   				skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(false);
						   				skillAcrossUpLinePanel.skillUpPoint[index].SetVisible(true);
						   			}
						   		}
						   }
						}
					}
				}
			}
		}
	}
	
	
	private void DrawSkillPanelAndSetData()
	{
		// Every slot, empty ones included, gets its id, click parameter and progress bar styling.
		// Only non-zero slots are then filled from Technology.
		for(int i=0;i<data.rowSkill.Count;i++)
		{
			skillPanels[i].skillID = data.rowSkill[i];
			skillPanels[i].skillBack.clickParam = data.rowSkill[i];
			skillPanels[i].progressBar.Init();
			skillPanels[i].progressBar.thumb.setBackground("payment_Progressbar_Orange",TextureType.DECORATION);
			skillPanels[i].progressBar.SetBg("pvpbuilding_hpmeter", TextureType.MAP17D3A_UI);
			if(data.rowSkill[i] != 0)
			{
				int skillID = data.rowSkill[i];
				TechnologyInfo info = Technology.instance().GetTechnologySkillById(skillID);
				
				skillPanels[i].skillIcon.tile =  TextureMgr.instance().GetTechSkillSpt().GetTile(null);
				skillPanels[i].skillIcon.tile.name = info.icon ;

				bool isLight = info.isLight;
				skillPanels[i].isLight = isLight;
				// An unlit skill shows a grey icon and a grey up line.
				skillPanels[i].isIconGrey = !isLight;
				skillPanels[i].skillIcon.grey = !isLight;
				bool isResearch = info.isResearch;
				skillPanels[i].isResearch = isResearch;
				skillPanels[i].skillTimeLabel.SetVisible(isResearch);
				skillPanels[i].skillTimeIcon.SetVisible(isResearch);
				skillPanels[i].skillTimeBack.SetVisible(isResearch);
				skillPanels[i].skillLock.SetVisible(!info.isUnlock);
				skillPanels[i].skillUpLine.SetVisible(isLight);
				skillPanels[i].skillUpLineGrey.SetVisible(!isLight);
	
				skillPanels[i].skillName.txt = info.name;
				if(isLight)
				{
					skillPanels[i].skillName.normalTxtColor = FontColor.Technology_Skill_Unlight;
					skillPanels[i].progressBar.SetColor(FontColor.White);
				}
				else
				{
					skillPanels[i].skillName.normalTxtColor = FontColor.Technology_Skill_Light;
					skillPanels[i].progressBar.SetColor(FontColor.Technology_Skill_Light);
				}
				skillPanels[i].skillLevel.txt = "Lv";
				skillPanels[i].progressBar.SetValue(info.curLevel,info.maxLevel);
				
				bool isUnlockSkill = Technology.instance().IsUnlockSkill(skillID);
				// Down lines start hidden and are set later by dependent skills through the menu.
				skillPanels[i].skillDownLine.SetVisible(false);
				skillPanels[i].skillDwonLineGrey.SetVisible(false);
				skillPanels[i].isUnlockSkill = isUnlockSkill;
				int index = Technology.instance().GetIndexOfRow(skillID);
				// A point already lit by another skill's prerequisite pass stays lit; otherwise it
				// follows this skill's state.
				if(skillAcrossUpLinePanel.skillUpPoint[index].isVisible())
				{
					skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(false);
				}
				else
				{
					skillAcrossUpLinePanel.skillUpPoint[index].SetVisible(isLight);
					skillAcrossUpLinePanel.skillUpPointGrey[index].SetVisible(!isLight);
				}
				String condition = Technology.instance().GetUnlockSkillCondition(skillID);
				
				// Entries are split on ';', and each prerequisite id is the second '_'-separated
				// part, so x_12;x_15 gives prerequisites 12 and 15.
				if(condition =="0")
				{continue;}
				else
				{
					String [] split =  condition.Split(";"[0]);
					for(int j=0;j<split.Length;j++)
					{
						String [] preSplit = (split[j] as String).Split("_"[0]);
						int preId = KBN._Global.INT32(preSplit[1]);
						TechnologyInfo preSkillInfo = Technology.instance().GetTechnologySkillById(preId);
						
						// Lights or greys the prerequisite's down line in whichever row holds it;
						// this is skipped when the menu is not found.
						TechnologyTreeBuilding presentation = KBN.MenuMgr.instance.getMenu("TechnologyTreeBuilding") as TechnologyTreeBuilding;
						if(presentation!=null)
							presentation.SetPreposeSkillDownLine(preId,isLight);
						
						int unlockIndex = Technology.instance().GetIndexOfRow(preId);
						// Marks every segment between the two slots: a skill in slot 1 with a
						// prerequisite in slot 3 touches segments 1 and 2. A segment already lit
						// stays lit; otherwise it is lit only if both skills are lit.
						if(unlockIndex > index)
						{
							for(int distance=index; distance < unlockIndex ;distance++)
							{
								if(skillAcrossUpLinePanel.skillUpLine[distance].isVisible())
								{
									skillAcrossUpLinePanel.skillUpLineGrey[distance].SetVisible(false);
								}
								else
								{
									if(isLight && preSkillInfo.isLight)
									{
										skillAcrossUpLinePanel.skillUpLine[distance].SetVisible(true);
										skillAcrossUpLinePanel.skillUpLineGrey[distance].SetVisible(false);
									}
									else
									{
										skillAcrossUpLinePanel.skillUpLine[distance].SetVisible(false);
										skillAcrossUpLinePanel.skillUpLineGrey[distance].SetVisible(true);
									}
								}
							}
						}
						else if(unlockIndex < index)
						{
							for(int distance2=unlockIndex; distance2 < index ;distance2++)
							{
								if(skillAcrossUpLinePanel.skillUpLine[distance2].isVisible())
								{
									skillAcrossUpLinePanel.skillUpLineGrey[distance2].SetVisible(false);
								}
								else
								{
									if(isLight && preSkillInfo.isLight)
									{
										skillAcrossUpLinePanel.skillUpLine[distance2].SetVisible(true);
										skillAcrossUpLinePanel.skillUpLineGrey[distance2].SetVisible(false);
									}
									else
									{
										skillAcrossUpLinePanel.skillUpLine[distance2].SetVisible(false);
										skillAcrossUpLinePanel.skillUpLineGrey[distance2].SetVisible(true);
									}
								}
							}
						}
						
						// The prerequisite's point follows the same keep-lit rule. When both
						// skills share a slot, the point is hidden here and set by
						// SetLightLinePassPointSetVisible.
						if(unlockIndex != index)
						{
							if(skillAcrossUpLinePanel.skillUpPoint[unlockIndex].isVisible())
							{
									skillAcrossUpLinePanel.skillUpPointGrey[unlockIndex].SetVisible(false);
							}
							else
							{
								if(isLight && preSkillInfo.isLight)
								{
									skillAcrossUpLinePanel.skillUpPoint[unlockIndex].SetVisible(true);
									skillAcrossUpLinePanel.skillUpPointGrey[unlockIndex].SetVisible(false);
								}
								else
								{
									skillAcrossUpLinePanel.skillUpPoint[unlockIndex].SetVisible(false);
									skillAcrossUpLinePanel.skillUpPointGrey[unlockIndex].SetVisible(true);
								}
							}
						}
						else
						{
							skillAcrossUpLinePanel.skillUpPoint[unlockIndex].SetVisible(false);
							skillAcrossUpLinePanel.skillUpPointGrey[unlockIndex].SetVisible(false);
						}
					}
				}
			}
		}
	}
	
	private void DrawSkillAcrossUpLinePanel()
	{
		for(int i=0;i<skillAcrossUpLinePanel.skillUpLine.Count ;i++)
		{
			skillAcrossUpLinePanel.skillUpLine[i].Draw();
			skillAcrossUpLinePanel.skillUpLineGrey[i].Draw();
		}
		for(int k=0;k<skillAcrossUpLinePanel.skillUpPoint.Count ;k++)
		{
			// Grey points are drawn before lit ones, so a lit point lands on top where both show.
			skillAcrossUpLinePanel.skillUpPointGrey[k].Draw();
			skillAcrossUpLinePanel.skillUpPoint[k].Draw();
		}
	}
	
	/// <summary>
	/// true hides every panel's up lines; false hides every panel's down lines.
	/// </summary>
	private void LineFlag(bool up)
	{
		for(int i=0;i<skillPanels.Count;i++)
		{
			if(up)
			{
				skillPanels[i].skillUpLine.SetVisible(false);
				skillPanels[i].skillUpLineGrey.SetVisible(false);
			}
			else
			{
				skillPanels[i].skillDownLine.SetVisible(false);
				skillPanels[i].skillDwonLineGrey.SetVisible(false);
			}
		}
	}
	
	private void ResetPanelInfo()
	{
		for(int i =0;i<skillPanels.Count;i++)
		{
			skillPanels[i].skillUpLine.SetVisible(false);
			skillPanels[i].skillDownLine.SetVisible(false);
			skillPanels[i].skillUpLineGrey.SetVisible(false);
			skillPanels[i].skillDwonLineGrey.SetVisible(false);
			skillPanels[i].skillTimeLabel.SetVisible(false);
			skillPanels[i].skillTimeIcon.SetVisible(false);
			skillPanels[i].skillTimeBack.SetVisible(false);
			skillPanels[i].skillLight.SetVisible(false);
			// Placeholder tile from the item sprite; non-empty slots swap in the tech skill sprite
			// while being filled.
			skillPanels[i].skillIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
			skillPanels[i].skillIcon.useTile = true;
		}
		
		for(int j =0;j<skillAcrossUpLinePanel.skillUpLine.Count;j++)
		{
			skillAcrossUpLinePanel.skillUpLine[j].SetVisible(false);
			skillAcrossUpLinePanel.skillUpLineGrey[j].SetVisible(false);
		}
		for(int k =0;k<skillAcrossUpLinePanel.skillUpPoint.Count;k++)
		{
			skillAcrossUpLinePanel.skillUpPoint[k].SetVisible(false);
			skillAcrossUpLinePanel.skillUpPointGrey[k].SetVisible(false);
		}
	}
	
	public override void Clear()
	{
		
	}
	
}

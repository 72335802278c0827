/*
 * Builds technology research state from server data. TechnologyQueueElement fills a research queue
 * entry from a hash keyed "a0" to "a8", and TechnologyInfo derives one skill's unlock and lit
 * flags from its requirement lists and current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using KBN;


[Serializable]
public class TechnologyQueueElement : QueueItem
{
	public int progress;
	public TechnologyQueueElement():base()
	{}

	public override void mergeDataFrom(HashObject src)
	{
		String A = "a";

		this.classType = QueueType.Technology;
		
		this.id 			= _Global.INT32(src[A+0]);
		this.level 			= _Global.INT32(src[A+1]);
		this.startTime 		= _Global.parseTime(src[A+2]);
		this.endTime		= _Global.parseTime(src[A+3]);
		this.progress 		= _Global.INT32(src[A+4]);
		this.needed 		= _Global.INT32(src[A+5]);
		// Key a6 is not read; remaining time comes from the end time minus the current clock, so
		// it reflects the moment of merging.
		this.timeRemaining 	= endTime - GameMain.unixtime();
		this.help_cur		= _Global.INT32(src[A+7]);
		this.help_max 		= _Global.INT32(src[A+8]);

		this.itemName 		= Datas.getArString("techName.t"+id);
	}
}

[Serializable]
public class TechnologyInfo
{
	public int		skillID;
	public int		curLevel;
	public int		maxLevel;
	public int		sort;
	public List<Requirement>	unlockBuilding;
	public List<Requirement>	unlockSkill;
	public List<Requirement>	requirements;
	public int		time;
	public int		oldTime;
	public string	name;
	public string	icon;
	public string	dicscribe;
	public bool		isUnlock;
	public bool		isLight;
	public bool		isResearch;

	public TechnologyInfo()
	{
		unlockBuilding = new List<Requirement>();
		unlockSkill = new List<Requirement>();
		requirements = new List<Requirement>();
	}

	virtual public void syncUnlockReq()
	{
		bool OK = true;
		// Starting true means an unlearned skill whose requirements are all met, or whose lists
		// are empty, stays unlocked.
		this.isUnlock = true;
		
		bool bCanUnlockBuilding=true;
		for (int i=0; i<unlockBuilding.Count; i++)
		{
			Requirement r = unlockBuilding[i];
			// A requirement counts as met only when ok is boolean true or the string "true"; null
			// or anything else fails.
			if (!OK.Equals(r.ok) && !"true".Equals(r.ok))
			{
				bCanUnlockBuilding=false; break;
			}
		}
		
		bool bCanUnlockSkill=true;
		for (int i=0; i<unlockSkill.Count; i++)
		{
			Requirement r = unlockSkill[i];
			if (!OK.Equals(r.ok) && !"true".Equals(r.ok))
			{
				bCanUnlockSkill=false; break;
			}
		}
		
		// A learned skill is unlocked and lit regardless of requirements; otherwise it is never
		// lit.
		if (curLevel > 0)
		{
			this.isUnlock = true;
			this.isLight = true;
		}
		else
		{
			if (bCanUnlockBuilding == false || bCanUnlockSkill == false)
				this.isUnlock = false;
			
			this.isLight = false;		
		}
	}
};

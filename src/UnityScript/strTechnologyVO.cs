/*
 * Holds one technology's data and research state in public fields, with no logic of its own.
 */
using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// Marks the class serializable so Unity can store its public fields.
/// </summary>
[System.Serializable]
public class TechVO
{
	public int tid;
	public string name;
	public int level;
	public int cityId;
	public string texturePath;
	public UnityScript.Lang.Array requirements;
	public string description;	
	
	public long need_time;
	public bool req_ok;
	
	public Research.ResearchQueueElement queueStatus;
	public bool isOtherUpgrading;
	public ICallable ast_callBack;
}

/*
 * Shows alliance boss rewards in a two-tab list that shares a single ScrollList. OnPush expects a
 * Hashtable whose "alliance" and "player" entries are Dictionary<int, Hashtable> maps. The values
 * of each map become one data array, and tab 0 is selected first. Switching tabs clears the list
 * and refills it from the chosen array, drawing each row with the rewardItem template.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AllianceBossRewardMenu : PopMenu
{
	#region IMenu implementation
	
	public override void Init()
	{
		base.Init();
		btnClose.OnClick = handleBack;
		// Textures are loaded only when none is assigned, so a texture already set on the label
		// stays.
		if(flowerFram.mystyle.normal.background == null)flowerFram.mystyle.normal.background = TextureMgr.instance().LoadTexture("Quest_kuang", TextureType.DECORATION);
		if(menuTitle.mystyle.normal.background == null)menuTitle.mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);		menuTitle.txt = KBN.Datas.getArString("PVP.Event_Leaderboard_SubTitle4");
		tipsDesc.txt = KBN.Datas.getArString("PVE.RewardDesc");
		if(line.mystyle.normal.background == null)line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line",TextureType.DECORATION);
		listbar.Init();
		// The tab order must match SelectTab: index 0 shows alliance data and index 1 shows
		// individual data.
		listbar.toolbarStrings = new string[]{KBN.Datas.getArString("PVP.Details_AllianceReward"),KBN.Datas.getArString("Event.IndividualRewards")};
		listbar.indexChangedFunc = SelectTab;
		listbar.mystyle.normal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_normal",TextureType.BUTTON);  
		listbar.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_down",TextureType.BUTTON);
		listbar.SetNormalTxtColor(FontColor.White);
		listbar.SetOnNormalTxtColor(FontColor.White);

		rewardList.Init(rewardItem);
	}
	
	public override void DrawItem()
	{
		flowerFram.Draw();
		menuTitle.Draw();
		tipsDesc.Draw();
		line.Draw();
		listbar.Draw();
		rewardList.Draw();
	}
	
	public override void Update()
	{
		rewardList.Update();
	}
	
	public override void OnPush(object param)
	{
		Hashtable dataAll = param as Hashtable;
		// A missing key or a value of another type gives null here, and reading Values below then
		// throws.
		Dictionary<int, Hashtable> tempAlliance = dataAll["alliance"] as Dictionary<int, Hashtable>;
		Dictionary<int, Hashtable> tempPlayer = dataAll["player"] as Dictionary<int, Hashtable>;
		// Rows follow the dictionary's enumeration order of values.
		allianceData = new UnityScript.Lang.Array(tempAlliance.Values);
		playerData = new UnityScript.Lang.Array(tempPlayer.Values);
		SelectTab(0);
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		// Rows are cleared after the pop, so the list holds nothing until the next push refills
		// it.
		rewardList.Clear();
	}
	#endregion
	
	void handleBack()
	{
		MenuMgr.getInstance().PopMenu("AllianceBossRewardMenu");
	}
	
	void SelectTab(int index)
	{
		// Clear comes before SetData so the old tab's rows are dropped, and the scroll position is
		// reset for the new tab. Any index other than 0 or 1 changes nothing.
		if(index == 0)
		{
			rewardList.Clear();
			rewardList.SetData(allianceData);
			rewardList.UpdateData();
			rewardList.ResetPos();
		}
		else if(index == 1)
		{
			rewardList.Clear();
			rewardList.SetData(playerData);
			rewardList.UpdateData();
			rewardList.ResetPos();
		}
	}
	#region Member
	[UnityEngine.SerializeField]
	private SimpleLabel menuTitle;
	[UnityEngine.SerializeField]
	private SimpleLabel flowerFram;
	[UnityEngine.SerializeField]
	private SimpleLabel tipsDesc;
	[UnityEngine.SerializeField]
	private SimpleLabel line;
	[UnityEngine.SerializeField]
	private ToolBar listbar;
	[UnityEngine.SerializeField]
	private ScrollList rewardList;
	[UnityEngine.SerializeField]
	private ListItem rewardItem;

	/// <summary>
	/// Filled in OnPush and kept until the next push, so switching tabs needs no new data.
	/// </summary>
	UnityScript.Lang.Array allianceData;
	UnityScript.Lang.Array playerData;

	#endregion
}

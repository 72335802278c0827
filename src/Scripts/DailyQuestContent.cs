/*
 * Shows the player's unclaimed daily quests in a scroll list, or a label when there are none. It
 * starts empty and draws nothing until DailyQuestManager reports a result through
 * HandleNotification. Init, ReqUpdateData and OnPopOver all reset it through Clear, so each new
 * request hides the list again until its answer arrives.
 */
#pragma warning disable 1591

using System;
using UnityEngine;

[System.Serializable]
public class DailyQuestContent : UIObject
{
	[SerializeField()]
	DailyQuestListItem itemTemplate;
	
	[SerializeField()]
	ScrollList scrollList;
	
	[SerializeField()]
	SimpleLabel emptyLabel;
	
	[SerializeField()]
	string emptyTextKey;
	
	bool empty;
	
	bool hasGotList;
	
	public override void Init()
	{
		// Clear runs before the scroll list is initialised with the row template, so the empty and
		// received flags start out reset.
		DailyQuestContent _;
		_ = this;
		_.Clear();
		this.scrollList.Init(this.itemTemplate);
		this.emptyLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		this.emptyLabel.txt = KBN.Datas.getArString(this.emptyTextKey);
	}
	
	/// <summary>
	/// Clearing first hides the old list, so stale rows are not drawn while the new request is
	/// pending.
	/// </summary>
	public override void ReqUpdateData()
	{
		DailyQuestContent _;
		_ = this;
		_.Clear();
		DailyQuestManager.Instance.ReqUpdateData();
	}
	
	public override int Draw()
	{
		// Nothing is drawn until a list, or a failure, has been received.
		if (!this.visible || !this.hasGotList) return -1;
		if (this.empty) this.emptyLabel.Draw(); else this.scrollList.Draw();
		return -1;
	}
	
	public override void Update()
	{
		if (!this.empty && this.hasGotList) this.scrollList.Update();
	}
	
	public override void OnPopOver()
	{
		DailyQuestContent _;
		_ = this;
		_.Clear();
	}
	
	public override void HandleNotification(string type, object body)
	{
		DailyQuestContent _;
		_ = this;
		string _2 = type;
		// A full refresh or a claimed reward rebuilds the rows and also asks the main chrome to
		// refresh its current mission display.
		if (_2 == "DailyQuestDataUpdated" || _2 == "DailyQuestRewardClaimed")
		{
			_.UpdateDisplay();
			_.hasGotList = true;
			MenuMgr.getInstance().MainChrom.RefreshCurrentMission();
		}
		else if (_2 == "DailyQuestDataUpdateFailed") _.hasGotList = true; else if (_2 == "DailyQuestProgressIncreased") { if (_.hasGotList) _.UpdateDisplay(); }
	}
	
	void UpdateDisplay()
	{
		DailyQuestDataAbstract[] questData;
		questData = DailyQuestManager.Instance.UnclaimedQuests;
		this.scrollList.SetData(questData);
		this.scrollList.ResetPos();
		// The empty flag is set after the data is handed to the list, and it decides between the
		// label and the list in Draw and Update.
		this.empty = questData.Length <= 0;
	}
	
	void Clear()
	{
		this.scrollList.Clear();
		this.empty = true;
		this.hasGotList = false;
	}
}
#pragma warning restore 1591

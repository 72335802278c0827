/*
 * Renders the detail page for one mission entry: title, description, icon, a grid of reward items,
 * and a claim button that appears only once the mission is finished. setData takes a
 * Mission.MissionItem, fills the texts from localisation keys built from the quest id, and lays
 * out the rewards. A successful claim plays a sound, then tells the Mission menu to reset that
 * entry and pop this sub-page.
 */
#pragma warning disable 1591

using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class MIssionItemObj : UIObject
{
	public Label subMenuTitle;
	
	public Label itemIcon;
	
	public Label itemDecoration;
	
	public Label questDescription;
	
	public Label questReward;
	
	public Label lbBackground;
	
	public Button btnBack;
	
	public Label lbBack;
	
	public Button btnGetReward;
	
	public QuestRewardItem rewardItem;
	
	public ComposedUIObj componentObj;
	
	private UnityScript.Lang.Array g_rewards;
	
	private HashObject questlist;
	
	private int g_curQuestID;
	
	private bool g_isFinished;
	
	private Mission.MissionItem data;
	
	public override void Init()
	{
		TextureMgr txtMgr;
		txtMgr = TextureMgr.instance();
		this.itemDecoration.setBackground("Quest_Completed", TextureType.DECORATION);
		this.subMenuTitle.Init();
		this.itemIcon.Init();
		this.questDescription.Init();
		this.questReward.Init();
		this.itemDecoration.Init();
		this.componentObj.Init();
		this.lbBackground.Init();
		this.btnBack.Init();
		this.btnBack.OnClick = new System.Action<object>(this.handleBack);
		this.btnGetReward.Init();
		this.btnGetReward.OnClick = new System.Action(this.handleGetReward);
		this.questlist = global::Datas.instance().questlist();
		this.lbBackground.mystyle.normal.background = txtMgr.LoadTexture("Quest_Page", TextureType.DECORATION);
		this.lbBack.mystyle.normal.background = txtMgr.LoadTexture("button_flip_dark_right_normal", TextureType.BUTTON);
	}
	
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(this.rect);
		this.lbBackground.Draw();
		this.btnBack.Draw();
		this.lbBack.Draw();
		this.subMenuTitle.Draw();
		this.itemIcon.Draw();
		this.questDescription.Draw();
		this.questReward.Draw();
		this.componentObj.Draw();
		// The claim button and the completed decoration appear only for finished missions.
		if (this.g_isFinished)
		{
			this.btnGetReward.Draw();
			this.itemDecoration.Draw();
		}
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void handleGetReward()
	{
		// RewardSuccessCallback wraps getRewardSuccess so Quests can call it as a Boo callable.
		Quests.instance().getReward(this.g_curQuestID, new RewardSuccessCallback(this.getRewardSuccess));
	}
	
	void getRewardSuccess(HashObject data)
	{
		SoundMgr.instance().PlayEffect("quest_complete", "Audio/");
		Mission mission = MenuMgr.getInstance().getMenu("Mission") as Mission;
		if (mission != null)
		{
			// The Mission menu is told which entry changed before the sub-page is popped, with
			// false here and true for the back button.
			mission.resetDisplayInfor(this.data.id);
			mission.popSubMenu(false);
		}
	}
	
	void handleBack(object _data)
	{
		Mission mission = MenuMgr.getInstance().getMenu("Mission") as Mission;
		if (mission != null) mission.popSubMenu(true);
	}
	
	void getInfor(int curQuestID)
	{
		this.g_rewards = Quests.instance().rewards(curQuestID);
		// Previous reward items are removed before new ones are added, so reused pages don't keep
		// old rewards.
		this.componentObj.clearUIObject();
		int txtPixelWidth;
		txtPixelWidth = 0;
		int i;
		i = 0;
		while (i < this.g_rewards.length)
		{
			Quests.DataReward reward;
			reward = this.g_rewards[i] as Quests.DataReward;
			// Resource rewards with an id above 4 are skipped and take no grid slot.
			if (reward.type == "resource" && reward.id > 4)
			{
				i++;
				continue; 
			}
			// Each reward gets its own copy of the rewardItem template.
			var item = UnityEngine.Object.Instantiate(this.rewardItem) as QuestRewardItem;
			int row;
			// Despite its name, txtPixelWidth counts the rewards already placed, and they go into
			// a 4-column grid starting at (40, 50). For example, the fifth placed item (count 4)
			// gets row 1, column 0, so x = 40 and y = 50 + height.
			row = txtPixelWidth / 4;
			int column;
			column = txtPixelWidth % 4;
			item.rect.x = 40 + column * item.rect.width;
			item.rect.y = 50 + row * item.rect.height;
			++txtPixelWidth;
			item.setData(reward);
			this.componentObj.addUIObject(item);
			i++;
		}
	}
	
	public override void clear()
	{
		this.componentObj.clearUIObject();
	}
	
	public override void setData(object _data)
	{
		MIssionItemObj _;
		_ = this;
		this.data = _data as Mission.MissionItem;
		this.g_curQuestID = this.data.id;
		this.g_isFinished = this.data.isFinished;
		_.getInfor(this.g_curQuestID);
		Quests.instance().SetQuestTexture(this.itemIcon, this.g_curQuestID, false);
		bool isColorLabeled;
		isColorLabeled = Quests.instance().isColorLabeledQuest(this.g_curQuestID.ToString());
		// Keys take the form "questObjectives.q" plus the id, plus "_1" for color-labeled quests.
		// For example, quest 12 with a color label reads "questObjectives.q12_1", and the
		// description uses "questDesc." the same way.
		this.subMenuTitle.txt = KBN.Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("questObjectives.", "q"), (object)this.g_curQuestID), !isColorLabeled ? "" : "_1"));
		this.questDescription.txt = KBN.Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("questDesc.", "q"), (object)this.g_curQuestID), !isColorLabeled ? "" : "_1"));
		this.questReward.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition(KBN.Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition("QuestsModal.", "QuestRewards")), ":");
		this.btnGetReward.txt = KBN.Datas.getArString(Boo.Lang.Runtime.RuntimeServices.op_Addition("QuestsModal.", "GetReward"));
	}
	
	public override void setBtnBackVisible(bool _isVisible)
	{
		this.btnBack.SetVisible(_isVisible);
		this.lbBack.SetVisible(_isVisible);
	}
	
	/// <summary>
	/// Adapts a typed Action to Boo's ICallable. The first argument is passed on as a HashObject,
	/// or null when there are no arguments or it is not a HashObject.
	/// </summary>
	private class RewardSuccessCallback : Boo.Lang.ICallable
	{
		private System.Action<HashObject> callback;
		
		public RewardSuccessCallback(System.Action<HashObject> callback)
		{
			this.callback = callback;
		}
		
		public object Call(object[] args)
		{
			this.callback(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}
}
#pragma warning restore 1591

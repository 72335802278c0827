/*
 * Draws one row of the daily quest list: the quest icon, a description with progress, up to three
 * reward icons with counts, and a button. SetRowData takes a DailyQuestDataAbstract and rebuilds
 * the reward labels, which Draw then paints inside the row's rect. The button either claims the
 * reward through DailyQuestManager or closes the Mission menu and follows the quest's link.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyQuestListItem : ListItem
{
	
	/// <summary>
	/// Caps how many rewards get an icon, and also sets the spacing used in PopulateRewards.
	/// </summary>
	const int MaxIconDisplayCount = 3;
	
	[SerializeField()]
	Label questIcon;
	
	[SerializeField()]
	SimpleLabel iconBg;
	
	[SerializeField()]
	SimpleLabel completeRibbon;
	
	[SerializeField()]
	SimpleLabel descLabel;
	
	[SerializeField()]
	SimpleLabel rewardLabel;
	
	[SerializeField()]
	SimpleLabel rewardBg;
	
	[SerializeField()]
	Button gotoOrClaimBtn;
	
	[SerializeField()]
	SimpleLabel splitLine;
	
	[SerializeField()]
	UnityEngine.Rect rewardIconRect;
	
	[SerializeField()]
	UnityEngine.Rect rewardCountRect;
	
	[SerializeField()]
	int rewardCountMarginFromIcon;
	
	[SerializeField()]
	int rewardBgXOffset;
	
	[SerializeField()]
	FontColor progressColorType;
	
	[SerializeField()]
	int rewardBgXMax;
	
	[SerializeField()]
	float iconOffsetRatio;
	
	/// <summary>
	/// This list and rewardCountLabels are filled in pairs, so index i in one always matches index
	/// i in the other.
	/// </summary>
	List<SimpleLabel> rewardIcons;
	
	List<SimpleLabel> rewardCountLabels;
	
	DailyQuestDataAbstract data;
	
	public DailyQuestListItem()
	{
		this.rewardIcons = new List<SimpleLabel>();
		this.rewardCountLabels = new List<SimpleLabel>();
	}
	
	public override void Init()
	{
		DailyQuestListItem self_;
		self_ = this;
		self_.Clear();
		this.rewardLabel.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition(KBN.Datas.getArString("Common.Rewards"), ":");
		this.rewardLabel.SetFont();
		// The reward caption's width is measured from its localised text, so the reward background
		// can start right after it.
		this.rewardLabel.rect.width = this.rewardLabel.mystyle.CalcSize(new UnityEngine.GUIContent(this.rewardLabel.txt)).x;
		this.gotoOrClaimBtn.Init();
		this.gotoOrClaimBtn.changeToBlueNew();
		this.gotoOrClaimBtn.OnClick = new System.Action<object>(this.OnGotoOrClaimBtn);
		// The split line sits flush with the bottom of the row.
		this.splitLine.rect.y = this.rect.yMax - this.splitLine.rect.height;
		this.splitLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("mail_Split-line", TextureType.DECORATION);
		this.completeRibbon.mystyle.normal.background = TextureMgr.instance().LoadTexture("Quest_Completed", TextureType.DECORATION);
		this.rewardBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		this.rewardBg.rect.x = this.rewardLabel.rect.xMax + this.rewardBgXOffset;
		// The reward background stretches from its computed x to the fixed right edge
		// rewardBgXMax.
		this.rewardBg.rect.width = this.rewardBgXMax - this.rewardBg.rect.x;
		this.iconBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_default_bg", TextureType.ICON);
		this.iconBg.rect = this.questIcon.rect;
	}
	
	public override void SetRowData(object rawData)
	{
		DailyQuestListItem _;
		_ = this;
		// Clear empties the reward lists so rewards from the row's previous data don't pile up
		// when the row is reused.
		_.Clear();
		this.data = rawData as DailyQuestDataAbstract;
		this.data.PopulateImageInfo(this.questIcon);
		// Progress is appended only while the quest is unfinished. For example, Desc "Train
		// troops" with 2 of 5 done becomes "Train troops (2/5)", with the count wrapped in a color
		// tag of progressColorType.
		if (this.data.DoneCount < this.data.RequestedCount)
		{
			UnityEngine.Color color;
			color = FontMgr.GetColorFromTextColorEnum(this.progressColorType);
			this.descLabel.txt = string.Format("{3} <color={2}>({0}/{1})</color>", new object[]{this.data.DoneCount, this.data.RequestedCount, KBN._Global.ColorToString(color), this.data.Desc});
		}
		else
		{
			this.descLabel.txt = this.data.Desc;
		}
		// The label and the ribbon follow CanClaim, while the click handler branches on
		// HasCompleted.
		this.gotoOrClaimBtn.txt = KBN.Datas.getArString(!this.data.CanClaim ? "Common.GO" : "EventCenter.ClaimBtn");
		this.completeRibbon.SetVisible(this.data.CanClaim);
		_.PopulateRewards();
	}
	
	public override int Draw()
	{
		DailyQuestListItem self_;
		self_ = this;
		if (!this.visible) return -1;
		UnityEngine.GUI.BeginGroup(this.rect);
		this.rewardBg.Draw();
		self_.DrawQuestIcon();
		this.descLabel.Draw();
		this.rewardLabel.Draw();
		self_.DrawRewards();
		this.gotoOrClaimBtn.Draw();
		this.splitLine.Draw();
		// The ribbon is drawn last so it lies over the rest of the row.
		this.completeRibbon.Draw();
		UnityEngine.GUI.EndGroup();
		return -1;
	}
	
	public override void OnPopOver()
	{
		DailyQuestListItem _;
		_ = this;
		_.Clear();
	}
	
	void Clear()
	{
		this.rewardIcons.Clear();
		this.rewardCountLabels.Clear();
	}
	
	void DrawQuestIcon()
	{
		this.iconBg.Draw();
		UnityEngine.GUI.BeginGroup(this.questIcon.rect);
		UnityEngine.Rect temp;
		temp = this.questIcon.rect;
		// Inside the group, coordinates are relative to the icon rect, so x and y are zeroed for
		// the draw and the saved rect is restored afterwards.
		this.questIcon.rect.x = this.questIcon.rect.y = 0;
		this.questIcon.Draw();
		this.questIcon.rect = temp;
		UnityEngine.GUI.EndGroup();
	}
	
	void DrawRewards()
	{
		int i;
		i = 0;
		while (i < this.rewardIcons.Count)
		{
			this.rewardIcons[i].Draw();
			this.rewardCountLabels[i].Draw();
			++i;
		}
	}
	
	void PopulateRewards()
	{
		int iconCount;
		float offset;
		float change;
		SimpleLabel _countLabel;
		int i;
		DailyQuestDataAbstract.Reward[] rewards;
		int len;
		iconCount = 0;
		// The background width is split so that three icons fit with steps of ratio times offset
		// between them. For example, a width of 300 and a ratio of 1 give offset 75 and change 75,
		// so icons sit at x + 75, x + 150 and x + 225.
		offset = this.rewardBg.rect.width / (iconOffsetRatio * MaxIconDisplayCount + 1);
		change = offset * iconOffsetRatio;
		i = 0;
		rewards = this.data.Rewards;
		len = rewards.Length;
		while (i < len)
		{
			++iconCount;
			// From the fourth reward on, the method returns, so only the first three are shown.
			if (iconCount > MaxIconDisplayCount) return ;
			SimpleLabel icon = new SimpleLabel();
			icon.useTile = true;
			// Mystery chests first show a generic tile. A callback swaps in the chest's own image
			// once chest data has loaded. rewardIndex copies i so each callback reads its own
			// reward.
			if (KBN.MystryChest.IsMystryChest_Temp(rewards[i].ItemId))
			{
				icon.tile = TextureMgr.instance().IconSpt().GetTile("i10005");
				int rewardIndex = i;
				KBN.MystryChest.singleton.AddLoadMystryChestCallback(new KBN.MystryChest.PFNLoadOK(delegate
				{
					string chestImage = KBN.MystryChest.singleton.GetChestImage(rewards[rewardIndex].ItemId);
					icon.tile = TextureMgr.instance().IconSpt().GetTile(chestImage);
				}));
			}
			else
			{
				icon.tile = TextureMgr.instance().LoadTileOfItem(rewards[i].ItemId);
			}
			icon.rect = this.rewardIconRect;
			icon.rect.x = this.rewardBg.rect.x + offset + (iconCount - 1) * change;
			this.rewardIcons.Add(icon);
			_countLabel = new SimpleLabel();
			_countLabel.SetNormalTxtColor(FontColor.C_Yellow);
			_countLabel.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition("x", (object)rewards[i].ItemCount);
			_countLabel.rect = this.rewardCountRect;
			// Each count label is placed a fixed margin to the right of its icon's x.
			_countLabel.rect.x = icon.rect.x + this.rewardCountMarginFromIcon;
			this.rewardCountLabels.Add(_countLabel);
			++i;
		}
	}
	
	void OnGotoOrClaimBtn(object param)
	{
		DailyQuestListItem _;
		_ = this;
		if (this.data.HasCompleted) _.ReqClaimRewards(); else _.GoForQuest();
	}
	
	void ReqClaimRewards()
	{
		DailyQuestManager.Instance.ReqClaimQuestReward(this.data.Id, null);
	}
	
	void GoForQuest()
	{
		MenuMgr.getInstance().PopMenu("Mission");
		this.data.RunLink();
	}
}
#pragma warning restore 1591

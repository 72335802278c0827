using System;
using UnityEngine;
using System.Collections;
using KBN;

// The chest detail of a reward by place (MenuMgr's "menu/Chest/ChestDetail4IndividualProps"): the
// alliance boss's rewards and damage board, the tournament's rewards and leaderboard push it with
// {Category, inShop, hasReward, bonus: {itemId: count}, isAlliance, acqBonusOccasion}. It lists the
// bonus's items as ChestDetail lists a chest's; hasReward shows Claim (the alliance boss board's).
[Serializable]
public class ChestDetail4IndividualProps : ChestDetail
{
	private string acqBonusOccasion;

	public override void Init()
	{
		base.Init();
		btn_reward.OnClick = new Action(handleClaim);
	}

	public override void OnPush(object param)
	{
		HashObject val = param as HashObject;
		HashObject chest = new HashObject(new Hashtable {
			{"Category", val["Category"]},
			{"subItems", val["bonus"] == null ? new HashObject() : val["bonus"]},
			{"hasReward", val["hasReward"]}
		});
		base.OnPush(chest);
		acqBonusOccasion = _Global.GetString(val["acqBonusOccasion"]);
		title.txt = Datas.getArString("Common.Rewards");
		if (val["isAlliance"] == null)
			chestName.txt = Datas.getArString("AVA.Reward_Preview_Title");
		else
			chestName.txt = Datas.getArString(_Global.GetBoolean(val["isAlliance"]) ? "PVP.Details_AllianceReward" : "Event.IndividualRewards");
		InventoryInfo[] items = ChestDetailDisplayData.GetOfferItems(chest["subItems"]);
		chestDesc.txt = string.Format(Datas.getArString("Event.RewardItemsDesc"), items.Length);
		if (items.Length > 0)
			chestIcon.tile = TextureMgr.instance().LoadTileOfItem(items[0].id);
		isDrawRewardButton = isDrawRewardButton && acqBonusOccasion == "pve";
	}

	private void handleClaim()
	{
		LeaderBoardController.instance().ReqGetLeaderBoardReward();
		MenuMgr.getInstance().PopMenu("ChestDetail4IndividualProps");
	}
}

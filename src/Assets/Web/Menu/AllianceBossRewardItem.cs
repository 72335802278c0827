/*
 * Draws one row of the boss reward list from a Hashtable with nIndex, min, max, bonus and
 * isAlliance entries. The row shows a rank icon and the rank range. Its view button opens the
 * chest detail menu with that row's bonus.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllianceBossRewardItem : ListItem
{
	#region IMenu implementation
	
	public override void Init()
	{
		base.Init();
		viewBtn.setNorAndActBG("button_60_blue_normalnew","button_60_blue_downnew");
		viewBtn.txt = KBN.Datas.getArString("Common.View");
		viewBtn.OnClick = handleClick;
		// The divider texture is loaded only when none is assigned, so a texture that is already
		// set is kept.
		if(line.mystyle.normal.background == null) line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small", TextureType.DECORATION);
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		rankIcon.Draw();
		rankName.Draw();
		line.Draw();
		viewBtn.Draw();
		GUI.EndGroup();
		return -1;
	}
	
	public override void Update()
	{
	}
	
	public override void SetRowData(System.Object data)
	{
		dataReward = data as Hashtable;
		// Ranks 5 and up print the number on the icon, so nIndex 7 shows "7" over texture
		// "Rank_7". nIndex 2 shows no text and only texture "Rank_2".
		if(KBN._Global.INT32(dataReward["nIndex"]) >= 5)
			rankIcon.txt = dataReward["nIndex"] + string.Empty;
		else
			rankIcon.txt = string.Empty;
		rankIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("Rank"+"_"+dataReward["nIndex"],TextureType.DECORATION);
		// The format string receives min as its first argument and max as its second.
		rankName.txt = string.Format(KBN.Datas.getArString("PVP.Event_Detail_Rank"),dataReward["min"],dataReward["max"]);
	}
	
	public override void handleClick()
	{
		// Category, inShop and hasReward are fixed for every row; bonus and isAlliance are copied
		// from this row's data.
		HashObject guiData2 = new HashObject (new Hashtable {
			{"Category", "Chest"},
			{"inShop", false},
			{"hasReward", false},
			{"bonus", dataReward["bonus"]},
			{"isAlliance", dataReward["isAlliance"]}
		});
		MenuMgr.getInstance().PushMenu("ChestDetail4IndividualProps", guiData2,"trans_zoomComp");
	}
	#endregion
	[UnityEngine.SerializeField]
	private SimpleLabel rankIcon;
	[UnityEngine.SerializeField]
	private SimpleLabel rankName;
	[UnityEngine.SerializeField]
	private SimpleLabel line;
	[UnityEngine.SerializeField]
	private Button viewBtn;
	Hashtable dataReward;
}

/*
 * Shows one tournament bonus as icon, name and brief, parsed from a string "itemID_count": only
 * strings that split on '_' into exactly two parts are shown, and null data or any other shape
 * leaves the labels unchanged. The ID picks the icon tile name and the localized name and
 * description keys.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class TournamentBonusListItem : ListItem
{
	[UnityEngine.SerializeField] private Label m_bonusIcon;
	[UnityEngine.SerializeField] private Label m_bonusName;
	[UnityEngine.SerializeField] private Label m_bonusBrief;
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		m_bonusIcon.Draw();
		m_bonusName.Draw();
		m_bonusBrief.Draw();
		GUI.EndGroup();
		return -1;
	}
	public override void Update()
	{
	}

	public override void SetRowData(object data)
	{
		if(data != null)
		{
			string bonusItemString = data as string;
			string[] items = bonusItemString.Split('_');
			if(items.Length == 2)
			{
				string bonusItemID = items[0] as string;
				string bonusItemCount = items[1] as string;
				// 獎品图标
				m_bonusIcon.useTile = true;
				// A tile is taken from the icon sprite, then renamed to the item's tile name,
				// which is looked up from the parsed ID.
				m_bonusIcon.tile = TextureMgr.singleton.ElseIconSpt().GetTile (null);
				m_bonusIcon.tile.name = TextureMgr.singleton.LoadTileNameOfItem(_Global.INT32(bonusItemID));
				// 獎品名称
                m_bonusName.txt = Datas.getArString(string.Format("itemName.i{0}", bonusItemID));
                // 獎品brief
                m_bonusBrief.txt = Datas.getArString(string.Format("itemDesc.i{0}", bonusItemID));
			}
		}
	}
}

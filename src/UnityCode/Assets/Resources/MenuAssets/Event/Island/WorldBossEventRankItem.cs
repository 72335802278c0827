/*
 * Renders one leaderboard row for the world boss event. SetRowData fills the rank, the clipped
 * name with an optional alliance line, the score, an optional world label, the rank image and the
 * alliance emblem. RelayoutNew then picks one of two layouts depending on whether the world label
 * is shown, and even rows get a striped background.
 */
using UnityEngine;
using KBN;
using JasonReflection;

[System.Serializable]
public class WorldBossEventRankItem : EventRankItem
{
		public override void SetIndexInList(int index)
		{
				// Rows 0, 2, 4 and so on get the striped background; odd rows hide it.
				if (index % 2 == 0)
				{
						lblBack.setBackground("popup_listbackground", TextureType.DECORATION);
						lblBack.SetVisible(true);
				}
				else
				{
						lblBack.SetVisible(false);
				}
		}
		public override void SetRowData(object _data)
		{
				m_data = _data as HashObject;
				lblRank.txt = m_data["rank"].Value.ToString();
				lblName.SetFont();
				// The name is clipped to 140 pixels with "..." measured in the label's own style,
				// so SetFont runs first.
				lblName.txt = _Global.GUIClipToWidth(lblName.mystyle, m_data["name"].Value as string, 140, "...");
				if (_Global.GetString(m_data["allianceName"]) != "")
						lblName.txt += "\n" + m_data["allianceName"].Value;
			
				lblScore.txt = _Global.NumFinancial(m_data["score"].Value.ToString());
				// The world label shows only when the row has a "world" key, and that visibility
				// also decides the layout in RelayoutNew.
				lblCustm1.SetVisible(m_data["world"] != null);
				lblCustm1.txt = _Global.GetString(m_data["world"]);

				if (!string.IsNullOrEmpty(_Global.GetString(m_data["image"])))
				{
						lblRank.setBackground(_Global.GetString(m_data["image"]), TextureType.DECORATION);
				}
				else
				{
						// Without an image, the rank background is cleared instead of keeping
						// whatever it held before.
						lblRank.mystyle.normal.background = null;
				}
				
				if (m_data["emblem"] != null)
				{
						AllianceEmblemData emblemData = new AllianceEmblemData();
						JasonConvertHelper.ParseToObjectOnce(emblemData, m_data["emblem"]);
						allianceEmblem.Data = emblemData;

						allianceEmblem.SetVisible(true);
				}

				RelayoutNew();
		}
		
		
		private void RelayoutNew()
		{
				// With a world label the row uses a compact two-line layout and hides the emblem.
				// Otherwise the row height is 55 on large resolutions and 70 elsewhere, with
				// taller labels and the emblem beside the name.
				if (lblCustm1.isVisible())
				{
						lblRank.rect = new Rect(53, 14, 80, 28);
						allianceEmblem.SetVisible(false);
						lblName.rect = new Rect(138, 2, 300, 28);
						lblScore.rect = new Rect(338, 12, 300, 28);
						lblCustm1.rect = new Rect(138, 22, 300, 28);
						line.rect.y = 35;
				}
				else
				{
						if (_Global.IsLargeResolution())
								rect.height = 55;
						else
								rect.height = 70;
						lblRank.rect = new Rect(53, -5, 70, 65);
						allianceEmblem.rect = new Rect(110, 8, 30, 40);
						lblName.rect = new Rect(138, -5, 300, 65);
						lblScore.rect = new Rect(338, -5, 300, 65);
				}
		}
		
		public override  void PreViewReward()
		{
				MenuMgr.getInstance().PushMenu("WorldBossRankAwardPreviewMenu",
				                               m_data, "trans_zoomComp");
		}
}

/*
 * A pop-up menu that lists generals the player can assign. OnPush expects a Hashtable with a
 * "title" entry. If that table holds the key "avaDefenseGeneral", the rows come from the march
 * general list. Otherwise they come from the idle knights, and each row carries the "positionId"
 * from the table. Either way, an empty result hides the list and shows the no-general label
 * instead. Init sets up the item template the list draws with, and OnPopOver clears the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using KBN;

[System.Serializable]
public class AssignGeneralMenu : PopMenu
{
	public KBN.Label separateLine;
	public ScrollList listView;
	public AssignGeneralItem assignGeneralItem;
	public KBN.Label noGeneralLabel;

	public override void Init()
	{
		base.Init();
		assignGeneralItem.Init();
		listView.Init(assignGeneralItem);
		separateLine.setBackground("between line", TextureType.DECORATION);

		noGeneralLabel.txt = Datas.getArString("AVA.Outpost_mytroops_NoGeneral");
	} 
	
	public override void DrawItem ()
	{
		separateLine.Draw();
		noGeneralLabel.Draw();
		listView.Draw();
	}
	 
	public override void Update()
	{
		listView.Update();
	}
	
	public override void OnPush (object p)
	{
		// Only the presence of the key picks this branch; its value is never read.
		if ((p as System.Collections.Hashtable).ContainsKey("avaDefenseGeneral"))
		{
			title.txt = Datas.getArString("Common.Assign") + " " + (p as System.Collections.Hashtable)["title"];
			List<GeneralInfoVO> marchGenerals = KBN.GameMain.Ava.Units.GetMarchGeneralList();
			int assignedKnightId = KBN.GameMain.Ava.Seed.AssignKnightId;
			var avaList = new UnityScript.Lang.Array();
			for (int i = 0; i < marchGenerals.Count; i++)
			{
				// The general already in the assigned slot is left out so it is not offered again.
				if (marchGenerals[i].knightId == assignedKnightId)
				{
					continue;
				}
				// Rows from this branch carry an "ava" flag and only the id and level, with no
				// name or salary like the idle-knight rows below.
				avaList.Push(new Hash
						{{"ava", true}, {"kid", marchGenerals[i].knightId},
						{"level", marchGenerals[i].knightLevel.ToString()}});
			}

			if (avaList.length > 0) {
				listView.SetVisible(true);
				listView.SetData(avaList);
				listView.ResetPos();
				noGeneralLabel.SetVisible(false);
			} else {
				listView.SetVisible(false);
				noGeneralLabel.SetVisible(true);
			}
			return;
		}

		var pos = (int)(p as System.Collections.Hashtable)["positionId"];
		title.txt = Datas.getArString("Common.Assign") + " " + (p as System.Collections.Hashtable)["title"];
		var arr = General.instance().getIdleKinghtsList();
		if (arr.length > 0) {
			listView.SetVisible(true);
			noGeneralLabel.SetVisible(false);

			var genList = new UnityScript.Lang.Array();
			foreach (HashObject k in arr)
			{
				string lv = null;
				// Star level is shown when the knight has one; otherwise the plain knight level is
				// shown.
				if (k["starLevel"] != null)
				{
					lv = _Global.ToString(k["starLevel"]);
				}
				else
				{
					lv = (k["knightLevel"].Value.ToString());
				}

				// Salary always comes from knightLevel, even when star level is displayed: level 7
				// gives "140". The same pos goes into every row so the item knows which position
				// it fills.
				genList.Push(new Hash
						{{"name", k["knightName"].Value}, {"level", lv},
						{"salary", _Global.INT32((k as HashObject)["knightLevel"]) * 20 + ""}, 
						{"pos", pos}, {"kid", (k as HashObject)["knightId"].Value}});
			}

			listView.SetData(genList);
			listView.ResetPos();
			noGeneralLabel.SetVisible(false);
		} else {
			listView.SetVisible(false);
			noGeneralLabel.SetVisible(true);
		}
	}
	
	public override void OnPopOver ()
	{
		listView.Clear();
	}
}

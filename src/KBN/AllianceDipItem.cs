using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// A row of the alliance's diplomacy: another alliance and how the player's alliance stands
	// with it (seed allianceDiplomacies). In setMode (the set-diplomacy page) it has the buttons
	// that make it friendly, hostile or neutral ("alliance_dip_set" to the list's handler with
	// { alliance, relation }).
	[Serializable]
	public class AllianceDipItem : ListItem
	{
		public Label l_name;
		public Label l_relation;
		public Button btn_friendly;
		public Button btn_hostile;
		public Button btn_neutral;
		public bool setMode;

		[NonSerialized]
		public AllianceVO data;

		public override void Init()
		{
			base.Init();
			priv_initButton(btn_friendly, "friendly", "Alliance.relationFriendly");
			priv_initButton(btn_hostile, "hostile", "Alliance.relationHostile");
			priv_initButton(btn_neutral, "neutral", "Alliance.relationNeutral");
		}

		private void priv_initButton(Button btn, string relation, string key)
		{
			btn.txt = Datas.getArString(key);
			btn.clickParam = relation;
			btn.OnClick = new Action<object>(priv_set);
		}

		private void priv_set(object relation)
		{
			if (handlerDelegate == null || data == null)
				return;
			Hashtable param = new Hashtable();
			param["alliance"] = data;
			param["relation"] = relation;
			handlerDelegate.handleItemAction("alliance_dip_set", param);
		}

		public override void SetRowData(object rowData)
		{
			data = rowData as AllianceVO;
			if (data == null)
				return;
			ID = data.allianceId;
			UpdateData();
		}

		public override void UpdateData()
		{
			if (data == null)
				return;
			l_name.txt = data.name;
			l_relation.txt = AllianceVO.getAllianceDiplomacy(data.allianceId);
		}

		public override void DrawItem()
		{
			l_name.Draw();
			l_relation.Draw();
			if (setMode)
			{
				btn_friendly.Draw();
				btn_hostile.Draw();
				btn_neutral.Draw();
			}
		}
	}
}

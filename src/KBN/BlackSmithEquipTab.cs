using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The equipment tab of the blacksmith: the player's gear of one kind (a tab for each of the
	// Knight.ARM_SLOTS categories), best first, each row a KnightInfoEquipItem in blacksmith mode.
	// Its reinforce button opens ArmMenu on the same sorted list; back from there the list is read again.
	[Serializable]
	public class BlackSmithEquipTab : UIObject
	{
		public ToolBar typeBar;
		public ScrollList equipList;
		public KnightInfoEquipItem equipItem;
		public Label emptyPrompt;

		public override void Init()
		{
			base.Init();
			string[] names = new string[Knight.ARM_SLOTS];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = Datas.getArString("Gear.EquipmentType" + (i + 1));
			}
			typeBar.Init();
			typeBar.toolbarStrings = names;
			typeBar.selectedIndex = 0;
			typeBar.indexChangedFunc = new Action<int>(OnTypeChanged);
			equipList.Init(equipItem);
			emptyPrompt.txt = Datas.getArString("Gear.NoEquipment");
		}

		private void OnTypeChanged(int index)
		{
			Refresh();
		}

		// The blacksmith switched to this tab.
		public void OnMenuTabChanged(int index)
		{
			Refresh();
		}

		// The menu above (ArmMenu) has gone: the pieces may have changed.
		public void OnTopMenuChanged()
		{
			Refresh();
		}

		private void Refresh()
		{
			List<Arm> arms = GearManager.Instance().GearWeaponry.GetSortArmsByType(typeBar.selectedIndex + 1);
			equipList.Clear();
			equipList.SetData(arms.ToArray());
			equipList.ForEachItem(delegate(ListItem item)
			{
				KnightInfoEquipItem row = item as KnightInfoEquipItem;
				if (row != null)
				{
					row.SetUIData(new KnightInfoEquipItem.UIData(row.Data as Arm, KnightInfoEquipItem.VisitSourceType.BlackSmith));
				}
			});
			equipList.ResetPos();
			emptyPrompt.SetVisible(arms.Count == 0);
		}

		public override void Update()
		{
			equipList.Update();
		}

		protected override void prot_drawItems()
		{
			typeBar.Draw();
			equipList.Draw();
			emptyPrompt.Draw();
		}

		public override void OnClear()
		{
			equipList.Clear();
		}
	}
}

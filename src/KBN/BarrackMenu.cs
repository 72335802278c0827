/*
 * Shows one barracks, with four tabs whose index decides what updates and draws each frame. OnPush
 * resolves the BuildingInfo, from the parameter or from the current city's barracks slot, fills
 * the head and details content, and then RefreshLists rebuilds the train, queue and troop lists
 * from Barracks. Training goes one troop type at a time: each trainUnit callback sends the next
 * type, and the lists refresh only after the last one. The head and content copies are made in
 * Init and destroyed in OnPopOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

namespace KBN
{
	// The barracks' menu, laid out as the first-commit building menus (HospitalMenu, RallyPointBuilding):
	// tab 0 the building itself (StandardBuildingContent); tab 1 the troops the city can train, each
	// with how many (TroopSelectionListItem, at most Barracks.trainMax), and Train; tab 2 the training
	// queue (TrainItem rows: time left, speed up, cancel); tab 3 the city's troops and Dismiss.
	[Serializable]
	public class BarrackMenu : Menu
	{
		/// <summary>
		/// These follow the order of toolbarStrings in Init; Update and DrawItem send any index
		/// past 2 to the troops tab.
		/// </summary>
		public const int TAB_DETAILS = 0;
		public const int TAB_TRAIN = 1;
		public const int TAB_QUEUE = 2;
		public const int TAB_TROOPS = 3;

		public MenuHead clone_menuHead;
		public StandardBuildingContent clone_content;
		public ToolBar titleTab;
		public ScrollList trainList;
		public ScrollList queueList;
		public ScrollList troopList;
		public TroopSelectionListItem troopItem;
		public TrainItem trainItem;
		public Label l_time;
		public Label l_tip;
		public Button btnTrain;
		public Button btnDismiss;

		protected MenuHead menuHead;
		protected StandardBuildingContent buildingContent;
		protected global::Building.BuildingInfo buildInfo;
		protected List<TroopSelectionListItem.DisplayData> trainChoices = new List<TroopSelectionListItem.DisplayData>();
		protected List<TroopSelectionListItem.DisplayData> troopChoices = new List<TroopSelectionListItem.DisplayData>();

		public override void Init()
		{
			base.Init();
			// Each menu gets its own copies of the head and content, which OnPopOver destroys.
			menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
			menuHead.Init();
			buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
			buildingContent.Init();

			titleTab.Init();
			titleTab.ToMainTabTexture();
			titleTab.toolbarStrings = new string[] { Datas.getArString("Common.Details"), Datas.getArString("Common.Train"), Datas.getArString("OpenBarracks.Training"), Datas.getArString("OpenBarracks.MyTroops") };
			titleTab.indexChangedFunc = changeTab;

			trainList.Init(troopItem);
			troopList.Init(troopItem);
			queueList.Init(trainItem);

			btnTrain.txt = Datas.getArString("Common.Train");
			btnTrain.changeToBlueNew();
			btnTrain.OnClick = new Action(ClickTrain);
			btnDismiss.txt = Datas.getArString("Common.Dismiss");
			btnDismiss.changeToRedNew();
			btnDismiss.OnClick = new Action(ClickDismiss);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			// The content starts right under the 150-pixel head.
			menuHead.rect.height = 150;
			buildingContent.rect.y = menuHead.rect.height;
			buildInfo = param as global::Building.BuildingInfo;
			// Pushed without a BuildingInfo, the menu finds the barracks slot of the current city.
			if (buildInfo == null)
			{
				int cityId = GameMain.instance().getCurCityId();
				int slot = Building.instance().getPositionForType(BuildingType.BARRACKS);
				buildInfo = Building.instance().buildingInfo(slot, BuildingType.BARRACKS);
			}
			UpdateData(buildInfo);
			// Every push opens on the details tab.
			titleTab.selectedIndex = TAB_DETAILS;
			RefreshLists();
			SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
		}

		public override void UpdateData(object param)
		{
			buildInfo = param as global::Building.BuildingInfo;
			if (buildInfo == null)
			{
				return;
			}
			HashObject levelData = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
			menuHead.setTitle(buildInfo.buildName, _Global.INT32(levelData["level"]), _Global.INT32(levelData["prestige"]));
			buildingContent.UpdateData(buildInfo);
		}

		public void SwitchToTrainList()
		{
			titleTab.SelectTab(TAB_QUEUE);
			RefreshLists();
		}

		// Troops were dismissed: the lists show the new counts.
		public void OnDismissOk()
		{
			RefreshLists();
		}

		protected override void changeTab(int index)
		{
			RefreshLists();
		}

		// The troops to train (at most what the city's resources, people and items allow: trainMax),
		// the training queue and the troops the city has.
		protected void RefreshLists()
		{
			Barracks barracks = Barracks.instance();
			int cityId = GameMain.instance().getCurCityId();
			int cityOrder = GameMain.instance().getCurCityOrder();
			// Counts are brought up to date before the troop list is read.
			barracks.UpadateAllTroop();
			Array troops = barracks.GetTroopListInCurCity();
			trainChoices.Clear();
			troopChoices.Clear();
			for (int i = 0; troops != null && i < troops.length; i++)
			{
				BarracksBase.TroopInfo info = troops[i] as BarracksBase.TroopInfo;
				if (info == null)
				{
					continue;
				}
				// A troop type appears on the train tab only when it is trainable, unlocked and
				// allowed at this city's order; the owned check below does not depend on this.
				if (info.trainable && !info.bLocked && barracks.CanTrainInThisCity(info.needCityOrder, cityOrder))
				{
					// A negative trainMax becomes 0, so the upper bound of the count is never
					// below zero.
					TroopSelectionListItem.DisplayData train = new TroopSelectionListItem.DisplayData(info.typeId, Math.Max(0, barracks.trainMax(info.typeId)));
					// Each change of a count sums the train time again.
					train.onValueChanged = new Action(UpdateTrainTime);
					trainChoices.Add(train);
				}
				long owned = barracks.getUnitCountForType(info.typeId, cityId);
				if (owned > 0)
				{
					// Types the city has none of are left out of the troops tab.
					troopChoices.Add(new TroopSelectionListItem.DisplayData(info.typeId, (int)owned));
				}
			}
			trainList.SetData(trainChoices.ToArray());
			troopList.SetData(troopChoices.ToArray());
			queueList.SetData(barracks.Queue.GetTraiQueue());
			UpdateTrainTime();
			UpdateTip();
		}

		// The time the chosen troops take to train.
		protected void UpdateTrainTime()
		{
			long time = 0;
			foreach (TroopSelectionListItem.DisplayData choice in trainChoices)
			{
				if (choice.selectCount > 0)
				{
					// Times add up across types. For example, a type taking 100 seconds plus one
					// taking 50 gives 150 seconds, shown as one total.
					time += (long)Barracks.instance().trainTime(choice.troopId, choice.selectCount);
				}
			}
			l_time.txt = Datas.getArString("Common.Time") + ": " + _Global.timeFormatStr(time);
		}

		protected void UpdateTip()
		{
			// The tip is hidden unless the queue tab has no training or the troops tab has no
			// troops.
			l_tip.SetVisible(false);
			if (titleTab.selectedIndex == TAB_QUEUE && queueList.GetDataLength() == 0)
			{
				l_tip.txt = Datas.getArString("OpenBarracks.NoTraining");
				l_tip.SetVisible(true);
			}
			else if (titleTab.selectedIndex == TAB_TROOPS && troopChoices.Count == 0)
			{
				l_tip.txt = Datas.getArString("March.NO_Troop");
				l_tip.SetVisible(true);
			}
		}

		// Trains the chosen troops, one type after another: each takes a free training slot
		// (Barracks.trainUnit refuses with the game's message when none is free).
		protected void ClickTrain()
		{
			// a count still being typed counts
			InputText.closeActiveInput();
			List<TroopSelectionListItem.DisplayData> chosen = new List<TroopSelectionListItem.DisplayData>();
			foreach (TroopSelectionListItem.DisplayData choice in trainChoices)
			{
				if (choice.selectCount > 0)
				{
					chosen.Add(choice);
				}
			}
			// With nothing chosen, TrainNext returns at index 0 without refreshing.
			TrainNext(chosen, 0);
		}

		protected void TrainNext(List<TroopSelectionListItem.DisplayData> chosen, int index)
		{
			// The chain ends past the last choice. Refresh and OnTrain run only when at least one
			// type was sent. For example, two choices go A, then B in the callback, then index 2
			// ends the chain.
			if (index >= chosen.Count)
			{
				if (index > 0)
				{
					RefreshLists();
					MenuMgr.getInstance().OnTrain();
				}
				return;
			}
			TroopSelectionListItem.DisplayData choice = chosen[index];
			// The next type is sent only from this callback, so requests go one at a time in list
			// order. The lambda captures chosen and index for that step.
			Barracks.instance().trainUnit(choice.troopId, choice.selectCount, 0, new Boo.Lang.Runtime.DelegateCallable(new Action(delegate { TrainNext(chosen, index + 1); })));
		}

		// Dismisses the chosen troops (Barracks.dismissDo; MenuMgr.OnDismiss brings OnDismissOk).
		protected void ClickDismiss()
		{
			InputText.closeActiveInput();
			foreach (TroopSelectionListItem.DisplayData choice in troopChoices)
			{
				if (choice.selectCount > 0)
				{
					// Each chosen type is dismissed in its own call; the lists refresh when
					// OnDismissOk arrives.
					Barracks.instance().dismissDo(choice.troopId, choice.selectCount);
				}
			}
		}

		public override void handleNotification(string type, object body)
		{
			switch (type)
			{
				case "building_progress_complete":
					BuildingQueueMgr.QueueElement qItem = body as BuildingQueueMgr.QueueElement;
					// Only a finished upgrade of this barracks' slot refreshes the head and
					// details.
					if (buildInfo != null && qItem != null && qItem.slotId == buildInfo.slotId)
					{
						UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
					}
					break;
				case "train_complete":
				case "cancel_trian":
				case "UpdateItem":
				// Each of these notifications can change counts, the queue or the items, so all
				// lists are rebuilt.
				case "UpdateSeed":
					RefreshLists();
					break;
			}
		}

		public override void Update()
		{
			// The head updates every frame; of the lists, only the selected tab's is updated.
			menuHead.Update();
			switch (titleTab.selectedIndex)
			{
				case TAB_DETAILS:
					buildingContent.Update();
					break;
				case TAB_TRAIN:
					trainList.Update();
					break;
				case TAB_QUEUE:
					queueList.Update();
					break;
				default:
					troopList.Update();
					break;
			}
		}

		public override void DrawTitle()
		{
			menuHead.Draw();
			titleTab.Draw();
		}

		public override void DrawItem()
		{
			switch (titleTab.selectedIndex)
			{
				case TAB_DETAILS:
					buildingContent.Draw();
					break;
				case TAB_TRAIN:
					trainList.Draw();
					l_time.Draw();
					btnTrain.Draw();
					break;
				case TAB_QUEUE:
					queueList.Draw();
					break;
				default:
					troopList.Draw();
					btnDismiss.Draw();
					break;
			}
			// The tip is drawn on every tab; UpdateTip alone decides whether it shows.
			l_tip.Draw();
		}

		public override void OnPopOver()
		{
			// The lists are emptied before the copies made in Init are destroyed and their fields
			// set to null.
			trainList.Clear();
			troopList.Clear();
			queueList.Clear();
			buildingContent.Clear();
			UIObject.TryDestroy(buildingContent);
			buildingContent = null;
			UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
	}
}

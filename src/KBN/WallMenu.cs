/*
 * Shows the city wall as a two-tab menu. Init clones the header and building content and wires up
 * the toolbar and the Train button. OnPush takes the wall's building info from its param, or from
 * the city's wall slot, and fills the header. RefreshList rebuilds the train choices and the owned
 * and space labels from Walls whenever the tab changes, a train finishes or the seed updates.
 * ClickTrain sends the chosen types one at a time, each request started from the previous one's
 * success callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The city wall's menu, laid out as the first-commit building menus (HospitalMenu): tab 0 the wall
	// itself (StandardBuildingContent); tab 1 the defences the city has and the wall's room, and the
	// defences to build, each with how many (TroopSelectionListItem, at most Walls.trainMax: the
	// resources and the room the wall level gives), and Train (Walls.trainDefense).
	[Serializable]
	public class WallMenu : Menu
	{
		public const int TAB_DETAILS = 0;
		public const int TAB_TRAIN = 1;

		public MenuHead clone_menuHead;
		public StandardBuildingContent clone_content;
		public ToolBar toolBar;
		public ScrollList trainList;
		public TroopSelectionListItem troopItem;
		public Label l_owned;
		public Label l_space;
		public Label l_time;
		public Button btnTrain;

		protected MenuHead menuHead;
		protected StandardBuildingContent buildingContent;
		protected global::Building.BuildingInfo buildInfo;
		protected List<TroopSelectionListItem.DisplayData> trainChoices = new List<TroopSelectionListItem.DisplayData>();

		public override void Init()
		{
			base.Init();
			// Header and content are clones of the serialized templates; OnPopOver destroys these
			// clones and nulls them, and OnPush uses them, so Init must run before the next push.
			menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
			menuHead.Init();
			buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
			buildingContent.Init();

			toolBar.Init();
			toolBar.ToMainTabTexture();
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Details"), Datas.getArString("Common.Train") };
			toolBar.indexChangedFunc = changeTab;

			trainList.Init(troopItem);
			btnTrain.txt = Datas.getArString("Common.Train");
			btnTrain.changeToBlueNew();
			btnTrain.OnClick = new Action(ClickTrain);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			// The header height is set first because the content is placed directly below it, at y
			// 150.
			menuHead.rect.height = 150;
			buildingContent.rect.y = menuHead.rect.height;
			buildInfo = param as global::Building.BuildingInfo;
			if (buildInfo == null)
			{
				// Pushed without a BuildingInfo, the menu looks up the wall by the city's wall
				// position.
				buildInfo = Building.instance().buildingInfo(Building.instance().getPositionForType(BuildingType.WALL), BuildingType.WALL);
			}
			UpdateData(buildInfo);
			toolBar.selectedIndex = TAB_DETAILS;
			// The menu opens on Details, but the train list is filled here too, so switching tabs
			// shows current data.
			RefreshList();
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
			toolBar.SelectTab(TAB_TRAIN);
			RefreshList();
		}

		protected override void changeTab(int index)
		{
			RefreshList();
		}

		// The defences the city has, the wall's room by tier (used of the wall level's room), and
		// what can be built.
		protected void RefreshList()
		{
			global::Walls walls = global::Walls.instance();
			int cityId = GameMain.instance().getCurCityId();
			UnityScript.Lang.Array forts = walls.GetTroopListInCurCity();
			// Choices are rebuilt from scratch on every refresh, so rows from before are replaced
			// by new DisplayData entries.
			trainChoices.Clear();
			string owned = string.Empty;
			for (int i = 0; forts != null && i < forts.length; i++)
			{
				global::Walls.TroopInfo info = forts[i] as global::Walls.TroopInfo;
				if (info == null)
				{
					continue;
				}
				// The owned count is stored on the TroopInfo before it is shown.
				info.owned = walls.getUnitCountForType(info.typeId);
				owned += (owned.Length > 0 ? ", " : string.Empty) + info.troopName + " " + _Global.NumFormat(info.owned);
				// Locked defences still appear in the owned text but get no train row.
				if (!info.bLocked)
				{
					TroopSelectionListItem.DisplayData train = new TroopSelectionListItem.DisplayData(info.typeId, (int)walls.trainMax(info.typeId));
					train.onValueChanged = new Action(UpdateTrainTime);
					trainChoices.Add(train);
				}
			}
			l_owned.txt = Datas.getArString("Common.Owned") + ": " + owned;
			// Each tier's used room, used[tier - 1], is paired with the room under the key "6_" +
			// tier. For example, used {10, 0, 5} against room 100, 50 and 20 reads "10/100  0/50
			// 5/20".
			int[] used = walls.spaceCalc(2);
			string space = string.Empty;
			for (int tier = 1; tier <= 3; tier++)
			{
				space += (tier > 1 ? "  " : string.Empty) + _Global.NumFormat(used[tier - 1]) + "/" + _Global.NumFormat(walls.getWallSpace(cityId, "6_" + tier));
			}
			l_space.txt = Datas.getArString("Wall.Space") + ": " + space;
			trainList.SetData(trainChoices.ToArray());
			UpdateTrainTime();
		}

		protected void UpdateTrainTime()
		{
			// The total is the sum of each chosen type's train time; rows with a count of 0 add
			// nothing.
			long time = 0;
			foreach (TroopSelectionListItem.DisplayData choice in trainChoices)
			{
				if (choice.selectCount > 0)
				{
					time += (long)global::Walls.instance().trainTime(choice.troopId, choice.selectCount);
				}
			}
			l_time.txt = Datas.getArString("Common.Time") + ": " + _Global.timeFormatStr(time);
		}

		// Builds the chosen defences one type after another, each in a free slot of the wall's
		// queue (Walls.trainDefense refuses with the game's message when none is free).
		protected void ClickTrain()
		{
			InputText.closeActiveInput();
			List<TroopSelectionListItem.DisplayData> chosen = new List<TroopSelectionListItem.DisplayData>();
			foreach (TroopSelectionListItem.DisplayData choice in trainChoices)
			{
				if (choice.selectCount > 0)
				{
					chosen.Add(choice);
				}
			}
			// With nothing chosen, TrainNext returns at once and nothing is refreshed.
			TrainNext(chosen, 0);
		}

		protected void TrainNext(List<TroopSelectionListItem.DisplayData> chosen, int index)
		{
			if (index >= chosen.Count)
			{
				// The end is reached only through the success callbacks, so the list and train
				// progress refresh once, after the last request. A refused request stops the
				// remaining types.
				if (index > 0)
				{
					RefreshList();
					MenuMgr.getInstance().UpdateTrainProgress();
				}
				return;
			}
			TroopSelectionListItem.DisplayData choice = chosen[index];
			// The callback captures this call's chosen list and index, so each success moves
			// exactly one entry on.
			global::Walls.instance().trainDefense(choice.troopId, choice.selectCount, 0, new Boo.Lang.Runtime.DelegateCallable(new Action(delegate { TrainNext(chosen, index + 1); })));
		}

		public override void handleNotification(string type, object body)
		{
			switch (type)
			{
				case "building_progress_complete":
					BuildingQueueMgr.QueueElement qItem = body as BuildingQueueMgr.QueueElement;
					// Only a completion in this wall's own slot reloads the building info.
					if (buildInfo != null && qItem != null && qItem.slotId == buildInfo.slotId)
					{
						UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
						RefreshList();
					}
					break;
				case "Train":
				case "train_complete":
				case "UpdateSeed":
					RefreshList();
					break;
			}
		}

		public override void Update()
		{
			menuHead.Update();
			// Only the visible tab is updated and drawn.
			if (toolBar.selectedIndex == TAB_DETAILS)
			{
				buildingContent.Update();
			}
			else
			{
				trainList.Update();
			}
		}

		public override void DrawTitle()
		{
			menuHead.Draw();
			toolBar.Draw();
		}

		public override void DrawItem()
		{
			if (toolBar.selectedIndex == TAB_DETAILS)
			{
				buildingContent.Draw();
			}
			else
			{
				l_owned.Draw();
				l_space.Draw();
				trainList.Draw();
				l_time.Draw();
				btnTrain.Draw();
			}
		}

		public override void OnPopOver()
		{
			// The list and content are cleared before the clones are destroyed.
			trainList.Clear();
			buildingContent.Clear();
			UIObject.TryDestroy(buildingContent);
			buildingContent = null;
			UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
	}
}

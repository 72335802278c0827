using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

namespace KBN
{
	// The barracks' menu: tab 0 the troops the city has (and dismissing them), tab 1 the troops the
	// barracks can train with their stats and cost in time, and the training queue under both.
	[Serializable]
	public class BarrackMenu : Menu
	{
		public ToolBar titleTab;
		public Label titleLabel;
		public GUIStyle rowStyle = new GUIStyle();
		public GUIStyle buttonStyle = new GUIStyle();
		public GUIStyle inputStyle = new GUIStyle();

		private int selectedTroopId;
		private string quantityText = "";
		private string message = "";

		private class Callback : Boo.Lang.ICallable
		{
			private Action action;

			public Callback(Action action)
			{
				this.action = action;
			}

			public object Call(object[] args)
			{
				action();
				return null;
			}
		}

		public override void Init()
		{
			base.Init();
			if (titleTab == null)
			{
				titleTab = new ToolBar();
			}
			if (titleLabel == null)
			{
				titleLabel = new Label();
			}
			if (rect.width <= 0)
			{
				rect = new Rect(0, 0, 640, 960);
			}
			titleTab.Init();
			titleTab.toolbarStrings = new string[] { Datas.getArString("Common.Overview"), Datas.getArString("Common.Train") };
			titleTab.rect = new Rect(20, 90, 600, 50);
			titleTab.indexChangedFunc = new Action<int>(OnTabChanged);
			titleLabel.rect = new Rect(0, 20, 640, 50);
			titleLabel.txt = Datas.getArString("buildingName.b13");
			btnClose = btnClose != null ? btnClose : new Button();
			btnClose.rect = new Rect(560, 20, 60, 50);
			btnClose.txt = "X";
			btnClose.OnClick = new Action(delegate { MenuMgr.getInstance().PopMenu(menuName); });
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			titleTab.selectedIndex = 0;
			selectedTroopId = 0;
			quantityText = "";
			message = "";
			Barracks.instance().UpadateAllTroop();
		}

		private void OnTabChanged(int index)
		{
			selectedTroopId = 0;
			quantityText = "";
			message = "";
		}

		public void SwitchToTrainList()
		{
			titleTab.SelectTab(1);
		}

		// Troops were dismissed: the lists show the new counts.
		public void OnDismissOk()
		{
			Barracks.instance().UpadateAllTroop();
			selectedTroopId = 0;
			quantityText = "";
			message = Datas.getArString("Common.Done");
		}

		public override void handleNotification(string type, object body)
		{
			if (type == "Train" || type == "UpdateItem" || type == "trainComplete")
			{
				Barracks.instance().UpadateAllTroop();
			}
		}

		public override void Update()
		{
			titleTab.Update();
		}

		public override void DrawItem()
		{
			titleLabel.Draw();
			btnClose.Draw();
			titleTab.Draw();
			float y = 160;
			y = titleTab.selectedIndex == 0 ? DrawOwnedTroops(y) : DrawTrainableTroops(y);
			y = DrawSelected(y + 10);
			DrawQueue(Math.Max(y + 10, 700));
		}

		private float DrawOwnedTroops(float y)
		{
			Array troops = Barracks.instance().GetTroopListInCurCity();
			for (int i = 0; troops != null && i < troops.length; i++)
			{
				BarracksBase.TroopInfo info = troops[i] as BarracksBase.TroopInfo;
				if (info == null || info.owned <= 0)
				{
					continue;
				}
				GUI.Label(new Rect(40, y, 400, 40), info.troopName + "  " + _Global.NumFormat(info.owned), rowStyle);
				if (GUI.Button(new Rect(460, y, 140, 40), Datas.getArString("Common.Dismiss"), buttonStyle))
				{
					selectedTroopId = info.typeId;
					quantityText = "";
				}
				y += 45;
			}
			return y;
		}

		private float DrawTrainableTroops(float y)
		{
			Array troops = Barracks.instance().GetTroopListInCurCity();
			int cityOrder = GameMain.instance().getCurCityOrder();
			for (int i = 0; troops != null && i < troops.length; i++)
			{
				BarracksBase.TroopInfo info = troops[i] as BarracksBase.TroopInfo;
				if (info == null || !info.trainable)
				{
					continue;
				}
				bool canTrain = !info.bLocked && Barracks.instance().CanTrainInThisCity(info.needCityOrder, cityOrder);
				string line = info.troopName + "  " + Datas.getArString("Common.Attack") + " " + info.attack + "  " + Datas.getArString("Common.Health") + " " + info.health;
				if (!canTrain)
				{
					line += "  (" + Datas.getArString("Common.Locked") + ")";
				}
				GUI.Label(new Rect(40, y, 420, 40), line, rowStyle);
				if (canTrain && GUI.Button(new Rect(470, y, 130, 40), Datas.getArString("Common.Train"), buttonStyle))
				{
					selectedTroopId = info.typeId;
					quantityText = "";
					message = "";
				}
				y += 45;
			}
			return y;
		}

		// The troop picked: how many, then train (tab 1) or dismiss (tab 0).
		private float DrawSelected(float y)
		{
			if (selectedTroopId == 0)
			{
				if (message != "")
				{
					GUI.Label(new Rect(40, y, 560, 40), message, rowStyle);
					y += 45;
				}
				return y;
			}
			Barracks barracks = Barracks.instance();
			int cityId = GameMain.instance().getCurCityId();
			bool train = titleTab.selectedIndex == 1;
			long max = train ? barracks.trainMax(selectedTroopId) : barracks.getUnitCountForType(selectedTroopId, cityId);
			GUI.Label(new Rect(40, y, 560, 40), Datas.getArString("unitName.u" + selectedTroopId) + "  (" + Datas.getArString("Common.Max") + " " + _Global.NumFormat(max) + ")", rowStyle);
			y += 45;
			quantityText = GUI.TextField(new Rect(40, y, 200, 40), quantityText, inputStyle);
			int quantity = _Global.INT32(quantityText);
			if (train && quantity > 0)
			{
				GUI.Label(new Rect(250, y, 200, 40), _Global.timeFormatStr((long)barracks.trainTime(selectedTroopId, quantity)), rowStyle);
			}
			string action = train ? Datas.getArString("Common.Train") : Datas.getArString("Common.Dismiss");
			if (GUI.Button(new Rect(470, y, 130, 40), action, buttonStyle))
			{
				if (quantity <= 0 || quantity > max)
				{
					message = Datas.getArString("Common.InvalidNumber");
				}
				else if (train)
				{
					int troopId = selectedTroopId;
					barracks.trainUnit(troopId, quantity, 0, new Callback(delegate
					{
						message = Datas.getArString("Common.Train") + ": " + Datas.getArString("unitName.u" + troopId) + " x" + quantity;
						MenuMgr.getInstance().OnTrain();
					}));
					selectedTroopId = 0;
				}
				else
				{
					barracks.dismissDo(selectedTroopId, quantity);
					selectedTroopId = 0;
				}
			}
			return y + 45;
		}

		// The city's training queue: what trains and how long it still takes.
		private void DrawQueue(float y)
		{
			Barracks barracks = Barracks.instance();
			barracks.Queue.SynDataWithSeed();
			Array queue = barracks.Queue.GetTraiQueue();
			for (int i = 0; queue != null && i < queue.length; i++)
			{
				Barracks.TrainInfo info = queue[i] as Barracks.TrainInfo;
				if (info == null)
				{
					continue;
				}
				long left = info.endTime - GameMain.unixtime();
				GUI.Label(new Rect(40, y, 560, 40), info.itemName + " x" + info.quant + "  " + _Global.timeFormatStr(left < 0 ? 0 : left), rowStyle);
				y += 45;
			}
		}
	}
}

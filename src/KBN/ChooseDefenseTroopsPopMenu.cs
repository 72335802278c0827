using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The castle's hide-troops chooser (pushed by the castle's defence content with
	// { "count": how many troops may hide, "hideTroop": the hiding times offered, "troops": ... }):
	// one line a troop type the city holds with its count and -/+ buttons, the total chosen
	// against the limit, a button that cycles the hiding time, and Hide, which sends the choice
	// (cityHideTroop.php: cid, time, u<id>=count) and on success tells the castle menus.
	[Serializable]
	public class ChooseDefenseTroopsPopMenu : PopMenu
	{
		public const float ROW_HEIGHT = 50f;

		public Label totalLabel;
		public Button timeButton;
		public Button hideButton;
		// Style of the troop lines (prefab data); the lines are made for the troops shown.
		public Label rowTemplate;

		[NonSerialized] private long capacity;
		[NonSerialized] private object[] hideTimes = new object[0];
		[NonSerialized] private int timeIndex;
		[NonSerialized] private List<BarracksBase.TroopInfo> troops = new List<BarracksBase.TroopInfo>();
		[NonSerialized] private List<Label> names = new List<Label>();
		[NonSerialized] private List<Button> minusButtons = new List<Button>();
		[NonSerialized] private List<Button> plusButtons = new List<Button>();

		public long Capacity
		{
			get { return capacity; }
		}

		public long TotalChosen
		{
			get
			{
				long n = 0;
				for (int i = 0; i < troops.Count; i++)
					n += troops[i].selectNum;
				return n;
			}
		}

		public override void Init()
		{
			base.Init();
			if (totalLabel.rect.width <= 0f)
				totalLabel.rect = new Rect(30f, 100f, 540f, 40f);
			if (timeButton.rect.width <= 0f)
				timeButton.rect = new Rect(30f, 520f, 260f, 60f);
			if (hideButton.rect.width <= 0f)
				hideButton.rect = new Rect(310f, 520f, 260f, 60f);
			timeButton.OnClick = new Action(nextTime);
			hideButton.OnClick = new Action(hide);
			hideButton.txt = Datas.getArString("HideTroops.Text2");
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			Hashtable data = param as Hashtable;
			capacity = data == null ? 0 : _Global.INT64(data["count"]);
			title.txt = Datas.getArString("HideTroops.Text1");
			troops = new List<BarracksBase.TroopInfo>();
			names = new List<Label>();
			minusButtons = new List<Button>();
			plusButtons = new List<Button>();
			UnityScript.Lang.Array list = Barracks.instance().GetTroopListWithOutZero();
			for (int i = 0; i < list.length; i++)
			{
				BarracksBase.TroopInfo t = list[i] as BarracksBase.TroopInfo;
				if (t == null)
					continue;
				t.selectNum = 0;
				float y = 150f + troops.Count * ROW_HEIGHT;
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				l.rect = new Rect(30f, y, 380f, ROW_HEIGHT);
				names.Add(l);
				minusButtons.Add(MakeButton(new Rect(420f, y, 70f, ROW_HEIGHT - 6f), "-", troops.Count));
				plusButtons.Add(MakeButton(new Rect(500f, y, 70f, ROW_HEIGHT - 6f), "+", troops.Count));
				troops.Add(t);
			}
			Refresh();
		}

		// The hiding times the castle offers (the keys of its hide-troop limits).
		public void SetHideTroopNew(object[] limitTime)
		{
			hideTimes = limitTime == null ? new object[0] : limitTime;
			timeIndex = 0;
			Refresh();
		}

		private Button MakeButton(Rect r, string text, int index)
		{
			Button b = new Button();
			b.rect = r;
			b.txt = text;
			b.clickParam = index;
			b.OnClick = new Action<object>(text == "+" ? (Action<object>)more : less);
			return b;
		}

		// A step is a tenth of what the city holds of the troop (at least one).
		private long step(BarracksBase.TroopInfo t)
		{
			return Math.Max(1L, t.owned / 10);
		}

		private void more(object param)
		{
			BarracksBase.TroopInfo t = troops[(int)param];
			long room = capacity - TotalChosen;
			long n = Math.Min(Math.Min(step(t), room), t.owned - t.selectNum);
			if (n > 0)
				t.selectNum += n;
			Refresh();
		}

		private void less(object param)
		{
			BarracksBase.TroopInfo t = troops[(int)param];
			t.selectNum = Math.Max(0L, t.selectNum - step(t));
			Refresh();
		}

		private void nextTime()
		{
			if (hideTimes.Length > 0)
				timeIndex = (timeIndex + 1) % hideTimes.Length;
			Refresh();
		}

		private string selectedTime()
		{
			return hideTimes.Length > 0 ? _Global.GetString(hideTimes[timeIndex]) : string.Empty;
		}

		private void Refresh()
		{
			for (int i = 0; i < troops.Count; i++)
				names[i].txt = troops[i].troopName + "  " + _Global.NumFormat(troops[i].selectNum) + " / " + _Global.NumFormat(troops[i].owned);
			totalLabel.txt = _Global.NumFormat(TotalChosen) + " / " + _Global.NumFormat(capacity);
			timeButton.txt = selectedTime();
			timeButton.SetVisible(hideTimes.Length > 0);
			hideButton.SetDisabled(TotalChosen <= 0);
		}

		private void hide()
		{
			if (TotalChosen <= 0)
				return;
			Hashtable args = new Hashtable();
			args["cid"] = GameMain.instance().getCurCityId().ToString();
			args["time"] = selectedTime();
			for (int i = 0; i < troops.Count; i++)
			{
				if (troops[i].selectNum > 0)
					args["u" + troops[i].typeId] = troops[i].selectNum.ToString();
			}
			UnityNet.reqWWW("cityHideTroop.php", args, new Action<HashObject>(onHidden), null);
		}

		private void onHidden(HashObject result)
		{
			if (result["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			MenuMgr.getInstance().sendNotification("HideTroopInfo", null);
			MenuMgr.getInstance().PopMenu("ChooseDefenseTroopsPopMenu");
		}

		public override void DrawItem()
		{
			totalLabel.Draw();
			for (int i = 0; i < troops.Count; i++)
			{
				names[i].Draw();
				minusButtons[i].Draw();
				plusButtons[i].Draw();
			}
			timeButton.Draw();
			hideButton.Draw();
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The march menu (pushed with { "x", "y", "type" } by the world map's tile pop-up): the target
	// and the march type in the title, one line a troop type the city holds with -/+ buttons for
	// how many go, the general who leads (a button cycles the city's free generals), the combat
	// boosts the march can take (MarchBoostCon), and March, which sends the march (march.php
	// through March.executeMarch). The server's march goes into the seed and the city's march
	// list; the troops leave the city.
	[Serializable]
	public class MarchMenu : PopMenu
	{
		public const float ROW_HEIGHT = 50f;

		public Label targetLabel;
		public Button knightButton;
		public Button marchButton;
		public MarchBoostCon boosts;
		// Style of the troop lines (prefab data); the lines are made for the troops shown.
		public Label rowTemplate;

		[NonSerialized] private int targetX;
		[NonSerialized] private int targetY;
		[NonSerialized] private int marchType;
		[NonSerialized] private int cityId;
		[NonSerialized] private List<BarracksBase.TroopInfo> troops = new List<BarracksBase.TroopInfo>();
		[NonSerialized] private List<Label> names = new List<Label>();
		[NonSerialized] private List<Button> minusButtons = new List<Button>();
		[NonSerialized] private List<Button> plusButtons = new List<Button>();
		[NonSerialized] private List<int> knightIds = new List<int>();
		[NonSerialized] private int knightIndex;
		[NonSerialized] private List<string> boostItems = new List<string>();
		[NonSerialized] private bool sending;

		public int TargetX
		{
			get { return targetX; }
		}

		public int TargetY
		{
			get { return targetY; }
		}

		public int MarchTypeId
		{
			get { return marchType; }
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

		public int KnightId
		{
			get { return knightIds.Count > 0 ? knightIds[knightIndex] : 0; }
		}

		public override void Init()
		{
			base.Init();
			if (targetLabel.rect.width <= 0f)
				targetLabel.rect = new Rect(30f, 100f, 540f, 40f);
			if (knightButton.rect.width <= 0f)
				knightButton.rect = new Rect(30f, 145f, 540f, 50f);
			if (marchButton.rect.width <= 0f)
				marchButton.rect = new Rect(190f, 560f, 260f, 60f);
			if (boosts.rect.width <= 0f)
				boosts.rect = new Rect(30f, 470f, 540f, 0f);
			boosts.Init();
			boosts.SetBuffCallback(new Action<string>(onBoost));
			knightButton.OnClick = new Action(nextKnight);
			marchButton.OnClick = new Action(send);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			Hashtable data = param as Hashtable;
			targetX = _Global.INT32(data["x"]);
			targetY = _Global.INT32(data["y"]);
			marchType = _Global.INT32(data["type"]);
			cityId = GameMain.instance().getCurCityId();
			sending = false;
			title.txt = marchType == MarchType.MARCH_TYPE_SCOUT ? Datas.getArString("Common.Scout") : Datas.getArString("Common.Attack");
			targetLabel.txt = "(" + targetX + "," + targetY + ")";
			boostItems = new List<string>();
			boosts.updateData(marchType);
			ReadKnights();
			ReadTroops();
			Refresh();
		}

		// The city's generals that are free (status 1) to lead a march.
		private void ReadKnights()
		{
			knightIds = new List<int>();
			knightIndex = 0;
			HashObject knights = GameMain.instance().getSeed()["knights"];
			HashObject cityKnights = knights == null ? null : knights["city" + cityId];
			if (cityKnights == null)
				return;
			object[] all = _Global.GetObjectValues(cityKnights);
			for (int i = 0; i < all.Length; i++)
			{
				HashObject k = all[i] as HashObject;
				if (k != null && _Global.INT32(k["knightStatus"]) == 1)
					knightIds.Add(_Global.INT32(k["knightId"]));
			}
			knightIds.Sort();
		}

		private void ReadTroops()
		{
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
				float y = 205f + troops.Count * ROW_HEIGHT;
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				l.rect = new Rect(30f, y, 380f, ROW_HEIGHT);
				names.Add(l);
				minusButtons.Add(MakeButton(new Rect(420f, y, 70f, ROW_HEIGHT - 6f), "-", troops.Count, false));
				plusButtons.Add(MakeButton(new Rect(500f, y, 70f, ROW_HEIGHT - 6f), "+", troops.Count, true));
				troops.Add(t);
			}
			boosts.rect.y = 215f + troops.Count * ROW_HEIGHT;
		}

		private Button MakeButton(Rect r, string text, int index, bool more)
		{
			Button b = new Button();
			b.rect = r;
			b.txt = text;
			b.clickParam = index;
			b.OnClick = more ? new Action<object>(addTroops) : new Action<object>(removeTroops);
			return b;
		}

		// A step is a tenth of what the city holds of the troop (at least one).
		private static long step(BarracksBase.TroopInfo t)
		{
			return Math.Max(1L, t.owned / 10);
		}

		private void addTroops(object param)
		{
			BarracksBase.TroopInfo t = troops[(int)param];
			t.selectNum = Math.Min(t.owned, t.selectNum + step(t));
			Refresh();
		}

		private void removeTroops(object param)
		{
			BarracksBase.TroopInfo t = troops[(int)param];
			t.selectNum = Math.Max(0L, t.selectNum - step(t));
			Refresh();
		}

		private void nextKnight()
		{
			if (knightIds.Count > 0)
				knightIndex = (knightIndex + 1) % knightIds.Count;
			Refresh();
		}

		private void onBoost(string itemId)
		{
			if (boostItems.Contains(itemId))
				boostItems.Remove(itemId);
			else
				boostItems.Add(itemId);
			Refresh();
		}

		// The general's level and experience after an experience boost (GenExpBoostItem).
		public void updateGeneralExp()
		{
			Refresh();
		}

		// "Lv n" of a general from the seed.
		private string knightLevel(int knightId)
		{
			HashObject k = GameMain.instance().getSeed()["knights"]["city" + cityId]["knt" + knightId];
			return k == null ? string.Empty : " Lv " + _Global.INT32(k["knightLevel"]);
		}

		private void Refresh()
		{
			for (int i = 0; i < troops.Count; i++)
				names[i].txt = troops[i].troopName + "  " + _Global.NumFormat(troops[i].selectNum) + " / " + _Global.NumFormat(troops[i].owned);
			knightButton.txt = knightIds.Count > 0 ? Datas.getArString("Common.General") + ": " + General.singleton.getKnightShowNameById(KnightId) + knightLevel(KnightId) : Datas.getArString("Common.General") + ": -";
			marchButton.txt = Datas.getArString("Common.March") + " (" + _Global.NumFormat(TotalChosen) + ")" + (boostItems.Count > 0 ? " +" + boostItems.Count : string.Empty);
			marchButton.SetDisabled(TotalChosen <= 0 || sending);
		}

		private void send()
		{
			if (TotalChosen <= 0 || sending)
				return;
			sending = true;
			Hashtable req = new Hashtable();
			req["cid"] = cityId.ToString();
			req["type"] = marchType.ToString();
			req["kid"] = KnightId.ToString();
			req["xcoord"] = targetX.ToString();
			req["ycoord"] = targetY.ToString();
			req["items"] = string.Join(",", boostItems.ToArray());
			for (int i = 0; i < troops.Count; i++)
			{
				if (troops[i].selectNum > 0)
					req["u" + troops[i].typeId] = troops[i].selectNum.ToString();
			}
			Refresh();
			global::March.instance().executeMarch(req, new global::CallableAction(new Action<object>(onSent)));
		}

		// The server took the march: it goes into the seed and the city's march list, its troops
		// leave the city, its general is out.
		private void onSent(object param)
		{
			HashObject result = param as HashObject;
			sending = false;
			if (result == null || result["march"] == null)
				return;
			HashObject march = result["march"];
			int mid = _Global.INT32(result["marchId"]);
			HashObject seed = GameMain.instance().getSeed();
			if (seed["outgoing_marches"]["c" + cityId] == null)
				seed["outgoing_marches"]["c" + cityId] = new HashObject();
			seed["outgoing_marches"]["c" + cityId]["m" + mid] = march;
			for (int i = 0; i < troops.Count; i++)
			{
				if (troops[i].selectNum > 0)
					Barracks.instance().addUnitsToSeed(troops[i].typeId, (int)(-troops[i].selectNum), cityId);
			}
			Barracks.instance().UpadateAllTroop();
			if (KnightId > 0)
				General.singleton.setGeneralStatus(cityId, KnightId, 10);
			global::March.instance().addSeedMarchObj2Mgr(cityId, march);
			MenuMgr.getInstance().PopMenu("MarchMenu");
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.MarchSent"));
		}

		public override void Update()
		{
			boosts.Update();
		}

		public override void DrawItem()
		{
			targetLabel.Draw();
			knightButton.Draw();
			for (int i = 0; i < troops.Count; i++)
			{
				names[i].Draw();
				minusButtons[i].Draw();
				plusButtons[i].Draw();
			}
			boosts.Draw();
			marchButton.Draw();
		}
	}
}

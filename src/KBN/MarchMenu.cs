using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The march menu (pushed with { "x", "y", "type" } by the world map's tile pop-up, or with no
	// target by the rally point's March button): the game's MarchTypeCon for the target (the X/Y
	// fields and the bookmarks when no target was given) and the march type (the game's list:
	// Transport, Reinforce, Attack, Reassign, as the target allows), for a Transport the gold and
	// resources it carries (the fields the view lays out), one line a troop type
	// the city holds with -/+ buttons for how many go (at most March.getTroopMax), the general who
	// leads (a button cycles the city's free generals), the combat boosts the march can take
	// (MarchBoostCon), and March, which sends the march (march.php through March.executeMarch)
	// once Attack.checkOverMarch allows another. The server's march goes into the seed
	// (March.addToSeed) and the city's march list; the troops leave the city.
	[Serializable]
	public class MarchMenu : PopMenu, IEventHandler
	{
		public const float ROW_HEIGHT = 50f;
		// Under the march types (four of them) the general's row holds the troops' count and the troop
		// lines are closer.
		public const float COMPACT_ROW_HEIGHT = 36f;
		// The resources a Transport carries: gold, food, wood, stone, ore (ResourceName.a0..a4).
		public const int RESOURCE_TYPES = 5;
		// The rally's waiting times in minutes (MarchTypeCon's "Rally Time" rows for a rally march).
		public static readonly int[] RALLY_MINUTES = new int[] { 5, 10, 30, 60 };

		public Label targetLabel;
		public MarchTypeCon marchTypeCon;
		public Label troopMaxLabel;
		public Button knightButton;
		public Button marchButton;
		public MarchBoostCon boosts;
		// Style of the troop lines (prefab data); the lines are made for the troops shown.
		public Label rowTemplate;
		// A Transport's load: a name and a field a resource (view rects, y below the general's row).
		public Label[] resourceLabels;
		public InputText[] resourceFields;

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
		[NonSerialized] private bool hasTarget;
		// The types the opener hands (the tile pop-up for a wild tile, a member's profile), if any.
		[NonSerialized] private int[] givenTypes;
		[NonSerialized] private long troopMax;
		[NonSerialized] private float contentTop;
		[NonSerialized] private Hashtable typeParams = new Hashtable();
		// A rally march: the minutes its rally gathers (the chosen "Rally Time" row).
		[NonSerialized] private int rallyTime;
		// A march that joins a rally (the war hall's Join): the rally.
		[NonSerialized] private int rallyId;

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
			setLayout(600, 900);
			if (targetLabel.rect.width <= 0f)
				targetLabel.rect = new Rect(30f, 85f, 540f, 40f);
			if (marchTypeCon.rect.width <= 0f)
				marchTypeCon.rect = new Rect(30f, 85f, 540f, 260f);
			if (knightButton.rect.width <= 0f)
				knightButton.rect = new Rect(30f, 0f, 540f, 50f);
			if (troopMaxLabel.rect.width <= 0f)
				troopMaxLabel.rect = new Rect(30f, 0f, 540f, 36f);
			if (marchButton.rect.width <= 0f)
				marchButton.rect = new Rect(170f, 815f, 260f, 60f);
			if (boosts.rect.width <= 0f)
				boosts.rect = new Rect(30f, 0f, 540f, 0f);
			marchTypeCon.Init();
			marchTypeCon.t_scroll.itemDelegate = this;
			marchTypeCon.btn_bookmark.txt = Datas.getArString("Common.Bookmark");
			boosts.Init();
			boosts.SetBuffCallback(new Action<string>(onBoost));
			knightButton.OnClick = new Action(nextKnight);
			marchButton.OnClick = new Action(send);
			for (int i = 0; i < RESOURCE_TYPES; i++)
			{
				resourceLabels[i].txt = Datas.getArString("ResourceName.a" + i);
				resourceFields[i].Init();
				resourceFields[i].filterInputFunc = new Func<string, string, string>(filterLoad);
				resourceFields[i].inputDoneFunc = new Func<string, string>(loadDone);
				if (RuntimePlatform.Android == Application.platform)
				{
					resourceFields[i].hidInput = false;
					resourceFields[i].type = TouchScreenKeyboardType.NumberPad;
				}
			}
		}

		// A resource field takes digits only.
		private string filterLoad(string oldStr, string newStr)
		{
			return _Global.FilterStringToNumberStr(newStr);
		}

		private string loadDone(string newStr)
		{
			long n = _Global.INT64(_Global.FilterStringToNumberStr(newStr));
			return n > 0 ? n.ToString() : string.Empty;
		}

		// What the Transport carries of a resource (0 gold, 1..4 food, wood, stone, ore).
		private long load(int resource)
		{
			return marchType == MarchType.MARCH_TYPE_TRANSPORT ? _Global.INT64(resourceFields[resource].txt) : 0L;
		}

		// The march types the target allows, in the game's order: those the opener hands, else another
		// of the player's cities takes its troops (Reassign) but no attack; without a target all four.
		private int[] typesForTarget()
		{
			if (givenTypes != null)
				return givenTypes;
			if (!hasTarget)
				return new int[] { MarchType.MARCH_TYPE_TRANSPORT, MarchType.MARCH_TYPE_REINFORCE, MarchType.MARCH_TYPE_ATTACK, MarchType.MARCH_TYPE_REASSIGN };
			HashObject cities = GameMain.instance().getSeed()["cities"];
			object[] all = _Global.GetObjectValues(cities);
			for (int i = 0; i < all.Length; i++)
			{
				HashObject c = all[i] as HashObject;
				if (c != null && _Global.INT32(c["a0"]) != cityId && _Global.INT32(c["a2"]) == targetX && _Global.INT32(c["a3"]) == targetY)
					return new int[] { MarchType.MARCH_TYPE_TRANSPORT, MarchType.MARCH_TYPE_REINFORCE, MarchType.MARCH_TYPE_REASSIGN };
			}
			return new int[] { MarchType.MARCH_TYPE_TRANSPORT, MarchType.MARCH_TYPE_REINFORCE, MarchType.MARCH_TYPE_ATTACK };
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			Hashtable data = param as Hashtable;
			targetX = data == null ? 0 : _Global.INT32(data["x"]);
			targetY = data == null ? 0 : _Global.INT32(data["y"]);
			hasTarget = targetX > 0 && targetY > 0;
			givenTypes = data == null ? null : data["types"] as int[];
			marchType = data == null || data["type"] == null ? MarchType.MARCH_TYPE_ATTACK : _Global.INT32(data["type"]);
			cityId = GameMain.instance().getCurCityId();
			rallyId = data == null ? 0 : _Global.INT32(data["rallyId"]);
			sending = false;
			title.txt = Datas.getArString("OpenRallyPoint.MarchTroops");
			targetLabel.txt = Datas.getArString("Common.Target") + ": (" + targetX + "," + targetY + ")";
			targetLabel.SetVisible(hasTarget);
			// a scout goes only where the map sent it, the campaign march to the boss, a rally's partner
			// to the rally: no type to choose
			marchTypeCon.SetVisible(marchType != MarchType.MARCH_TYPE_SCOUT && marchType != MarchType.MARCH_TYPE_PVE && marchType != MarchType.MARCH_TYPE_ALLIANCE_BOSS && marchType != MarchType.MARCH_TYPE_RALLY_JOIN);
			if (marchTypeCon.isVisible())
			{
				typeParams = new Hashtable();
				if (hasTarget)
				{
					typeParams["x"] = targetX;
					typeParams["y"] = targetY;
				}
				else
				{
					marchTypeCon.setXY(string.Empty, string.Empty);
				}
				typeParams["types"] = typesForTarget();
				typeParams["defaultSelectType"] = marchType;
				if (marchType == MarchType.MARCH_TYPE_RALLY_ATTACK)
				{
					// a rally: MarchTypeCon lists the rally times instead of the march types
					typeParams["type"] = marchType;
					typeParams["types"] = RALLY_MINUTES;
					typeParams["defaultSelectType"] = RALLY_MINUTES[0];
				}
				marchTypeCon.show(typeParams);
				marchType = _Global.INT32((marchTypeCon.getDefaultTypeData() as Hashtable)["type"]);
				rallyTime = _Global.INT32((marchTypeCon.getDefaultTypeData() as Hashtable)["rallyTime"]);
				marchTypeCon.rect.y = hasTarget ? targetLabel.rect.yMax + 5f : targetLabel.rect.y;
				contentTop = marchTypeCon.rect.y + marchTypeCon.typeCon.rect.y + marchTypeCon.typeCon.rect.height + 10f;
				// the whole type list inside the con's group (its clicks are clipped to the con's rect)
				marchTypeCon.rect.height = marchTypeCon.typeCon.rect.yMax;
			}
			else
			{
				contentTop = targetLabel.rect.yMax + 10f;
			}
			title.txt = marchType == MarchType.MARCH_TYPE_RALLY_JOIN ? Datas.getArString("WarHall.Jion") : global::March.getMarchTypeString(marchType);
			boostItems = new List<string>();
			for (int i = 0; i < RESOURCE_TYPES; i++)
				resourceFields[i].txt = string.Empty;
			ReadKnights();
			ReadTroops();
			Refresh();
		}

		// A march type chosen in MarchTypeCon's list: the list shows it chosen, the troops and
		// boosts follow it.
		public void handleItemAction(string action, object param)
		{
			Hashtable chosen = param as Hashtable;
			if (action != "march_type_select" || chosen == null)
				return;
			marchType = _Global.INT32(chosen["type"]);
			rallyTime = _Global.INT32(chosen["rallyTime"]);
			typeParams["defaultSelectType"] = marchType == MarchType.MARCH_TYPE_RALLY_ATTACK ? rallyTime : marchType;
			marchTypeCon.show(typeParams);
			title.txt = global::March.getMarchTypeString(marchType);
			boostItems = new List<string>();
			ReadTroops();
			Refresh();
		}

		// A bookmark chosen for the march (BookmarkMenu in march mode): the target's X and Y fields.
		public override void setXY(string xStr, string yStr)
		{
			marchTypeCon.setXY(xStr, yStr);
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
				float y = troopsTop() + troops.Count * rowHeight();
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				l.rect = new Rect(30f, y, 380f, rowHeight());
				names.Add(l);
				minusButtons.Add(MakeButton(new Rect(420f, y, 70f, rowHeight() - 6f), "-", troops.Count, false));
				plusButtons.Add(MakeButton(new Rect(500f, y, 70f, rowHeight() - 6f), "+", troops.Count, true));
				troops.Add(t);
			}
			knightButton.rect.y = contentTop;
			knightButton.rect.width = marchTypeCon.isVisible() ? 300f : 540f;
			troopMaxLabel.rect = marchTypeCon.isVisible() ? new Rect(340f, contentTop, 230f, 50f) : new Rect(30f, contentTop + 55f, 540f, 36f);
			boosts.updateData(marchType);
			boosts.rect.y = troopsTop() + troops.Count * rowHeight() + 5f;
			troopMax = global::March.instance().getTroopMax(cityId, GearManager.Instance().GetKnight(KnightId), false);
		}

		// The troop lines start under the general's row, and under the resources for a Transport.
		private float troopsTop()
		{
			if (!marchTypeCon.isVisible())
				return contentTop + 95f;
			return contentTop + 55f + (marchType == MarchType.MARCH_TYPE_TRANSPORT ? resourceHeight() + 5f : 0f);
		}

		private float rowHeight()
		{
			return marchTypeCon.isVisible() ? COMPACT_ROW_HEIGHT : ROW_HEIGHT;
		}

		// The height of the resources' names and fields as the view lays them out.
		private float resourceHeight()
		{
			float h = 0f;
			for (int i = 0; i < RESOURCE_TYPES; i++)
				h = Math.Max(h, resourceFields[i].rect.yMax);
			return h;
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
			// no more than the march can take (March.getTroopMax) less the others chosen
			long room = Math.Max(0L, troopMax - (TotalChosen - t.selectNum));
			t.selectNum = Math.Min(Math.Min(t.owned, room), t.selectNum + step(t));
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
			troopMax = global::March.instance().getTroopMax(cityId, GearManager.Instance().GetKnight(KnightId), false);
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
			troopMaxLabel.txt = Datas.getArString("Common.Troops") + ": " + _Global.NumFormat(TotalChosen) + " / " + _Global.NumFormat(troopMax);
			marchButton.txt = Datas.getArString("Common.March") + " (" + _Global.NumFormat(TotalChosen) + ")" + (boostItems.Count > 0 ? " +" + boostItems.Count : string.Empty);
			marchButton.SetDisabled(TotalChosen <= 0 || sending);
		}

		// The target: the one the menu was opened for, else MarchTypeCon's X and Y fields.
		private void readTarget()
		{
			if (hasTarget || !marchTypeCon.isVisible())
				return;
			targetX = _Global.INT32(marchTypeCon.p_it_x.txt);
			targetY = _Global.INT32(marchTypeCon.p_it_y.txt);
		}

		// The game's checks before a march leaves (as the rally point's and the profile's March):
		// a free march slot, troops within what a march can take, a target on the map.
		private bool checkMarch()
		{
			if (!Attack.instance().checkOverMarch())
			{
				int maxMarchCount = Building.instance().getMaxMarchCount();
				if (maxMarchCount == 10 + global::Technology.instance().getTechAddMaxMarchCount())
					ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.MaxMarchLimit"));
				else
					ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.OverMarch"));
				return false;
			}
			if (TotalChosen > troopMax)
			{
				ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.OverTroops", new object[] { _Global.NumFormat(troopMax) }));
				return false;
			}
			readTarget();
			if (marchType != MarchType.MARCH_TYPE_PVE && marchType != MarchType.MARCH_TYPE_ALLIANCE_BOSS && (targetX < 1 || targetY < 1))
			{
				ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.NoTarget"));
				return false;
			}
			return true;
		}

		private void send()
		{
			if (TotalChosen <= 0 || sending || !checkMarch())
				return;
			sending = true;
			if (marchType == MarchType.MARCH_TYPE_PVE || marchType == MarchType.MARCH_TYPE_ALLIANCE_BOSS)
			{
				WWWForm form = new WWWForm();
				form.AddField("cid", cityId);
				form.AddField("kid", KnightId);
				for (int i = 0; i < troops.Count; i++)
				{
					if (troops[i].selectNum > 0)
						form.AddField("u" + troops[i].typeId, troops[i].selectNum.ToString());
				}
				Refresh();
				if (marchType == MarchType.MARCH_TYPE_ALLIANCE_BOSS)
					form.AddField("act", "march");
				PveController.instance().ReqPveMarch(marchType == MarchType.MARCH_TYPE_ALLIANCE_BOSS ? "allianceBoss.php" : "pveMarch.php", form, new Action<bool>(onPveSent));
				return;
			}
			Hashtable req = new Hashtable();
			req["cid"] = cityId.ToString();
			req["type"] = marchType.ToString();
			req["kid"] = KnightId.ToString();
			req["xcoord"] = targetX.ToString();
			req["ycoord"] = targetY.ToString();
			req["items"] = string.Join(",", boostItems.ToArray());
			if (marchType == MarchType.MARCH_TYPE_RALLY_ATTACK)
				req["rallyTime"] = rallyTime.ToString();
			if (marchType == MarchType.MARCH_TYPE_RALLY_JOIN)
				req["rallyId"] = rallyId.ToString();
			if (marchType == MarchType.MARCH_TYPE_TRANSPORT)
			{
				req["gold"] = load(0).ToString();
				for (int i = 1; i < RESOURCE_TYPES; i++)
					req["r" + i] = load(i).ToString();
			}
			for (int i = 0; i < troops.Count; i++)
			{
				if (troops[i].selectNum > 0)
					req["u" + troops[i].typeId] = troops[i].selectNum.ToString();
			}
			Refresh();
			global::March.instance().executeMarch(req, new global::CallableAction(new Action<object>(onSent)));
		}

		// The server took the march: it goes into the seed (March.addToSeed, with the troops it
		// took and the world boss it goes against) and the city's march list, its troops leave the
		// city, its general is out.
		private void onSent(object param)
		{
			HashObject result = param as HashObject;
			sending = false;
			if (result == null || result["march"] == null)
				return;
			HashObject march = result["march"];
			HashObject smObj = global::March.instance().addToSeed(_Global.GetString(result["marchId"]), _Global.INT64(result["initTS"]), _Global.INT64(result["eta"]),
				targetX.ToString(), targetY.ToString(), marchType.ToString(), KnightId.ToString(),
				_Global.GetString(march["toTileId"]), _Global.GetString(march["toTileType"]), _Global.GetString(march["toTileLevel"]), 0, _Global.INT32(march["marchStatus"]), _Global.INT32(march["rallyId"]), _Global.INT32(march["worldBossId"])) as HashObject;
			smObj["fromXCoord"] = march["fromXCoord"];
			smObj["fromYCoord"] = march["fromYCoord"];
			smObj["toPlayerId"] = march["toPlayerId"];
			smObj["knightName"] = march["knightName"];
			for (int i = 0; i < troops.Count; i++)
			{
				if (troops[i].selectNum > 0)
				{
					smObj["unit" + troops[i].typeId + "Count"] = new HashObject(troops[i].selectNum);
					Barracks.instance().addUnitsToSeed(troops[i].typeId, (int)(-troops[i].selectNum), cityId);
				}
			}
			Barracks.instance().UpadateAllTroop();
			// a Transport's load leaves the city with it
			if (marchType == MarchType.MARCH_TYPE_TRANSPORT)
			{
				for (int i = 0; i < RESOURCE_TYPES; i++)
				{
					if (load(i) > 0)
						Resource.instance().addToSeed(i, -load(i), cityId);
				}
				Resource.instance().UpdateRecInfo();
			}
			global::March.instance().addSeedMarchObj2Mgr(cityId, smObj);
			// a rally: its march follows the rally's messages from here
			if (marchType == MarchType.MARCH_TYPE_RALLY_ATTACK)
				RallyController.instance().getRallList();
			MenuMgr.getInstance().PopMenu("MarchMenu");
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.MarchSent"));
		}

		// The campaign march left (PveController put it into the seed with its troops) or was refused.
		private void onPveSent(bool ok)
		{
			sending = false;
			if (!ok)
			{
				Refresh();
				return;
			}
			Barracks.instance().UpadateAllTroop();
			MenuMgr.getInstance().PopMenu("MarchMenu");
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.MarchSent"));
		}

		public override void Update()
		{
			boosts.Update();
		}

		public override void DrawItem()
		{
			// a march the server refused: its message is up (the game's error dialog, which holds the
			// menus' updates), the menu may send again
			if (sending && ErrorMgr.instance().IsShow())
			{
				sending = false;
				Refresh();
			}
			targetLabel.Draw();
			if (marchTypeCon.isVisible())
				marchTypeCon.Draw();
			knightButton.Draw();
			troopMaxLabel.Draw();
			if (marchType == MarchType.MARCH_TYPE_TRANSPORT)
			{
				// the view's rects are below the general's row
				GUI.BeginGroup(new Rect(0f, contentTop + 55f, 640f, resourceHeight()));
				for (int i = 0; i < RESOURCE_TYPES; i++)
				{
					resourceLabels[i].Draw();
					resourceFields[i].Draw();
				}
				GUI.EndGroup();
			}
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

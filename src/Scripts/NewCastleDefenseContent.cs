/*
 * Shows the hide-troops panel for the current city and keeps it in step with the hide-troop data
 * from GameMain. SetData reads the city's cap, the limit-time table and, when present, the city's
 * running queue entry with its start and end times and per-unit counts. Update switches between an
 * idle layout (description and choose button) and an active layout (progress labels, countdown and
 * dismiss button), and requests a seed refresh that calls SetData once the end time passes. Init
 * has to run before SetData, because Init initializes the Item2Defend child that SetData then
 * shows and positions.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using KBN;

[Serializable]
	public class NewCastleDefenseContent : UIObject
	{
		public SimpleLabel bg_mid_label;
		public Label hideTroops_Title_Label;
		public Label hideTroops_Count_label;
		public Label hideTroops_Des_label;
		public Button hideTroops_rule_btn;
		public Button hideTroops_chosse_btn;
		public Button hideTroops_dimss_btn;
		public Label hideTroops_jidu_xia_label;
		public Label hideTroops_jidu_shang_label;
		public Label hideTroops_zi_di_label;
		private HashObject data;
		/// <summary>
		/// Set only when the current city has an entry in hideUnitQueue; Update uses it to pick the
		/// layout and clears it once the end time passes.
		/// </summary>
		private bool isHaveTroop;
		/// <summary>
		/// Cap read from data["limit"][cityId], shown after the slash in the count label and passed
		/// to the chooser as "count".
		/// </summary>
		private long limit;
		private HashObject troops;
		private long startTime;
		private long endTime;
		private long nowCount;
		/// <summary>
		/// Keys of hideTroopLimitTime, handed to the chooser menu both in its data table and
		/// through SetHideTroopNew.
		/// </summary>
		private object[] limitTime;
		private object[] troopCount;
		/// <summary>
		/// Per-unit map from the queue entry; each key with "u" removed parses as a troop id (for
		/// example "u5" gives 5) and each value is the hidden count.
		/// </summary>
		private object info;

		[UnityEngine.SerializeField]
		private Item2Defend itemToDefend;

		public NewCastleDefenseContent()
		{
		}

		public override Item2Defend ItemToDefend
		{
			get
			{
				return this.itemToDefend;
			}
		}

		/// <summary>
		/// Sets the localized texts and click handlers, then initializes the defend item so its
		/// help delegate is wired before SetData positions it.
		/// </summary>
		public override void Init()
		{
			hideTroops_Title_Label.txt = KBN.Datas.getArString("HideTroops.Text1");
			hideTroops_rule_btn.OnClick = new UIObject.OnClickDelegate(OpenRule);
			hideTroops_chosse_btn.txt = KBN.Datas.getArString("HideTroops.Text2");
			hideTroops_chosse_btn.OnClick = new UIObject.OnClickDelegate(OnChoose);
			hideTroops_dimss_btn.txt = KBN.Datas.getArString("HideTroops.Text3");
			hideTroops_dimss_btn.OnClick = new UIObject.OnClickDelegate(Dismiss);
			hideTroops_Des_label.txt = KBN.Datas.getArString("HideTroops.Text13");
			this.InitItemToDefend();
		}

		/// <summary>
		/// The count label starts as "0/limit" and is overwritten when the city has a queue entry:
		/// units of 30 and 20 with a limit of 100 give "50/100". isHaveTroop is reset first, so a
		/// city without an entry falls back to the idle layout.
		/// </summary>
		public override void SetData()
		{
			data = KBN.GameMain.singleton.GetHideTroopData();
			this.isHaveTroop = false;
			if (!RuntimeServices.EqualityOperator(data, null))
			{
				string text = GameMain.instance().getCurCityId().ToString();
				limit = KBN._Global.INT64(data["limit"][text]);
				limitTime = KBN._Global.GetObjectKeys(data["hideTroopLimitTime"]);
				troops = data["hideTroopLimitTime"];
				hideTroops_Count_label.txt = RuntimeServices.op_Addition("0/", limit);
				HashObject hashObject = data["hideUnitQueue"];
				// Requires the queue to exist, to have a non-empty string form, and to hold a key
				// for this city.
				if (!RuntimeServices.EqualityOperator(hashObject, null) && hashObject.ToString() != string.Empty && !RuntimeServices.EqualityOperator(hashObject[text], null))
				{
					isHaveTroop = true;
					var hashObject2 = data["hideUnitQueue"][text];
					startTime = KBN._Global.INT64(hashObject2["startTime"]);
					endTime = KBN._Global.INT64(hashObject2["endTime"]);
					info = hashObject2["data"];
					troopCount = KBN._Global.GetObjectValues(hashObject2["data"]);
					nowCount = GetAllTroops(troopCount);
					hideTroops_Count_label.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(nowCount, "/"), limit);
				}
			}
			SetDataForItemToDefend();
		}

		/// <summary>
		/// Adds each element after converting it with INT64; a null array gives 0.
		/// </summary>
		private long GetAllTroops(object[] h)
		{
			long num = 0L;
			if (!RuntimeServices.EqualityOperator(h, null))
			{
				for (int i = 0; i < UnityScript.Lang.Extensions.get_length(h); i++)
				{
					num += KBN._Global.INT64(h[i]);
				}
			}
			return num;
		}

		/// <summary>
		/// Builds the dismiss menu's data from info: each troop id that Barracks knows gets its
		/// owned count set to the hidden amount, and unknown ids are skipped. "time" is the
		/// remaining duration, endTime minus now.
		/// </summary>
		private void Dismiss()
		{
			if (!RuntimeServices.EqualityOperator(info, null))
			{
				string[] objectKeys = KBN._Global.GetObjectKeys(info);
				object[] objectValues = KBN._Global.GetObjectValues(info);
				UnityScript.Lang.Array array = new UnityScript.Lang.Array();
				for (int i = 0; i < UnityScript.Lang.Extensions.get_length(objectKeys); i++)
				{
					int troopId = KBN._Global.INT32(objectKeys[i].Replace("u", string.Empty));
					KBN.BarracksBase.TroopInfo troopInfo = Barracks.instance().GetTroopInfo(troopId);
					if (!RuntimeServices.EqualityOperator(troopInfo, null))
					{
						troopInfo.owned = KBN._Global.INT32(objectValues[i]);
						array.Push(troopInfo);
					}
				}
				long now = KBN.GameMain.unixtime();
				Hashtable data = new Hashtable
				{
					{
						"size",
						RuntimeServices.op_Addition(RuntimeServices.op_Addition(nowCount, "/"), limit)
					},
					{
						"time",
						KBN._Global.timeFormatShortStrNotNull(endTime - now, true)
					},
					{
						"troopInfos",
						array
					}
				};
				MenuMgr.getInstance().PushMenu("HideTroopDimissMenu", data, "trans_zoomComp");
			}
		}

		/// <summary>
		/// Controls are drawn in this order, so later ones, ending with the defend item, are
		/// painted over earlier ones.
		/// </summary>
		public override int Draw()
		{
			bg_mid_label.Draw();
			hideTroops_Title_Label.Draw();
			hideTroops_Count_label.Draw();
			hideTroops_Des_label.Draw();
			hideTroops_rule_btn.Draw();
			hideTroops_chosse_btn.Draw();
			hideTroops_jidu_xia_label.Draw();
			hideTroops_jidu_shang_label.Draw();
			hideTroops_zi_di_label.Draw();
			hideTroops_dimss_btn.Draw();
			itemToDefend.Draw();
			return 0;
		}

		public override void Update()
		{
			if (this.isHaveTroop)
			{
				long num = KBN.GameMain.unixtime();
				this.hideTroops_jidu_shang_label.SetVisible(true);
				this.hideTroops_jidu_xia_label.SetVisible(true);
				// The progress width scales 510 by the elapsed fraction: start 1000, end 2000 and
				// now 1500 give 510 * 500 / 1000 = 255.
				this.hideTroops_jidu_shang_label.rect.width = (float)(510L * (num - startTime) / (endTime - startTime));
				this.hideTroops_zi_di_label.SetVisible(true);
				if (num < endTime)
				{
					hideTroops_zi_di_label.txt = RuntimeServices.op_Addition(KBN.Datas.getArString("HideTroops.Text10"), KBN._Global.timeFormatShortStrNotNull(endTime - num, true));
				}
				else
				{
					// Clearing the flag before the refresh request keeps later frames from sending
					// the request again while the reply is pending.
					this.isHaveTroop = false;
					UpdateSeed.instance().update_seed_ajax(true, new UpdateSeed.UpdateSeedCallback(SetData));
				}
				this.hideTroops_Des_label.SetVisible(false);
				this.hideTroops_chosse_btn.SetVisible(false);
				this.hideTroops_dimss_btn.SetVisible(true);
				return;
			}
			this.hideTroops_jidu_shang_label.SetVisible(false);
			this.hideTroops_jidu_xia_label.SetVisible(false);
			this.hideTroops_zi_di_label.SetVisible(false);
			this.hideTroops_Des_label.SetVisible(true);
			this.hideTroops_chosse_btn.SetVisible(true);
			this.hideTroops_dimss_btn.SetVisible(false);
		}

		/// <summary>
		/// "HideTroopInfo" refreshes the seed and then rebuilds the dismiss menu, "DismissTroop"
		/// reopens the chooser, and every other type is ignored.
		/// </summary>
		public override void HandleNotification(string type, object body)
		{
			string a;
			if ((a = type) != null)
			{
				if (!(a == "HideTroopInfo"))
				{
					if (a == "DismissTroop")
					{
						this.OnChoose();
						return;
					}
					return;
				}
				else
				{
					UpdateSeed.instance().update_seed_ajax(true, new UpdateSeed.UpdateSeedCallback(this.hidetroopBack));
					return;
				}
			}
		}

		/// <summary>
		/// Runs after a seed refresh. SetData goes first so that info, nowCount and endTime are
		/// current, and then the already open dismiss menu is given rebuilt data through OnPush
		/// instead of a new push.
		/// </summary>
		private void hidetroopBack()
		{
			this.SetData();
			Menu menu = MenuMgr.getInstance().getMenu("HideTroopDimissMenu");
			if (menu != null && !RuntimeServices.EqualityOperator(info, null))
			{
				string[] objectKeys = KBN._Global.GetObjectKeys(info);
				object[] objectValues = KBN._Global.GetObjectValues(info);
				UnityScript.Lang.Array array = new UnityScript.Lang.Array();
				for (int i = 0; i < UnityScript.Lang.Extensions.get_length(objectKeys); i++)
				{
					int troopId = KBN._Global.INT32(objectKeys[i].Replace("u", string.Empty));
					KBN.BarracksBase.TroopInfo troopInfo = Barracks.instance().GetTroopInfo(troopId);
					if (!RuntimeServices.EqualityOperator(troopInfo, null))
					{
						troopInfo.owned = KBN._Global.INT32(objectValues[i]);
						array.Push(troopInfo);
					}
				}
				long now = KBN.GameMain.unixtime();
				Hashtable hashtable = new Hashtable
				{
					{
						"size",
						RuntimeServices.op_Addition(RuntimeServices.op_Addition(nowCount, "/"), limit)
					},
					{
						"time",
						KBN._Global.timeFormatShortStrNotNull(endTime - now, true)
					},
					{
						"troopInfos",
						array
					}
				};
				(menu as HideTroopDimissMenu).OnPush(hashtable);
			}
		}

		public override void Clear()
		{
		}

		public override void OpenRule()
		{
			InGameHelpSetting inGameHelpSetting = new InGameHelpSetting();
			inGameHelpSetting.type = "one_context";
			inGameHelpSetting.key = KBN.Datas.getArString("HideTroops.Text5");
			inGameHelpSetting.name = KBN.Datas.getArString("HideTroops.Text4");
			MenuMgr.getInstance().PushMenu("InGameHelp", inGameHelpSetting, "trans_horiz");
		}

		/// <summary>
		/// Pushes the chooser with the cap, the limit-time keys and the table, then passes the keys
		/// again through SetHideTroopNew when the chooser is the current menu.
		/// </summary>
		public override void OnChoose()
		{
			Hashtable data = new Hashtable
			{
				{
					"count",
					limit
				},
				{
					"hideTroop",
					limitTime
				},
				{
					"troops",
					troops
				}
			};
			MenuMgr.getInstance().PushMenu("ChooseDefenseTroopsPopMenu", data, "trans_zoomComp");
			ChooseDefenseTroopsPopMenu chooseDefenseTroopsPopMenu = MenuMgr.getInstance().GetCurMenu() as ChooseDefenseTroopsPopMenu;
			if (chooseDefenseTroopsPopMenu != null)
			{
				chooseDefenseTroopsPopMenu.SetHideTroopNew(limitTime);
			}
		}

		/// <summary>
		/// A positive id from the server settings shows the item 108 units below the dismiss
		/// button; otherwise the item is hidden.
		/// </summary>
		private void SetDataForItemToDefend()
		{
			int itemToDefendId = ServerSettingUtils.GetItemToDefendId();
			if (itemToDefendId > 0)
			{
				this.itemToDefend.SetVisible(true);
				this.itemToDefend.SetItemId(itemToDefendId);
				this.itemToDefend.rect.y = this.hideTroops_dimss_btn.rect.y + 108f;
				return;
			}
			this.itemToDefend.SetVisible(false);
		}

		private void InitItemToDefend()
		{
			this.itemToDefend.Init();
			this.itemToDefend.OnHelpButtonDelegate = new System.Action(OpenInGameHelp);
		}

		/// <summary>
		/// Help is opened through the NewCastleMenu, and nothing happens when that menu is not
		/// open.
		/// </summary>
		private void OpenInGameHelp()
		{
			NewCastleMenu newCastleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
			if (newCastleMenu == null)
			{
				return;
			}
			newCastleMenu.OpenInGameHelp();
		}
	}

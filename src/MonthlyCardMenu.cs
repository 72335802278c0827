/*
 * Displays the player's monthly card and lets them collect its reward. OnPush reads the card from
 * the game singleton and fills the labels, icon and item list, showing the collect button only
 * while the reward is unreceived. The collect click sends a network request. Its success callback
 * adds the returned items to inventory, refreshes the seed and hides the button. An
 * UpdateMonthlyCard notification reruns OnPush.
 */
using System;
using System.Collections.Generic;
using KBN;
using UnityEngine;

[System.Serializable]
	public class MonthlyCardMenu : PopMenu
	{
		public Label line;
		public Label monthlyName;
		public Label day;
		public Label icon;
		public Button lingquBtn;
		public Label bg;
		public ScrollList itemList;
		public NewSubItem subItem;
		public Button btnInfo;
		
		/// <summary>
		/// Read from the card's isReceive flag; while it is true, Lingqu sends no request.
		/// </summary>
		private bool isLingqu;
		

		public override void Init()
		{
			base.Init();
			line.Init();
			bg.Init();
			monthlyName.Init();
			day.Init();
			icon.Init();
			itemList.Init(subItem);
			lingquBtn.Init();
			lingquBtn.OnClick=new Action(Lingqu);
			btnInfo.Init();
			btnInfo.OnClick = new Action(HelpInfo);
			
			title.txt = Datas.getArString("Common.MonthlyCard");
		}
		
		public override void OnPush(object param)
		{
			HashObject monthly=GameMain.singleton.GetMonthlyCard();
			// With no card, the list is emptied and the button hidden, while the other labels keep
			// what they last showed.
			if(monthly==null)
			{
				itemList.Clear();
				lingquBtn.SetVisible(false);
				return;
			}
			base.OnPush(monthly);
			itemList.ClearData2();
			isLingqu=KBN._Global.GetBoolean(monthly["isReceive"]);
			lingquBtn.txt = Datas.getArString("Monthlypack.Collect");
			lingquBtn.SetVisible(!isLingqu);
			int icon_idx = KBN._Global.INT32(monthly["chestId"]);
			// A chestName of Gold on day 3 reads Gold(Day3).
			monthlyName.txt = monthly["chestName"].Value+"(Day"+KBN._Global.INT32(monthly["day"].Value)+")";
			day.txt = monthly["chestDesc"].Value as string;
			icon.tile=TextureMgr.instance().LoadTileOfItem(icon_idx);
			List<InventoryInfo> items = KBN._Global.GetItems(monthly["subItems"] as HashObject);
			// An empty item list skips SetData, so the list stays as ClearData2 left it.
			if(items.Count>0){
				itemList.SetData(items.ToArray());
				itemList.ResetPos();
			}
		}
		
		public override void Lingqu()
		{
			if(!isLingqu){
			UnityNet.getMonthlyCardReward(
				new Action<HashObject>(okFun), null
				);
			}
		}
		
		public override void HelpInfo()
		{
			MenuMgr.getInstance().PushMenu("MonthlyCardHelpMenu", null, "trans_zoomComp");
		}
		
		public override void handleNotification(string type, System.Object body)
		{
			switch (type)
        	{
			case "UpdateMonthlyCard":
				OnPush(null);
				break;
			}
		}
		
		public override void okFun(HashObject result)
		{
			if(KBN._Global.GetBoolean(result["ok"]))
			{
				var subItems = result["subItems"];
				var keys = KBN._Global.GetObjectKeys(subItems);
				// subItems maps item-id keys to counts. Each pair is added to local inventory, so
				// a key of 1001 with value 5 adds five of item 1001.
				for (int i = 0; i < keys.Length; i++)
				{
					var itemId = KBN._Global.INT32(keys[i]);
					var count = KBN._Global.INT32(subItems[keys[i]]);
					MyItems.instance().AddItem(itemId, count);
				}
				
				UpdateSeed.instance().update_seed_ajax(true, null);
				lingquBtn.SetVisible(false);
			}
		}
		
		public override void DrawItem()
		{
			line.Draw();
			bg.Draw();
			monthlyName.Draw();
			day.Draw();
			icon.Draw();
			lingquBtn.Draw();
			btnInfo.Draw();
			itemList.Draw();
		}
		
		public override void Update()
		{
			itemList.Update();
		}
		public override void OnPopOver()
		{
			itemList.Clear();
		}
	}

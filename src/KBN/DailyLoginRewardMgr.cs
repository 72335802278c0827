/*
 * Keeps the month's daily login reward cells, the claimed days and today's day of the month in one
 * lazily made instance. InitDataFromGetSeed builds the cell table, UpdateBySeed replaces the
 * claimed list and UpdateLogin records today's place; AllClaimed and HasClaimedOnDay read these
 * together. ClaimReward posts one day to the server and, on success, records the claim, adds the
 * items to the inventory and tells the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The month's daily login rewards. The seed gives the cells, their layout and what is claimed:
	//   seed["dailyLoginReward"] = { month, cols, days: [ { itemId, itemCnt, special } ], claimed: [ day, ... ] }
	// and sign-up gives today's place (loginTime: { dayInMonth, firstTimeToday, autoPopup }).
	public class DailyLoginRewardMgr
	{
		private static DailyLoginRewardMgr instance;

		/// <summary>
		/// An empty table with one column stands until the seed arrives, so Data and AllClaimed
		/// work before InitDataFromGetSeed.
		/// </summary>
		private DailyLoginRewardData data = new DailyLoginRewardData(new DailyLoginRewardData.CellData[0], 1, 1);
		private List<int> claimedDays = new List<int>();
		private int loginDayCnt;
		private bool firstLoginToday;

		/// <summary>
		/// Set by UpdateLogin: true only on the first login of the day when the server also asks
		/// for the automatic popup.
		/// </summary>
		public bool HasNotOpenedUI;

		public static DailyLoginRewardMgr Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DailyLoginRewardMgr();
				}
				return instance;
			}
		}

		/// <summary>
		/// The next Instance call makes a fresh manager with no cells, no claims and day count 0.
		/// </summary>
		public static void ClearInstance()
		{
			instance = null;
		}

		public DailyLoginRewardData Data
		{
			get
			{
				return data;
			}
		}

		public int LoginDayCnt
		{
			get
			{
				return loginDayCnt;
			}
		}

		public bool FirstLoginToday
		{
			get
			{
				return firstLoginToday;
			}
		}

		public bool AllClaimed
		{
			get
			{
				// Only days up to today and up to the cell count are checked: with loginDayCnt 5,
				// 31 cells and claims {1, 2, 3, 5}, day 4 is missing and the result is false. With
				// day count 0 or no cells the loop never runs and the result is true.
				for (int day = 1; day <= loginDayCnt && day <= data.Length; day++)
				{
					if (!HasClaimedOnDay(day))
					{
						return false;
					}
				}
				return true;
			}
		}

		public void UpdateLogin(int dayInMonth, bool firstTimeToday, bool autoPopup)
		{
			loginDayCnt = dayInMonth;
			firstLoginToday = firstTimeToday;
			HasNotOpenedUI = firstTimeToday && autoPopup;
		}

		// The cells of the month.
		public void InitDataFromGetSeed(HashObject seed)
		{
			HashObject reward = seed == null ? null : seed["dailyLoginReward"];
			// A seed without the reward or its days leaves the earlier cells in place.
			if (reward == null || reward["days"] == null)
			{
				return;
			}
			object[] days = _Global.GetObjectValues(reward["days"]);
			DailyLoginRewardData.CellData[] cells = new DailyLoginRewardData.CellData[days.Length];
			for (int i = 0; i < days.Length; i++)
			{
				// Each entry must be a table; its fields are read without a null check.
				HashObject d = days[i] as HashObject;
				DailyLoginRewardData.CellData cell = new DailyLoginRewardData.CellData();
				cell.ItemId = _Global.INT32(d["itemId"]);
				cell.ItemCnt = _Global.INT32(d["itemCnt"]);
				cell.Special = _Global.GetBoolean(d["special"]);
				cells[i] = cell;
			}
			// A cols value of 0 or less becomes one column in DailyLoginRewardData.
			data = new DailyLoginRewardData(cells, _Global.INT32(reward["cols"]), _Global.INT32(reward["month"]));
		}

		// The claimed days (seed or seed update).
		public void UpdateBySeed(HashObject seed)
		{
			HashObject reward = seed == null ? null : seed["dailyLoginReward"];
			if (reward == null || reward["claimed"] == null)
			{
				return;
			}
			// The claimed list is replaced, not merged; a seed without "claimed" leaves it
			// untouched.
			claimedDays.Clear();
			object[] days = _Global.GetObjectValues(reward["claimed"]);
			for (int i = 0; i < days.Length; i++)
			{
				claimedDays.Add(_Global.INT32(days[i]));
			}
		}

		public bool HasClaimedOnDay(int day)
		{
			return claimedDays.Contains(day);
		}

		// Claims a day's cell (dailyLoginReward.php, field day): the server gives the cell's items; the open
		// menu hears DailyLoginRewardClaimSuccess (itemId, itemCnt, day) or DailyLoginRewardClaimFailure (errMsg).
		public void ClaimReward(int day)
		{
			WWWForm form = new WWWForm();
			form.AddField("day", day);
			UnityNet.shortRequest("dailyLoginReward.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The check keeps the day from being listed twice if the same day succeeds again.
				if (!claimedDays.Contains(day))
				{
					claimedDays.Add(day);
				}
				int itemId = _Global.INT32(result["itemId"]);
				int itemCnt = _Global.INT32(result["itemCnt"]);
				// Items go to the inventory only when both id and count are positive, but the
				// success notice is sent in every case.
				if (itemId > 0 && itemCnt > 0)
				{
					MyItems.instance().AddItem(itemId, itemCnt);
				}
				Hashtable notification = new Hashtable();
				notification["itemId"] = itemId;
				notification["itemCnt"] = itemCnt;
				notification["day"] = day;
				MenuMgr.getInstance().sendNotification("DailyLoginRewardClaimSuccess", notification);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				Hashtable notification = new Hashtable();
				// The menu receives the localized error text built from the error code and the
				// server message.
				notification["errMsg"] = UnityNet.localError(errorCode, msg, null);
				MenuMgr.getInstance().sendNotification("DailyLoginRewardClaimFailure", notification);
			}));
		}
	}
}

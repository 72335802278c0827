/*
 * Holds one timed queue entry's timing, alliance-help and display state. The constructor runs the
 * virtual Init to reset every field; mergeDataFrom then keeps the server record as rawData, reads
 * id, level and the times from it, and derives needed and timeRemaining. The get* accessors read
 * rawData, which setUnitCount and setUnitReturn also write. Virtual members give base defaults (no
 * heal, no units, endTime as both arrival and return) that subclasses can replace.
 */
using System;
using System.Collections.Generic;

namespace KBN
{
	// One timed entry of a city queue (building, research, training, march, healing, ...):
	// what it is, when it started and ends, and how the progress bar shows it.
	[Serializable]
	public class QueueItem
	{
		public int id;
		public int level;
		public int cityId;
		public int itemType;
		public QueueType classType;
		public string itemName = "";

		public long startTime;
		public long endTime;
		public long timeRemaining;
		public long needed;

		public int help_cur;
		public int help_max;
		public bool helpNeedCheck = true;
		protected bool helpRequested;
		public string customKey = "";

		public string titleStr = "";
		public string btnStr = "";
		public string btnAction = "";
		public string extraBtnStr = "";
		public string extraBtnAction = "";
		public bool showTime = true;
		public bool showSpeedUp = true;
		public bool showExtraButton;

		public HashObject rawData;
		private HashObject marchInfo;

		// Entries set themselves up in Init() (e.g. their classType) when made.
		public QueueItem()
		{
			// Init is virtual, so a subclass override runs here, before the subclass constructor
			// body, and cannot rely on anything that body sets.
			Init();
		}

		public virtual void Init()
		{
			id = 0;
			level = 0;
			startTime = 0;
			endTime = 0;
			timeRemaining = 0;
			needed = 0;
			help_cur = 0;
			help_max = 0;
			helpRequested = false;
			helpNeedCheck = true;
			customKey = "";
			titleStr = "";
			btnStr = "";
			btnAction = "";
			extraBtnStr = "";
			extraBtnAction = "";
			showTime = true;
			showSpeedUp = true;
			showExtraButton = false;
			rawData = null;
		}

		// Takes the entry's fields from its server record.
		public virtual void mergeDataFrom(HashObject src)
		{
			rawData = src;
			if (src == null)
			{
				return;
			}
			if (src["id"] != null)
			{
				id = _Global.INT32(src["id"]);
			}
			if (src["level"] != null)
			{
				level = _Global.INT32(src["level"]);
			}
			if (src["startTime"] != null)
			{
				startTime = _Global.parseTime(src["startTime"]);
			}
			if (src["endTime"] != null)
			{
				endTime = _Global.parseTime(src["endTime"]);
			}
			// Uses whichever times are current, so a record missing one key mixes it with the old
			// value; e.g. start 1000 and end 1600 give needed 600.
			needed = endTime - startTime;
			calcRemainingTime();
		}

		public virtual void calcRemainingTime()
		{
			// Only refreshed when called, not by itself; e.g. endTime 1600 at clock 1700 gives
			// -100, clamped to 0, so willBeRemoveFromBar turns true.
			timeRemaining = endTime - GameMain.unixtime();
			if (timeRemaining < 0)
			{
				timeRemaining = 0;
			}
		}

		// A speed-up moved the end of this entry.
		public virtual void speed2EndTime(long neweta)
		{
			endTime = neweta;
			calcRemainingTime();
		}

		public virtual void changeToReturing()
		{
			calcRemainingTime();
		}

		public virtual long GetDestinationUnixTime()
		{
			return endTime;
		}

		public virtual long GetReturnUnixTime()
		{
			return endTime;
		}

		public virtual void setUnitCount(string uid, int intV)
		{
			if (rawData == null)
			{
				rawData = new HashObject();
			}
			// The key joins the uid into the name, e.g. uid "5" gives "unit5Count", which getInt
			// and getValue read back.
			rawData["unit" + uid + "Count"] = new HashObject(intV);
		}

		public virtual void setUnitReturn(string uid, int intV)
		{
			if (rawData == null)
			{
				rawData = new HashObject();
			}
			rawData["unit" + uid + "Return"] = new HashObject(intV);
		}

		public virtual HashObject c_marchInfo
		{
			get
			{
				return marchInfo;
			}
			set
			{
				marchInfo = value;
			}
		}

		public virtual bool willBeRemoveFromBar
		{
			get
			{
				return timeRemaining <= 0;
			}
		}

		public virtual int TotalHeal
		{
			get
			{
				return 0;
			}
		}

		public virtual IEnumerable<KeyValuePair<int, int>> UnitData
		{
			get
			{
				return new List<KeyValuePair<int, int>>();
			}
		}

		// Alliance help: one request per entry, while helpers are still wanted.
		public bool canUseHelp()
		{
			return !helpRequested && help_cur < help_max && timeRemaining > 0;
		}

		public void helpSended()
		{
			// Once set, canUseHelp stays false until Init runs again, as nothing else here clears
			// helpRequested.
			helpRequested = true;
			helpNeedCheck = true;
		}

		public object getValue(string key)
		{
			if (rawData == null || rawData[key] == null)
			{
				return null;
			}
			return rawData[key].Value;
		}

		public int getInt(string key)
		{
			return rawData == null ? 0 : _Global.INT32(rawData[key]);
		}

		public long getLong(string key)
		{
			return rawData == null ? 0 : _Global.INT64(rawData[key]);
		}

		public string getString(string key)
		{
			object v = getValue(key);
			// A missing record or key comes back as an empty string, not null.
			return v == null ? "" : v.ToString();
		}

		public override string ToString()
		{
			return "QueueItem: id=" + id + ", level=" + level + ", classType=" + classType + ", endTime=" + endTime;
		}
	}
}

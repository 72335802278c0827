/*
 * Works out and applies speed-ups for timed player actions, either by using a single hourglass
 * item or by paying gems for a bundle of items. A lazily created singleton keeps the game-state
 * tree passed to init, and the server callbacks write finished or shortened timers into it. For
 * gem purchases, getTotalItemArray splits the remaining time into item counts. getTotalGemCost
 * prices those counts and getItemListString turns them into the id list that useInstantSpeedUp
 * sends. apply sends a request to use one item and then shifts the local queue times when the
 * server replies. The technology tree uses its own item ids and minute tables.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class SpeedUp
{
	/// <summary>
	/// Created by instance() and set back to null by the restart callback registered there, so the
	/// next instance() call builds a fresh object.
	/// </summary>
	[NonSerialized]
	private static SpeedUp singleton;

	/// <summary>
	/// Action type codes compared against typeId in useInstantSpeedUp and apply, and sent to the
	/// server in the request arguments.
	/// </summary>
	[NonSerialized]
	public static int PLAYER_ACTION_CONSTRUCT = 1;

	[NonSerialized]
	public static int PLAYER_ACTION_ATTACK = 2;

	[NonSerialized]
	public static int PLAYER_ACTION_RESEARCH = 3;

	[NonSerialized]
	public static int PLAYER_ACTION_TRAIN = 4;

	[NonSerialized]
	public static int PLAYER_ACTION_TRADE = 5;

	[NonSerialized]
	public static int PLAYER_ACTION_MESSAGE = 6;

	[NonSerialized]
	public static int PLAYER_ACTION_USE_ITEM = 7;

	[NonSerialized]
	public static int PLAYER_ACTION_FORTIFY = 9;

	[NonSerialized]
	public static int PLAYER_ACTION_MARCH = 10;

	[NonSerialized]
	public static int PLAYER_ACTION_SCOUT = 11;

	[NonSerialized]
	public static int PLAYER_ACTION_WILDER = 13;

	[NonSerialized]
	public static int PLAYER_ACTION_HEAL = 14;

	[NonSerialized]
	public static int PLAYER_ACTION_PVE = 15;

	[NonSerialized]
	public static int PLAYER_ACTION_HERO = 16;

	[NonSerialized]
	public static int PLAYER_ACTION_SELECTIVE_DEFENSE = 17;

	[NonSerialized]
	public static int PLAYER_ACTION_TECHNOLOGYTREE = 18;

	[NonSerialized]
	public static int PLAYER_ACTION_RALLY = 19;

	[NonSerialized]
	public static int PLAYER_ACTION_WORLDBOSS = 20;

	/// <summary>
	/// Hourglass slots 1..7 use their slot number as item id; getTotalGemCost switches to offset
	/// ids from this index on.
	/// </summary>
	[NonSerialized]
	public static int BASEITEM_NUM = 7;

	/// <summary>
	/// Offset for slots above 7: slot s maps to item id s + 89, so slots 8, 9 and 10 become 97, 98
	/// and 99, and getClosestItem subtracts it to go back.
	/// </summary>
	[NonSerialized]
	public static int STANDERDITEM_COMP_CODE = 89;

	/// <summary>
	/// Both collect-march codes are handled together with PLAYER_ACTION_MARCH in useInstantSpeedUp
	/// and apply.
	/// </summary>
	[NonSerialized]
	public static int PLAYER_ACTION_COLLECTMARCH = 90;

	[NonSerialized]
	public static int RLAYER_ACTION_COLLECT_RESOURCE_MARCH = 100;

	/// <summary>
	/// Game-state tree supplied by init; callbacks write queue, march and wilderness fields into
	/// it, so init must run before any speed-up completes.
	/// </summary>
	private HashObject seed;

	/// <summary>
	/// Backing field for CanClickSpeedUpItem; nothing else in this class reads it.
	/// </summary>
	private bool m_bCanClickSpeedUpItem;

	/// <summary>
	/// Minutes removed by hourglass slots 1..10, indexed by slot - 1; apply multiplies by 60 to get
	/// seconds.
	/// </summary>
	public int[] hourGlassTimes = new int[10]
	{
		1,
		15,
		60,
		150,
		480,
		900,
		1440,
		4320,
		10080,
		144000
	};

	/// <summary>
	/// Slot item id to availability flag, rebuilt by resetItemsInShop and read by getClosestItem.
	/// </summary>
	public Hashtable itemsInShop = new Hashtable();

	/// <summary>
	/// Minute band edges: band i covers [array[i-1], array[i]), so 100 minutes falls in band 3,
	/// [30, 120).
	/// </summary>
	public int[] techTimeReductionArray = new int[11]
	{
		0,
		5,
		30,
		120,
		360,
		690,
		1200,
		3900,
		9600,
		100000,
		525600
	};

	/// <summary>
	/// Technology-tree item ids, parallel to hourGlassTimesArray by index.
	/// </summary>
	public int[] techSpeedUpItems = new int[8] { 4301, 4302, 4303, 4304, 4305, 4306, 4307, 4308 };

	/// <summary>
	/// Minutes removed by each technology-tree item; these match the first eight hourGlassTimes
	/// entries.
	/// </summary>
	public int[] hourGlassTimesArray = new int[8] { 1, 15, 60, 150, 480, 900, 1440, 4320 };

	/// <summary>
	/// Lazily builds the shared instance and registers a restart hook that drops it, so after a
	/// restart the new instance needs init again.
	/// </summary>
	public static SpeedUp instance()
	{
		if (singleton == null)
		{
			singleton = new SpeedUp();
			var temp = GameMain.instance();
			temp.resgisterRestartFunc(new Func<object>(delegate
			{
				singleton = null;
				return (object)null;
			}));
		}
		return singleton;
	}

	/// <summary>
	/// Stores the tree that the callbacks in useInstantSpeedUp and apply later change.
	/// </summary>
	public virtual void init(HashObject sd)
	{
		seed = sd;
	}

	/// <summary>
	/// A missing "GemsCost" preference and a stored 0 both read as false; any other stored value
	/// reads as true.
	/// </summary>
	public virtual bool GetSpeedUpIsOpenHint()
	{
		if (PlayerPrefs.HasKey("GemsCost"))
		{
			int num = PlayerPrefs.GetInt("GemsCost");
			return num != 0;
		}
		return false;
	}

	/// <summary>
	/// Persists the flag as 1 or 0 under the key that GetSpeedUpIsOpenHint reads.
	/// </summary>
	public virtual void SetSpeedUpIsOpenHint(bool open)
	{
		if (open)
		{
			PlayerPrefs.SetInt("GemsCost", 1);
		}
		else
		{
			PlayerPrefs.SetInt("GemsCost", 0);
		}
	}

	/// <summary>
	/// Rebuilds availability for all ten slots by asking the shop about category 2, so any stale
	/// entries are discarded.
	/// </summary>
	public virtual void resetItemsInShop()
	{
		itemsInShop.Clear();
		for (int i = 0; i < 10; i++)
		{
			// Loop index 0..6 gives ids 1..7, and index 7..9 gives 7 + 1 + 89 = 97 up to 99.
			int num = ((i >= 7) ? (i + 1 + STANDERDITEM_COMP_CODE) : (i + 1));
			if (!Shop.instance().itemExistInShop(2, num))
			{
				itemsInShop[num] = false;
			}
			else
			{
				itemsInShop[num] = true;
			}
		}
	}

	/// <summary>
	/// Maps an item id to its slot (97 becomes 8), then walks down from the next lower slot and
	/// returns the first slot marked available. The result is a slot number, not an item id, and 0
	/// when none is found. It relies on itemsInShop having been filled first.
	/// </summary>
	public virtual int getClosestItem(int itemId)
	{
		int num = ((itemId <= 7) ? itemId : (itemId - STANDERDITEM_COMP_CODE));
		for (int i = num - 1; i >= 1; i--)
		{
			int num2 = ((i <= 7) ? i : (i + STANDERDITEM_COMP_CODE));
			// A slot missing from the table gives null, which fails this comparison and counts as
			// unavailable.
			if (RuntimeServices.EqualityOperator(itemsInShop[num2], true))
			{
				if (num2 > 7)
				{
					num2 -= STANDERDITEM_COMP_CODE;
				}
				return num2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Greedily splits timeLeft seconds into per-slot item counts, indexed by slot - 1. Each pass
	/// finds the band holding the remaining minutes, uses that slot's item and subtracts its
	/// minutes until nothing is left. Example: 100 minutes falls in band [30, 120), so a 60-minute
	/// slot-3 item leaves 40. That lands in the same band again and leaves -20, so the result is
	/// two slot-3 items.
	/// </summary>
	public virtual int[] getTotalItemArray(int timeLeft)
	{
		// Refreshes availability first, because getClosestItem below reads itemsInShop.
		resetItemsInShop();
		int[] array = new int[10];
		int[] array2 = new int[11]
		{
			0,
			5,
			30,
			120,
			360,
			690,
			1200,
			3900,
			9600,
			100000,
			525600
		};
		float num = (float)timeLeft / 60f;
		while (num > 0f)
		{
			for (int i = 1; i < Extensions.get_length(array2); i++)
			{
				if (!(num < (float)array2[i - 1]) && !(num >= (float)array2[i]))
				{
					int closestItem = i;
					// Shop availability only counts once the tutorial manager reports it finished;
					// before that, the band's own slot is always used.
					if (FTEMgr.getInstance().isFinished)
					{
						int num2 = ((i <= 7) ? i : (i + STANDERDITEM_COMP_CODE));
						if (!Shop.instance().itemExistInShop(2, num2))
						{
							closestItem = getClosestItem(num2);
						}
					}
					// Keeps the slot inside hourGlassTimes; when getClosestItem finds nothing it
					// returns 0, and this turns it into slot 1.
					if (closestItem >= Extensions.get_length(array2))
					{
						closestItem = 7;
					}
					if (closestItem < 1)
					{
						closestItem = 1;
					}
					num -= (float)hourGlassTimes[closestItem - 1];
					array[closestItem - 1]++;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Multiplies each slot count by its item price from the item list. Index i below 7 reads key
	/// "i"+(i+1), and higher indexes read "i"+(i+90), so index 7 reads "i97", matching
	/// resetItemsInShop's ids.
	/// </summary>
	public virtual int getTotalGemCost(int timeLeft)
	{
		int num = 0;
		Array array = (Array)(System.Array)getTotalItemArray(timeLeft);
		HashObject hashObject = Datas.instance().itemlist();
		for (int i = 0; i < array.length; i++)
		{
			num = ((i >= BASEITEM_NUM) ? (num + _Global.INT32(hashObject[RuntimeServices.op_Addition("i", i + 90)]["price"]) * _Global.INT32(array[i])) : (num + _Global.INT32(hashObject[RuntimeServices.op_Addition("i", i + 1)]["price"]) * _Global.INT32(array[i])));
		}
		return num;
	}

	/// <summary>
	/// Each entry of the tech list is one item, so prices are summed without counts; ids with no
	/// item entry or no price add nothing.
	/// </summary>
	public virtual int getTechGemCost(int timeLeft)
	{
		int num = 0;
		HashObject hashObject = Datas.instance().itemlist();
		Array techItemArray = getTechItemArray(timeLeft);
		for (int i = 0; i < techItemArray.length; i++)
		{
			int num2 = RuntimeServices.UnboxInt32(techItemArray[i]);
			if (!RuntimeServices.EqualityOperator(hashObject[RuntimeServices.op_Addition("i", num2)], null) && !RuntimeServices.EqualityOperator(hashObject[RuntimeServices.op_Addition("i", num2)]["price"], null))
			{
				num += _Global.INT32(hashObject[RuntimeServices.op_Addition("i", num2)]["price"]);
			}
		}
		return num;
	}

	/// <summary>
	/// Returns the technology item ids joined with commas, or an empty string when the list is
	/// null.
	/// </summary>
	public virtual string getTechSpeedUpItemListString(int timeLeft)
	{
		Array techItemArray = getTechItemArray(timeLeft);
		return (!RuntimeServices.EqualityOperator(techItemArray, null)) ? techItemArray.Join(",") : string.Empty;
	}

	/// <summary>
	/// Uses the same greedy banding as getTotalItemArray, with the technology tables and no shop
	/// check, and pushes one id per item used. Example: 20 minutes is in [5, 30), which gives 4302
	/// (15 min) and leaves 5. That is still in [5, 30), which gives 4302 again, so the list is
	/// [4302, 4302].
	/// </summary>
	public virtual Array getTechItemArray(int timeLeft)
	{
		float num = (float)timeLeft / 60f;
		int num2 = 0;
		int num3 = 0;
		Array array = new Array();
		while (num > 0f)
		{
			for (num2 = 1; num2 < Extensions.get_length(techTimeReductionArray); num2++)
			{
				if (!(num < (float)techTimeReductionArray[num2 - 1]) && !(num >= (float)techTimeReductionArray[num2]))
				{
					int num4 = num2;
					// Bands 9 and 10 have no technology item of their own, so they fall back to
					// the largest one, 4308 (4320 minutes).
					if (num4 > 8)
					{
						num4 = 8;
					}
					num -= (float)hourGlassTimesArray[num4 - 1];
					num3 = techSpeedUpItems[num4 - 1];
					array.push(num3);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Returns the position of the id in techSpeedUpItems; an unknown id gives 0, the same as the
	/// first item.
	/// </summary>
	public virtual int getTechSpeedUpItemsIndex(int itemid)
	{
		for (int i = 0; i < Extensions.get_length(techSpeedUpItems); i++)
		{
			if (techSpeedUpItems[i] == itemid)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Expands the per-slot counts into one id per item, so counts of two at index 2 and one at
	/// index 7 give "3,3,97".
	/// </summary>
	public virtual string getItemListString(int timeLeft)
	{
		Array array = new Array();
		Array array2 = (Array)(System.Array)getTotalItemArray(timeLeft);
		int num = 0;
		int num2 = 0;
		int[] array3 = (int[])array2.ToBuiltin(typeof(int));
		for (num = 0; num < array2.length; num++)
		{
			for (num2 = 1; num2 <= array3[num]; num2++)
			{
				int num3 = ((num >= 7) ? (num + 1 + STANDERDITEM_COMP_CODE) : (num + 1));
				array.Push(num3);
			}
		}
		return array.Join(",");
	}

	/// <summary>
	/// Convenience overloads: no direct-buy flag, empty dollar string and, unless given, the
	/// current city.
	/// </summary>
	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId)
	{
		useInstantSpeedUp(typeId, gems, itemList, targetId, 0, string.Empty);
	}

	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId, int cityID)
	{
		useInstantSpeedUp(typeId, gems, itemList, targetId, 0, string.Empty, cityID);
	}

	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId, int directBuyflag, string dollar)
	{
		int curCityId = GameMain.instance().getCurCityId();
		useInstantSpeedUp(typeId, gems, itemList, targetId, directBuyflag, dollar, curCityId);
	}

	/// <summary>
	/// Buys an instant finish with gems and does nothing if the gem check fails. Most types send
	/// city, type, gems and item list in an array; march-like, wilderness, PVE and hero types also
	/// append targetId. Heal and selective defense use a separate request with explicit parameters.
	/// </summary>
	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId, int directBuyflag, string dollar, int currentcityid)
	{
		if (!Payment.instance().CheckGems(gems))
		{
			return;
		}
		Array array = new Array();
		bool useCityQueueRequest = false;
		if (typeId == PLAYER_ACTION_TRAIN)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_CONSTRUCT)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_RESEARCH)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_TECHNOLOGYTREE)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_FORTIFY)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_MARCH || typeId == PLAYER_ACTION_COLLECTMARCH || typeId == RLAYER_ACTION_COLLECT_RESOURCE_MARCH)
		{
			MarchVO marchInTotalCitites = March.instance().getMarchInTotalCitites(targetId);
			// The request names the march's origin city when the march is found, and otherwise the
			// current city.
			array.Add((marchInTotalCitites != null) ? marchInTotalCitites.fromCityId : currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
			array.Add(targetId);
		}
		else if (typeId == PLAYER_ACTION_WILDER)
		{
			WildernessVO wilderness = WildernessMgr.instance().getWilderness(targetId);
			array.Add((wilderness != null) ? wilderness.tileCityId : currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
			array.Add(targetId);
		}
		else if (typeId == PLAYER_ACTION_SCOUT)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
		}
		else if (typeId == PLAYER_ACTION_HEAL || typeId == PLAYER_ACTION_SELECTIVE_DEFENSE)
		{
			useCityQueueRequest = true;
		}
		else if (typeId == PLAYER_ACTION_PVE)
		{
			MarchVO marchInTotalCitites2 = March.instance().getMarchInTotalCitites(targetId);
			array.Add((marchInTotalCitites2 != null) ? marchInTotalCitites2.fromCityId : currentcityid);
			// PVE is sent to the server as a normal march speed-up.
			array.Add(PLAYER_ACTION_MARCH);
			array.Add(gems);
			array.Add(itemList);
			array.Add(targetId);
		}
		else if (typeId == PLAYER_ACTION_HERO)
		{
			array.Add(currentcityid);
			array.Add(typeId);
			array.Add(gems);
			array.Add(itemList);
			array.Add(targetId);
		}
		// Appended for every type, so an unlisted typeId sends only these two values.
		array.Add(directBuyflag);
		array.Add(dollar);
		// Runs when the server reports success. It clears the local timer for the type, then
		// deducts gems locally, where a missing or false "isWorldGem" counts as paying. It then
		// refreshes queues and the seed and notifies menus.
		UnityNet.UnityCallBack unityCallBack = delegate(HashObject result)
		{
			if (directBuyflag != 0)
			{
				MenuMgr.getInstance().sendNotification("previous_progress_complete");
			}
			int num7 = typeId;
			if (num7 == PLAYER_ACTION_TRAIN)
			{
				Array traiQueue6 = Barracks.instance().Queue.GetTraiQueue();
				long num8 = 0L;
				for (int n2 = 0; n2 < traiQueue6.length; n2++)
				{
					if (((Barracks.TrainInfo)traiQueue6[n2]).id == targetId)
					{
						// The remaining seconds are read before the times are zeroed and passed to
						// Queue.SpeedUp as the amount removed.
						num8 = ((Barracks.TrainInfo)traiQueue6[n2]).endTime - GameMain.unixtime();
						((Barracks.TrainInfo)traiQueue6[n2]).startTime = 0L;
						((Barracks.TrainInfo)traiQueue6[n2]).endTime = 0L;
						break;
					}
				}
				Barracks.instance().Queue.SpeedUp(targetId, num8, currentcityid);
			}
			else if (num7 == PLAYER_ACTION_CONSTRUCT)
			{
				BuildingQueueMgr.QueueElement queueElement4 = BuildingQueueMgr.instance().first(currentcityid);
				if (queueElement4 != null)
				{
					queueElement4.endTime = 0L;
				}
				BuildingQueueMgr.instance().update();
			}
			else
			{
				if (num7 == PLAYER_ACTION_RESEARCH)
				{
					// Clears fields a2..a4 of this city's first research queue entry in the seed.
					seed["queue_tch"]["city" + currentcityid]["a" + 0]["a" + 2].Value = 0;
					seed["queue_tch"]["city" + currentcityid]["a" + 0]["a" + 3].Value = 0;
					seed["queue_tch"]["city" + currentcityid]["a" + 0]["a" + 4].Value = 0;
					QueueItem itemAtQueue;
					if ((itemAtQueue = Research.instance().getItemAtQueue(0, currentcityid)) != null)
					{
						// An end time one second in the past makes the queue treat the item as
						// already done.
						itemAtQueue.endTime = GameMain.unixtime() - 1;
						itemAtQueue.startTime = 0L;
					}
					// A direct purchase deducts gems here and returns early, which skips
					// update_queue and the "speedup_items_updated" notification at the end.
					if (directBuyflag != 0)
					{
						MenuMgr.getInstance().netBlock = true;
						bool paying2 = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
						Payment.instance().SubtractGems(gems, paying2);
						GameMain.instance().seedUpdateAfterQueue(true);
						GameMain.instance().resetSecondUpdate();
						return;
					}
				}
				else
				{
					if (num7 == PLAYER_ACTION_TECHNOLOGYTREE)
					{
						QueueItem queueItem;
						if ((queueItem = Technology.instance().getFirstQueue()) != null)
						{
							queueItem.endTime = GameMain.unixtime() - 1;
							queueItem.startTime = 0L;
						}
						if (directBuyflag != 0)
						{
							MenuMgr.getInstance().netBlock = true;
							bool paying3 = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
							Payment.instance().SubtractGems(gems, paying3);
							GameMain.instance().seedUpdateAfterQueue(true);
							GameMain.instance().resetSecondUpdate();
							return;
						}
					}
					else if (num7 == PLAYER_ACTION_FORTIFY)
					{
						Array traiQueue5 = Walls.instance().Queue.GetTraiQueue();
						long num8 = 0L;
						for (int m = 0; m < traiQueue5.length; m++)
						{
							if (((Walls.TrainInfo)traiQueue5[m]).id == targetId)
							{
								num8 = ((Walls.TrainInfo)traiQueue5[m]).endTime - GameMain.unixtime();
								((Walls.TrainInfo)traiQueue5[m]).startTime = 0L;
								((Walls.TrainInfo)traiQueue5[m]).endTime = 0L;
								break;
							}
						}
						Walls.instance().Queue.SpeedUp(targetId, num8, currentcityid);
					}
					else if (num7 == PLAYER_ACTION_MARCH || num7 == PLAYER_ACTION_COLLECTMARCH || num7 == RLAYER_ACTION_COLLECT_RESOURCE_MARCH)
					{
						long unixT2 = GameMain.unixtime();
						MarchVO marchInTotalCitites3 = March.instance().getMarchInTotalCitites(targetId);
						if (marchInTotalCitites3 != null)
						{
							marchInTotalCitites3.speed2EndTime(unixT2);
							// The seed keeps march times as strings, hence the concatenation with
							// an empty string.
							seed["outgoing_marches"]["c" + marchInTotalCitites3.fromCityId]["m" + targetId]["marchUnixTime"].Value = string.Empty + marchInTotalCitites3.marchUnixTime;
							seed["outgoing_marches"]["c" + marchInTotalCitites3.fromCityId]["m" + targetId]["destinationUnixTime"].Value = string.Empty + marchInTotalCitites3.destinationUnixTime;
							seed["outgoing_marches"]["c" + marchInTotalCitites3.fromCityId]["m" + targetId]["returnUnixTime"].Value = string.Empty + marchInTotalCitites3.returnUnixTime;
						}
						MenuMgr.getInstance().sendNotification("speed_march_ok");
					}
					else if (num7 == PLAYER_ACTION_WILDER)
					{
						long unixT3 = GameMain.unixtime();
						WildernessVO wilderness3 = WildernessMgr.instance().getWilderness(targetId);
						if (wilderness3 != null)
						{
							wilderness3.speed2EndTime(unixT3);
							// Ends the freeze now and marks the tile as in survey.
							seed["wilderness"]["city" + wilderness3.tileCityId]["t" + targetId]["freezeEndTime"].Value = unixT3;
							seed["wilderness"]["city" + wilderness3.tileCityId]["t" + targetId]["inSurvey"].Value = 1;
						}
						MenuMgr.getInstance().sendNotification("speed_wilder_ok", targetId);
					}
					else if (num7 == PLAYER_ACTION_SCOUT)
					{
						Scout.ScoutItem scout = Scout.instance().getScout();
						if (!RuntimeServices.EqualityOperator(scout, null))
						{
							scout.speed2EndTime(GameMain.unixtime());
						}
					}
					else if (num7 == PLAYER_ACTION_HEAL || num7 == PLAYER_ACTION_SELECTIVE_DEFENSE || num7 == PLAYER_ACTION_PVE)
					{
						if (num7 == PLAYER_ACTION_HEAL)
						{
							System.Collections.Generic.List<HealQueue.HealQueueItem> queueByCityId3 = HealQueue.instance().GetQueueByCityId(currentcityid);
							if (queueByCityId3.Count != 0)
							{
								queueByCityId3[0].speed2EndTime(GameMain.unixtime());
							}
							HospitalHealPopMenu.OnSpeedupOK();
						}
						if (num7 == PLAYER_ACTION_SELECTIVE_DEFENSE)
						{
							System.Collections.Generic.List<SelectiveDefenseQueueItem> queueByCityId4 = SelectiveDefenseQueueMgr.instance().GetQueueByCityId(currentcityid);
							if (queueByCityId4.Count != 0)
							{
								queueByCityId4[0].speed2EndTime(GameMain.unixtime());
							}
							CastleDefenseContent.OnSpeedupOK();
						}
						long unixT5 = GameMain.unixtime();
						PveController.instance().SetMarchEndTime(unixT5);
						MarchVO marchInTotalCitites4 = March.instance().getMarchInTotalCitites(targetId);
						if (marchInTotalCitites4 != null)
						{
							marchInTotalCitites4.speed2EndTime(unixT5);
						}
					}
					else if (num7 == PLAYER_ACTION_HERO)
					{
						// Hero: ends the last hero speed-up entry and updates the hero's sleep
						// status, then refreshes the hero list.
						QueueItem lastHeroSpeedUpData = HeroManager.Instance().GetLastHeroSpeedUpData();
						lastHeroSpeedUpData.endTime = 0L;
						HeroManager.Instance().SetHeroSleepStatus(targetId, 0, 1);
						MenuMgr.instance.sendNotification("hero_info_list_updated");
					}
				}
			}
			bool isPaying = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
			Payment.instance().SubtractGems(gems, isPaying);
			GameMain.instance().update_queue();
			GameMain.instance().seedUpdateAfterQueue(true);
			MenuMgr.getInstance().sendNotification("speedup_items_updated");
		};
		// Heal and selective defense go through the parameter-based request; every other type
		// sends the array built above.
		if (useCityQueueRequest)
		{
			KBN.UnityNet.ReqGemsInstantSpeedUp(currentcityid, typeId, gems, itemList, targetId, unityCallBack.Invoke);
		}
		else
		{
			UnityNet.reqGemsInstantSpeedUp(array, unityCallBack, null);
		}
	}

	/// <summary>
	/// Uses one speed-up item on a target. The request carries the city, itemId and usually
	/// targetId; the callback then shifts local times to match. For march-like, PVE and wilderness
	/// types, targetData must be a MarchVO or WildernessVO, because its origin or tile city is read
	/// here.
	/// </summary>
	public virtual void apply(int typeId, int itemId, int targetId, QueueItem targetData, ICallable okCallback)
	{
		Research research = Research.instance();
		int curCityId = GameMain.instance().getCurCityId();
		int num = curCityId;
		if (typeId == PLAYER_ACTION_MARCH || typeId == PLAYER_ACTION_COLLECTMARCH || typeId == RLAYER_ACTION_COLLECT_RESOURCE_MARCH || typeId == PLAYER_ACTION_PVE)
		{
			num = (targetData as MarchVO).fromCityId;
		}
		else if (typeId == PLAYER_ACTION_WILDER)
		{
			num = (targetData as WildernessVO).tileCityId;
		}
		Array args = new Array();
		args.Add(num);
		args.Add(itemId);
		UnityNet.UnityCallBack f = delegate(HashObject result)
		{
			int reduction = 0;
			int cityId = 0;
			// The item count and sound are updated only after the server accepts, inside the
			// callback.
			MyItems.instance().subtractItem(itemId);
			SoundMgr.instance().PlayEffect("use_speedup", "Audio/");
			// Turns offset ids back into slot numbers (97 becomes 8) for indexing hourGlassTimes;
			// technology ids 4301..4308 and base ids 1..7 pass through unchanged.
			if ((itemId < 4301 || itemId > 4308) && itemId > BASEITEM_NUM)
			{
				itemId -= STANDERDITEM_COMP_CODE;
			}
			if (typeId == PLAYER_ACTION_CONSTRUCT)
			{
				// Slot minutes times 60 gives seconds, so slot 3 removes 3600 s; start and end
				// move together, so the duration is kept.
				reduction = hourGlassTimes[itemId - 1] * 60;
				BuildingQueueMgr.QueueElement queueElement = BuildingQueueMgr.instance().first(curCityId);
				if (queueElement != null)
				{
					queueElement.startTime -= reduction;
					queueElement.endTime -= reduction;
				}
			}
			else if (typeId == PLAYER_ACTION_RESEARCH)
			{
				reduction = hourGlassTimes[itemId - 1] * 60;
				QueueItem researchItem = ((BaseQueueMgr)research).getItemAtQueue(0, curCityId);
				if (researchItem != null)
				{
					researchItem.startTime -= reduction;
					researchItem.endTime -= reduction;
				}
			}
			else if (typeId == PLAYER_ACTION_TECHNOLOGYTREE)
			{
				int techIndex = getTechSpeedUpItemsIndex(itemId);
				reduction = hourGlassTimesArray[techIndex] * 60;
				QueueItem techItem = Technology.instance().getFirstQueue();
				if (techItem != null)
				{
					techItem.startTime -= reduction;
					techItem.endTime -= reduction;
				}
			}
			else if (typeId == PLAYER_ACTION_TRAIN)
			{
				cityId = GameMain.instance().getCurCityId();
				reduction = hourGlassTimes[itemId - 1] * 60;
				Array trainQueue = Barracks.instance().Queue.GetTraiQueue();
				for (int i = 0; i < trainQueue.length; i++)
				{
					if ((trainQueue[i] as Barracks.TrainInfo).id == targetId)
					{
						// Caps the reduction at the time left: a 900 s item on an entry with 300 s
						// left removes 300.
						reduction = (int)Mathf.Min((float)((trainQueue[i] as Barracks.TrainInfo).endTime - GameMain.unixtime()), (float)reduction);
						break;
					}
				}
				Barracks.instance().Queue.SpeedUp(targetId, (long)reduction, cityId);
			}
			else if (typeId == PLAYER_ACTION_FORTIFY)
			{
				cityId = GameMain.instance().getCurCityId();
				reduction = hourGlassTimes[itemId - 1] * 60;
				Array wallQueue = Walls.instance().Queue.GetTraiQueue();
				for (int j = 0; j < wallQueue.length; j++)
				{
					if ((wallQueue[j] as Walls.TrainInfo).id == targetId)
					{
						reduction = (int)Mathf.Min((float)((wallQueue[j] as Walls.TrainInfo).endTime - GameMain.unixtime()), (float)reduction);
						break;
					}
				}
				Walls.instance().Queue.SpeedUp(targetId, (long)reduction, cityId);
			}
			else if (typeId == PLAYER_ACTION_MARCH || typeId == PLAYER_ACTION_COLLECTMARCH || typeId == PLAYER_ACTION_WORLDBOSS || typeId == RLAYER_ACTION_COLLECT_RESOURCE_MARCH)
			{
				// March-like types take the new arrival time from the server's "neweta" and mirror
				// it into the seed as strings.
				long marchEta = _Global.INT64(result["neweta"]);
				MarchVO march = targetData as MarchVO;
				march.speed2EndTime(marchEta);
				if (march != null)
				{
					seed["outgoing_marches"]["c" + march.fromCityId]["m" + targetId]["marchUnixTime"].Value = string.Empty + march.marchUnixTime;
					seed["outgoing_marches"]["c" + march.fromCityId]["m" + targetId]["destinationUnixTime"].Value = string.Empty + march.destinationUnixTime;
					seed["outgoing_marches"]["c" + march.fromCityId]["m" + targetId]["returnUnixTime"].Value = string.Empty + march.returnUnixTime;
				}
				MenuMgr.getInstance().sendNotification("speed_march_ok");
			}
			else if (typeId == PLAYER_ACTION_RALLY)
			{
				// The rally reply uses the key "newEta", unlike the other types.
				long rallyEta = _Global.INT64(result["newEta"]);
				MarchVO rallyMarch = targetData as MarchVO;
				rallyMarch.speed2EndTime(rallyEta);
				MenuMgr.getInstance().sendNotification("speed_march_ok");
			}
			else if (typeId == PLAYER_ACTION_WILDER)
			{
				long wildEta = _Global.INT64(result["neweta"]);
				WildernessVO wilderness = targetData as WildernessVO;
				if (wilderness != null)
				{
					wilderness.speed2EndTime(wildEta);
					seed["wilderness"]["city" + wilderness.tileCityId]["t" + targetId]["freezeEndTime"].Value = wildEta;
					MenuMgr.getInstance().sendNotification("speed_wilder_ok", targetId);
				}
			}
			else if (typeId == PLAYER_ACTION_SCOUT)
			{
				long scoutEta = _Global.INT64(result["neweta"]);
				targetData.speed2EndTime(scoutEta);
			}
			else if (typeId == PLAYER_ACTION_HEAL || typeId == PLAYER_ACTION_SELECTIVE_DEFENSE)
			{
				long queueEta = _Global.INT64(result["neweta"]);
				targetData.speed2EndTime(queueEta);
			}
			else if (typeId == PLAYER_ACTION_PVE)
			{
				long pveEta = _Global.INT64(result["neweta"]);
				PveController.instance().SetMarchEndTime(pveEta);
				MarchVO pveMarch = targetData as MarchVO;
				if (pveMarch != null)
				{
					pveMarch.speed2EndTime(pveEta);
				}
			}
			else if (typeId == PLAYER_ACTION_HERO)
			{
				// The hero timer is shifted locally, and the same number of seconds is taken off
				// the hero's sleep time.
				reduction = hourGlassTimes[itemId - 1] * 60;
				QueueItem heroItem = targetData;
				heroItem.startTime -= reduction;
				heroItem.endTime -= reduction;
				HeroManager.Instance().SubtractHeroSleepTime((long)heroItem.id, reduction);
				MenuMgr.instance.sendNotification("hero_info_list_updated");
			}
			// Applies the server's seed delta when one is included.
			if (result["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}
			MenuMgr.getInstance().sendNotification("speedup_items_updated");
			// The caller's callback runs last, after local state and notifications are updated.
			if (okCallback != null)
			{
				okCallback.Call(new object[0]);
			}
		};
		// Sends the request for the type. World boss and rally have their own endpoints, scout
		// sends no targetId, and heal and defense send the city and targetData.id. PVE reuses the
		// march endpoint, and unlisted types send nothing.
		if (typeId == PLAYER_ACTION_WORLDBOSS)
		{
			args.Add(targetId);
			UnityNet.worldBossSpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_RALLY)
		{
			MarchVO marchVO = targetData as MarchVO;
			UnityNet.rallySpeedUp(itemId, marchVO.marchId, marchVO.rallyId, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_CONSTRUCT)
		{
			args.Add(targetId);
			UnityNet.reqConstructionApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_RESEARCH)
		{
			args.Add(targetId);
			UnityNet.reqResearchApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_TECHNOLOGYTREE)
		{
			args.Add(targetId);
			UnityNet.reqTechnologyApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_TRAIN)
		{
			args.Add(targetId);
			UnityNet.reqTrainingApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_FORTIFY)
		{
			args.Add(targetId);
			UnityNet.reqFortifyingApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_MARCH)
		{
			args.Add(targetId);
			UnityNet.reqMarchApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_COLLECTMARCH)
		{
			args.Add(targetId);
			UnityNet.reqMarchApplyCollectSpeedUp(args, f, null);
			return;
		}
		if (typeId == RLAYER_ACTION_COLLECT_RESOURCE_MARCH)
		{
			args.Add(targetId);
			UnityNet.reqMarchApplyCollectResourceSpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_WILDER)
		{
			args.Add(targetId);
			UnityNet.reqTileApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_SCOUT)
		{
			UnityNet.reqScoutApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_HEAL)
		{
			KBN.UnityNet.reqHealApplySpeedUp(num, targetData.id, itemId, f.Invoke);
			return;
		}
		if (typeId == PLAYER_ACTION_SELECTIVE_DEFENSE)
		{
			KBN.UnityNet.ReqSelectiveDefenseSpeedUp(num, targetData.id, itemId, f.Invoke);
			return;
		}
		if (typeId == PLAYER_ACTION_PVE)
		{
			args.Add(targetId);
			UnityNet.reqMarchApplySpeedUp(args, f, null);
			return;
		}
		if (typeId == PLAYER_ACTION_HERO)
		{
			args.Add(targetId);
			UnityNet.reqHeroApplySpeedUp(args, f, null);
		}
	}

	/// <summary>
	/// Returns all technology ids with the best fit moved to the front and the rest in their usual
	/// order. The best fit is the first item whose minutes reach the remaining time, or the largest
	/// item when nothing does. Example: 3000 s is 50 minutes, so 4303 (60) goes first: [4303, 4301,
	/// 4302, 4304, ...].
	/// </summary>
	public virtual Array sortTechSpeedUpItems(long timeLeft)
	{
		long num = timeLeft / 60;
		int num2 = 0;
		Array array = new Array();
		for (int i = 0; i < Extensions.get_length(techSpeedUpItems); i++)
		{
			array.Add(techSpeedUpItems[i]);
		}
		for (int i = 0; i < Extensions.get_length(hourGlassTimesArray); i++)
		{
			if (hourGlassTimesArray[i] >= num)
			{
				num2 = i;
				break;
			}
		}
		if (hourGlassTimesArray[Extensions.get_length(hourGlassTimesArray) - 1] <= num)
		{
			num2 = Extensions.get_length(hourGlassTimesArray) - 1;
		}
		array.splice(num2, 1);
		array.unshift(techSpeedUpItems[num2]);
		return array;
	}

	/// <summary>
	/// Returns slot numbers 1..10, not item ids. The best-fit slot comes first, then the smaller
	/// slots in descending order, then the larger ones ascending. Example: 50 minutes picks slot 3
	/// (60), giving [3, 2, 1, 4, 5, ..., 10]; 144000 minutes or more picks slot 10.
	/// </summary>
	public virtual Array sortSpeedUpItems(long timeLeft)
	{
		long num = timeLeft / 60;
		int num2 = 0;
		Array array = new Array();
		int num3;
		for (num3 = 1; num3 <= 10; num3++)
		{
			if (hourGlassTimes[num3 - 1] >= num)
			{
				num2 = num3;
				break;
			}
		}
		// Reached only when no slot covers the remaining time, so the largest slot is chosen.
		if (num3 > 10 && hourGlassTimes[9] <= num)
		{
			num2 = 10;
		}
		for (num3 = num2; num3 >= 1; num3--)
		{
			array.Add(num3);
		}
		for (num3 = num2 + 1; num3 <= 10; num3++)
		{
			array.Add(num3);
		}
		return array;
	}

	/// <summary>
	/// Plain flag with no side effects on get or set.
	/// </summary>
	public virtual bool CanClickSpeedUpItem
	{
		get
		{
			return m_bCanClickSpeedUpItem;
		}
		set
		{
			m_bCanClickSpeedUpItem = value;
		}
	}
}

/*
 * Tracks the player's timed buffs and the current city's incoming-attack count for the UI, reading
 * each buff's expiry from the server seed held by GameMain. A per-type table of item ids is
 * expanded into a flat list of QueueItem entries. A second list holds the indexes of entries still
 * running, and the distinct type codes of those entries form the icon list for the main chrome. A
 * periodic update() recomputes remaining time, drops expired entries and their icons, and rechecks
 * the watchtower; dirty flags tell the UI that icons or alerts changed, and the UI clears them
 * with the set...False methods. Scroll-list rows and per-buff submenu data are built as Hashtables
 * on request.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class BuffAndAlert
{
	/// <summary>
	/// Optional callback, invoked with no arguments at the end of every updateBuff call, whether or
	/// not a new buff became active.
	/// </summary>
	public Boo.Lang.ICallable handleBuffUpdate;

	/// <summary>
	/// Dirty flag for the main buff icons: set whenever g_buffIconForMainChrome gains or loses a
	/// type, and cleared only by setBuffFalse.
	/// </summary>
	private bool g_isUpdateBuff;

	/// <summary>
	/// Second dirty flag raised together with g_isUpdateBuff, so that another consumer can clear
	/// its own copy through setPveBuffFalse without affecting the first.
	/// </summary>
	private bool g_pveUpdateBuff;

	/// <summary>
	/// Raised when the watchtower attack count differs from g_lastAttackNum; stays true until
	/// setAlertFalse is called.
	/// </summary>
	private bool g_isUpdateAlert;

	private int g_beAttackedNum;

	/// <summary>
	/// Unixtime taken at the start of the latest update() call; compared with g_lastCheckAlertTime
	/// to throttle the checks.
	/// </summary>
	private long g_present;

	private long g_lastCheckAlertTime;

	/// <summary>
	/// Attack count seen at the last change; exposed as attackNum and used both as the comparison
	/// base and as the gate for rechecking in update().
	/// </summary>
	private int g_lastAttackNum;

	[NonSerialized]
	private static int CHECK_ALERT_INTERVAL = 1;

	[NonSerialized]
	private static string resourcePath = "icon_rec";

	[NonSerialized]
	private static string combatAttackPath = "buff_icon_attack";

	[NonSerialized]
	private static string combatDefencePath = "buff_icon_defend";

	[NonSerialized]
	private static string combatMarchsizePath = "buff_icon_marchsize";

	[NonSerialized]
	private static string combatHealBuffPath = "buff_icon_heal";

	[NonSerialized]
	private static string combatPVELuckBuffPath = "buff_icon_luck_PVE";

	[NonSerialized]
	private static string combatWorldLuckBuffPath = "buff_icon_luck_world";

	[NonSerialized]
	private static string combatFoeAttackPath = "buff_icon_foeattack";

	[NonSerialized]
	private static string combatFoeDefencePath = "buff_icon_foedefend";

	[NonSerialized]
	private static string resourceRationPath = "buff_icon_ration";

	[NonSerialized]
	private static string freshmanPath = "buff_0_icon";

	[NonSerialized]
	private static string trainTroopPath = "timg_5";

	[NonSerialized]
	private static string carmotCollect = "icon_rec7";

	[NonSerialized]
	private static string resourceCollect = "icon_rec_Collect";

	[NonSerialized]
	private static string antiscoutPath = "buff_2_icon";

	/// <summary>
	/// Prefix only: the truce icon name is this string followed by the first type-1 id from
	/// buffItemIds.
	/// </summary>
	[NonSerialized]
	private static string peasePath = "i";

	/// <summary>
	/// Jagged table whose outer index is the buff type code (0 to 7) and whose inner arrays list
	/// the ids of that type; its order fixes the layout of g_allBuffItems.
	/// </summary>
	private UnityScript.Lang.Array buffItemIds;

	/// <summary>
	/// Indexes into g_allBuffItems of entries with time remaining, with no duplicates; entries are
	/// removed by update() once they expire.
	/// </summary>
	private UnityScript.Lang.Array g_usedBuffIndex;

	/// <summary>
	/// Flat list of QueueItem, one per id in buffItemIds, stored type by type in table order, so
	/// type 3 starts at index 3 and type 4 at index 10.
	/// </summary>
	private UnityScript.Lang.Array g_allBuffItems;

	private bool g_hasBuffs;

	/// <summary>
	/// Distinct type codes of running buffs for the main chrome, with types 6 and 7 folded into 4,
	/// so one icon stands for all of them.
	/// </summary>
	private UnityScript.Lang.Array g_buffIconForMainChrome;

	[NonSerialized]
	private static BuffAndAlert g_instance;

	public BuffAndAlert()
	{
		g_isUpdateBuff = true;
		g_pveUpdateBuff = true;
		// The -1 ids mark types with a single slot whose expiry does not depend on an item id.
		// getIndexInAllBuffs and getSubMenuInfor hard-code positions in these arrays, such as
		// offset 2 for 410 or index [1][0] for the truce icon, so reordering the table breaks
		// those lookups.
		buffItemIds = new UnityScript.Lang.Array((object)new int[1]
		{
			-1
		}, (object)new int[1]
		{
			901
		}, (object)new int[1]
		{
			-1
		}, (object)new int[7]
		{
			261,
			271,
			410,
			3500,
			3600,
			265,
			275
		}, (object)new int[6]
		{
			101,
			111,
			121,
			131,
			141,
			3400
		}, (object)new int[1]
		{
			-1
		}, (object)new int[1]
		{
			3000
		}, (object)new int[1]
		{
			3001
		});
		g_usedBuffIndex = new UnityScript.Lang.Array();
		g_allBuffItems = new UnityScript.Lang.Array();
		g_buffIconForMainChrome = new UnityScript.Lang.Array();
		// Runs last because InitAllBuffs fills the three lists created just above.
		resetBuffAndAlert();
	}

	/// <summary>
	/// Rebuilds all buff state from the current seed: clears the lists, takes a fresh attack count
	/// and re-expands the id table. Both dirty flags are raised so the UI redraws.
	/// </summary>
	public virtual void resetBuffAndAlert()
	{
		g_isUpdateBuff = true;
		g_pveUpdateBuff = true;
		// The lists must be emptied before InitAllBuffs, which only appends; otherwise the flat
		// indexes would shift and no longer match the table offsets.
		g_usedBuffIndex.Clear();
		g_allBuffItems.Clear();
		g_buffIconForMainChrome.Clear();
		updateAlert();
		this.InitAllBuffs();
	}

	public static BuffAndAlert instance()
	{
		// Created on first use; on game restart the callback nulls the field so the next call
		// rebuilds from the new seed instead of keeping stale expiry times.
		if (g_instance == null)
		{
			g_instance = new BuffAndAlert();
			GameMain.instance().resgisterRestartFunc((Action)delegate
			{
				g_instance = null;
			});
		}
		return g_instance;
	}

	public virtual bool isUpdateAlert
	{
		get
		{
			return g_isUpdateAlert;
		}
	}

	public virtual void setAlertFalse()
	{
		g_isUpdateAlert = false;
	}

	public virtual void setBuffFalse()
	{
		g_isUpdateBuff = false;
	}

	public virtual bool isUpdateBuff
	{
		get
		{
			return g_isUpdateBuff;
		}
	}

	public virtual void setPveBuffFalse()
	{
		g_pveUpdateBuff = false;
	}

	public virtual bool isPveRefresh
	{
		get
		{
			return g_pveUpdateBuff;
		}
	}

	public virtual UnityScript.Lang.Array buffIconForMainChrome
	{
		get
		{
			return g_buffIconForMainChrome;
		}
	}

	public virtual int attackNum
	{
		get
		{
			return g_lastAttackNum;
		}
	}

	/// <summary>
	/// Refreshes one buff after a change: finds its flat slot from the type and id, recomputes its
	/// end time from the seed and, if it is now running and was not tracked, tracks it and adds its
	/// icon. For example, type 3 with id 410 gives slot 3 + 2 = 5.
	/// </summary>
	public virtual void updateBuff(int _type, int itemId)
	{
		int indexInAllBuffs = this.getIndexInAllBuffs(_type, itemId);
		object entry = g_allBuffItems[indexInAllBuffs];
		// Entries are stored as object, so anything that is not already a QueueItem goes through
		// the Boo runtime coercion.
		QueueItem queueItem = (QueueItem)((!(entry is QueueItem)) ? RuntimeServices.Coerce(entry, typeof(QueueItem)) : entry);
		queueItem.endTime = getExpireTimeByType(_type, itemId);
		queueItem.timeRemaining = queueItem.endTime - KBN.GameMain.unixtime();
		// A buff that was already tracked only gets its times refreshed here; expiry removal is
		// left to update().
		if (!_Global.IsValueInArray(g_usedBuffIndex, indexInAllBuffs) && queueItem.timeRemaining > 0)
		{
			g_usedBuffIndex.push((object)indexInAllBuffs);
			// The tracked index keeps the real type, but the icon list uses type 4 for 6 and 7 so
			// they share one chrome icon.
			if (_type == 6 || _type == 7)
			{
				_type = 4;
			}
			this.addBuffIcon(_type);
		}
		if (handleBuffUpdate != null)
		{
			handleBuffUpdate.Call(new object[0]);
		}
	}

	/// <summary>
	/// Builds the rows for the buff scroll list, with running buffs first, in table order, followed
	/// by the others in table order.
	/// </summary>
	public virtual UnityScript.Lang.Array getArrayForScrollList()
	{
		UnityScript.Lang.Array usedItems = new UnityScript.Lang.Array();
		UnityScript.Lang.Array otherItems = new UnityScript.Lang.Array();
		QueueItem queueItem = null;
		for (int i = 0; i < g_allBuffItems.length; i++)
		{
			object entry = g_allBuffItems[i];
			queueItem = (QueueItem)((!(entry is QueueItem)) ? RuntimeServices.Coerce(entry, typeof(QueueItem)) : entry);
			// Beginner protection (type 0) and type 5 appear only while they have time left; other
			// types are listed even when inactive.
			if ((queueItem.itemType == 0 || queueItem.itemType == 5) && queueItem.timeRemaining <= 0)
			{
				continue;
			}
			// The type-1 row is hidden while the type-0 expiry from the seed lies in the future,
			// so both never show at once.
			if (queueItem.itemType == 1)
			{
				long expireTimeByType = this.getExpireTimeByType(0, 0);
				long now = KBN.GameMain.unixtime();
				if (expireTimeByType > now)
				{
					continue;
				}
			}
			// Membership in g_usedBuffIndex decides the group, so it must be kept in step with the
			// current time by update().
			if (_Global.IsValueInArray(g_usedBuffIndex, i))
			{
				usedItems.push(createItemData(queueItem));
			}
			else
			{
				otherItems.push(createItemData(queueItem));
			}
		}
		// concat returns a new array holding the running rows followed by the rest.
		usedItems = usedItems.concat(otherItems, new object[0]);
		return usedItems;
	}

	/// <summary>
	/// Reads the owned count of an item from the seed key "i" plus the id, giving 0 when the key is
	/// absent.
	/// </summary>
	private int getItemCount(int id)
	{
		HashObject seed = GameMain.instance().getSeed();
		return (seed["items"]["i" + id] != null) ? _Global.INT32(seed["items"]["i" + id]) : 0;
	}

	/// <summary>
	/// Builds the submenu data for one buff: a Hashtable with type, id, icon, description, end time
	/// and a list of BuffItem entries the player can use. The entry is found by matching _id
	/// against the ids of _type; if none matches, the first slot of that type is used. Types 0 and
	/// 5, and ids that no branch below handles, return null.
	/// </summary>
	public virtual object getSubMenuInfor(int _type, int _id)
	{
		BuffItem buffItem = null;
		Datas datas = Datas.instance();
		Hashtable info = null;
		UnityScript.Lang.Array items = new UnityScript.Lang.Array();
		int indexInAllBuffsByCategory = this.getIndexInAllBuffsByCategory(_type, _id);
		object entry = g_allBuffItems[indexInAllBuffsByCategory];
		QueueItem queueItem = (QueueItem)((!(entry is QueueItem)) ? RuntimeServices.Coerce(entry, typeof(QueueItem)) : entry);
		switch (_type)
		{
		case 4:
		{
			int id = queueItem.id;
			// The ration slot lists every owned item in the block from 3400 to 3499 instead of a
			// fixed pair.
			if (queueItem.id == 3400)
			{
				for (int j = 0; j < 100; j++)
				{
					id = 3400 + j;
					if (MyItems.instance().countForItem(id) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, id, 3);
						buffItem.sub_icon = Datas.instance().getImageName(id);
						items.Push(buffItem);
					}
				}
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						resourceRationPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.Ration")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else
			{
				buffItem = new BuffItem();
				// Each resource boost offers its own id and the next one, both parsed with mode 4;
				// for 111 that is 111 and 112.
				buffItem.parseBuffItem(_type, queueItem.id, 4);
				items.Push(buffItem);
				buffItem = new BuffItem();
				buffItem.parseBuffItem(_type, queueItem.id + 1, 4);
				items.Push(buffItem);
				// Maps the boost id to its text key suffix by truncating id * 0.1 - 10. For
				// example, 101 gives 0, 111 gives 1 and 141 gives 4, which selects
				// "BuffDescription.Resource" + 0 to 4.
				id = (int)((float)queueItem.id * 0.1f - 10f);
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						resourcePath + queueItem.level
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.Resource" + id)
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			break;
		}
		case 2:
		{
			// The anti-scout entry is filled by hand with fixed values instead of by
			// parseBuffItem.
			buffItem = new BuffItem();
			buffItem.type = _type;
			buffItem.sub_icon = antiscoutPath;
			buffItem.sub_des = KBN.Datas.getArString("WatchTower.AntiScoutDesc");
			buffItem.sub_name = KBN.Datas.getArString("WatchTower.AntiScouting");
			buffItem.sub_owned = 0;
			buffItem.sub_price = 5;
			buffItem.sub_salePrice = 5;
			items.Push(buffItem);
			info = new Hashtable
			{
				{
					"type",
					_type
				},
				{
					"id",
					_id
				},
				{
					"icon",
					antiscoutPath
				},
				{
					"des",
					KBN.Datas.getArString("BuffDescription.AntiScout")
				},
				{
					"endTime",
					queueItem.endTime
				},
				{
					"items",
					items
				}
			};
			break;
		}
		case 3:
		{
			// Attack (261) and defence (271) start with the base item and the next id, which are
			// listed whether or not the player owns them.
			if (queueItem.id == 261 || queueItem.id == 271)
			{
				buffItem = new BuffItem();
				buffItem.parseBuffItem(_type, queueItem.id, 3);
				items.Push(buffItem);
				buffItem = new BuffItem();
				buffItem.parseBuffItem(_type, queueItem.id + 1, 3);
				items.Push(buffItem);
			}
			// Adds two higher items only when owned. For 261 the ids are 261 + 10 + 10k, giving
			// 281 and 291. For any other id they are id + 20 + 10k, so 271 gives 301 and 311.
			for (int k = 1; k <= 2; k++)
			{
				int subid = 0;
				if (queueItem.id == 261)
				{
					subid = queueItem.id + 10 + k * 10;
					if (MyItems.instance().countForItem(subid) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, subid, 3);
						buffItem.sub_icon = "i262";
						items.Push(buffItem);
					}
					continue;
				}
				subid = queueItem.id + 20 + k * 10;
				if (MyItems.instance().countForItem(subid) > 0)
				{
					buffItem = new BuffItem();
					buffItem.parseBuffItem(_type, subid, 3);
					buffItem.sub_icon = "i272";
					items.Push(buffItem);
				}
			}
			// Adds id + 2 and id + 3 when owned, for example 263 and 264 for attack. The icon of
			// the first uses id + 1.
			if (queueItem.id == 261 || queueItem.id == 271)
			{
				int subid = queueItem.id + 2;
				if (MyItems.instance().countForItem(subid) > 0)
				{
					buffItem = new BuffItem();
					buffItem.parseBuffItem(_type, subid, 3);
					buffItem.sub_icon = "i" + (queueItem.id + 1);
					items.Push(buffItem);
				}
				subid = queueItem.id + 3;
				if (MyItems.instance().countForItem(subid) > 0)
				{
					buffItem = new BuffItem();
					buffItem.parseBuffItem(_type, subid, 3);
					buffItem.sub_icon = "i" + (queueItem.id + 3);
					items.Push(buffItem);
				}
			}
			else if (queueItem.id == 265 || queueItem.id == 275)
			{
				int subid = queueItem.id;
				if (MyItems.instance().countForItem(subid) > 0)
				{
					buffItem = new BuffItem();
					buffItem.parseBuffItem(_type, subid, 3);
					buffItem.sub_icon = "i" + queueItem.id;
					items.Push(buffItem);
				}
			}
			else if (queueItem.id == 410)
			{
				// The march-size buff offers any owned item among 410, 411 and 412.
				for (int l = 0; l < 3; l++)
				{
					int subid = queueItem.id + l;
					if (MyItems.instance().countForItem(subid) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, subid, 3);
						buffItem.sub_icon = Datas.instance().getImageName(subid);
						items.Push(buffItem);
					}
				}
			}
			else if (queueItem.id == 3300 || queueItem.id == 3500 || queueItem.id == 3600)
			{
				// These buffs scan 100 consecutive ids from the base and list each one the player
				// owns, using its own image.
				for (int m = 0; m < 100; m++)
				{
					int subid = queueItem.id + m;
					if (MyItems.instance().countForItem(subid) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, subid, 3);
						buffItem.sub_icon = Datas.instance().getImageName(subid);
						items.Push(buffItem);
					}
				}
			}
			// Header icon and text follow the base id. Ids matched by no branch leave info null
			// even when items were collected.
			if (queueItem.id == 261)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatAttackPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseAttackBy")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 271)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatDefencePath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseDefenseBy")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 265)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatFoeAttackPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.FoeAttackBy")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 275)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatFoeDefencePath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.FoeLifeBy")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 410)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatMarchsizePath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseMarchSizeby")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 3300)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatHealBuffPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseHealSizeby")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 3500)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatPVELuckBuffPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseHealSizeby")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			else if (queueItem.id == 3600)
			{
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						combatWorldLuckBuffPath
					},
					{
						"des",
						KBN.Datas.getArString("BuffDescription.IncreaseHealSizeby")
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			break;
		}
		case 6:
		{
			if (queueItem.id == 3000)
			{
				// Lists whichever of items 144 to 147 the player owns; the description comes from
				// getCarmotCollectBuffDes, which reads the seed at call time.
				int firstItemId = 144;
				for (int n = 0; n < 4; n++)
				{
					int subid = firstItemId + n;
					if (MyItems.instance().countForItem(subid) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, subid, 3);
						buffItem.sub_icon = Datas.instance().getImageName(subid);
						items.Push(buffItem);
					}
				}
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						carmotCollect
					},
					{
						"des",
						getCarmotCollectBuffDes()
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			break;
		}
		case 7:
		{
			if (queueItem.id == 3001)
			{
				// Same pattern for items 148 and 149, with the text from
				// getResourceCollectBuffDes.
				int firstItemId = 148;
				for (int n = 0; n < 2; n++)
				{
					int subid = firstItemId + n;
					if (MyItems.instance().countForItem(subid) > 0)
					{
						buffItem = new BuffItem();
						buffItem.parseBuffItem(_type, subid, 3);
						buffItem.sub_icon = Datas.instance().getImageName(subid);
						items.Push(buffItem);
					}
				}
				info = new Hashtable
				{
					{
						"type",
						_type
					},
					{
						"id",
						_id
					},
					{
						"icon",
						resourceCollect
					},
					{
						"des",
						getResourceCollectBuffDes()
					},
					{
						"endTime",
						queueItem.endTime
					},
					{
						"items",
						items
					}
				};
			}
			break;
		}
		case 1:
		{
			// Offers the truce item id and ids +2, +3 and +4, skipping +1; with the table id 901
			// these are 901, 903, 904 and 905.
			buffItem = new BuffItem();
			buffItem.parseBuffItem(_type, queueItem.id, 3);
			items.Push(buffItem);
			buffItem = new BuffItem();
			buffItem.parseBuffItem(_type, queueItem.id + 2, 3);
			items.Push(buffItem);
			buffItem = new BuffItem();
			buffItem.parseBuffItem(_type, queueItem.id + 3, 3);
			items.Push(buffItem);
			buffItem = new BuffItem();
			buffItem.parseBuffItem(_type, queueItem.id + 4, 3);
			items.Push(buffItem);
			info = new Hashtable
			{
				{
					"type",
					_type
				},
				{
					"id",
					_id
				},
				{
					"icon",
					peasePath + ((int[])buffItemIds[1])[0]
				},
				{
					"des",
					KBN.Datas.getArString("BuffDescription.Pease")
				},
				{
					"endTime",
					queueItem.endTime
				},
				{
					"items",
					items
				}
			};
			break;
		}
		case 0:
		case 5:
			break;
		}
		return info;
	}

	/// <summary>
	/// Turns one QueueItem into a scroll-list row: description, optional alert text, icon path, end
	/// time, whether the row can be clicked, type and item id. Types not matched below keep empty
	/// strings and canClick true.
	/// </summary>
	private object createItemData(QueueItem queueItem)
	{
		int itemType = queueItem.itemType;
		int id = queueItem.id;
		string description = string.Empty;
		string alert = string.Empty;
		string icon = string.Empty;
		Hashtable data = null;
		bool canClick = true;
		Datas datas = Datas.instance();
		HashObject seed = GameMain.instance().getSeed();
		long now = KBN.GameMain.unixtime();
		switch (itemType)
		{
		case 4:
			if (id != 3400)
			{
				icon = resourcePath + queueItem.level;
				// Same truncation as in getSubMenuInfor: 121 becomes 2, selecting the text key
				// "BuffDescription.Resource2".
				id = (int)((float)id * 0.1f - 10f);
				description = KBN.Datas.getArString("BuffDescription.Resource" + id);
			}
			else
			{
				int curCityOrder = GameMain.instance().getCurCityOrder();
				long rationExpireTime = _Global.INT64(seed["bonus"]["bC3400"]["bT340" + curCityOrder]);
				description = KBN.Datas.getArString("BuffDescription.Ration");
				icon = resourceRationPath;
				canClick = true;
			}
			break;
		case 2:
			icon = antiscoutPath;
			description = KBN.Datas.getArString("BuffDescription.AntiScout");
			// Without a building of type 14 in the current city the row shows an alert and cannot
			// be clicked; with one, it is clickable only while no anti-scout time remains.
			if (!Building.instance().hasBuildingbyType(GameMain.instance().getCurCityId(), 14))
			{
				alert = KBN.Datas.getArString("BuffDescription.NoWatchTower");
				canClick = false;
			}
			else if (queueItem.timeRemaining > 0)
			{
				canClick = false;
			}
			break;
		case 3:
		{
			// The percentage shown is the sum of the fixed steps whose seed expiry is still ahead
			// of now, plus a flat value from bT2603 and the running home attack buff. For example,
			// with bT2601 and bT2602 active, bT2603 = 10 and a running value of 0.25, the total is
			// 20 + 100 + 10 + 25 = 155.
			int percent = 0;
			if (id == 261)
			{
				icon = combatAttackPath;
				if (now < _Global.INT64(seed["bonus"]["bC2600"]["bT2601"].Value))
				{
					percent += 20;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2600"]["bT2604"].Value))
				{
					percent += 50;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2600"]["bT2602"].Value))
				{
					percent += 100;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2600"]["bT2605"].Value))
				{
					percent += 130;
				}
				percent += _Global.INT32(seed["bonus"]["bC2600"]["bT2603"].Value);
				BuffValue attackBuffValue = KBN.GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.Home, BuffTarget.Attack, new BuffSubtarget(BuffSubtargetType.Home, 0));
				percent += _Global.INT32(100f * attackBuffValue.Percentage);
				// A total of zero or less falls back to the text without a number.
				description = ((percent > 0) ? Datas.getArString("BuffDescription.IncreaseAttackBy", new int[1]
				{
					percent
				}) : KBN.Datas.getArString("BuffDescription.IncreaseAttack"));
			}
			else if (id == 271)
			{
				icon = combatDefencePath;
				if (now < _Global.INT64(seed["bonus"]["bC2700"]["bT2701"].Value))
				{
					percent += 20;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2700"]["bT2704"].Value))
				{
					percent += 50;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2700"]["bT2702"].Value))
				{
					percent += 100;
				}
				if (now < _Global.INT64(seed["bonus"]["bC2700"]["bT2705"].Value))
				{
					percent += 130;
				}
				// Mirrors the attack sum with the bC2700 keys and the running defence buff.
				percent += _Global.INT32(seed["bonus"]["bC2700"]["bT2703"].Value);
				BuffValue defenseBuffValue = KBN.GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.Home, BuffTarget.Defense, new BuffSubtarget(BuffSubtargetType.Home, 0));
				percent += _Global.INT32(100f * defenseBuffValue.Percentage);
				description = ((percent > 0) ? Datas.getArString("BuffDescription.IncreaseDefenseBy", new int[1]
				{
					percent
				}) : KBN.Datas.getArString("BuffDescription.IncreaseDefense"));
			}
			else if (id == 265)
			{
				icon = combatFoeAttackPath;
				if (now < _Global.INT64(seed["bonus"]["bC2800"]["bT2801"].Value))
				{
					percent += 20;
				}
				description = ((percent > 0) ? Datas.getArString("BuffDescription.FoeAttackBy", new int[1]
				{
					percent
				}) : KBN.Datas.getArString("BuffDescription.FoeAttack"));
			}
			else if (id == 275)
			{
				icon = combatFoeDefencePath;
				if (now < _Global.INT64(seed["bonus"]["bC2900"]["bT2901"].Value))
				{
					percent += 20;
				}
				description = ((percent > 0) ? Datas.getArString("BuffDescription.FoeLifeBy", new int[1]
				{
					percent
				}) : KBN.Datas.getArString("BuffDescription.FoeLife"));
			}
			else if (id == 410)
			{
				// While now is before the seed value at "a1", the text shows the amount stored at
				// "a0"; otherwise the plain text is used.
				description = ((now >= _Global.INT64(seed["bonus"]["bC410"]["a" + 1].Value)) ? KBN.Datas.getArString("BuffDescription.IncreaseMarchSize") : string.Format(KBN.Datas.getArString("BuffDescription.IncreaseMarchSizeby"), seed["bonus"]["bC410"]["a" + 0].Value));
				icon = combatMarchsizePath;
				canClick = true;
			}
			else if (id == 3300)
			{
				description = ((now >= _Global.INT64(seed["bonus"]["bC3300"]["a" + 1].Value)) ? KBN.Datas.getArString("BuffDescription.IncreaseHealSize") : string.Format(KBN.Datas.getArString("BuffDescription.IncreaseHealSizeby"), seed["bonus"]["bC3300"]["a" + 0].Value));
				icon = combatHealBuffPath;
				canClick = true;
			}
			else if (id == 3500)
			{
				description = KBN.Datas.getArString("BuffDescription.PVElucky");
				icon = combatPVELuckBuffPath;
				canClick = true;
			}
			else if (id == 3600)
			{
				description = KBN.Datas.getArString("BuffDescription.WildLucky");
				icon = combatWorldLuckBuffPath;
				canClick = true;
			}
			break;
		}
		case 1:
			description = KBN.Datas.getArString("BuffDescription.Pease");
			icon = peasePath + ((int[])buffItemIds[1])[0];
			// Like anti-scout, an active truce makes the row unclickable.
			if (queueItem.timeRemaining > 0)
			{
				canClick = false;
			}
			break;
		case 0:
			description = KBN.Datas.getArString("BuffDescription.FreshMan");
			icon = freshmanPath;
			canClick = false;
			break;
		case 5:
		{
			// The text shows the value SeasonLeagueMgr returns for the player's alliance league.
			float trainTroopBuff = SeasonLeagueMgr.instance().GetTrainTroopBuff(KBN.GameMain.singleton.GetAllianceLeague());
			description = string.Format(KBN.Datas.getArString("BuffDescription.TrainTroop"), trainTroopBuff);
			icon = trainTroopPath;
			canClick = false;
			break;
		}
		case 6:
			description = getCarmotCollectBuffDes();
			icon = carmotCollect;
			canClick = true;
			break;
		case 7:
			description = getResourceCollectBuffDes();
			icon = resourceCollect;
			canClick = true;
			break;
		}
		data = new Hashtable
		{
			{
				"description",
				description
			},
			{
				"alert",
				alert
			},
			{
				"path",
				icon
			},
			{
				"endTime",
				queueItem.endTime
			},
			{
				"canClick",
				canClick
			},
			{
				"type",
				itemType
			},
			{
				"itemId",
				queueItem.id
			}
		};
		return data;
	}

	/// <summary>
	/// Picks the text for the collect buff of type 6: Text1 when none is active, Text2 with 50 for
	/// the bT3001 form and with 100 for the bT3002 form.
	/// </summary>
	public virtual string getCarmotCollectBuffDes()
	{
		string result = null;
		int buffType = getCarmotCollectBuffType();
		result = ((buffType == 0) ? KBN.Datas.getArString("BuffDescription.CarmotCollect_Text1") : ((buffType != 1) ? string.Format(KBN.Datas.getArString("BuffDescription.CarmotCollect_Text2"), "100") : string.Format(KBN.Datas.getArString("BuffDescription.CarmotCollect_Text2"), "50")));
		return result;
	}

	/// <summary>
	/// Returns 1 when bT3001 holds a future time, 2 when bT3001 is missing or zero and bT3002 holds
	/// a future time, and 0 otherwise. An expiry that has passed is overwritten with "0" in the
	/// seed, so after bT3001 lapses this call returns 0 and a later call goes on to check bT3002.
	/// </summary>
	public virtual int getCarmotCollectBuffType()
	{
		HashObject seed = GameMain.instance().getSeed();
		int result;
		if (seed["bonus"] != null)
		{
			if (seed["bonus"]["bC3000"] != null)
			{
				if (seed["bonus"]["bC3000"]["bT3001"] != null && _Global.INT64(seed["bonus"]["bC3000"]["bT3001"]) != 0)
				{
					if (KBN.GameMain.unixtime() > _Global.INT64(seed["bonus"]["bC3000"]["bT3001"]))
					{
						seed["bonus"]["bC3000"]["bT3001"].Value = string.Empty + 0;
						result = 0;
					}
					else
					{
						result = 1;
					}
				}
				else if (seed["bonus"]["bC3000"]["bT3002"] != null && _Global.INT64(seed["bonus"]["bC3000"]["bT3002"]) != 0)
				{
					if (KBN.GameMain.unixtime() > _Global.INT64(seed["bonus"]["bC3000"]["bT3002"]))
					{
						seed["bonus"]["bC3000"]["bT3002"].Value = string.Empty + 0;
						result = 0;
					}
					else
					{
						result = 2;
					}
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 0;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Text1 when the type-7 collect buff is off, and Text2 with 50 when getResourceCollectBuffType
	/// returns 1.
	/// </summary>
	public virtual string getResourceCollectBuffDes()
	{
		string result = null;
		int buffType = getResourceCollectBuffType();
		result = ((buffType == 0) ? KBN.Datas.getArString("BuffDescription.ResourceCollect_Text1") : ((buffType != 1) ? null : string.Format(KBN.Datas.getArString("BuffDescription.ResourceCollect_Text2"), "50")));
		return result;
	}

	/// <summary>
	/// Same pattern as getCarmotCollectBuffType for the single key bT3003: returns 1 while it holds
	/// a future time and 0 otherwise, resetting a lapsed value to "0" in the seed.
	/// </summary>
	public virtual int getResourceCollectBuffType()
	{
		HashObject seed = GameMain.instance().getSeed();
		int result;
		if (seed["bonus"] != null)
		{
			if (seed["bonus"]["bC3000"] != null)
			{
				if (seed["bonus"]["bC3000"]["bT3003"] != null && _Global.INT64(seed["bonus"]["bC3000"]["bT3003"]) != 0)
				{
					if (KBN.GameMain.unixtime() > _Global.INT64(seed["bonus"]["bC3000"]["bT3003"]))
					{
						seed["bonus"]["bC3000"]["bT3003"].Value = string.Empty + 0;
						result = 0;
					}
					else
					{
						result = 1;
					}
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 0;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Takes the attack count of the current city and raises the alert flag only when it differs
	/// from the last stored count.
	/// </summary>
	public virtual void updateAlert()
	{
		g_beAttackedNum = Watchtower.instance().GetAttackNumOfCurCity();
		if (g_beAttackedNum != g_lastAttackNum)
		{
			g_isUpdateAlert = true;
			g_lastAttackNum = g_beAttackedNum;
		}
	}

	/// <summary>
	/// Polled periodically; at most once per CHECK_ALERT_INTERVAL it expires running buffs and
	/// rechecks attacks.
	/// </summary>
	public virtual void update()
	{
		QueueItem queueItem = null;
		g_present = KBN.GameMain.unixtime();
		if (g_present - g_lastCheckAlertTime >= CHECK_ALERT_INTERVAL)
		{
			g_lastCheckAlertTime = g_present;
			if (g_usedBuffIndex.length > 0)
			{
				for (int i = 0; i < g_usedBuffIndex.length; i++)
				{
					object entry = g_allBuffItems[RuntimeServices.UnboxInt32(g_usedBuffIndex[i])];
					queueItem = (QueueItem)((!(entry is QueueItem)) ? RuntimeServices.Coerce(entry, typeof(QueueItem)) : entry);
					// The remaining time is recomputed from the stored end time; the end time
					// itself is not reread from the seed here.
					queueItem.calcRemainingTime();
					if (queueItem.timeRemaining <= 0)
					{
						// The expired index is removed before deleteBuffIcon runs, so that call no
						// longer counts it; i-- then revisits the element that moved into this
						// position.
						g_usedBuffIndex.splice(i, 1, new object[0]);
						deleteBuffIcon(queueItem.itemType);
						i--;
					}
				}
			}
			// The watchtower is polled here only while the last count is above zero; a change from
			// zero is picked up only by updateAlert.
			if (g_lastAttackNum > 0)
			{
				g_beAttackedNum = Watchtower.instance().GetAttackNumOfCurCity();
				if (g_beAttackedNum != g_lastAttackNum)
				{
					g_isUpdateAlert = true;
					g_lastAttackNum = g_beAttackedNum;
				}
			}
		}
	}

	/// <summary>
	/// Adds a type code to the chrome icon list once, raising both dirty flags only when the list
	/// actually changes.
	/// </summary>
	private void addBuffIcon(int buffType)
	{
		if (!_Global.IsValueInArray(g_buffIconForMainChrome, buffType))
		{
			g_buffIconForMainChrome.push((object)buffType);
			g_isUpdateBuff = true;
			g_pveUpdateBuff = true;
		}
	}

	/// <summary>
	/// Removes a type's icon once no tracked buff of that type is left. With no tracked buffs at
	/// all, every icon is cleared.
	/// </summary>
	private void deleteBuffIcon(int buffType)
	{
		if (g_usedBuffIndex.length > 0)
		{
			QueueItem queueItem = null;
			bool found = false;
			for (int i = 0; i < g_usedBuffIndex.length; i++)
			{
				object entry = g_allBuffItems[RuntimeServices.UnboxInt32(g_usedBuffIndex[i])];
				queueItem = (QueueItem)((!(entry is QueueItem)) ? RuntimeServices.Coerce(entry, typeof(QueueItem)) : entry);
				// The comparison uses the stored type, so an expired buff of type 6 or 7 passes
				// its own code here, not the 4 used when its icon was added.
				if (queueItem.itemType == buffType)
				{
					found = true;
				}
			}
			if (!found)
			{
				int iconIndex = _Global.IndexOf(g_buffIconForMainChrome, buffType);
				if (iconIndex >= 0)
				{
					g_buffIconForMainChrome.splice(iconIndex, 1, new object[0]);
					g_isUpdateBuff = true;
					g_pveUpdateBuff = true;
				}
			}
		}
		else
		{
			g_buffIconForMainChrome.clear();
			g_isUpdateBuff = true;
			g_pveUpdateBuff = true;
		}
	}

	/// <summary>
	/// Expands buffItemIds into g_allBuffItems: each QueueItem takes the outer index as its type
	/// and the inner index as its level, and entries with time left are tracked and given an icon.
	/// </summary>
	private void InitAllBuffs()
	{
		QueueItem queueItem = null;
		for (int i = 0; i < buffItemIds.length; i++)
		{
			object entry = buffItemIds[i];
			int[] ids = (int[])((!(entry is int[])) ? RuntimeServices.Coerce(entry, typeof(int[])) : entry);
			for (int j = 0; j < UnityScript.Lang.Extensions.get_length(ids); j++)
			{
				queueItem = new QueueItem();
				queueItem.itemType = i;
				queueItem.id = ids[j];
				queueItem.level = j;
				queueItem.endTime = getExpireTimeByType(i, ids[j]);
				queueItem.timeRemaining = queueItem.endTime - KBN.GameMain.unixtime();
				g_allBuffItems.push((object)queueItem);
				if (queueItem.timeRemaining > 0)
				{
					// The new entry is the last one in the list, so its index is length - 1.
					g_usedBuffIndex.push((object)(g_allBuffItems.length - 1));
					int buffType = i;
					if (buffType == 6 || buffType == 7)
					{
						buffType = 4;
					}
					this.addBuffIcon(buffType);
				}
			}
		}
	}

	/// <summary>
	/// Finds the flat index by summing the lengths of all earlier types, then adding the position
	/// of category within _type. For example, type 4 with 131 gives 10 + 3 = 13. If category is not
	/// found, the offset stays 0, which is the type's first slot.
	/// </summary>
	private int getIndexInAllBuffsByCategory(int _type, int category)
	{
		int index = 0;
		int offset = 0;
		for (int i = 0; i < buffItemIds.length; i++)
		{
			object entry = buffItemIds[i];
			int[] ids = (int[])((!(entry is int[])) ? RuntimeServices.Coerce(entry, typeof(int[])) : entry);
			if (i == _type)
			{
				for (int j = 0; j < UnityScript.Lang.Extensions.get_length(ids); j++)
				{
					if (ids[j] == category)
					{
						offset = j;
						break;
					}
				}
				index += offset;
				break;
			}
			index += UnityScript.Lang.Extensions.get_length(ids);
		}
		return index;
	}

	/// <summary>
	/// Maps a type and any related item id to its flat slot. The offset comes from fixed id groups
	/// that must match the order of buffItemIds, and it is added to the total length of the earlier
	/// types. For example, type 3 with 3512 gives offset 3 and slot 6. Ids outside every group keep
	/// offset 0, and types 6 and 7 always use offset 0.
	/// </summary>
	private int getIndexInAllBuffs(int _type, int itemId)
	{
		int offset = 0;
		switch (_type)
		{
		case 0:
		case 5:
		case 1:
		case 2:
			offset = 0;
			break;
		case 3:
			switch (itemId)
			{
			case 261:
			case 262:
			case 263:
			case 264:
			case 281:
			case 291:
				offset = 0;
				break;
			default:
				switch (itemId)
				{
				case 271:
				case 272:
				case 273:
				case 274:
				case 301:
				case 311:
					offset = 1;
					break;
				default:
					switch (itemId)
					{
					case 410:
					case 411:
					case 412:
						offset = 2;
						break;
					default:
						if (itemId >= 3500 && itemId < 3600)
						{
							offset = 3;
						}
						else if (itemId >= 3600 && itemId < 3700)
						{
							offset = 4;
						}
						else if (itemId == 265)
						{
							offset = 5;
						}
						else if (itemId == 275)
						{
							offset = 6;
						}
						break;
					}
					break;
				}
				break;
			}
			break;
		case 4:
			// Resource boosts are grouped by the id lists in Constant.ResourceBoostIds, in the
			// same order as the type-4 ids in buffItemIds.
			if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.GOLD, itemId))
			{
				offset = 0;
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.FOOD, itemId))
			{
				offset = 1;
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.LUMBER, itemId))
			{
				offset = 2;
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.STONE, itemId))
			{
				offset = 3;
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.IRON, itemId))
			{
				offset = 4;
			}
			else if (itemId >= 3400 && itemId < 3500)
			{
				offset = 5;
			}
			break;
		}
		int result = 0;
		for (int i = 0; i < buffItemIds.length; i++)
		{
			if (i == _type)
			{
				result += offset;
				break;
			}
			object entry = buffItemIds[i];
			int[] ids = (int[])((!(entry is int[])) ? RuntimeServices.Coerce(entry, typeof(int[])) : entry);
			result += UnityScript.Lang.Extensions.get_length(ids);
		}
		return result;
	}

	/// <summary>
	/// Returns the largest of the four values by comparing the larger of a and b with the larger of
	/// c and d.
	/// </summary>
	private long maxOfFour(long a, long b, long c, long d)
	{
		long result = c;
		long maxAB = (a > b) ? a : b;
		long maxCD = (c > d) ? c : d;
		result = ((maxAB > maxCD) ? maxAB : maxCD);
		return result;
	}

	/// <summary>
	/// Returns the absolute unix time at which the buff of this type and id ends, read from the
	/// seed. Zero or a past time means it is not running, and a type not handled below returns 0.
	/// </summary>
	private long getExpireTimeByType(int _type, int itemId)
	{
		long expireTime = 0L;
		HashObject seed = GameMain.instance().getSeed();
		switch (_type)
		{
		case 4:
			if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.GOLD, itemId))
			{
				expireTime = _Global.INT64(seed["bonus"]["bC1000"]["bT1001"]);
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.FOOD, itemId))
			{
				expireTime = _Global.INT64(seed["bonus"]["bC1100"]["bT1101"]);
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.LUMBER, itemId))
			{
				expireTime = _Global.INT64(seed["bonus"]["bC1200"]["bT1201"]);
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.STONE, itemId))
			{
				expireTime = _Global.INT64(seed["bonus"]["bC1300"]["bT1301"]);
			}
			else if (_Global.IsValueInArray((System.Collections.IEnumerable)Constant.ResourceBoostIds.IRON, itemId))
			{
				expireTime = _Global.INT64(seed["bonus"]["bC1400"]["bT1401"]);
			}
			else if (itemId >= 3400 && itemId < 3500)
			{
				// The ration expiry is per city and is looked up by the current city's order, as
				// "bT340" followed by that order.
				int curCityOrder = GameMain.instance().getCurCityOrder();
				expireTime = _Global.INT64(seed["bonus"]["bC3400"]["bT340" + curCityOrder]);
			}
			break;
		case 2:
		{
			int curCityId = GameMain.instance().getCurCityId();
			expireTime = _Global.INT64(seed["antiscouting"]["city" + curCityId]);
			break;
		}
		case 3:
			switch (itemId)
			{
			case 261:
			case 262:
			case 263:
			case 264:
			case 281:
			case 291:
			{
				// Converts the four attack expiries into time left, then compares the longest with
				// the running home attack buff.
				long left1 = _Global.INT64(seed["bonus"]["bC2600"]["bT2601"]) - KBN.GameMain.unixtime();
				long left2 = _Global.INT64(seed["bonus"]["bC2600"]["bT2604"]) - KBN.GameMain.unixtime();
				long left3 = _Global.INT64(seed["bonus"]["bC2600"]["bT2602"]) - KBN.GameMain.unixtime();
				long left4 = _Global.INT64(seed["bonus"]["bC2600"]["bT2605"]) - KBN.GameMain.unixtime();
				BuffValue attackBuffValue = KBN.GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.Home, BuffTarget.Attack, new BuffSubtarget(BuffSubtargetType.Home, 0));
				long buffLeft = attackBuffValue.Eta - KBN.GameMain.unixtime();
				expireTime = maxOfFour(left1, left2, left3, left4);
				// The running buff's time is used when no seed step is active, or when it is
				// positive and shorter. For example, with remaining times of -5, 100, 30 and -1
				// and buffLeft 40, the result is now + 40. If both are at or below zero, the
				// result is a time in the past.
				if (expireTime <= 0 || (buffLeft > 0 && buffLeft < expireTime))
				{
					expireTime = buffLeft;
				}
				// Adds the current time back so the caller gets an absolute end time, like the
				// other branches.
				expireTime += KBN.GameMain.unixtime();
				break;
			}
			default:
			{
				switch (itemId)
				{
				case 271:
				case 272:
				case 273:
				case 274:
				case 301:
				case 311:
				{
					long left1 = _Global.INT64(seed["bonus"]["bC2700"]["bT2701"]) - KBN.GameMain.unixtime();
					long left2 = _Global.INT64(seed["bonus"]["bC2700"]["bT2704"]) - KBN.GameMain.unixtime();
					long left3 = _Global.INT64(seed["bonus"]["bC2700"]["bT2702"]) - KBN.GameMain.unixtime();
					long left4 = _Global.INT64(seed["bonus"]["bC2700"]["bT2705"]) - KBN.GameMain.unixtime();
					BuffValue defenseBuffValue = KBN.GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.Home, BuffTarget.Defense, new BuffSubtarget(BuffSubtargetType.Home, 0));
					long buffLeft = defenseBuffValue.Eta - KBN.GameMain.unixtime();
					expireTime = maxOfFour(left1, left2, left3, left4);
					if (expireTime <= 0 || (buffLeft > 0 && buffLeft < expireTime))
					{
						expireTime = buffLeft;
					}
					expireTime += KBN.GameMain.unixtime();
					break;
				}
				default:
					if (itemId == 265)
					{
						expireTime = _Global.INT64(seed["bonus"]["bC2800"]["bT2801"]);
					}
					else if (itemId == 275)
					{
						expireTime = _Global.INT64(seed["bonus"]["bC2900"]["bT2901"]);
					}
					else
					{
						switch (itemId)
						{
						case 410:
						case 411:
						case 412:
							expireTime = _Global.INT64(seed["bonus"]["bC410"]["a" + 1]);
							break;
						default:
							if (itemId >= 3300 && itemId < 3400)
							{
								expireTime = _Global.INT64(seed["bonus"]["bC3300"]["a" + 1]);
							}
							else if (itemId >= 3500 && itemId < 3600)
							{
								expireTime = _Global.INT64(seed["bonus"]["bC3500"]["bT3501"]);
							}
							else if (itemId >= 3600 && itemId < 3700)
							{
								expireTime = _Global.INT64(seed["bonus"]["bC3500"]["bT3502"]);
							}
							break;
						}
					}
					break;
				}
				break;
			}
			}
			break;
		case 5:
			expireTime = ((seed["bonus"] == null || seed["bonus"]["bC3100"] == null) ? 0 : _Global.INT64(seed["bonus"]["bC3100"]["bT3101"]));
			break;
		case 1:
			expireTime = _Global.INT64(seed["player"]["truceExpireUnixTime"]);
			break;
		case 0:
			expireTime = _Global.INT64(seed["player"]["beginnerProtectionExpireUnixTime"]);
			break;
		case 6:
			// Type 6 uses bT3001 when it is present and nonzero, else bT3002 when present and
			// nonzero, else 0, matching the order checked in getCarmotCollectBuffType.
			expireTime = ((seed["bonus"] == null || seed["bonus"]["bC3000"] == null) ? 0 : ((seed["bonus"]["bC3000"]["bT3001"] == null || _Global.INT64(seed["bonus"]["bC3000"]["bT3001"]) == 0) ? ((seed["bonus"]["bC3000"]["bT3002"] != null && _Global.INT64(seed["bonus"]["bC3000"]["bT3002"]) != 0) ? _Global.INT64(seed["bonus"]["bC3000"]["bT3002"]) : 0) : _Global.INT64(seed["bonus"]["bC3000"]["bT3001"])));
			break;
		case 7:
			// Type 7 uses bT3003 when it is present and nonzero, and 0 when that key or its
			// parents are missing.
			expireTime = ((seed["bonus"] == null || seed["bonus"]["bC3000"] == null) ? 0 : ((seed["bonus"]["bC3000"]["bT3003"] == null || _Global.INT64(seed["bonus"]["bC3000"]["bT3003"]) == 0) ? 0 : _Global.INT64(seed["bonus"]["bC3000"]["bT3003"])));
			break;
		}
		return expireTime;
	}
}

/*
 * Builds the player's selective-defense queues from the seed, one queue entry per active queue of
 * each city, and answers which entries belong to a city. init clears all queues first, so every
 * call replaces the previous state. City and queue ids come from the seed's keys minus their first
 * character. When an entry leaves a queue, the manager notifies the menus and asks for a fresh
 * seed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The selective-defense (hidden troops) queues of the player's cities, from seed["selective_defense_queue"].
	[Serializable]
	public class SelectiveDefenseQueueMgr : global::BaseQueueMgr
	{
		[NonSerialized]
		private static SelectiveDefenseQueueMgr singleton;

		public static SelectiveDefenseQueueMgr instance()
		{
			if (singleton == null)
			{
				singleton = new SelectiveDefenseQueueMgr();
			}
			return singleton;
		}

		public virtual void init(HashObject sd)
		{
			// Clearing first means a seed without the queue block leaves no queues at all.
			clearAll();
			HashObject queues = sd == null ? null : sd["selective_defense_queue"];
			if (queues == null)
			{
				return;
			}
			foreach (DictionaryEntry city in queues.Table)
			{
				string cityKey = city.Key as string;
				HashObject cityQueues = city.Value as HashObject;
				// Keys shorter than two characters have no id after their first character and are
				// skipped.
				if (cityKey == null || cityQueues == null || cityKey.Length < 2)
				{
					continue;
				}
				int cityId = _Global.INT32(cityKey.Substring(1));
				foreach (DictionaryEntry q in cityQueues.Table)
				{
					string queueKey = q.Key as string;
					HashObject src = q.Value as HashObject;
					if (queueKey == null || src == null || queueKey.Length < 2)
					{
						continue;
					}
					// An entry whose status is 0 is left out; an entry with no status is kept.
					if (src["status"] != null && _Global.INT32(src["status"]) == 0)
					{
						continue;
					}
					int queueId = _Global.INT32(queueKey.Substring(1));
					// Entries are filed under their queue id, so the same queue id from two cities
					// shares one queue.
					add2Queue(new SelectiveDefenseQueueItem(cityId, queueId, src), queueId);
				}
			}
		}

		public virtual List<SelectiveDefenseQueueItem> GetQueueByCityId(int cityId)
		{
			// A new list is built on each call, scanning every queue and keeping the entries of
			// the given city.
			List<SelectiveDefenseQueueItem> list = new List<SelectiveDefenseQueueItem>();
			UnityScript.Lang.Array queues = GetQueueList();
			for (int i = 0; i < queues.length; i++)
			{
				global::BaseQueue bq = queues[i] as global::BaseQueue;
				foreach (object o in bq.GetData())
				{
					SelectiveDefenseQueueItem item = o as SelectiveDefenseQueueItem;
					if (item != null && item.cityId == cityId)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		public virtual List<SelectiveDefenseQueueItem> Queue()
		{
			return GetQueueByCityId(GameMain.instance().getCurCityId());
		}

		public override void queueItemRemoved(QueueItem qItem, int qId)
		{
			// Menus listening for this notification can refresh their counts before the seed
			// update arrives.
			MenuMgr.getInstance().sendNotification("SelectiveDefenseCountChanged", null);
			GameMain.instance().invokeUpdateSeedInTime(2);
		}
	}
}

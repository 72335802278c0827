using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The museum: artifact exchanges (always there) and event exchanges (for a time). The seed
	// ("museum": { artifacts, events }) and seed updates ("rtEvent") tell them; museumList.php
	// loads them with the pieces the player owns; each is an EventEntity.
	public class Museum
	{
		public static Museum singleton;

		private List<EventEntity> artifacts = new List<EventEntity>();
		private List<EventEntity> events = new List<EventEntity>();

		public static Museum instance()
		{
			if (singleton == null)
				singleton = new Museum();
			return singleton;
		}

		public int eventNum
		{
			get { return getOrderedEvents.Count; }
		}

		public bool HasEvent
		{
			get { return eventNum > 0; }
		}

		public string getNoEventDes
		{
			get { return Datas.getArString("Museum.NoEventDes"); }
		}

		public List<EventEntity> getArtiFacts
		{
			get { return artifacts; }
		}

		// The running events, the soonest to end first.
		public List<EventEntity> getOrderedEvents
		{
			get
			{
				List<EventEntity> list = new List<EventEntity>();
				long now = GameMain.unixtime();
				for (int i = 0; i < events.Count; i++)
				{
					if (events[i].endTime == 0 || events[i].endTime > now)
						list.Add(events[i]);
				}
				list.Sort(delegate(EventEntity a, EventEntity b)
				{
					long ea = a.endTime == 0 ? long.MaxValue : a.endTime;
					long eb = b.endTime == 0 ? long.MaxValue : b.endTime;
					return ea.CompareTo(eb);
				});
				return list;
			}
		}

		public void init(HashObject seed)
		{
			artifacts.Clear();
			events.Clear();
			HashObject museum = seed == null ? null : seed["museum"];
			if (museum == null)
				return;
			readInto(artifacts, museum["artifacts"]);
			readInto(events, museum["events"]);
		}

		public void updateEvent(HashObject eventList)
		{
			if (eventList == null)
				return;
			events.Clear();
			readInto(events, eventList);
		}

		private static void readInto(List<EventEntity> list, HashObject data)
		{
			object[] values = _Global.GetObjectValues(data);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject h = values[i] as HashObject;
				if (h != null)
					list.Add(EventEntity.FromHash(h));
			}
		}

		private static EventEntity find(List<EventEntity> list, int id)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].id == id)
					return list[i];
			}
			return null;
		}

		public EventEntity GetEventById(int eventId)
		{
			return find(events, eventId);
		}

		public EventEntity GetArtById(int artifactId)
		{
			return find(artifacts, artifactId);
		}

		// Counts again the pieces owned into every exchange (a claim takes pieces other rows need too).
		public void RecountPieces()
		{
			countPieces(events);
			countPieces(artifacts);
		}

		// Counts the pieces the player owns into each exchange.
		private void countPieces(List<EventEntity> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < list[i].pieces.Count; j++)
				{
					EventEntity.EventPiece p = list[i].pieces[j];
					p.ownNum = MyItems.instance().countForItem(p.id);
				}
			}
		}

		// How many times the exchange can be made now with the pieces owned (and its limit).
		public int ComputeClaimCount(EventEntity e)
		{
			if (e == null || e.pieces.Count == 0)
				return 0;
			long count = long.MaxValue;
			long orBest = 0;
			bool inOr = false;
			for (int i = 0; i < e.pieces.Count; i++)
			{
				EventEntity.EventPiece p = e.pieces[i];
				long n = p.needNum > 0 ? p.ownNum / p.needNum : 0;
				if (p.IsOrLogic || inOr)
				{
					orBest = Math.Max(orBest, n);
					inOr = p.IsOrLogic;
					if (!inOr)
					{
						count = Math.Min(count, orBest);
						orBest = 0;
					}
					continue;
				}
				count = Math.Min(count, n);
			}
			if (inOr)
				count = Math.Min(count, orBest);
			if (count == long.MaxValue)
				count = 0;
			if (e.limitQuantity > 0)
				count = Math.Min(count, e.limitQuantity - e.changedQuantity);
			return (int)Math.Max(0, count);
		}

		// Artifacts the player can claim come first, then by their priority.
		public void ArifactPriority()
		{
			countPieces(artifacts);
			artifacts.Sort(delegate(EventEntity a, EventEntity b)
			{
				int ca = ComputeClaimCount(a) > 0 ? 0 : 1;
				int cb = ComputeClaimCount(b) > 0 ? 0 : 1;
				if (ca != cb)
					return ca.CompareTo(cb);
				return b.priority.CompareTo(a.priority);
			});
		}

		private void request(string type, List<EventEntity> target, Action<List<EventEntity>> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("type", type);
			UnityNet.shortRequest("museumList.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				target.Clear();
				readInto(target, result["list"]);
				countPieces(target);
				if (callback != null)
					callback(type == "events" ? getOrderedEvents : target);
			}), null);
		}

		public void GetEvents(Action<List<EventEntity>> callback)
		{
			request("events", events, callback);
		}

		public void GetArtifacts(Action<List<EventEntity>> callback)
		{
			request("artifacts", artifacts, callback);
		}

		// An item (id) the game knows: one of the item list or a museum piece.
		public bool isItemExist(int itemId)
		{
			HashObject items = Datas.instance().itemlist();
			if (items != null && items["i" + itemId] != null)
				return true;
			for (int i = 0; i < artifacts.Count; i++)
			{
				for (int j = 0; j < artifacts[i].pieces.Count; j++)
				{
					if (artifacts[i].pieces[j].id == itemId)
						return true;
				}
			}
			return false;
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The hero exploration (heroExplore.php): a hero's exploration has an id, the strength (stamina)
	// it has left, the rewards found so far, and what one more step costs (an item, or gems when the
	// player has none). The answers of "init" and "process" carry that state:
	// { exploreId, strength, costItemId, costGems, items: [ { type, count } ], hero, found }.
	public abstract partial class HeroManager
	{
		protected long exploreId;
		protected int exploreStrength;
		protected int exploreCostItemId;
		protected int exploreCostGems;
		protected List<HeroExploreItem> exploreItems = new List<HeroExploreItem>();

		public int GetCurrentExploreStrength()
		{
			return exploreStrength;
		}

		public HeroExploreItem GetHeroExploreItem(int index)
		{
			if (index < 0 || index >= exploreItems.Count)
				return null;
			return exploreItems[index];
		}

		public long GetCurrentExploreId()
		{
			return exploreId;
		}

		public int GetCurrentCostItemId()
		{
			return exploreCostItemId;
		}

		public int GetCurrentCostGems()
		{
			return exploreCostGems;
		}

		// How many of the item that pays for a step the player owns.
		public long GetCurrentCostItemCount()
		{
			return exploreCostItemId == 0 ? 0 : MyItems.singleton.countForItem(exploreCostItemId);
		}

		// Starts the hero's exploration (one of its explorations of the day); the menu hears
		// "hero_explore_init". The answer's "hero" refills the hero (its explorations).
		public void RequestInitHeroExplore(long heroId, int cityId, int speedLevel)
		{
			WWWForm form = new WWWForm();
			form.AddField("action", "init");
			form.AddField("heroId", heroId.ToString());
			form.AddField("cid", cityId);
			form.AddField("speed", speedLevel);
			ExploreRequest(form, "hero_explore_init", 0, 0);
		}

		// One more step of the exploration, paid with the item (itemId) or with gems (gems > 0) when
		// the strength has run out; the menu hears "hero_explore_process". The answer's "found"
		// ({ type, count }) is added to the player's items.
		public void RequestProcessHeroExplore(long heroId, long exploreId, int itemId, int gems)
		{
			WWWForm form = new WWWForm();
			form.AddField("action", "process");
			form.AddField("heroId", heroId.ToString());
			form.AddField("exploreId", exploreId.ToString());
			form.AddField("itemId", itemId);
			form.AddField("gems", gems);
			form.AddField("cid", GameMain.instance().getCurCityId());
			ExploreRequest(form, "hero_explore_process", itemId, gems);
		}

		// A refusal shows the server's message; the menu hears "hero_explore_error".
		private void ExploreRequest(WWWForm form, string notice, int itemId, int gems)
		{
			UnityNet.shortRequest("heroExplore.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (gems > 0)
					Payment.instance().SubtractGems(gems);
				else if (itemId != 0)
					MyItems.singleton.subtractItem(itemId);
				HashObject h = result["hero"];
				if (h != null)
				{
					HeroInfo hero = GetHero(_Global.INT64(h["heroId"]));
					if (hero != null)
						hero.Fill(h);
					// the house shows the explorations left
					MenuMgr.instance.sendNotification("hero_status_updated", null);
				}
				HashObject found = result["found"];
				if (found != null && _Global.INT32(found["count"]) > 0)
					MyItems.singleton.AddItem(_Global.INT32(found["type"]), _Global.INT32(found["count"]));
				ParseExplore(result);
				MenuMgr.instance.sendNotification(notice, result);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, string.IsNullOrEmpty(msg) ? Datas.getArString("Error.err_" + errorCode) : msg);
				MenuMgr.instance.sendNotification("hero_explore_error", notice);
			}));
		}

		private void ParseExplore(HashObject result)
		{
			if (result == null)
				return;
			exploreId = _Global.INT64(result["exploreId"]);
			exploreStrength = _Global.INT32(result["strength"]);
			exploreCostItemId = _Global.INT32(result["costItemId"]);
			exploreCostGems = _Global.INT32(result["costGems"]);
			exploreItems.Clear();
			object[] list = _Global.GetObjectValues(result["items"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject h = list[i] as HashObject;
				if (h == null)
					continue;
				HeroExploreItem item = new HeroExploreItem();
				item.Type = _Global.INT32(h["type"]);
				item.Count = _Global.INT32(h["count"]);
				exploreItems.Add(item);
			}
		}
	}
}

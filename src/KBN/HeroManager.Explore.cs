using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The hero exploration (heroExplore.php): a hero's exploration has an id, the strength (stamina)
	// it has left, the rewards found so far, and what one more step costs (an item, or gems when the
	// player has none). The answers of "init" and "process" carry that state:
	// { exploreId, strength, costItemId, costGems, items: [ { type, count } ] }.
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

		// Starts (or resumes) the hero's exploration; the menu hears "hero_explore_init".
		public void RequestInitHeroExplore(long heroId, int cityId, int speedLevel)
		{
			WWWForm form = new WWWForm();
			form.AddField("action", "init");
			form.AddField("heroId", heroId.ToString());
			form.AddField("cid", cityId);
			form.AddField("speed", speedLevel);
			UnityNet.shortRequest("heroExplore.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				ParseExplore(result);
				MenuMgr.instance.sendNotification("hero_explore_init", result);
			}), null);
		}

		// One more step of the exploration, paid with the item (itemId) or with gems (gems > 0);
		// the menu hears "hero_explore_process".
		public void RequestProcessHeroExplore(long heroId, long exploreId, int itemId, int gems)
		{
			WWWForm form = new WWWForm();
			form.AddField("action", "process");
			form.AddField("heroId", heroId.ToString());
			form.AddField("exploreId", exploreId.ToString());
			form.AddField("itemId", itemId);
			form.AddField("gems", gems);
			form.AddField("cid", GameMain.instance().getCurCityId());
			UnityNet.shortRequest("heroExplore.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (gems > 0)
					Payment.instance().SubtractGems(gems);
				else if (itemId != 0)
					MyItems.singleton.subtractItem(itemId);
				ParseExplore(result);
				MenuMgr.instance.sendNotification("hero_explore_process", result);
			}), null);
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

using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The hero house: the places for heroes in each city (heroHouse.php "slots"), and the player's
	// actions on a hero, each a request whose answer holds the changed hero ("hero"): assign to a
	// place, unassign, give renown items (boost), elevate, raise a skill's level.
	public partial class HeroManager
	{
		public const int RENOWN_ITEM_MIN = 30000;
		public const int LEVELUP_ITEM_MIN = 34000;
		public const int HERO_GIFT_ITEM_END = 35000;

		protected Dictionary<int, List<HeroSlot>> slots = new Dictionary<int, List<HeroSlot>>();

		// slots: "city<cityId>" -> [ { index, locked, unlockLevel, heroId } ]
		partial void ParseSlots(HashObject node)
		{
			slots.Clear();
			string[] keys = _Global.GetObjectKeys(node);
			for (int i = 0; i < keys.Length; i++)
			{
				int cityId = _Global.INT32(keys[i].Replace("city", ""));
				List<HeroSlot> list = new List<HeroSlot>();
				object[] rows = _Global.GetObjectValues(node[keys[i]]);
				for (int j = 0; j < rows.Length; j++)
				{
					HashObject r = rows[j] as HashObject;
					if (r == null)
						continue;
					HeroSlot slot = new HeroSlot();
					slot.CityId = cityId;
					slot.Index = _Global.INT32(r["index"]);
					slot.Locked = _Global.INT32(r["locked"]) != 0;
					slot.UnlockLevel = _Global.INT32(r["unlockLevel"]);
					long heroId = _Global.INT64(r["heroId"]);
					slot.AssignedHero = heroId == 0 ? null : GetHero(heroId);
					list.Add(slot);
				}
				slots[cityId] = list;
			}
		}

		// The places of the city of the given order (0: the first city).
		public List<HeroSlot> GetHeroSlotList(int order)
		{
			foreach (KeyValuePair<int, List<HeroSlot>> pair in slots)
			{
				if (GameMain.instance().getCityOrderWithCityId(pair.Key) - 1 == order)
					return pair.Value;
			}
			return new List<HeroSlot>();
		}

		public HeroInfo GetHeroInfoByType(int type)
		{
			for (int i = 0; i < heroes.Count; i++)
			{
				if (heroes[i].Type == type)
					return heroes[i];
			}
			return null;
		}

		// The heroes that serve no city yet and may be given a place.
		public List<HeroInfo> GetUnassignedHeroes()
		{
			List<HeroInfo> list = new List<HeroInfo>();
			for (int i = 0; i < heroes.Count; i++)
			{
				if (heroes[i].CityId == 0 && heroes[i].Status != HeroStatus.Hero_Status_Locked)
					list.Add(heroes[i]);
			}
			return list;
		}

		// The renown and level-up items the player holds that may go to the hero.
		public List<InventoryInfo> GetHeroItemList(HeroInfo hero)
		{
			List<InventoryInfo> list = new List<InventoryInfo>();
			List<InventoryInfo> all = MyItems.instance().GetList(MyItems.Category.Hero);
			for (int i = 0; i < all.Count; i++)
			{
				InventoryInfo item = all[i];
				if (item.id < RENOWN_ITEM_MIN || item.id >= HERO_GIFT_ITEM_END)
					continue;
				item.quant = (int)MyItems.instance().countForItem(item.id);
				if (item.quant > 0)
					list.Add(item);
			}
			return list;
		}

		// The gift button flashes while the player holds something the hero can take.
		public bool GetHeroGiftFlash(HeroInfo hero)
		{
			return hero != null && hero.CanLevelup && GetHeroItemList(hero).Count > 0;
		}

		// A level-up item raises a hero that renown can still raise.
		public static bool HeroCanUseLevelUpItem(HeroInfo hero, InventoryInfo item)
		{
			return hero != null && item != null && item.quant > 0 && hero.CanLevelup;
		}

		// The sleep of the hero as a speed-up queue item (it becomes the last hero speed-up).
		public QueueItem GetNewHeroSpeedUpData(HeroInfo hero)
		{
			if (hero == null || hero.Status != HeroStatus.Hero_Status_Sleep)
				return null;
			for (int i = sleepQueue.Count - 1; i >= 0; i--)
			{
				if (sleepQueue[i].id == hero.Id)
					sleepQueue.RemoveAt(i);
			}
			QueueItem item = new QueueItem();
			item.id = (int)hero.Id;
			item.cityId = hero.CityId;
			item.itemName = hero.Name;
			item.classType = QueueType.HERO;
			item.endTime = hero.SleepEndTime;
			item.startTime = hero.SleepEndTime - hero.TotalSleepTime;
			sleepQueue.Add(item);
			return item;
		}

		public void RequestAssign(long heroId, HeroSlot slot)
		{
			WWWForm form = new WWWForm();
			form.AddField("heroId", heroId.ToString());
			form.AddField("cid", slot.CityId);
			form.AddField("slot", slot.Index);
			HeroAction("heroAssign.php", form, delegate(HeroInfo hero, HashObject result)
			{
				slot.AssignedHero = hero;
				MenuMgr.instance.sendNotification("hero_assigned", hero);
			});
		}

		public void RequestUnassign(long heroId, int cityId)
		{
			WWWForm form = new WWWForm();
			form.AddField("heroId", heroId.ToString());
			form.AddField("cid", cityId);
			HeroAction("heroUnassign.php", form, delegate(HeroInfo hero, HashObject result)
			{
				foreach (List<HeroSlot> list in slots.Values)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i].AssignedHero == hero)
							list[i].AssignedHero = null;
					}
				}
				MenuMgr.instance.sendNotification("hero_unassigned", hero);
			});
		}

		// Gives the hero times of a renown item (or a level-up item).
		public void RequestBoost(long heroId, int itemId, int times)
		{
			WWWForm form = new WWWForm();
			form.AddField("heroId", heroId.ToString());
			form.AddField("itemId", itemId);
			form.AddField("count", times);
			HeroAction("heroBoost.php", form, delegate(HeroInfo hero, HashObject result)
			{
				MyItems.instance().subtractItem(itemId, times);
				MenuMgr.instance.sendNotification("hero_boosted", hero);
			});
		}

		// Elevates the hero with the items its next elevation asks for; fromMenu is the notice the
		// screen that asked waits for.
		public void RequestHeroElevate(long heroId, string fromMenu)
		{
			HeroInfo before = GetHero(heroId);
			List<HeroElevateReqItem> items = before == null ? new List<HeroElevateReqItem>() : new List<HeroElevateReqItem>(before.GetElevateReqList());
			WWWForm form = new WWWForm();
			form.AddField("heroId", heroId.ToString());
			HeroAction("heroElevate.php", form, delegate(HeroInfo hero, HashObject result)
			{
				for (int i = 0; i < items.Count; i++)
					MyItems.instance().subtractItem(items[i].ID, (int)items[i].ReqNum);
				MenuMgr.instance.sendNotification(string.IsNullOrEmpty(fromMenu) ? "Hero_Elevate_OK_FromHeroMenu" : fromMenu, hero);
			});
		}

		// Raises a skill (or fate) of a hero by one level; skillType names the hero (its type / 100).
		public void RequestHeroSkillLevelUp(int skillType)
		{
			HeroInfo before = GetHeroInfoByType(skillType / 100);
			if (before == null)
				return;
			HeroSkill skill = before.GetSkillByType(skillType);
			List<HeroSkillLevelUpReqItem> reqs = skill == null ? new List<HeroSkillLevelUpReqItem>() : new List<HeroSkillLevelUpReqItem>(skill.GetlevelUpReqList());
			WWWForm form = new WWWForm();
			form.AddField("heroId", before.Id.ToString());
			form.AddField("skillType", skillType);
			HeroAction("heroSkillLevelUp.php", form, delegate(HeroInfo hero, HashObject result)
			{
				for (int i = 0; i < reqs.Count; i++)
				{
					if (reqs[i].Type == HeroSkillLevelUpReqItem.TYPE_ITEM)
						MyItems.instance().subtractItem(reqs[i].ID, (int)reqs[i].ReqNum);
				}
				MenuMgr.instance.sendNotification("Hero_SkillLevelUp_OK", hero);
			});
		}

		// Sends a hero action; its answer's "hero" fills the hero, then done runs. A refusal shows
		// the server's message.
		private void HeroAction(string page, WWWForm form, Action<HeroInfo, HashObject> done)
		{
			UnityNet.shortRequest(page, form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject h = result["hero"];
				HeroInfo hero = null;
				if (h != null)
				{
					hero = GetHero(_Global.INT64(h["heroId"]));
					if (hero == null)
					{
						hero = HeroInfo.FromHash(h);
						heroes.Add(hero);
					}
					else
					{
						hero.Fill(h);
					}
				}
				done(hero, result);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, string.IsNullOrEmpty(msg) ? Datas.getArString("Error.err_" + errorCode) : msg);
			}));
		}
	}
}

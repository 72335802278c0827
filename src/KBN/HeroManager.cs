using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's heroes (heroHouse.php): whether the hero system is open (seed heroOpened),
	// the heroes of each city, their sleep after a fight, and the bonuses their skills give to
	// the city they serve. The global HeroManager (src/Scripts/GlobalVar.cs) puts the hero
	// house on the city map.
	[Serializable]
	public abstract partial class HeroManager
	{
		protected static HeroManager m_Instance;

		protected bool heroEnable;
		protected bool loaded;
		protected bool requesting;
		protected List<HeroInfo> heroes = new List<HeroInfo>();
		protected List<QueueItem> sleepQueue = new List<QueueItem>();

		// The one instance (the global HeroManager's Instance() creates it).
		public static HeroManager Instance
		{
			get { return m_Instance; }
		}

		// Drops the instance (the game restarts); the next Instance() makes a new one.
		public static void Free()
		{
			m_Instance = null;
		}

		public List<HeroInfo> Heroes
		{
			get { return heroes; }
		}

		// Puts the hero house on the city map (the global HeroManager knows the city controller).
		protected abstract void TryAddBuilding();

		public void SetHeroEnable(bool enable)
		{
			heroEnable = enable;
		}

		public bool GetHeroEnable()
		{
			return heroEnable;
		}

		public bool Ready()
		{
			return heroEnable && loaded;
		}

		// True when the heroes are known; with request, asks the server for them when they are not.
		public bool Check(bool request)
		{
			if (!heroEnable)
				return false;
			if (loaded)
			{
				TryAddBuilding();
				return true;
			}
			if (request)
				RequestHeroHouseList(GameMain.instance().getCurCityId());
			return false;
		}

		public void RequestHeroHouseList(int cityId)
		{
			if (requesting)
				return;
			requesting = true;
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			UnityNet.shortRequest("heroHouse.php", form, new Action<HashObject>(OnHeroList), new Action<string, string>(OnHeroListError));
		}

		private void OnHeroListError(string msg, string errorCode)
		{
			requesting = false;
			_Global.Log("heroHouse failed: " + msg + " " + errorCode);
		}

		private void OnHeroList(HashObject result)
		{
			requesting = false;
			List<HeroInfo> old = new List<HeroInfo>(heroes);
			heroes.Clear();
			sleepQueue.Clear();
			object[] list = _Global.GetObjectValues(result["heroes"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject h = list[i] as HashObject;
				if (h == null)
					continue;
				// a hero the screens already show keeps its object
				HeroInfo info = null;
				long id = _Global.INT64(h["heroId"]);
				for (int j = 0; j < old.Count; j++)
				{
					if (old[j].Id == id)
						info = old[j];
				}
				if (info == null)
					info = new HeroInfo();
				info.Fill(h);
				heroes.Add(info);
				if (info.Status == HeroStatus.Hero_Status_Sleep)
					addSleepItem(info);
			}
			ParseSlots(result["slots"]);
			loaded = true;
			TryAddBuilding();
			MenuMgr.instance.sendNotification("hero_info_list_updated", null);
		}

		// The places of the hero house of each city (HeroManager.House.cs).
		partial void ParseSlots(HashObject node);

		private void addSleepItem(HeroInfo info)
		{
			QueueItem item = new QueueItem();
			item.id = (int)info.Id;
			item.cityId = info.CityId;
			item.itemName = info.Name;
			item.endTime = info.SleepEndTime;
			item.startTime = GameMain.unixtime();
			sleepQueue.Add(item);
		}

		// Uses the item that brings a new hero: the hero met shows (HeroUnlock), the collection counts it
		// as new, then the heroes are loaded again. A refusal shows the server's message.
		public void RequestAddHero(int itemId)
		{
			WWWForm form = new WWWForm();
			form.AddField("itemId", itemId);
			form.AddField("cid", GameMain.instance().getCurCityId());
			UnityNet.shortRequest("heroAdd.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				MyItems.singleton.subtractItem(itemId);
				HashObject h = result["hero"];
				HeroInfo hero = h == null ? null : GetHero(_Global.INT64(h["heroId"]));
				if (hero == null && h != null)
				{
					hero = new HeroInfo();
					heroes.Add(hero);
				}
				if (hero != null)
				{
					hero.Fill(h);
					PlayerPrefs.SetInt("HERO_COLLECT_COUNT", PlayerPrefs.GetInt("HERO_COLLECT_COUNT", 0) + 1);
					MenuMgr.instance.PushMenu("HeroUnlock", hero, "trans_zoomComp");
				}
				loaded = false;
				RequestHeroHouseList(GameMain.instance().getCurCityId());
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, string.IsNullOrEmpty(msg) ? Datas.getArString("Error.err_" + errorCode) : msg);
			}));
		}

		public HeroInfo GetHero(long heroId)
		{
			for (int i = 0; i < heroes.Count; i++)
			{
				if (heroes[i].Id == heroId)
					return heroes[i];
			}
			return null;
		}

		public HeroInfo GetHeroInfo(long heroId)
		{
			return GetHero(heroId);
		}

		// The server says the hero may be deployed to the AVA event again (seed update updateIdealHero).
		public void SetHeroAvaDeployableStatus(int heroId)
		{
			HeroInfo hero = GetHero(heroId);
			if (hero != null)
				hero.AvaDeployable = true;
		}

		// The sleep of the hero most recently put to sleep.
		public QueueItem GetLastHeroSpeedUpData()
		{
			return sleepQueue.Count > 0 ? sleepQueue[sleepQueue.Count - 1] : null;
		}

		// The hero sleeps until sleepEndTime (0: awake); totalSleepTime is the whole sleep's length.
		public void SetHeroSleepStatus(long heroId, long sleepEndTime, long totalSleepTime)
		{
			HeroInfo hero = GetHero(heroId);
			if (hero == null)
				return;
			hero.SleepEndTime = sleepEndTime;
			hero.TotalSleepTime = totalSleepTime;
			hero.Status = sleepEndTime > GameMain.unixtime() ? HeroStatus.Hero_Status_Sleep : HeroStatus.FREE;
			if (hero.Status == HeroStatus.FREE)
			{
				for (int i = sleepQueue.Count - 1; i >= 0; i--)
				{
					if (sleepQueue[i].id == heroId)
						sleepQueue.RemoveAt(i);
				}
			}
		}

		public void SubtractHeroSleepTime(long heroId, long seconds)
		{
			HeroInfo hero = GetHero(heroId);
			if (hero == null)
				return;
			hero.SleepEndTime -= seconds;
			for (int i = 0; i < sleepQueue.Count; i++)
			{
				if (sleepQueue[i].id == heroId)
					sleepQueue[i].endTime = hero.SleepEndTime;
			}
		}

		// The sum of the skill bonuses of the heroes serving city (its id or its order) that are not asleep.
		public float GetHeroSkillAffectedRatio(int city, HeroSkillAffectedProperty property)
		{
			float sum = 0f;
			for (int i = 0; i < heroes.Count; i++)
			{
				HeroInfo hero = heroes[i];
				if (hero.Status == HeroStatus.Hero_Status_Sleep || hero.Status == HeroStatus.Hero_Status_Locked || hero.Status == HeroStatus.Hero_Status_DisApproved)
					continue;
				if (hero.CityId == 0 || (hero.CityId != city && GameMain.instance().getCityOrderWithCityId(hero.CityId) != city))
					continue;
				sum += hero.GetSkillRatio(property);
			}
			return sum;
		}

		// Wakes the heroes whose sleep is over.
		public void Update()
		{
			if (sleepQueue.Count == 0)
				return;
			long now = GameMain.unixtime();
			for (int i = sleepQueue.Count - 1; i >= 0; i--)
			{
				if (sleepQueue[i].endTime > now)
					continue;
				HeroInfo hero = GetHero(sleepQueue[i].id);
				if (hero != null)
					hero.Status = HeroStatus.FREE;
				sleepQueue.RemoveAt(i);
				MenuMgr.instance.sendNotification("hero_info_list_updated", null);
			}
		}
	}
}

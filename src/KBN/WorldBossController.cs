using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The world bosses on the world map: the bosses of the running event as the server lists them
	// (getWorldBossList.php, each as the socket's PBMsgWorldBossSocket describes a boss), the one
	// the player has selected on the map (the main chrome's World Boss button opens its
	// WorldBossInfoMenu) and, for each boss tile, its state as the marches against it leave it
	// (alive or hit, and the animation it shows).
	public class WorldBossController
	{
		public class BossState
		{
			public int x;
			public int y;
			public int state;
			public int hitState;
			public int animation;
		}

		// getWorldBossList.php's list: the bosses of the world map.
		public const int LIST_TYPE_WORLD_MAP = 0;

		public static WorldBossController singleton;

		private Dictionary<string, BossState> bosses = new Dictionary<string, BossState>();
		private List<PBMsgWorldBossSocket.PBMsgWorldBossSocket> worldBosses = new List<PBMsgWorldBossSocket.PBMsgWorldBossSocket>();
		private PBMsgWorldBossSocket.PBMsgWorldBossSocket curBoss;
		private bool bossSelected;
		private bool requesting;

		// The boss the player has selected on the map (as the server last described it).
		public PBMsgWorldBossSocket.PBMsgWorldBossSocket GetCurBoss()
		{
			return curBoss;
		}

		// The boss standing on the tile (x, y), null where none stands.
		public PBMsgWorldBossSocket.PBMsgWorldBossSocket GetBossAt(int x, int y)
		{
			for (int i = 0; i < worldBosses.Count; i++)
			{
				if (worldBosses[i].xCoord == x && worldBosses[i].yCoord == y)
					return worldBosses[i];
			}
			return null;
		}

		// The player touched a boss on the map: it is the current boss, its place is kept for the
		// event's "Go to" button, and the main chrome shows the World Boss button for it.
		public void SelectBoss(PBMsgWorldBossSocket.PBMsgWorldBossSocket boss)
		{
			if (boss == null)
			{
				HideBossSelect();
				return;
			}
			curBoss = boss;
			bossSelected = true;
			PlayerPrefs.SetString(GameMain.singleton.getUserId() + "_" + Datas.singleton.worldid() + "_" + boss.bossId, boss.xCoord + "_" + boss.yCoord);
			MenuMgr.getInstance().SetWorldBossInfoVis(true, boss);
		}

		// No boss selected: the main chrome's World Boss button goes (it shows only for a selection).
		public void HideBossSelect()
		{
			if (!bossSelected)
				return;
			bossSelected = false;
			MenuMgr.getInstance().SetWorldBossInfoVis(false, null);
		}

		// A march from the city at (cityX, cityY) hits the boss at (bossX, bossY) from the front
		// (the boss faces south: the city lies at or below the boss's row).
		public bool IsFrontAttack(int bossX, int bossY, int cityX, int cityY)
		{
			return cityY >= bossY;
		}

		public static WorldBossController instance()
		{
			if (singleton == null)
				singleton = new WorldBossController();
			return singleton;
		}

		// Called when the game (re)starts: forgets the bosses of the last session.
		public void Init()
		{
			bosses.Clear();
			worldBosses.Clear();
			curBoss = null;
			bossSelected = false;
			requesting = false;
		}

		// Asks the server for the bosses of the world map while the world boss event runs.
		public void ReqWorldBossList()
		{
			if (requesting || !GameMain.singleton.IsHaveBossEvent())
				return;
			requesting = true;
			UnityNet.getWorldBossList(LIST_TYPE_WORLD_MAP, new Action<HashObject>(OnWorldBossList), new Action<string, string>(OnWorldBossListError));
		}

		private void OnWorldBossList(HashObject result)
		{
			requesting = false;
			worldBosses.Clear();
			object[] list = _Global.GetObjectValues(result["bosses"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject h = list[i] as HashObject;
				if (h == null)
					continue;
				PBMsgWorldBossSocket.PBMsgWorldBossSocket boss = new PBMsgWorldBossSocket.PBMsgWorldBossSocket();
				boss.bossId = _Global.INT32(h["bossId"]);
				boss.bossTypeId = _Global.INT32(h["bossTypeId"]);
				boss.status = _Global.INT32(h["status"]);
				boss.blood = _Global.INT64(h["blood"]);
				boss.xCoord = _Global.INT32(h["xCoord"]);
				boss.yCoord = _Global.INT32(h["yCoord"]);
				worldBosses.Add(boss);
				SetBossState(boss.xCoord, boss.yCoord, boss.status, 0, 0);
				// the selected boss as it stands now
				if (curBoss != null && curBoss.bossId == boss.bossId)
				{
					curBoss = boss;
					if (bossSelected)
						MenuMgr.getInstance().SetWorldBossInfoVis(true, boss);
				}
			}
		}

		private void OnWorldBossListError(string errorMessage, string errorCode)
		{
			requesting = false;
			_Global.Log("WorldBossController boss list failed: " + errorMessage + " " + errorCode);
		}

		public void SetBossState(int x, int y, int state, int hitState, int animation)
		{
			string key = x + "_" + y;
			BossState b;
			if (!bosses.TryGetValue(key, out b))
			{
				b = new BossState();
				b.x = x;
				b.y = y;
				bosses[key] = b;
			}
			b.state = state;
			b.hitState = hitState;
			b.animation = animation;
		}
	}
}

using System;
using System.Collections.Generic;

namespace KBN
{
	// The world bosses on the world map: for each boss tile, its state as the marches against
	// it leave it (alive or hit, and the animation it shows).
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

		public static WorldBossController singleton;

		private Dictionary<string, BossState> bosses = new Dictionary<string, BossState>();
		private PBMsgWorldBossSocket.PBMsgWorldBossSocket curBoss;
		private bool bossSelected;

		public bool BossSelected
		{
			get { return bossSelected; }
		}

		// The boss the player has selected on the map (as the socket last described it).
		public PBMsgWorldBossSocket.PBMsgWorldBossSocket GetCurBoss()
		{
			return curBoss;
		}

		public void HideBossSelect()
		{
			bossSelected = false;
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
			curBoss = null;
			bossSelected = false;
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

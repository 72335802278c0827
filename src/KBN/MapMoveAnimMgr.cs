using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Shows the player's marches as troops moving on the world map. The base keeps the state
	// the scene's MapMoveAnimMgr works with: the seed, each city's march list, the troop object
	// of each march (MoveObjList, march id -> GameObject) and the city it left from, the map's
	// world origin and tile size, and the clock the troop positions are computed from.
	[Serializable]
	public class MapMoveAnimMgr : MonoBehaviour
	{
		// Tile types of a march's destination (MarchVO.toTileType).
		public enum MAP_TYPE
		{
			BOG = 0,
			WILDNESS = 10,
			LAKE = 11,
			WOODS = 20,
			HILLS = 30,
			MOUNTAIN = 40,
			PLAIN = 50,
			CITY = 51,
			OUTPOST = 52,
			GUILD1 = 53,
			GUILD2 = 54,
			GUILD3 = 55,
			GUILD4 = 56,
			GUILD5 = 57,
			GUILD6 = 58,
			GUILD7 = 59,
			GUILD8 = 60
		}

		// March status numbers (MarchVO.marchStatus).
		public enum MARCH_STATUS
		{
			TROOP_MARCH = MarchStatus.Marching,
			TROOP_STATION = MarchStatus.STATION,
			TROOP_ATTACK_WIN = 3,
			TROOP_ATTACK_LOSE = 4,
			TROOP_BACK = MarchStatus.WaitForReport,
			TROOP_RETURN = MarchStatus.Retreated,
			TROOP_ATTACK_GIVE_UP = MarchStatus.Aborting
		}

		// March type numbers (MarchVO.marchType).
		public enum MARCH_TYPE
		{
			TRANSPORT = MarchType.MARCH_TYPE_TRANSPORT,
			REINFORCE = MarchType.MARCH_TYPE_REINFORCE,
			SCOUT = MarchType.MARCH_TYPE_SCOUT,
			ATTACK = MarchType.MARCH_TYPE_ATTACK,
			REPATRIATE = MarchType.MARCH_TYPE_REASSIGN,
			COLLECT = MarchType.BMT_COLLECT,
			RALLY = MarchType.MARCH_TYPE_RALLY_JOIN,
			TUJUAN = MarchType.MARCH_TYPE_RALLY_ATTACK,
			LEAVE_GUILD = MarchType.MARCH_OUTPOST_RETURN
		}

		public GameObject troopObjPrefab;
		public Vector3 troopOffset;
		public float xOrg;
		public float yOrg;
		public float tileWorldWidth = 1f;
		public float tileWorldHeight = 1f;

		[NonSerialized] protected HashObject seed;
		[NonSerialized] protected bool isInitDone;
		[NonSerialized] protected long lastUnixTime;
		[NonSerialized] protected double timeRemainingMS;
		[NonSerialized] protected Dictionary<int, UnityScript.Lang.Array> m_MovementDic = new Dictionary<int, UnityScript.Lang.Array>();
		[NonSerialized] protected Hashtable MoveObjList = new Hashtable();
		[NonSerialized] protected Hashtable MarchIdsToCity = new Hashtable();

		public bool IsInitDone
		{
			get { return isInitDone; }
		}

		public int MoveObjCount
		{
			get { return MoveObjList.Count; }
		}

		// Starts over from the seed: no troops shown, the clock at the server's time.
		public virtual void init()
		{
			seed = GameMain.instance().getSeed();
			m_MovementDic.Clear();
			foreach (DictionaryEntry e in MoveObjList)
			{
				GameObject obj = e.Value as GameObject;
				if (obj != null)
					Destroy(obj);
			}
			MoveObjList.Clear();
			MarchIdsToCity.Clear();
			lastUnixTime = GameMain.unixtime();
			timeRemainingMS = lastUnixTime;
			isInitDone = true;
		}

		public virtual void Update()
		{
		}

		public virtual void toFront()
		{
		}

		public virtual void toBack()
		{
		}
	}
}

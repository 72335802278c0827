using System;
using UnityEngine;

namespace KBN
{
	// A troop moving on the world map (the component on MapMoveAnimMgr's troop prefab): it is
	// given its march, its from/to tiles and world positions, and the state of the march
	// (marching, returning, fighting, ...); Update moves it along its line by the state's time.
	[Serializable]
	public class MapMoveAnim : MonoBehaviour
	{
		public enum MoveState
		{
			MARCHING,
			RETURNING,
			FIGHTING,
			DEFENDING,
			COLLECTING,
			SCOUTING,
			REPATRIATING,
			LEAVEGUILDMARCHING
		}

		public enum DestType
		{
			CITY,
			WILDNESS,
			GUILD
		}

		// Seconds after a jump to a map spot in which the map keeps the tiles it has rather than
		// asking the server again (the jump itself asks for the tiles around the spot).
		private static long noForcedUpdateUntil;

		public static void avoidForceUpdateWorldMapWithinSecond(int seconds)
		{
			noForcedUpdateUntil = GameMain.unixtime() + seconds;
		}

		public float frontHeight = 1f;

		protected MoveState moveState = MoveState.MARCHING;
		protected DestType destType = DestType.CITY;
		protected bool isWinner;
		protected int marchId;
		protected int marchType;
		protected int worldBossId;
		protected Vector2 toCoor;
		protected int fromTileX;
		protected int fromTileY;
		protected int toTileX;
		protected int toTileY;
		protected Vector3 fromPos;
		protected Vector3 toPos;
		protected bool inFront = true;
		protected bool deleted;

		public int MarchId
		{
			get { return marchId; }
		}

		public int MarchType
		{
			get { return marchType; }
		}

		public int WorldBossId
		{
			get { return worldBossId; }
		}

		public MoveState State
		{
			get { return moveState; }
		}

		public DestType Destination
		{
			get { return destType; }
		}

		public bool IsWinner
		{
			get { return isWinner; }
		}

		public bool InFront
		{
			get { return inFront; }
		}

		public bool IsDeleted
		{
			get { return deleted; }
		}

		public Vector2 ToCoor
		{
			get { return toCoor; }
		}

		public Vector3 FromPos
		{
			get { return fromPos; }
		}

		public Vector3 ToPos
		{
			get { return toPos; }
		}

		public virtual void setMarchid(int mid)
		{
			marchId = mid;
		}

		public virtual void setMarchType(int type)
		{
			marchType = type;
		}

		public virtual void setMarchWorldBossId(int bossId)
		{
			worldBossId = bossId;
		}

		public virtual void setToCoor(int x, int y)
		{
			toCoor = new Vector2(x, y);
		}

		public virtual void setMoveState(MoveState state, DestType dest)
		{
			setMoveState(state, dest, 0);
		}

		public virtual void setMoveState(MoveState state, DestType dest, int winner)
		{
			moveState = state;
			destType = dest;
			isWinner = winner != 0;
		}

		public virtual void setTileFromTo(int fromX, int fromY, int toX, int toY)
		{
			fromTileX = fromX;
			fromTileY = fromY;
			toTileX = toX;
			toTileY = toY;
		}

		// The world positions of the line's ends; the troop faces along the line (back along it
		// when it returns).
		public virtual void setFromTo(Vector3 from, Vector3 to)
		{
			fromPos = from;
			toPos = to;
			Vector3 dir = moveState == MoveState.RETURNING ? from - to : to - from;
			dir.y = 0f;
			if (dir.sqrMagnitude > 0.0001f)
			{
				transform.rotation = Quaternion.Euler(0f, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0f);
			}
		}

		// In front: drawn above the map's tiles; behind: under the menus laid over the map.
		public virtual void toFront()
		{
			inFront = true;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x, frontHeight, p.z);
		}

		public virtual void toBack()
		{
			inFront = false;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x, 0f, p.z);
		}

		public virtual void onDelete()
		{
			deleted = true;
			gameObject.SetActive(false);
		}
	}
}

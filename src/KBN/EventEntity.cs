using System.Collections.Generic;

namespace KBN
{
	// A museum exchange (an event, or an artifact when tab > 10): the pieces it takes and the item
	// it gives, how often it may be claimed and until when.
	public class EventEntity
	{
		// One kind of piece the exchange takes: how many are needed and how many the player owns;
		// IsOrLogic: this piece or the next will do.
		public class EventPiece
		{
			public int id;
			public long ownNum;
			public long needNum;
			public bool IsOrLogic;
		}

		public int id;
		public int tab;
		public int itemId;
		public int itemNum;
		public int itemCategary;
		public long endTime;
		public int limitQuantity;
		public int changedQuantity;
		public bool batchReward;
		public int priority;
		public List<EventPiece> pieces = new List<EventPiece>();

		// Every piece (or one of each "or" group) is owned in the needed number, and the limit is not reached.
		public bool canClaim
		{
			get { return Museum.singleton == null ? false : Museum.singleton.ComputeClaimCount(this) > 0; }
		}

		public static EventEntity FromHash(HashObject h)
		{
			EventEntity e = new EventEntity();
			e.id = _Global.INT32(h["id"]);
			e.tab = _Global.INT32(h["tab"]);
			e.itemId = _Global.INT32(h["itemId"]);
			e.itemNum = _Global.INT32(h["itemNum"]);
			e.itemCategary = _Global.INT32(h["itemCategory"]);
			e.endTime = _Global.INT64(h["endTime"]);
			e.limitQuantity = _Global.INT32(h["limitQuantity"]);
			e.changedQuantity = _Global.INT32(h["changedQuantity"]);
			e.batchReward = _Global.INT32(h["batchReward"]) != 0;
			e.priority = _Global.INT32(h["priority"]);
			object[] list = _Global.GetObjectValues(h["pieces"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject p = list[i] as HashObject;
				if (p == null)
					continue;
				EventPiece piece = new EventPiece();
				piece.id = _Global.INT32(p["id"]);
				piece.needNum = _Global.INT64(p["needNum"]);
				piece.IsOrLogic = _Global.INT32(p["or"]) != 0;
				e.pieces.Add(piece);
			}
			return e;
		}
	}
}

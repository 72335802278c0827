/*
 * Holds the AVA event's own seed and reads the player's event limits from it, each 0 while no seed
 * is loaded; setting the seed also pushes its status and end time to the manager's event.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The AVA event's own seed (avaSeed.php): the player's limits in the event and the status.
	public class AvaSeed
	{
		private HashObject data;
		private AvaManager manager;

		public AvaSeed(AvaManager manager)
		{
			this.manager = manager;
		}

		public HashObject Data
		{
			get { return data; }
		}

		public int EagleEyeLevel
		{
			get { return data == null ? 0 : _Global.INT32(data["eagleEyeLevel"]); }
		}

		public int OccupyTileLimit
		{
			get { return data == null ? 0 : _Global.INT32(data["occupyTileLimit"]); }
		}

		public int AssignKnightId
		{
			get { return data == null ? 0 : _Global.INT32(data["assignKnightId"]); }
		}

		public void SetData(HashObject seed)
		{
			data = seed;
			if (data != null && data["status"] != null)
				manager.Event.SetStatus((AvaEvent.AvaStatus)_Global.INT32(data["status"]), _Global.INT64(data["statusEndTime"]));
		}

		// Loads the AVA seed, then opens the AVA map.
		public void RequestAvaSeed()
		{
			WWWForm form = new WWWForm();
			form.AddField("actId", manager.Event.GetActId());
			UnityNet.shortRequest("avaSeed.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The answer's "seed" branch is taken when present, else the whole answer; seed
				// and status are set before the AVA world level is loaded.
				SetData(result["seed"] != null ? result["seed"] : result);
				GameMain.instance().loadLevel(SceneLev.AvaWorld);
			}), null);
		}
	}
}

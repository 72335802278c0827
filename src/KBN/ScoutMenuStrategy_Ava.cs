/*
 * Sends a scout on the AVA map as a short request carrying the target's coordinates and the
 * current AVA event's act id. Instant scouting is off: CanScoutInstantly returns false and the gem
 * cost is 0, so the scout time comes from Scout's world-map calculation.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Scouting on the AVA map (avaScout.php): no instant scout; the scout takes the world map's time.
	[Serializable]
	public class ScoutMenuStrategy_Ava : ScoutMenuStrategy_Base
	{
		public ScoutMenuStrategy_Ava()
		{
			descKey = "AVA.ScoutDescription";
		}

		public override bool CanScoutInstantly()
		{
			return false;
		}

		public override void StartScout(int targetX, int targetY, bool instant, Action<bool> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("x", targetX);
			form.AddField("y", targetY);
			form.AddField("actId", GameMain.Ava.Event.GetActId());
			UnityNet.shortRequest("avaScout.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc(false);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				// A failed request shows a local error text built from the server's error code and
				// message.
				ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, msg, null));
			}));
		}

		public override long CalcScoutTime(int targetX, int targetY)
		{
			return Scout.instance().getScoutTime(targetX, targetY);
		}

		public override int CalcInstantScoutGems(int targetX, int targetY)
		{
			return 0;
		}
	}
}

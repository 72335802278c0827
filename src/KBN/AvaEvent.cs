namespace KBN
{
	// The state of the Alliance-vs-Alliance event. A change of status fires
	// EventId.AvaStatusChanged (AvaStatusEventArgs) through Game.Event.
	public class AvaEvent
	{
		public enum AvaStatus
		{
			Initial,
			AVA_SIGN_UP,
			AVA_MATCH_MAKING,
			AVA_PREPARE,
			PreBattle,
			PrepareRest,
			WaitForBattle,
			AVA_COMBAT,
			InBattle,
			BattleRest,
			AVA_END
		}

		private AvaStatus curStatus = AvaStatus.Initial;
		private long statusEndTime;
		private int actId;

		// The id of the running AVA event (seed ava.actId).
		public int GetActId()
		{
			return actId;
		}

		public void SetActId(int id)
		{
			actId = id;
		}

		public AvaStatus CurStatus
		{
			get { return curStatus; }
		}

		public long StatusEndTime
		{
			get { return statusEndTime; }
		}

		// "ends in 1h 20m" for the running stage of the event.
		public string GetLeftTimeTips()
		{
			long left = statusEndTime - GameMain.unixtime();
			if (statusEndTime <= 0 || left <= 0)
				return string.Empty;
			return string.Format(Datas.getArString("AVA.LeftTimeTips_" + curStatus), _Global.timeFormatStr(left));
		}

		public string GetEventDesc()
		{
			return Datas.getArString("AVA.EventDesc_" + curStatus);
		}

		// The super wonders are protected until the battle starts.
		public bool IsShowSuperWonderProtect()
		{
			return curStatus != AvaStatus.InBattle && curStatus != AvaStatus.AVA_COMBAT && curStatus != AvaStatus.BattleRest;
		}

		// The AVA map is open once the alliances are matched and until the event ends.
		public bool CanEnterAvaMiniMap()
		{
			return curStatus != AvaStatus.Initial && curStatus != AvaStatus.AVA_SIGN_UP
				&& curStatus != AvaStatus.AVA_MATCH_MAKING && curStatus != AvaStatus.AVA_END;
		}

		public void SetStatus(AvaStatus status, long endTime)
		{
			statusEndTime = endTime;
			if (status == curStatus)
				return;
			curStatus = status;
			Game.Event.Fire(this, new AvaStatusEventArgs(status));
		}
	}
}

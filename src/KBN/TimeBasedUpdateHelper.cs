using System;

namespace KBN
{
	// Runs one of several phases by the clock: times[i] is when phase i ends and phase i + 1
	// begins (there is one phase more than times). On entering a phase its init is called once;
	// every Update calls the current phase's update with the current server time.
	public class TimeBasedUpdateHelper
	{
		private long[] times;
		private Action<long>[] inits;
		private Action<long>[] updates;
		private int phase = -1;

		public TimeBasedUpdateHelper(long[] times, Action<long>[] inits, Action<long>[] updates)
		{
			this.times = times == null ? new long[0] : times;
			this.inits = inits;
			this.updates = updates;
		}

		public int Phase
		{
			get { return phase; }
		}

		public void Update()
		{
			long now = GameMain.unixtime();
			int p = 0;
			while (p < times.Length && now >= times[p])
				p++;
			if (p != phase)
			{
				phase = p;
				if (inits != null && p < inits.Length && inits[p] != null)
					inits[p](now);
			}
			if (updates != null && p < updates.Length && updates[p] != null)
				updates[p](now);
		}
	}
}

using System.Collections.Generic;

namespace KBN
{
	// The buffs that run now: each works in a scene on a target and subtarget until its end time.
	public class RunningBuffs
	{
		public class Buff
		{
			public BuffScene scene;
			public BuffTarget target;
			public BuffSubtarget subtarget;
			public BuffValue value = new BuffValue();
		}

		private List<Buff> buffs = new List<Buff>();

		public List<Buff> Buffs
		{
			get { return buffs; }
		}

		public void Clear()
		{
			buffs.Clear();
		}

		public void Add(Buff buff)
		{
			buffs.Add(buff);
		}

		// Sums the buffs of scene and target that cover subtarget and have not ended.
		public BuffValue GetRunningBuffsValueBy(BuffScene scene, BuffTarget target, BuffSubtarget subtarget)
		{
			BuffValue sum = new BuffValue();
			long now = GameMain.unixtime();
			for (int i = 0; i < buffs.Count; i++)
			{
				Buff b = buffs[i];
				if (b.scene != scene || b.target != target)
					continue;
				if (b.value.Eta > 0 && b.value.Eta <= now)
					continue;
				if (b.subtarget != null && !b.subtarget.Covers(subtarget) && !(subtarget != null && subtarget.Covers(b.subtarget)))
					continue;
				sum.Add(b.value);
			}
			return sum;
		}
	}
}

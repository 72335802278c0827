using System;

namespace KBN
{
	// A piece that runs its value (an arc, a progress) from "from" to "to" as set by SetValue,
	// over Duration seconds.
	public class ArcOutScreenplay : IScreenplay
	{
		public ArcOutScreenplay()
		{
			Duration = 0.8f;
		}

		public override void Begin(float delay, float fromValue, float toValue)
		{
			object f = GetValue("from");
			object t = GetValue("to");
			base.Begin(delay, f == null ? fromValue : Convert.ToSingle(f), t == null ? toValue : Convert.ToSingle(t));
		}
	}
}

namespace KBN
{
	// The thing a buff works on within its target (a building type, ...); Universal matches all.
	public class BuffSubtarget
	{
		public BuffSubtargetType Type;
		public int Id;

		public BuffSubtarget(BuffSubtargetType type, int id)
		{
			Type = type;
			Id = id;
		}

		public bool Covers(BuffSubtarget other)
		{
			if (Type == BuffSubtargetType.Universal)
				return true;
			return other != null && other.Type == Type && other.Id == Id;
		}
	}
}

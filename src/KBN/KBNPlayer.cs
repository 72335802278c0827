using System;

namespace KBN
{
	// The signed-in player: name, title, might and protection times, from seed["player"].
	// The game's KBNPlayer (global namespace) holds the logic.
	[Serializable]
	public abstract class KBNPlayer
	{
		[NonSerialized]
		public static KBNPlayer mInstance;

		public abstract void SetSeed(HashObject s);
		public abstract string getName();
		public abstract int getTvuid();
		public abstract bool getInTestWorld();
		public abstract long getMight();
		public abstract void setMight(int might);
		public abstract int getTitle();
		public abstract long getDatejoinUnixTime();
		public abstract long getTruceExpireUnixTime();
		public abstract void setTruceExpireUnixTime(long timeStamp);
		public abstract long getBeginnerProtectionExpireUnixTime();
	}
}

using UnityEngine;

namespace KBN
{
	// The tutorial's local server: while the first-time experience runs, requests are answered
	// here from a seed built step by step instead of by the game server. The global
	// FTELocalServer does the work; _instance is the one object the program creates.
	public abstract class FTELocalServer
	{
		public static FTELocalServer _instance;

		public abstract void setMgr(FTEMgr fmgr);
		public abstract HashObject getSeed();
		public abstract int firstInitSeed();
		public abstract int firstInitSeed(int step);
		public abstract object doRequest(string url, WWWForm form);
		public abstract int fillSeedByStep(int step);
		public abstract void readyForNextFTEModule(int mid);
		protected abstract object handlerSeedByStep(int step, string url, WWWForm form);
		public abstract void fillFTEEndData(object result);
		public abstract void checkData(HashObject seed, int cityId);
		public abstract void HackDataConfig();
		public abstract void RestoreHackDataConfig();
	}
}

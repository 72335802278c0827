using System;
using UnityEngine;

namespace KBN
{
	// How the scout menu sends a scout: to the world map (ScoutMenuStrategy_Normal) or on the
	// AVA map (ScoutMenuStrategy_Ava). The layout of the menu's scout button and time label and
	// the description it shows come with the strategy.
	[Serializable]
	public abstract class ScoutMenuStrategy_Base
	{
		public string descKey = "Scout.description";
		public Rect scoutButtonPos = new Rect(380, 560, 200, 70);
		public Rect scoutLabelPos = new Rect(60, 575, 300, 40);

		public string DescKey
		{
			get { return descKey; }
		}

		public Rect ScoutButtonPos
		{
			get { return scoutButtonPos; }
		}

		public Rect ScoutLabelPos
		{
			get { return scoutLabelPos; }
		}

		public abstract bool CanScoutInstantly();

		public abstract void StartScout(int targetX, int targetY, bool instant, Action<bool> okFunc);

		public abstract long CalcScoutTime(int targetX, int targetY);

		public abstract int CalcInstantScoutGems(int targetX, int targetY);
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// A tip panel about a piece of gear (arm): Init places it in the rect its kind creates and
	// hides it; the kind fills in the arm, the suit and the comparison it shows.
	[Serializable]
	public abstract class TipBar : UIObject
	{
		protected abstract Rect CreateRect();

		public override void Init()
		{
			rect = CreateRect();
			visible = false;
		}

		// Called when the tip has come in (Show) and when it has gone (Hide).
		public Action OnLineInFinish;
		public Action OnLineOutFinish;

		// The tip comes in at its place.
		public virtual void Show()
		{
			rect = CreateRect();
			visible = true;
			if (OnLineInFinish != null)
			{
				OnLineInFinish();
			}
		}

		// The tip goes; its owner hides and clears it in OnLineOutFinish.
		public override void Hide()
		{
			if (OnLineOutFinish != null)
			{
				OnLineOutFinish();
			}
			else
			{
				visible = false;
			}
		}

		public abstract Arm TheArm { get; set; }

		public abstract object CompareRequire { set; }

		public abstract void SetSuit(Knight knight, Arm arm);

		public abstract void SetCurrentSuit(Knight knight, string[] currentSuit, Arm currentArm);

		public abstract void SetSuitVisible(bool visible);

		public abstract void SetSuitOneAttibute(Label _rampageResult, Label _rampageMark, string currentArm);

		public abstract void SetSuitTwoAttibute(Label _rampageResult, Label _rampageMark, string currentArm);

		public abstract void SetIsShowCompare(bool show);

		public abstract void DestroyResource();
	}
}

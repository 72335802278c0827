using System;
using UnityEngine;

namespace KBN
{
	// An information bar for errors and warnings: the same bar, its text in red.
	[Serializable]
	public class ErrorTipsBar : InfoTipsBar
	{
		public override void Init()
		{
			base.Init();
			lblContent.SetNormalTxtColor(FontColor.Red);
		}
	}
}

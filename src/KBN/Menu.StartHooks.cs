using System;
using UnityEngine;

namespace KBN
{
	// The hooks of Menu that files of the start group override and that name types of the
	// start group: this file joins the build with the start group (rename it to .cs then).
	public partial class Menu
	{
		protected virtual void handleComplete(global::BuildingQueueMgr.QueueElement qItem)
		{
		}

		public virtual void pushSubMenu(global::Mission.MissionItem _data)
		{
		}
	}
}

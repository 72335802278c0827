using System;
using UnityEngine;

namespace KBN
{
	// The hooks of ListItem that files of the start group override and that name types of the
	// start group: this file joins the build with the start group (rename it to .cs then).
	public partial class ListItem
	{
		public virtual void SetTrainInfo(global::Barracks.TrainInfo info)
		{
		}
	}
}

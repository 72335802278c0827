using System;
using UnityEngine;

namespace KBN
{
	// The hooks of SubMenu that files of the start group override and that name types of the
	// start group: this file joins the build with the start group (rename it to .cs then).
	public partial class SubMenu
	{
		public virtual void CombineConvDatasAndSort(global::GetOne2OneChatReponse newDatas)
		{
		}

		public virtual void Init(global::PrivateChatSheet parent)
		{
			Init();
		}
	}
}

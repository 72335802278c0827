using System;
using UnityEngine;

namespace KBN
{
	// The head of a page of a NavigatorController: its title and a back button that pops the
	// controller, shown while there is a page to go back to.
	[Serializable]
	public class NavigatorHead : UIObject
	{
		public Label l_title;
		public Button btn_back;

		[NonSerialized]
		public NavigatorController controller;

		public string titleTxt
		{
			get
			{
				return l_title != null ? l_title.txt : string.Empty;
			}
			set
			{
				if (l_title != null)
				{
					l_title.txt = value;
				}
			}
		}

		public override void Init()
		{
			base.Init();
			if (btn_back != null)
			{
				btn_back.txt = Datas.getArString("Common.Back");
				btn_back.OnClick = new OnClickHandle(priv_onBack);
			}
			updateBackButton();
		}

		private void priv_onBack(object param)
		{
			if (controller != null)
			{
				controller.pop();
			}
		}

		public void updateBackButton()
		{
			if (btn_back != null)
			{
				btn_back.SetVisible(controller != null && controller.uiNumbers > 1);
			}
		}

		public override void Update()
		{
			updateBackButton();
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			if (l_title != null)
			{
				l_title.Draw();
			}
			if (btn_back != null)
			{
				btn_back.Draw();
			}
			GUI.EndGroup();
			return 0;
		}
	}
}

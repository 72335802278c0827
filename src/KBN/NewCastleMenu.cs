using System;
using UnityEngine;

namespace KBN
{
	// The castle's menu: tab 0 the city overview (tax, production), tab 1 the castle
	// itself (level, upgrade: StandardBuildingContent), tab 2 the conquered wilds.
	[Serializable]
	public class NewCastleMenu : global::StandardBuilding
	{
		public ToolBar toolBar;
		// The city overview: tax, production and their details.
		public global::OverviewContent overviewContent;
		// The wilds the city holds.
		public global::ConquerContent conquerContent;

		private int selectedIndex;

		public override void Init()
		{
			base.Init();
			toolBar.Init();
			toolBar.ToMainTabTexture();
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Overview"), Datas.getArString("Common.Details"), Datas.getArString("Common.Conquests") };
			overviewContent.Init();
			conquerContent.Init();
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			menuHead.rect.height = 150;
			toolBar.rect.y = 90;
			overviewContent.rect.y = 150;
			conquerContent.rect.y = 150;
			toolBar.selectedIndex = 0;
			selectedIndex = 0;
			overviewContent.setData();
			conquerContent.setData(buildInfo);
		}

		public override void handleNotification(string type, object body)
		{
			base.handleNotification(type, body);
			if (type == "UpdateItem" || type == "resourceChanged")
			{
				overviewContent.setData();
			}
		}

		public override void ClickBuildUpgrade()
		{
			toolBar.SelectTab(1);
			base.ClickBuildUpgrade();
		}

		public override void Update()
		{
			if (selectedIndex == 0)
			{
				menuHead.Update();
				overviewContent.Update();
			}
			else if (selectedIndex == 2)
			{
				menuHead.Update();
				conquerContent.Update();
			}
			else
			{
				base.Update();
			}
		}

		// the castle's own content sits below the tool bar
		public override void DrawItem()
		{
			selectedIndex = toolBar.Draw();
			if (selectedIndex == 0)
			{
				overviewContent.Draw();
			}
			else if (selectedIndex == 2)
			{
				conquerContent.Draw();
			}
			else
			{
				GUI.BeginGroup(new Rect(0, 60, rect.width, rect.height - 60));
				base.DrawItem();
				GUI.EndGroup();
			}
		}
	}
}

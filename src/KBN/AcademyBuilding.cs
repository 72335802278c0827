using System;
using UnityEngine;

namespace KBN
{
	// The academy's menu: tab 0 the academy itself (level, upgrade: StandardBuildingContent), tab 1
	// the research list (TechnologyList) whose item opens a technology's page (TechnologyContent:
	// its requirements, time, research, speed-up and instant research), as the rally point's
	// movement list opens a march.
	[Serializable]
	public class AcademyBuilding : global::StandardBuilding, IEventHandler
	{
		// Tab to open on the next push (set before pushing, e.g. by the quests); -1: the first.
		public static int gm_startPageIndex = -1;

		public ToolBar toolBar;
		public TechnologyList technologyList;
		public TechnologyContent technologyContent;

		protected NavigatorController nc;

		public override void Init()
		{
			base.Init();
			toolBar.Init();
			toolBar.ToMainTabTexture();
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Details"), Datas.getArString("Common.Research") };
			toolBar.indexChangedFunc = changeTab;

			technologyList.Init();
			technologyList.scroll.itemDelegate = this;
			technologyContent.Init();
			technologyContent.f_click_callBack = new Boo.Lang.Runtime.DelegateCallable(new Action(delegate { nc.pop(); refreshList(); }));
			nc = new NavigatorController();
			nc.push(technologyList);
			// a technology's page has arrived: the tutorial's research step shows its controls
			nc.pushedFunc = delegate(NavigatorController n, UIObject prev)
			{
				if (n.topUI == technologyContent)
				{
					FTEMgr.getInstance().showFTENext(FTEConstant.Step.UP_TECH_CLICK_RESEARCH);
				}
			};
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			menuHead.rect.height = 150;
			toolBar.selectedIndex = gm_startPageIndex < 0 ? 0 : gm_startPageIndex;
			gm_startPageIndex = -1;
			nc.pop2Root();
			refreshList();
		}

		public override void ClickBuildUpgrade()
		{
			toolBar.SelectTab(0);
			base.ClickBuildUpgrade();
		}

		protected override void changeTab(int index)
		{
			if (index == 1)
			{
				nc.pop2Root();
				refreshList();
			}
		}

		// The technologies of the city with their levels and whether their requirements are met.
		protected void refreshList()
		{
			Research research = Research.instance();
			research.updateAllTVO();
			technologyList.updateData(research.getTechnologyList(GameMain.instance().getCurCityId()));
		}

		// A technology of the list: its page.
		public override void handleItemAction(string action, object param)
		{
			if (action == "open_tech_content")
			{
				technologyContent.updateData(param);
				nc.push(technologyContent);
			}
		}

		public override void handleNotification(string type, object body)
		{
			base.handleNotification(type, body);
			switch (type)
			{
				case "research_start":
				case "research_complte":
				case "research_speedup":
				case "UpdateSeed":
					refreshList();
					if (nc.topUI == technologyContent)
					{
						technologyContent.updateData((object)null);
					}
					break;
			}
		}

		public override void Update()
		{
			if (toolBar.selectedIndex == 0)
			{
				base.Update();
			}
			else
			{
				menuHead.Update();
				nc.u_Update();
			}
		}

		public override void DrawTitle()
		{
			toolBar.Draw();
		}

		// the building's own content sits below the tool bar
		public override void DrawItem()
		{
			if (toolBar.selectedIndex == 0)
			{
				GUI.BeginGroup(new Rect(0, 60, rect.width, rect.height - 60));
				base.DrawItem();
				GUI.EndGroup();
			}
			else
			{
				nc.DrawItems();
			}
		}

		public override void OnPopOver()
		{
			technologyList.clear();
			technologyContent.ClearScrollListOfRequireCon();
			base.OnPopOver();
		}
	}
}

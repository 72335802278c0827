using System;
using UnityEngine;

namespace KBN
{
	// The academy's menu: tab 0 the academy itself (level, upgrade: StandardBuildingContent), tab 1
	// the research list with each technology's level and time and the research button.
	[Serializable]
	public class AcademyBuilding : global::StandardBuilding
	{
		// Tab to open on the next push (set before pushing, e.g. by the quests); -1: the first.
		public static int gm_startPageIndex = -1;

		public ToolBar toolBar;
		public GUIStyle rowStyle = new GUIStyle();
		public GUIStyle buttonStyle = new GUIStyle();

		private string message = "";

		public override void Init()
		{
			base.Init();
			toolBar.Init();
			toolBar.ToMainTabTexture();
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Details"), Datas.getArString("Common.Research") };
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			menuHead.rect.height = 150;
			toolBar.rect.y = 90;
			toolBar.selectedIndex = gm_startPageIndex < 0 ? 0 : gm_startPageIndex;
			gm_startPageIndex = -1;
			message = "";
		}

		public override void ClickBuildUpgrade()
		{
			toolBar.SelectTab(0);
			base.ClickBuildUpgrade();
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
			}
		}

		// the building's own content sits below the tool bar
		public override void DrawItem()
		{
			int index = toolBar.Draw();
			if (index == 0)
			{
				GUI.BeginGroup(new Rect(0, 60, rect.width, rect.height - 60));
				base.DrawItem();
				GUI.EndGroup();
			}
			else
			{
				DrawResearchList();
			}
		}

		// Each technology: its level, what the next level needs in time, and research / researching.
		private void DrawResearchList()
		{
			Research research = Research.instance();
			int cityId = GameMain.instance().getCurCityId();
			research.updateAllTVO();
			UnityScript.Lang.Array techs = research.getTechnologyList(cityId);
			float y = 160;
			for (int i = 0; techs != null && i < techs.length; i++)
			{
				TechVO tvo = techs[i] as TechVO;
				if (tvo == null)
				{
					continue;
				}
				string line = tvo.name + "  " + Datas.getArString("Common.Lv") + " " + tvo.level;
				GUI.Label(new Rect(30, y, 380, 40), line, rowStyle);
				if (tvo.queueStatus != null)
				{
					long left = tvo.queueStatus.endTime - GameMain.unixtime();
					GUI.Label(new Rect(410, y, 200, 40), _Global.timeFormatStr(left < 0 ? 0 : left), rowStyle);
				}
				else if (tvo.isOtherUpgrading)
				{
					GUI.Label(new Rect(410, y, 200, 40), "-", rowStyle);
				}
				else if (GUI.Button(new Rect(410, y, 200, 40), Datas.getArString("Common.Research") + " " + _Global.timeFormatStr(tvo.need_time), buttonStyle))
				{
					if (!tvo.req_ok)
					{
						message = Datas.getArString("Common.RequirementsNotMet");
					}
					else if (research.upgrade(tvo.tid, tvo.level + 1))
					{
						message = "";
					}
				}
				y += 45;
			}
			if (message != "")
			{
				GUI.Label(new Rect(30, y + 10, 580, 40), message, rowStyle);
			}
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// The academy's menu: tab 0 the academy itself (level, upgrade: StandardBuildingContent), tab 1
	// the research list with each technology's level and time and the research button.
	[Serializable]
	public class AcademyBuilding : Menu
	{
		// Tab to open on the next push (set before pushing, e.g. by the quests); -1: the first.
		public static int gm_startPageIndex = -1;

		public MenuHead clone_menuHead;
		public StandardBuildingContent clone_content;
		public ToolBar toolBar;
		public GUIStyle rowStyle = new GUIStyle();
		public GUIStyle buttonStyle = new GUIStyle();

		public global::Building.BuildingInfo buildInfo;

		private MenuHead menuHead;
		private StandardBuildingContent buildingContent;
		private string message = "";

		public override void Init()
		{
			base.Init();
			menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
			menuHead.Init();
			if (background == null)
			{
				background = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.DECORATION);
			}
			buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
			buildingContent.rotation = rotation;
			buildingContent.Init();
			toolBar.Init();
			toolBar.ToMainTabTexture();
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Details"), Datas.getArString("Common.Research") };
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			rect.y = 0;
			menuHead.rect.height = 150;
			toolBar.rect.y = 90;
			buildingContent.rect.y = 150;
			toolBar.selectedIndex = gm_startPageIndex < 0 ? 0 : gm_startPageIndex;
			gm_startPageIndex = -1;
			message = "";
			UpdateData(param);
			SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
		}

		public override void UpdateData(object param)
		{
			global::Building.BuildingInfo info = param as global::Building.BuildingInfo;
			if (info == null)
			{
				return;
			}
			buildInfo = info;
			buildingContent.UpdateData(param);
			HashObject levelData = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
			menuHead.setTitle(buildInfo.buildName, _Global.INT32(levelData["level"]), _Global.INT32(levelData["prestige"]));
		}

		public override void handleNotification(string type, object body)
		{
			switch (type)
			{
			case "building_progress_complete":
				BuildingQueueMgr.QueueElement qItem = body as BuildingQueueMgr.QueueElement;
				if (buildInfo != null && qItem != null)
				{
					UpdateData(global::Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
				}
				break;
			case "previous_progress_complete":
				buildingContent.setWaitingFlagTrue();
				break;
			}
		}

		public override void ClickBuildUpgrade()
		{
			toolBar.SelectTab(0);
			buildingContent.sc_btn1.Click();
		}

		public override void Update()
		{
			menuHead.Update();
			if (toolBar.selectedIndex == 0)
			{
				buildingContent.Update();
			}
		}

		public override void DrawBackground()
		{
			menuHead.Draw();
			bgStartY = 70;
			DrawMiddleBg();
			frameTop.Draw();
		}

		public override void DrawItem()
		{
			int index = toolBar.Draw();
			if (index == 0)
			{
				buildingContent.Draw();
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

		public override void OnPopOver()
		{
			buildingContent.Clear();
			UIObject.TryDestroy(buildingContent);
			buildingContent = null;
			UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
	}
}

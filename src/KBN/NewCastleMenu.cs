using System;
using UnityEngine;

namespace KBN
{
	// The castle's menu: tab 0 the city overview (tax, production), tab 1 the castle
	// itself (level, upgrade: StandardBuildingContent).
	[Serializable]
	public class NewCastleMenu : Menu
	{
		public MenuHead clone_menuHead;
		public StandardBuildingContent clone_content;
		public ToolBar toolBar;
		// The city overview (the game's OverviewContent): tax, production and their details.
		public UIObject overviewContent;

		public global::Building.BuildingInfo buildInfo;

		private MenuHead menuHead;
		private StandardBuildingContent buildingContent;
		private int selectedIndex;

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
			toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Overview"), Datas.getArString("Common.Details") };
			overviewContent.Init();
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			rect.y = 0;
			menuHead.rect.height = 150;
			toolBar.rect.y = 90;
			buildingContent.rect.y = 150;
			overviewContent.rect.y = 150;
			toolBar.selectedIndex = 0;
			selectedIndex = 0;
			UpdateData(param);
			overviewContent.SendMessage("setData");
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
			case "UpdateItem":
			case "resourceChanged":
				overviewContent.SendMessage("setData");
				break;
			}
		}

		public override void ClickBuildUpgrade()
		{
			toolBar.SelectTab(1);
			buildingContent.sc_btn1.Click();
		}

		public override void Update()
		{
			menuHead.Update();
			if (selectedIndex == 0)
			{
				overviewContent.Update();
			}
			else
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
			selectedIndex = toolBar.Draw();
			if (selectedIndex == 0)
			{
				overviewContent.Draw();
			}
			else
			{
				buildingContent.Draw();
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

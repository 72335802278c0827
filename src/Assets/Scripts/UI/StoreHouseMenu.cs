/*
 * Shows a storehouse building with two toolbar tabs: building details and the treasure chest list.
 * The tab chosen in DrawTitle decides what Update and DrawItem work on. OnPush lays out the
 * treasure list depending on whether surveying is open, refills the list and loads the building
 * info. Notifications then refresh building progress or treasure items. OnPopOver destroys the
 * instantiated head and building content, so Init must run again before the menu is pushed again.
 */
using UnityEngine;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class StoreHouseMenu : Menu, IEventHandler
{

    public   ToolBar                    toolBar;
    public   MenuHead                   clone_menuHead;
    public   MenuHead                   menuHead;
    public   TreasureItem               itemTreasure;
    public   ScrollList                 treasureList;
    public   Label                      lockIcon;
    public   Label                      lockDes;
    public   Label                      treasureDes;
    public   StandardBuildingContent    clone_content;

    protected StandardBuildingContent   buildingContent;

    /// <summary>
    /// Set from toolBar.Draw in DrawTitle. 0 is the building tab and any other value is the
    /// treasure tab.
    /// </summary>
    private int                         selectedIndex;
	private Building.BuildingInfo 		buildInfor;

    public override void Init()
    {
    	base.Init();
        // The head and building content are instances cloned from the inspector templates.
        // OnPopOver destroys these copies.
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        buildingContent = (StandardBuildingContent)GameObject.Instantiate(clone_content);
        buildingContent.Init();

        menuHead.Init();
        menuHead.SetVisible(true);

        itemTreasure.Init();
        treasureList.Init(itemTreasure);
        treasureDes.Init();

        lockIcon.Init();
        lockDes.Init();

        lockIcon.useTile = true;
        lockIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile("Multi_city_Lock");

        toolBar.Init();
    }

    public override void Update()
    {
        menuHead.Update();
        if( selectedIndex!=0 )
            treasureList.Update();
        else
            buildingContent.Update();
    }

    public override void OnPush(object param)
    {
        var _self = this;
        base.OnPush(param);
        // The building content is placed directly below the 150-high head.
        menuHead.rect.height = 150;
        buildingContent.rect.y = menuHead.rect.height;

        bool isSurveyOpen = March.instance().isSurveyOpen();
        lockIcon.SetVisible( !isSurveyOpen );
        lockDes.SetVisible( !isSurveyOpen );
        treasureDes.SetVisible( isSurveyOpen );
        // With surveying open, the lock icon and message are hidden and the list starts higher and
        // is taller. Otherwise the list starts 42 lower and is 50 shorter to leave room for the
        // lock message.
        if(isSurveyOpen)
        {
	        treasureList.rect.y = 243;
            treasureList.rect.height = 720;
        }
        else
        {
	        treasureList.rect.y = 285;
            treasureList.rect.height = 670;
        }
        lockDes.txt = KBN.Datas.getArString("MessagesModal.SurveyingLevel15");

        toolBar.selectedIndex = 0;
        _self.resetTreasureList();
        frameTop.rect = new Rect(0, 130, 640, 52);
        // The param must be a Building.BuildingInfo, since UpdateData casts it and reads its name
        // and levels. Its typeId then picks the open sound.
        this.UpdateData(param);
        SoundMgr.instance().PlayOpenBuildMenu( buildInfor.typeId );

    }

    public override void DrawTitle()
    {
        menuHead.Draw();
        selectedIndex = toolBar.Draw();
    }
    
    public override void DrawItem()
    {
        // The lock icon is drawn on both tabs, so it shows whenever surveying is closed. The lock
        // text is drawn only on the treasure tab.
        lockIcon.Draw();
        if( selectedIndex!=0 )
        {
            treasureDes.Draw();
            treasureList.Draw();
            lockDes.Draw();
        }
        else
            buildingContent.Draw();
    }
    
    public override void  DrawBackground()
    {
        base.DrawBackground();
        frameTop.Draw(); 
    }
    
    public override void handleNotification(string type, object body)
    {
        var _self = this;
        switch(type)
        {
	        case "previous_progress_complete" :
	        {
				buildingContent.setWaitingFlagTrue();
				break;
	        }
	        case "building_progress_complete" :
	        {
				handleComplete(body as BuildingQueueMgr.QueueElement);
				break;
			}
            case "updateTreasureItems" :
            {
                _self.resetTreasureList() ;
                break;
            }
        }
    }

    
    protected  override void handleComplete(BuildingQueueMgr.QueueElement qItem)
    {
		if(buildInfor == null || qItem == null)	
			return; 		

		// A completed queue item at level 0 for this building's slot closes the menu. Any other
		// completion reloads the building info from Building.
		if(qItem.level == 0 && qItem.slotId == buildInfor.slotId)
			close();
		else
			UpdateData( Building.instance().buildingInfo(buildInfor.slotId, buildInfor.typeId ));

    }
    
    public override void UpdateData(object buildingInfo)
    {
        buildInfor = buildingInfo as Building.BuildingInfo;
        // The first tab is labelled with the building name and the second with the treasure label.
        toolBar.toolbarStrings = new string[]{buildInfor.buildName,
                                              KBN.Datas.getArString("Common.Treasure")};
        // The head shows the level and prestige that GDS_Building gives for the building's real
        // level.
        HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfor.typeId, buildInfor.curLevel);
        menuHead.setTitle(buildInfor.buildName,(int)prestigeData["level"].Value,(int)prestigeData["prestige"].Value);
        buildingContent.UpdateData(buildInfor);

    }

    private void resetTreasureList()
    {
        MyItems mI = MyItems.instance();
        // The treasure chest data is refreshed first. The list then shows TREASURE entries before
        // TREASURE_II entries.
        mI.updateTreasureChest();
        List<InventoryInfo> treasure1List = mI.GetList(KBN.MyItems.Category.TREASURE);
        List<InventoryInfo> treasure2List = mI.GetList(KBN.MyItems.Category.TREASURE_II);
        List<InventoryInfo> treasureList = new List<InventoryInfo>();
        for(int i=0;i<treasure1List.Count;i++)
            treasureList.Add(treasure1List[i]);

        for(int i=0;i<treasure2List.Count;i++)
            treasureList.Add(treasure2List[i]);

        // The description text depends only on whether the first treasure category is empty.
        if(treasure1List.Count==0)
            treasureDes.txt = KBN.Datas.getArString("MainChrome.TreasureTabDesc");
        else
            treasureDes.txt = KBN.Datas.getArString("MainChrome.TreasureTabDesc2");

        // The label height is measured from its style at its current width, so long localized text
        // is not clipped.
        float height = treasureDes.mystyle.CalcHeight( new GUIContent(treasureDes.txt), treasureDes.rect.width );
        treasureDes.rect.height = height;

        this.treasureList.SetData(treasureList);
        this.treasureList.ResetPos();
    }

    public override void OnPopOver()
    {
        treasureList.Clear();
        buildingContent.Clear();
        // Both objects are destroyed and their fields set to null.
        UIObject.TryDestroy(buildingContent);
        buildingContent = null;
        UIObject.TryDestroy(menuHead);
        menuHead = null;
    }
}

/*
 * Coordinates the game's scenes, the server warm-start check and the player data read from the
 * shared seed table. setScenceLevel is the switch point: loadLevel either starts an additive async
 * load or calls it directly. It sends every scene controller except the target to the back and
 * brings the target to the front. Update feeds desktop mouse clicks through hitMouse to whichever
 * controller matches curScenceLevel. Building and slot callbacks go to the city controller for
 * slot ids below 100 and to the field controller for ids of 100 and above. saveData persists
 * scene, zoom and ghost-map state when the application quits.
 */
using UnityEngine;
using System;
using System.Collections;
using KBN;
using System.Collections.Generic;

public partial class GameMain : KBN.GameMain
{
	private void reqWarmStartOk(HashObject result)
	{
		// Success resets the retry counter, so a later failure starts again with a full set of
		// three retries.
		gameTime = (long)_Global.parseTime(result["restime"]);
        warmStartRetryCnt = 0;
        
        // The restart check runs only after the server has answered, so a failed warm start never
        // restarts the game.
        if (needRestart())
        {
            restartGame();
        }
    }
    
    private void reqWarmStartError(string errorMsg, string errorCode)
    {
        // The first three consecutive failures each send another request. On the fourth the
        // counter resets to 0 with no new request, so the chain stops until trackWarmStart is
        // called again.
        if (warmStartRetryCnt < 3)
        {
            trackWarmStart();
            
            ++warmStartRetryCnt;
        }
        else
        {
            warmStartRetryCnt = 0;
        }
    }
    
    private void trackWarmStart()
    {
        UnityNet.reqWarmStart(reqWarmStartOk, reqWarmStartError);
    }
    
    private bool needRestart()
    {
        // The stored login time is treated as DateTime ticks. The rules below treat 04:00 local
        // time as the start of a new game day.
        long loginTime = Datas.instance().getLoginTime();
        
        DateTime login = new DateTime(loginTime);
        DateTime now = DateTime.Now;
        
        // Example: login at 23:00 on the 5th and now 04:30 on the 6th gives true. At 03:00 on the
        // 6th this rule alone gives false.
        if (login.Day != now.Day && now.Hour >= 4)
        {
            return true;
        }
        
        // Covers a login made before 04:00 on the same calendar day that is now past 04:00.
        if (login.Day == now.Day && login.Hour < 4 && now.Hour >= 4)
        {
            return true;
        }
        
        // A month or year change returns true whatever the hour, even before 04:00.
        if (login.Month != now.Month)
        {
            return true;
        }
        
        if (login.Year != now.Year)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns true when the calendar date of beginTime (as ticks) differs from today's in day,
    /// month or year. The time of day is ignored, so 23:59 to 00:01 already counts.
    /// </summary>
    private bool passOneDay(long beginTime)
	{
		DateTime bt = new DateTime(beginTime);
		DateTime endTime = DateTime.Now;
		
        if (bt.Day != endTime.Day)
        {
            return true;
        }
        else if (bt.Month != endTime.Month)
        {
            return true;
        }
        else if (bt.Year != endTime.Year)
        {
            return true;
        }

        return false;
	}
	
	private bool needPopupPrivetorId()
	{
		long lastPrivetorIdTime = Datas.instance().getLastPrivetorIdTime();

		// A player who already has a non-zero id is never prompted.
		if(Datas.instance().getPrivetorId() != 0)
		{
			return false;
		}

		// Seconds elapsed since the first-time tutorial finished, read from this player's entry in
		// the seed. 604800 is seven days in seconds, so the prompt is offered only within that
		// window and at most once per calendar day since the last prompt.
		long cha = (long)(unixtime() - _Global.parseTime(seed["players"]["u" + 
			Datas.instance ().tvuid ()]["fteFinishTime"]));
		if(cha > 604800 || !passOneDay(lastPrivetorIdTime))
		{
			return false;
		}

		return true;
	}
	
	private void saveData()
	{
		// Only levels from CITY upward are stored, so a lower current level leaves the saved value
		// unchanged.
		if(curScenceLevel >= UIMgr.CITY)
			Datas.instance().setScenceLevel(curScenceLevel);

		if(cityController)
		{
			// A scale factor of zero or less is kept in the field but not saved, so an unusable
			// zoom never overwrites the stored one.
			cityScaleFactor = cityController.getCurScaleFactor();
			if(cityScaleFactor > 0)
				Datas.instance().setCityScale(cityScaleFactor);
		}
		
		if(fieldController)
		{
			fieldScaleFactor = fieldController.getCurScaleFactor();
			if(fieldScaleFactor > 0)
				Datas.instance().setFieldScale(fieldScaleFactor);	
		}

        if (KBN.GameMain.USE_GHOST_MAP_2_CACHE_TILE_MOTIFS == true)
        {
            // Both ghost-map data sets are written, one after the other. The set selected by false
            // is left active afterwards.
            KBN.GhostMap.getInstance().switchDataSet(true);
            KBN.GhostMap.getInstance().WriteToFile();
            KBN.GhostMap.getInstance().switchDataSet(false);
            KBN.GhostMap.getInstance().WriteToFile();
        }
	}
    
    
    
	public override void OnApplicationQuit()
	{
		// Data is saved before the socket is closed and the AVA manager is cleared.
		saveData();
		NewSocketNet.GetInstance().Close();

        m_AvaManager.ClearAll();
    }

    /**
	 * Set current game scene
	 */
	public override void setScenceLevel(int lv)
	{
        // Recorded before curScenceLevel changes, so it holds the scene being left.
        LastSceneLevel = curScenceLevel;
		if(campaignLoadingCam != null)  campaignLoadingCam.gameObject.SetActive(false);
        if (avaLoadingCam != null)  avaLoadingCam.gameObject.SetActive(false);
		
		// These two checks receive the new level while curScenceLevel still holds the old one.
		CheckReportViewingType(lv);

		checkUnloadScene(lv);
		
		
		// Each branch sends every other scene controller to the back before bringing its own
		// forward. Clouds and birds stay enabled only in the field and city views.
		if(lv == UIMgr.FIELD)
		{
			if(cityController) 	 		cityController.toBack();
			if(mapController)	 		mapController.toBack();
            if (mapController2) mapController2.toBack();
            
			if(campaignMapController != null) campaignMapController.toBack();
			if(chapterMapController != null) chapterMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

			fieldController.toFront();

			cloudMgr.setEnable(true);
			birdMgr.setEnable(true);
		}

		else if(lv == UIMgr.CITY)
		{
			if(fieldController)		 	fieldController.toBack();
			if(mapController)			mapController.toBack();
			if(mapController2)			mapController2.toBack();
            
			if(campaignMapController != null) campaignMapController.toBack();
			if(chapterMapController != null) chapterMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

			cityController.toFront();

			cloudMgr.setEnable(true);
			birdMgr.setEnable(true);

			// Building animations may have changed while the city was hidden, so their states are
			// rechecked on return.
			HealQueue.instance().checkAnimationState();
			Barracks.instance().checkSlotForAnimation();
			Research.instance().checkAnimationState();
			Technology.instance().checkAnimationState();

			MenuMgr.getInstance().MainChrom.setNeedResort(true);
		}
        else if(lv == UIMgr.WORLDMAP || lv == UIMgr.WORLDMAP2)
        {
            if (fieldController) fieldController.toBack();
            if (cityController)  cityController.toBack();
            
            if (campaignMapController != null)  campaignMapController.toBack();
            if (chapterMapController != null) chapterMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

            if (lv == UIMgr.WORLDMAP)
            {
                if (mapController2) mapController2.toBack();
                mapController.toFront();
            }
            else if(lv == UIMgr.WORLDMAP2)
            {
                if (mapController) mapController.toBack();
                mapController2.toFront();
            }

            cloudMgr.setEnable(false);
            birdMgr.setEnable(false);
            birdMgr.setEagleEnable(false);
        }
		else if(lv == UIMgr.CAMPAIGN_MAP)
		{
			if(fieldController)		 	fieldController.toBack();
			if(cityController)		 	cityController.toBack();
			if(mapController)			mapController.toBack();
            if (mapController2)			mapController2.toBack();
            
			if(chapterMapController != null) chapterMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

			cloudMgr.setEnable(false);
			birdMgr.setEnable(false);
			birdMgr.setEagleEnable(false);
			
			// curScenceLevel is not updated until after this chain, so the campaign map receives
			// the scene it was entered from.
			campaignMapController.SetLastSceneLevel(curScenceLevel);
			
			campaignMapController.toFront();
			MenuMgr.getInstance().sendNotification("pve_enter_campaignmap_scene", null);
		}
		else if(lv == UIMgr.CHAPTER_MAP)
		{
			if(fieldController)		 	fieldController.toBack();
			if(cityController)		 	cityController.toBack();
			if(mapController)			mapController.toBack();
            if (mapController2)			mapController2.toBack();
            
			if(campaignMapController != null) campaignMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

			cloudMgr.setEnable(false);
			birdMgr.setEnable(false);
			birdMgr.setEagleEnable(false);

			// The chapter map is initialised with the current chapter id every time it is entered,
			// before it comes to the front.
			chapterMapController.Init(GetCurChapterId());
			chapterMapController.toFront();
			MenuMgr.getInstance().sendNotification("pve_enter_chaptermap_scene", chapterMapController.GetChapterId());
		}
        else if(lv == UIMgr.HERO_EXPLORE)
		{
			if(fieldController)		 	fieldController.toBack();
			if(cityController)		 	cityController.toBack();
			if(mapController)			mapController.toBack();
            if (mapController2)			mapController2.toBack();
            
			if(chapterMapController != null) chapterMapController.toBack();
            if (campaignMapController != null) campaignMapController.toBack();
            if (allianceBossController != null) allianceBossController.toBack();

			heroExploreController.toFront();

            KBN.MenuMgr.instance.sendNotification("hero_explore_scene_loaded", null);

            cloudMgr.setEnable(false);
            birdMgr.setEnable(false);
            birdMgr.setEagleEnable(false);
        }
        else if(lv == UIMgr.ALLIANCE_BOSS)
        {
            if (fieldController) fieldController.toBack();
            if (cityController) cityController.toBack();
            if (mapController)  mapController.toBack();
            if (mapController2)  mapController2.toBack();

            if (chapterMapController != null) chapterMapController.toBack();
            if (campaignMapController != null) campaignMapController.toBack();
            if (heroExploreController != null) heroExploreController.toBack();

            allianceBossController.toFront();
        }

		// Everything below works with the new level.
		curScenceLevel = lv;

		Technology.instance().ShowTechMerlinMenu();

		ParticalEffectMgr.getInstance().onScenceChanged(curScenceLevel);
		
		addScenceMsg();
		
		MenuMgr.getInstance().MainChrom.SetView(curScenceLevel);

		setViewPort();
		// The tutorial is checked for a step that belongs to the scene just entered.
		if(lv == UIMgr.FIELD)
		{
			fteMgr.checkNextFTE(FTEConstant.Step.UP_BUILD_CLICK_FARM);
		}
		if(lv == UIMgr.CITY)
		{
			fteMgr.checkNextFTE(FTEConstant.Step.UP_TECH_CLICK_ACADEMY);
		}
        
	}
	
	private void addScenceMsg()
	{
		// Only low-level players get the toast. With no seed, getPlayerLevel returns 10, so
		// nothing is shown.
		if(getPlayerLevel() > 4) return;
		
		float offsetY = 0;
		string msg = string.Empty;
		switch(curScenceLevel)
		{
			case UIMgr.CITY:
				offsetY = MenuMgr.getInstance().MainChrom.btnRes.rect.yMax;
				msg = Datas.getArString("ToastMsg.Scence_City");
				break;
			
			case UIMgr.FIELD:
				offsetY = MenuMgr.getInstance().MainChrom.btnRes.rect.yMax;
				msg = Datas.getArString("ToastMsg.Scence_Field");
				break;
 
            // Both world maps anchor the toast under the coordinate bar instead of the resource
            // button.
            case UIMgr.WORLDMAP2:
            case UIMgr.WORLDMAP:
                offsetY = MenuMgr.getInstance().MainChrom.CoordingBarHeight;
				msg = Datas.getArString("ToastMsg.Scence_World");
				break;
			
			case UIMgr.CAMPAIGN_MAP:
			case UIMgr.CHAPTER_MAP:
            case UIMgr.HERO_EXPLORE:
				break;
		}

        // Campaign, chapter and hero-explore scenes leave msg empty and return here, as does any
        // level without a case.
        if (msg == null || msg.Length <= 0) return;

		// Converts the screen offset into the 640-wide design space used by the rects.
		offsetY /= GameMain.vertRatio;

        // The toast slides 100 units from its start rect to its end rect. Example: offsetY 200
        // gives a start y of 90 and an end y of 190, both 140 high.
        MenuMgr.getInstance().PushScenceMessage( msg, 
			new Rect(0, offsetY - 100 - 10, 640, 140), 
			new Rect(0, offsetY - 10, 640, 140));
	}

	public override int getScenceLevel()
	{
		return curScenceLevel;
	}

	public override float getCityScaleFactor()
	{
		return cityScaleFactor;
	}

	public override float getFieldScaleFactor()
	{
		return fieldScaleFactor;
	}

	public override void setCityController(CityController cc)
	{
		cityController = cc;
	}

	public override CityController getCityController()
	{
		return cityController;
	}
	
	public override void setFieldController(FieldsController fc)
	{
		fieldController = fc;
	}

	public override FieldsController getFieldController()
	{
		return fieldController;
	}
	
	public override void setMapController(MapController mc)
	{
		mapController = mc;
	}
	
	/// <summary>
	/// Index 0 is the city, 1 the field and 2 the first world map. Any other index, or a missing
	/// controller, gives null.
	/// </summary>
	public override Transform getMapViewControllerTransform(int idx)
	{
		if(idx == 0 && cityController)
			return cityController.transform;
		if(idx == 1 && fieldController)
			return fieldController.transform;
		if(idx == 2 && mapController)
			return mapController.transform;
		
		return null;
	}

	public override CampaignMapController getCampaignMapController()
	{
		return campaignMapController;
	}
	
	public override ChapterMapController getChapterMapController()
	{
		return chapterMapController;
	}
	
	public override int getChapterID()
	{
		// Returns -1 when no chapter map controller exists.
		return chapterMapController != null ? chapterMapController.GetChapterId() : -1;
	}

	public override HeroExploreController getHeroExploreController()
	{
		return heroExploreController;
	}

    public override AllianceBoss getAllianceBossController()
    {
        return allianceBossController;
    }

	public override void SetCityCameraPos(Vector2 pos)
	{
		cityController.SetCityCameraPos(pos);
	}

	public override Vector2 getBuildingPos(int slotId)
	{
        // Only city slots, below 100, have a building position here. Field slots get the zero
        // vector.
        if (slotId < 100)
            return cityController.getBuildingPos(slotId);
        else
			return Vector2.zero; // Not support yet.
	}

	public override Vector2 getSlotScreenPos(int slotId)
	{
		// Slot ids of 100 and above belong to the field, lower ids to the city.
		if(slotId >= 100)
			return fieldController.getSlotScreenPos(slotId);
		else 
			return cityController.getSlotScreenPos(slotId);
	}
	
	
	
	public override void nextLevel()
	{
		// Steps to the next scene constant and wraps around.
		int level = curScenceLevel + 1;


        // With the AVA minimap in the sequence, a level one past WORLDMAP2 wraps to CITY, and any
        // other level past WORLDMAP goes to WORLDMAP2. Without it, anything past WORLDMAP wraps to
        // CITY.
        if (USE_AVA_MINIMAP_AS_FORTH_SEQUENCED_SCENE)
        {
            if (level == UIMgr.WORLDMAP2 + 1)
            {
                level = UIMgr.CITY;
            }
            else if (level > UIMgr.WORLDMAP)
            {
                level = UIMgr.WORLDMAP2;
            }
        }
        else
        {
            if (level > UIMgr.WORLDMAP)
            {
                level = UIMgr.CITY;
            }
        }


        
        
        // Any running scene toast is finished before the switch so it does not linger over the new
        // scene.
        MenuMgr.getInstance().scenceMessage.forceFinish();
        
		loadLevel(level);
	}

	public override void loadLevel(int level)
	{

		// Re-entering the current scene does nothing, not even the music change.
		if(curScenceLevel == level)
			return;

		// A scene not yet loaded is only marked and loaded additively; the switch is not made
		// here. The loading flag stops repeated calls from starting a second load.
		if(!loadedLevel[level])
		{
			if(!loadingLevel[level])
			{
				loadingLevel[level] = true;
				Application.LoadLevelAdditiveAsync(level);

				FreeRAM();
			}
		}
		else
		{
			setScenceLevel(level);
		}

		// Music changes on every call past the first check, even while the scene is still loading.
		PlaySceneMusic(level);


		// The campaign map is told about the entry even when its scene has not finished loading,
		// as long as the controller exists.
		if(level == UIMgr.CAMPAIGN_MAP && campaignMapController != null) campaignMapController.OnEnterScene();
    }
    
    public override void onHitSlot(int slotId)
	{
		if(curScenceLevel == UIMgr.CAMPAIGN_MAP)
		{
			if(campaignMapController != null) campaignMapController.OnHitSlot(slotId);
			return;
		}
		else if(curScenceLevel == UIMgr.CHAPTER_MAP)
		{
			if(chapterMapController != null) chapterMapController.OnHitSlot(slotId);
			return;
		}
		else
		{
			// Slots of the other view are ignored: city taps on field ids and field taps on city
			// ids.
			if( (curScenceLevel == UIMgr.CITY && slotId >= 100) ||
				(curScenceLevel == UIMgr.FIELD && slotId < 100) )
				return;
			
			// Tapping the castle in the field view switches to the city instead of opening a
			// building dialog.
			if(curScenceLevel == UIMgr.FIELD && slotId == FieldsController.CASTLE_SLOT_ID)
				loadLevel(UIMgr.CITY);
			else
			{
				// Building data for the slot is read from the seed under the current city and the
				// slot position.
				HashObject hash = 
					seed["buildings"]["city" + curCityId]["pos" + slotId];
				
				// A missing or empty entry means the slot is free, so the construction dialog
				// opens. Otherwise a0 holds the building type.
				if(hash == null || hash.Table.Count == 0)
				{
					Building.instance().openCreatBuilding(slotId);
				}
				else
				{
					int buildingTypeId = _Global.INT32(hash["a0"]);
					Building.instance().openStandardBuilding(buildingTypeId, slotId);
				}
			}
		}
	}

	public override void onBuildingStart(int slotId, int buildingTypeId, int newLevel)
	{
		onBuildingStart(slotId, buildingTypeId, newLevel, null);
	}
	
	public override void onBuildingStart(int slotId, int buildingTypeId, int newLevel, QueueItem qItem)
	{
		// Starts are ignored until initialisation is over.
		if(!initOver)
			return;
		
		// The animation is added only when the controller for the slot's view exists. The menu is
		// notified either way.
		if(cityController && slotId < 100)
			cityController.addBuildingAnimation(slotId, buildingTypeId);
		else if(fieldController && slotId >= 100)
			fieldController.addBuildingAnimation(slotId, buildingTypeId);
		
		MenuMgr.getInstance().OnStartBuild(qItem);
	}

	public override void buildingTechnology(int slotId, int buildingTypeId, int curLevel)
	{
		cityController.addPrestigeAniWithBuilding(slotId, buildingTypeId, curLevel);
	}
	
	public override void onBuildingFinish(int slotId, int buildingTypeId, int newLevel, int lastLevel)
	{
        // The seed is refreshed and quests are checked before any building visuals change.
        seedUpdateAfterQueue(true);
		UpdateSeed.instance().followCheckQuestForBuiding(2);
		
		SlotBuildController scc = null;
		if(slotId < 100)
		{
			scc = cityController;

			// Building type 0 in the city is handled here as the castle, so the field view is told
			// its new level.
			if(buildingTypeId == 0 && fieldController)
				fieldController.onCastleLevelChanged(newLevel);
		}
		else if(slotId >= 100)
			scc = fieldController;
		
		// Without a controller for the slot's view, the method returns before the prestige and
		// intro handling below.
		if(!scc)
			return;

		// A new level of 0 removes the building. An upgrade from a prestige level plays the
		// prestige animation instead of a plain add.
		if(newLevel != 0)
        {
            if (gdsManager.GetGds<GDS_Building>().isPrestigeLevel(buildingTypeId, lastLevel) && newLevel > lastLevel)
            {
                scc.addPrestigeAniWithBuilding(slotId, buildingTypeId, newLevel);
            }
            else
            {
                scc.addBuilding(slotId, buildingTypeId, newLevel);
            }
        }
		else
			scc.removeBuilding(slotId);
        
        // The intro dialog is shown only when building type 0 finishes from level 21 and no
        // PlayerPrefs key exists for this user id with "carmotGuid" appended.
        if (buildingTypeId == 0 && lastLevel == 21)
        {
            if (!PlayerPrefs.HasKey(instance().getUserId() + "carmotGuid"))
            {
                KBN.MenuMgr.instance.PopMenu(string.Empty);
                MenuMgr.getInstance().PushMenu("CarmotIntroDialog", new Boo.Lang.Hash { {"type", 0 } },"trans_pop");
                GetCarmotIntroEmail();
            }
        }
    }

    private void GetCarmotIntroEmail()
	{
		// The reply is not used and no error callback is passed.
		UnityNet.GetCarmotIntroEmail(curCityId, delegate(HashObject result) {
		}, null);
	}
	
	public override void reqWorldMapOk()
	{
		if(mapController)
			mapController.reqWorldMapOk();
	}
	
	public override void onReqWorldMap(UnityScript.Lang.Array blockNames, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc)
	{
		List<string> listNames = new List<string>();
		foreach(object i in blockNames)
		{
			// Elements that are not strings are added as null.
			listNames.Add(i as string);
		}
		
		onReqWorldMap(listNames, okFunc as System.MulticastDelegate, errorFunc as System.MulticastDelegate);
	}

	public override void searchWorldMap(int x, int y)
	{
        
		if(mapController)
		{
			// The tile is marked for highlighting before the search runs.
			mapController.setSearchedTileToHighlight(x, y);
			mapController.search(x, y);
		}
	}
    public override void searchWorldMap2(int x, int y)
    {

        if (mapController2)
        {
            mapController2.setSearchedTileToHighlight(x, y);
            mapController2.search(x, y);
        }
    }

    public override void toggleShowTileLevel()
    {
        if (mapController)
            mapController.toggleShowTileLevel();
    }
	
	public override void toggleShowTournamentInfo()
	{
		if(mapController)
			mapController.showTournamentInfo();
	}

    public override void toggleShowAVAMarchLineInfo()
    {
        if (mapController2)
            mapController2.showAVAMarchLineInfo();
    }

    

    public override void setCloudMaskEnabled( bool enabled)
    {
        if (mapController2)
            mapController2.setCloudMaskEnabled(enabled);
    }

    public override TileInfoPopUp GetTileInfoPopup()
	{
		if(mapController)
		{
			// Returns null when the first world map controller is missing.
			return mapController.tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
		}
		return null;
	}
    public override TileInfoPopUp GetTileInfoPopup2()
    {
        if (mapController2)
        {
            return mapController2.tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
        }
        return null;
    }

    public override void hideTileInfoPopup()
	{
		if(mapController)
		{
			TileInfoPopUp tp = mapController.tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
			// Does nothing when the first world map controller is missing.
			tp.dismiss();
		}
	}
    public override void hideTileInfoPopup2()
    {
        if (mapController2)
        {
            TileInfoPopUp tp = mapController2.tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
            tp.dismiss();
        }
    }

	public override int getPlayerLevel()
	{
		// Falls back to 10 when the seed or its player entry is missing, which also keeps
		// addScenceMsg quiet.
		return seed == null || seed["player"] == null ? 10 : _Global.INT32(seed["player"]["title"]);
	}
    
    public override long getPlayerMight()
	{
		return _Global.INT64(seed["player"]["might"]);
	}

    public override int getPlayerCityCount()
    {
        // Counts every entry in the seed's cities table.
        Hashtable cities = seed["cities"].Table;

        return cities.Count;
    }

	public override int getPlayerGems()
	{
		return _Global.INT32(seed["player"]["gems"]);
	}

	public override int getPlayerWorldGems()
	{
        return _Global.INT32(seed["player"]["worldGems"]);
    }

    public override int getPlayerShadowGems()
    {
        return _Global.INT32(seed["player"]["shadowGems"]);
    }

    public override System.String getPlayerName()
    {
        return seed["player"]["name"].Value as System.String;
    }

    public override System.String isWritePaymentLog()
    {
        return seed["isWritePaymentLog"].Value.ToString();
    }

    public override System.Int32 isForceServerMerge()
    {
        return _Global.INT32(seed["serverMerge"]["forceMerge"].Value);
    }

    public override System.String getChancellorInactiveTime()
    {
        return seed["chancellorInactiveTime"].Value.ToString();
    }


    public override System.String getDeadLine()
    {
        return seed["deadLine"].Value.ToString();
    }

    public override System.String getJoinTimes()
    {
        return seed["joinTime"].Value.ToString();
    }

	public override bool canMigrate()
	{
		// Only a seed value of exactly 1 means migration is allowed.
		return _Global.INT32(seed["canMigrate"]) == 1 ? true : false;
	}


    public override int migrateState()
    {
        return _Global.INT32(seed["migrate"]);
    }

    public override int getMainCityId()
	{
		Hashtable cities = seed["cities"].Table;
		
		// Returns the a0 id of the first city found whose a6 flag is 1, or 0 when none has it.
		// Hashtable order is not defined, so if several cities were flagged, which one is returned
		// is not defined either.
		foreach(DictionaryEntry inner in cities)
		{
			if(_Global.INT32((inner.Value as HashObject)["a6"]) == 1)
			{
				return _Global.INT32((inner.Value as HashObject)["a0"]);
			}
		}
		
		return 0;
	}
	
	public override bool isMainCity()
	{
		var city = GetCityInfo(curCityId);
		if(city != null && _Global.INT32(city["a6"]) == 1)
		{
			return true;
		}
		
		return false;
	}
	
	public override HashObject GetCityInfo(int cityId)
	{
		// Starts from the entry keyed "a0" in the cities table. That entry is returned when no
		// city's a0 id matches cityId.
		HashObject city = seed["cities"]["a0"];
		var cities = seed["cities"].Table;
		foreach(DictionaryEntry inner in cities)
		{
			if(_Global.INT32((inner.Value as HashObject)["a0"]) == cityId)
			{
				city = inner.Value as HashObject;
				break;
			}
		}
		return city;
	}

	public override void changeRallyMarchItem(PBMsgMarchInfo.PBMsgMarchInfo march)
	{
		March.instance().changeRallyMarchItem(march);
	}

	public override void checkMySelfRallyMarchIsReturn(List<PBMsgMarchInfo.PBMsgMarchInfo> marchs)
	{
		March.instance().checkMySelfRallyMarchIsReturn(marchs);
	}

	public override void syncSeedMarch(int cityId,int marchId)
	{
		March.instance().syncSeedMarch(cityId,marchId);
	}

    public override void getMarchesInfo()
    {
        // Nothing is requested before the seed exists. No error callback is passed.
        if (seed != null)
        {
            UnityNet.getMarchesInfo(getMarchesInfoSuccess, null);
        }
    }

	public override void getMarchesInfoSuccess(HashObject result)
	{
		// A reply without a marches entry leaves the seed's outgoing marches untouched.
		if(result["marches"] != null)
		{
			seed["outgoing_marches"] = result["marches"];
			March.instance().getMarchesInfo(result);
		}
	}

    public override void OnGUI()
	{
		// The GUI matrix is set before anything is drawn, so FPS and error output share the scaled
		// layout.
		_Global.setGUIMatrix();

		ShowFps.Draw();

		if((bool)errorMgr.IsShowError())
		{
			errorMgr.Draw();
		}
	}

	public override void FixedUpdate()
	{
		errorMgr.FixedUpdate();
		ParticalEffectMgr.getInstance().Update();
	}

	public override void updateAni()
	{
		// Each manager is updated only if it exists.
		if(cloudMgr != null)
			cloudMgr.Update();
		if(birdMgr != null)
			birdMgr.Update();
	}

	//------------------
	public override void Update(){
        KBN.GameMain.gameDeltaTime += Time.deltaTime;
        
        ShowFps.Update();

		// One-shot flag: the viewport is rebuilt on the next frame and the flag cleared.
		if (m_resetViewport) {
			m_resetViewport = false;
			setViewPort ();
		}

		// The preference is reset to 0 before downloading, so each request triggers one download.
		if (PlayerPrefs.HasKey("loadReport")&&PlayerPrefs.GetInt("loadReport")==1) {
			PlayerPrefs.SetInt("loadReport",0);
			Message.getInstance().DownLoadReports(delegate() {
			});
		}

        

        // The PVE data notification fires only once, on the first frame that category is fully
        // loaded.
        if (false == m_bPveGDSOnReady)
        {
            if (gdsManager.GdsesOfCategoryAreLoaded(GdsCategory.PVE))
            {
                m_bPveGDSOnReady = true;
                PveController.instance().PveGDSOnReady();
            }

            
        }

        // A pending campaign entry waits until PVE data is loaded, then sends one info request and
        // clears the flag.
        if (m_bCanEnterCampaignScene == true)
        {
            if (gdsManager.GdsesOfCategoryAreLoaded(GdsCategory.PVE))
            {
                m_bCanEnterCampaignScene = false;
                PveController.instance().ReqPveInfo();
            }

            
        }

        NewSocketNet.GetInstance().Update();

		SwitchMusicLogic ();

        // Mouse clicks are handled only on desktop players without gesture mouse support, and only
        // when the menus exist and allow touching the map.
        if (Application.platform == RuntimePlatform.IPhonePlayer) return;
        if (Application.platform == RuntimePlatform.Android) return;
        if (GestureController.MouseSupport) return;
        if (!MenuMgr.getInstance()) return;
        if (!MenuMgr.getInstance().CanTouchMap()) return;
        if (!MenuMgr.getInstance().MainChrom) return;

        if (Input.GetMouseButtonDown(0))
        {
            if (TouchForbidden || ForceTouchForbidden) return;

            // Scenes without a case, such as the alliance boss view, use the main camera's full
            // pixel rect.
            Rect viewRect = Camera.main.pixelRect;
            
            switch(curScenceLevel)
            {
                case UIMgr.CITY:
                    viewRect = cityController.viewRect;
                    break;
                case UIMgr.FIELD:
                    viewRect = fieldController.viewRect;
                    break;
                case UIMgr.WORLDMAP2:
                    viewRect = mapController2.viewRect;
                    break;
                case UIMgr.WORLDMAP:
                    viewRect = mapController.viewRect;
                    break;
                    
                case UIMgr.CAMPAIGN_MAP:
                    viewRect = campaignMapController.viewRect;
                    break;
                case UIMgr.CHAPTER_MAP:
                    viewRect = chapterMapController.viewRect;
                    break;
                case UIMgr.HERO_EXPLORE:
                    viewRect = heroExploreController.viewRect;
                    break;
            }
            
			// The click effect plays even when the click then falls outside the view or lands on
			// UI.
			ParticalEffectMgr.getInstance().playEffect(1);
            
            if (!viewRect.Contains(Input.mousePosition))
                return;

            if(MenuMgr.getInstance().isHitUI(Input.mousePosition))
                return;

            hitMouse(Input.mousePosition);

        }
    }

    void hitMouse(Vector3 position)
    {
        
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit = new RaycastHit();

        // Nothing happens when the ray hits no collider. The world maps use the screen position,
        // not the hit, while the other scenes pass the hit to their controller.
        if (Physics.Raycast(ray, out hit))
            if (curScenceLevel == UIMgr.CITY)
                cityController.hitSlot(hit);
            else if (curScenceLevel == UIMgr.FIELD)
                fieldController.hitSlot(hit);
            else if (curScenceLevel == UIMgr.WORLDMAP)
            {
                // Touch begin is sent before hit so the map starts its touch handling before the
                // hit is resolved.
                Vector2 pos = new Vector2(position.x, position.y);
                mapController.onTouchBegin(pos);
                mapController.hit(pos);
            }
            else if (curScenceLevel == UIMgr.WORLDMAP2)
            {
                Vector2 pos = new Vector2(position.x, position.y);
                mapController2.onTouchBegin(pos);
                mapController2.hit(pos);
            }
            else if(curScenceLevel == UIMgr.CAMPAIGN_MAP)
			{
				campaignMapController.hitSlot(hit);
			}
			else if(curScenceLevel == UIMgr.CHAPTER_MAP)
			{
				chapterMapController.hitSlot(hit);
			}
			else if(curScenceLevel == UIMgr.HERO_EXPLORE)
			{
				heroExploreController.hitSlot(hit);
			}

    }

}

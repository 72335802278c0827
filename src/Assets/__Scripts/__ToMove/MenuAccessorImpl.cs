/*
 * Implements the MenuAccessorBase hooks by forwarding each call to menus managed by MenuMgr or to
 * game singletons such as Building and GameMain. The constructor makes the new object the shared
 * MenuAccessorBase.Instance and registers a restart function that clears it again. Most methods
 * either read an open menu with getMenu and act only when the cast to the expected type succeeds,
 * or hand MenuMgr.getMenuAndCall a delegate that does the cast and acts. Others push or switch
 * menus by name, or just set static fields read elsewhere.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class MenuAccessorImpl : MenuAccessorBase
{
    public MenuAccessorImpl()
    {
        // Each construction replaces whatever Instance held before, so the most recently built
        // accessor wins.
        MenuAccessorBase.Instance = this;
        // On restart the registered function resets Instance to null so no accessor from the
        // previous session stays reachable; it returns null only because Func<object> requires a
        // return value.
        GameMain.instance().resgisterRestartFunc(new Func<object>(delegate
        {
            MenuAccessorBase.Instance = null;
            return null;
        }));
        return;
    }

    public override void SwitchTabIndexInAcademyBuilding(int index)
    {
        MenuMgr.getInstance().getMenuAndCall("AcademyBuilding", delegate(Menu menu)
        {
            // The as-cast plus null check makes the delegate a no-op if the menu it receives is
            // not an AcademyBuilding.
            var academyBuilding = menu as AcademyBuilding;
            if (academyBuilding != null)
            {
                academyBuilding.toolBar.selectedIndex = index;
            }
        });
    }

    public override void AcademyBuildingChangeStartIndex(int index)
    {
        // Only sets a static start page; no live menu is touched, so it affects wherever
        // AcademyBuilding reads gm_startPageIndex.
        AcademyBuilding.gm_startPageIndex = index;
    }

    public override void AllianceWallInputReturn()
    {
        // If AllianceMenu cannot be found or is another type, nothing happens.
        var allianceMenu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
        if (allianceMenu != null)
        {
            var wallCon = allianceMenu.tab_report.wallCon;
            wallCon.Return();
        }
    }

    public override void AllianceWallInputHide()
    {
        var allianceMenu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
        if (allianceMenu != null)
        {
            var wallCon = allianceMenu.tab_report.wallCon;
            wallCon.Hide();
        }
    }

    public override void OpenBarrackWithTab(int index)
    {
        MenuMgr.getInstance().getMenuAndCall("BarrackMenu", delegate(Menu menu)
        {
            var barrackMenu = menu as BarrackMenu;
            if (barrackMenu != null)
            {
                barrackMenu.titleTab.SelectTab(index);
            }
        });
    }

    /// <summary>
    /// The argument must be a BarrackMenu; any other UIObject makes the as-cast yield null and the
    /// method call throw.
    /// </summary>
    public override void BarrackMenuSwitchToTrainList(UIObject barrackMenu)
    {
        (barrackMenu as BarrackMenu).SwitchToTrainList();
    }

    public override void BarrackMenuOnDismissOK(UIObject barrackMenu)
    {
        (barrackMenu as BarrackMenu).OnDismissOk();
    }

    public override int GetBuildingMaxLevelForType(int buildType, int cityId)
    {
        return Building.instance().getMaxLevelForType(buildType, cityId);
    }

    public override void OpenEventDialog()
    {
        var cityId = GameMain.instance().getCurCityId();
        // With a type-20 building in the current city, MuseumBuilding opens on toolbar index 2
        // with that building's info; without one, only the BuildMuseum message is shown.
        if (Building.instance().hasBuildingbyType(cityId, 20))
        {
            int pos = Building.instance().getPositionForType(20);
            Building.BuildingInfo info = Building.instance().buildingInfo(pos, 20);
            var param = new HashObject(
                new Hash
                {{"toolbarIndex", 2}, {"infor", info}}
            );
            MenuMgr.getInstance().PushMenu("MuseumBuilding", param);
        }
        else
        {
            ErrorMgr.instance().PushError(String.Empty, KBN.Datas.getArString("MessagesModal.BuildMuseum"));
        }
    }

    public override void OpenUniversalOffer()
    {
        return;
    }

    public override void LinkerHandleDefaultAction(string linkType, string param)
    {
        Linker.DefaultActionHandler(linkType, param);
    }

    public override void OpenMissionMenu(object param)
    {
        MenuMgr.getInstance().PushMenu("Mission", param);
    }

    public override void OpenPlayerSetting(Action closeCallback)
    {
        // The menu is switched to first, then configured through getMenuAndCall.
        MenuMgr.getInstance().SwitchMenu("PlayerSetting", null, "trans_zoomComp");
        MenuMgr.getInstance().getMenuAndCall("PlayerSetting", delegate (Menu menu)
        {
            var playerSetting = menu as PlayerSetting;
            if (playerSetting != null)
            {
                // A null closeCallback leaves any existing CloseCallback unchanged instead of
                // clearing it.
                if (closeCallback != null) playerSetting.CloseCallback = closeCallback;
                playerSetting.SwitchToPrivetorID();
            }
        });
        // Runs whether or not the delegate's cast succeeded, storing the current local time in
        // ticks.
        Datas.instance().setLastPrivetorIdTime(DateTime.Now.Ticks);
    }

    public override void OpenPrivetorId()
    {
        MenuMgr.getInstance().SwitchMenu("PlayerSetting", null, "trans_zoomComp");
        MenuMgr.getInstance().getMenuAndCall("PlayerSetting", delegate(Menu menu)
        {
            var playerSetting = menu as PlayerSetting;
            if (playerSetting != null)
                playerSetting.OpenPrivetorId(null);
        });
    }

    public override void OpenHelp()
    {
        MenuMgr.getInstance().SwitchMenu("PlayerSetting", null, "trans_zoomComp");
        MenuMgr.getInstance().getMenuAndCall("PlayerSetting", delegate(Menu menu)
        {
            var playerSetting = menu as PlayerSetting;
            if (playerSetting != null)
                playerSetting.SwitchToHelp();
        });
    }

    public override void SetPrivetorIdBIPosition(int biPos)
    {
        PrivetorId.BIPosition = biPos;
    }

    public override void OpenInGameHelpFromTierLevelUp()
    {
        var setting = new InGameHelpSetting();
        setting.type = "TierLevelUp";
        setting.key = "GearTier";
        setting.name = KBN.Datas.getArString("Common.EquipmentReset_Sub1");
        // The help screen is driven by the TierLevelUp type and GearTier key set just above.
        MenuMgr.getInstance().PushMenu("InGameHelp", setting, "trans_horiz");
    }

    public override void SetAllianceWallKeyboardHeight(string height)
    {
        var allianceMenu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;

        if (allianceMenu != null)
        {
            // The height string is parsed only when the menu exists, and the parsed value is
            // handed to setMoveSpeed.
            var keyboardHeight = KBN._Global.FLOAT(height);
            var wallCon = allianceMenu.tab_report.wallCon;
            wallCon.setMoveSpeed(keyboardHeight);
        }
    }
}

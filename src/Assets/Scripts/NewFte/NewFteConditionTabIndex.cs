/// <summary>
/// Checks that a given toolbar tab is selected, using a dot-separated path from the JSON value. The
/// first path segment must name the menu currently on top, the full path must resolve to a ToolBar,
/// and the last segment is the tab index. For ArmMenu the selected tab is matched by its label, and
/// some tabs also need a gear feature to be open and unlocked. The toolbar and tabIndex fields are
/// overwritten on each check.
/// </summary>
[System.Serializable]
public class NewFteConditionTabIndex : NewFteCondition {
    public string jsonValue;
    public ToolBar toolbar;
    public int tabIndex;

    NewFteConditionTabIndex() {
        
    }
    public NewFteConditionTabIndex(HashObject data) {
        jsonValue = KBN._Global.GetString(data);
    }

    /// <summary>
    /// Example: a value "SomeMenu.bar.2" splits into three segments, so menuPath[0] is "SomeMenu"
    /// and the text after the last dot gives tabIndex 2.
    /// </summary>
    protected override bool IsMeetCondition() {
        string split = ".";
        string[] menuPath = jsonValue.Split(split.ToCharArray());
        if (menuPath.Length == 0)
        {
            return false;
        }
        
        object menuMember = UtilityTools.GetMenuObject(menuPath[0]);
        Menu menu = MenuMgr.getInstance().Top();

        // The reference comparison requires the named menu object to be the exact instance on top,
        // not merely a menu of the same type.
        if (null == menuMember || menuMember != menu)
        {
            return false;
        }
        
        // The whole path, not just the first segment, is resolved to find the toolbar member
        // inside that menu.
        toolbar = NewFteMgr.GetMenuMemberObject(jsonValue) as ToolBar;
        if (null == toolbar)
        {
            return false;
        }
        // A toolbar with several tabs must be visible. A one-tab toolbar passes whether or not it
        // is visible, and any other case ends in false.
        if ((toolbar.toolbarStrings.Length > 1 && toolbar.isVisible()) ||
            toolbar.toolbarStrings.Length == 1)
        {
            //find tab index
            int splitPosIndex = jsonValue.LastIndexOf(split);
            // Without a dot, tabIndex keeps the value left from the previous check, or zero on the
            // first check.
            if (-1 != splitPosIndex)
            {
                string indexValueStr = jsonValue.Substring(splitPosIndex + 1, jsonValue.Length - splitPosIndex - 1);
                tabIndex = UtilityTools.GetNumberInt(indexValueStr);
            }

            if (tabIndex < 0)
            {
                return false;
            }

            GeneralMenu genMenu = menuMember as GeneralMenu;
            if (null != genMenu)
            {
                // In a GeneralMenu, tab 1 counts only while the gear system is both open and
                // unlocked.
                if (tabIndex == 1 && (GearSysController.IsOpenGearSys() == false || GearSysController.IsGearSysUnlocked() == false)) 
                {
                    return false;
                }
            }
            
            ArmMenu armMenu = menuMember as ArmMenu;
            if (null != armMenu)
            {
                // In an ArmMenu, the tab index is mapped to a tab label. The selected button's
                // label is compared with that label, so the result does not depend on raw index
                // equality.
                var name = armMenu.GetNameByMapppingIndex(tabIndex);
                var buttonStr = toolbar.toolbarStrings[toolbar.selectedIndex];
                // Each named equipment tab must have its matching feature both open and unlocked;
                // tabs with any other label skip this gate.
                if(name.Equals(KBN.Datas.getArString("Common.EquipmentInfoTab")))
                {
                    if(GearSysController.IsOpenMount() == false || GearSysController.IsMountUnlocked() == false)
                    {
                        return false;
                    }
                }
                else if(name.Equals(KBN.Datas.getArString("Common.EquipmentEnhanceTab")))
                {
                    if(GearSysController.IsOpenSwallow() == false || GearSysController.IsSwallowUnlocked() == false)
                    {
                        return false;
                    }
                }
                else if(name.Equals(KBN.Datas.getArString("Common.EquipmentLvUpTab")))
                {
                    if(GearSysController.IsOpenStrengthen() == false || GearSysController.IsStrengthenUnlocked() == false)
                    {
                        return false;
                    }
                }
                else if(name.Equals(KBN.Datas.getArString("Common.EquipmentReset")))
                {
                    if(GearSysController.IsOpenGacha() == false || GearSysController.IsGachaUnlocked() == false)
                    {
                        return false;
                    }
                }
                
                return buttonStr.Equals(name);
            }
            // Other menus compare the toolbar's selected index directly with the parsed index.
            return toolbar.selectedIndex == tabIndex;
        }
        return false;
    }
}

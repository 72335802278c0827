/*
 * A migration step that compares the player's account in the current world with the account in the
 * target world. Init sets the localized titles and the button and gives both rows the local
 * player's avatar tile. OnPush then fills row 0 from "sourcePlayerInfo" and row 1 from
 * "targetPlayerInfo" in the passed hash. The next button opens a confirmation dialog whose
 * callback asks the MigrateMenu that is showing to open its condition menu. Both Init and OnPush
 * index rollInfos entries 0 and 1, so the serialized list needs at least two rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MigrateComparedRoleInfo : SubMenu
{
    public Button nextButton;

    public Label curTitle;
    public Label line;

    public List< ComposedUIObj > composeUIObjs;

    public Label divideline1;
    public Label divideline2;

    public Label notice;

    /// <summary>
    /// The labels for one account row: icon, name, might, gems, city count and a row heading.
    /// </summary>
    [System.Serializable]
    public class RoleInfo{
        [SerializeField]
        public Label icon;
        [SerializeField]
        public Label name;
        [SerializeField]
        public Label might;
        [SerializeField]
        public Label gems;
        [SerializeField]
        public Label city;
        [SerializeField]
        public Label title;

        public RoleInfo(){
        }
    }
    
    [SerializeField]
    public List< RoleInfo > rollInfos;

    public MigrateComparedRoleInfo ()
    {}

    public override void Init()
    {
        nextButton.OnClick = new Action<object>(nextClick);
        nextButton.txt = KBN.Datas.getArString( "Migrate.Role_Button" );

        curTitle.txt = KBN.Datas.getArString( "Migrate.Role_Title" );

        rollInfos[0].icon.useTile = true;
        // Both rows take their icon from AvatarMgr's PlayerAvatar, the local player, and not from
        // data passed in OnPush.
        rollInfos[0].icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName (AvatarMgr.instance().PlayerAvatar));
        rollInfos[0].title.txt = KBN.Datas.getArString( "Migrate.Role_CurrentWorld" );

        rollInfos[1].icon.useTile = true;
        rollInfos[1].icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName (AvatarMgr.instance().PlayerAvatar));
        rollInfos[1].title.txt = KBN.Datas.getArString( "Migrate.Role_TargetWorld" );
    }

    public override void OnPush(object param)
    {
        // param must be a HashObject that holds both player hashes; a missing key or field fails
        // when its Value is read.
        HashObject infoHo = param as HashObject;

        HashObject tableData = infoHo["sourcePlayerInfo"];
        // The name shows as display name plus the level in parentheses; with a display name
        // "Hero", title 12 and a level format "Lv {0}" it reads "Hero (Lv 12)".
        rollInfos[0].name.txt = ((tableData["displayName"].Value).ToString())+ " (" + string.Format( KBN.Datas.getArString("HeroHouse.Collection_Level") , ((tableData["title"].Value).ToString())) + ")";
        rollInfos[0].might.txt = string.Format( KBN.Datas.getArString( "MergeServer.ServerData_Might" ) , ((tableData["might"].Value).ToString()));
        // The gem line appends " :" and the value to the localized label, so 50 gems shows as that
        // label followed by " :50".
        rollInfos[0].gems.txt = string.Format( KBN.Datas.getArString( "Migrate.Role_World_Gem" ) + " :{0}" , ((tableData["shadowGems"].Value).ToString()));
        rollInfos[0].city.txt = string.Format( KBN.Datas.getArString( "MergeServer.ServerData_City" ) , ((tableData["cityAmount"].Value).ToString()));

        HashObject tableTargetData = infoHo["targetPlayerInfo"];
        rollInfos[1].name.txt = ((tableTargetData["displayName"].Value).ToString())+ " (" + string.Format( KBN.Datas.getArString("HeroHouse.Collection_Level") , ((tableTargetData["title"].Value).ToString())) + ")";
        rollInfos[1].might.txt = string.Format( KBN.Datas.getArString( "MergeServer.ServerData_Might" ) , ((tableTargetData["might"].Value).ToString()));
        rollInfos[1].gems.txt = string.Format( KBN.Datas.getArString( "Migrate.Role_World_Gem" ) + " :{0}" , ((tableTargetData["shadowGems"].Value).ToString()));
        rollInfos[1].city.txt = string.Format( KBN.Datas.getArString( "MergeServer.ServerData_City" ) , ((tableTargetData["cityAmount"].Value).ToString()));

        // The notice is filled with the target account's city count, not the source's.
        notice.txt =  string.Format( KBN.Datas.getArString( "Migrate.Role_Notice" ) , (tableTargetData["cityAmount"].Value).ToString());
    }

    private void nextClick(object param){
        // Continuing is deferred to the dialog: OpenConditionMenu only runs through the callback
        // handed to MigrateComparedDialog.
        ComparedData comparedData = new ComparedData ();
        comparedData.callBack = new CallBack(delegate {
            OpenConditionMenu();
        });
        comparedData.msgTxt = KBN.Datas.getArString( ("Migrate.ChooseServer_HaveAccount") );
        MenuMgr.getInstance().PushMenu( "MigrateComparedDialog" , comparedData , "trans_zoomComp" );
    }

    private void OpenConditionMenu(){
        // The current menu must be a PopMenuComponent whose pop menu is a MigrateMenu; otherwise a
        // cast gives null and the call below fails.
        PopMenuComponent curMenu = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent;
        MigrateMenu migrateMenu = curMenu.GetPopMenu() as MigrateMenu;
        migrateMenu.OpenConditionMenu ();
    }

    public override void Update ()
    {}

    public override void DrawItem ()
    {
        // The composed objects are drawn first, and the button, lines, title and notice are drawn
        // over them.
        for (int i = 0; i < composeUIObjs.Count; i++) {
            composeUIObjs[i].Draw ();
        }

        nextButton.Draw ();
        line.Draw ();
        curTitle.Draw ();
        divideline1.Draw ();
        divideline2.Draw ();
        notice.Draw ();
    }

    public override void DrawBackground ()
    {}
}

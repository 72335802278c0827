/*
 * Settings screen with two tabs, each showing a list of users fetched through UserSetting; the
 * first tab also has an on-off switch for receiving alliance invitations. OnPush reads the
 * starting tab from a Hashtable, selects it and calls displayInfor. displayInfor clears the list
 * and requests that tab's data, and the callback either fills the list or raises the empty-state
 * flag. The invitation switch is loaded from the seed's playerSettings on push and, only when it
 * differs on pop, written back locally and to the server. Init creates the header clone that
 * OnPopOver destroys.
 */
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class UserSettingMenu : Menu
{
    public ScrollList scrollList;
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public ToolBar toolBar;
    public UserSettingItem userSettingItem;
    public Label bgMiddleBodyTop;
    public Label noUserSetting;

    // invitation setting
    public ComposedUIObj invitation;
    public Label invitationBg;
    public SoundItem invitationRecvEnable;

    /// <summary>
    /// Selected tab: 0 is the block list with the invitation panel, 1 is the ignore list.
    /// getListType also returns this value.
    /// </summary>
    int barIndex = 0;
    /// <summary>
    /// True when the last fetched list was empty; DrawItem then shows noUserSetting.
    /// </summary>
    private bool isDisPlay = false;

    public override void Init()
    {
        // The header is a fresh clone of the prefab, so OnPopOver can destroy it without touching
        // the template.
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        menuHead.Init();
        toolBar.Init();
        bgMiddleBodyTop.Init();
        scrollList.Init(userSettingItem);
        noUserSetting.txt = Datas.getArString("Settings.UserBlockNone");

        // Toolbar clicks go through indexChangeFunction, which reloads the list for the new tab.
        toolBar.indexChangedFunc = indexChangeFunction;
        toolBar.toolbarStrings = new string[] { Datas.getArString("Settings.UserBlock"), Datas.getArString("Settings.UserChat") };
        bgMiddleBodyTop.useTile = false;
        bgMiddleBodyTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
        bgMiddleBodyTop.mystyle.border = new RectOffset(27, 27, 0, 0);

        Texture2D image = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(image, "ui_paper_bottom");
        // Rounds the number of background tiles up to cover the menu height. Example: height 950
        // and tile height 100 give 949/100 + 1 = 10.49, truncated to 10.
        repeatTimes = (int)((rect.height - 1) / bgMiddleBodyPic.rect.height + 1);

        //invite
        invitationBg.useTile = false;
        invitationBg.setBackground("tool bar_bottom", TextureType.BACKGROUND);
        invitationBg.drawTileByGraphics = true;
        invitationRecvEnable.l_text.txt = Datas.getArString("Alliance.AllowInvitations");
        invitationRecvEnable.b_switch.OnClick = RecvEnable_Click;
        invitationRecvEnable.Init(true);
    }

    void indexChangeFunction(int _value)
    {
        barIndex = _value;
        displayInfor();
    }

    public static bool IsAllianceAllowInvitations()
    {
        HashObject player = GameMain.instance().getSeed();
        // Reads key "s2" of playerSettings. A true value there means invitations are refused, so
        // the result is its negation.
        return !_Global.ToBool(player["playerSettings"]["s" + 2]);
    }

    public override void OnPop()
    {
        // A request is sent only when the switch no longer matches the seed, so closing without a
        // change makes no server call.
        if (IsAllianceAllowInvitations() != invitationRecvEnable.b_switch.on)
        {
            HashObject player = GameMain.instance().getSeed();
            // The local seed is written first, so IsAllianceAllowInvitations below already
            // reflects the new value. Switch on stores 0 and the request sends "0"; switch off
            // stores 1 and sends "1".
            player["playerSettings"]["s" + 2] = new HashObject(_Global.Bool2INT(!invitationRecvEnable.b_switch.on));

            UnityNet.ChangeUserSetting(
                "2",
                (IsAllianceAllowInvitations() == false) ? "1" : "0",
                delegate(HashObject data)
                {
                },
                null
            );
        }

        base.OnPop();
    }

    public override void OnPopOver()
    {
        scrollList.Clear();
        // menuHead exists only between Init and pop-over.
        UIObject.TryDestroy(menuHead);
        menuHead = null;
    }

    public override void OnPush(System.Object param)
    {
        base.OnPush(param);
        // param must be a Hashtable holding "barIndex".
        barIndex = _Global.INT32((param as Hashtable)["barIndex"]);
        isDisPlay = false;
        menuHead.setTitle(Datas.getArString("Settings.UserSettings"));
        toolBar.selectedIndex = barIndex;
        displayInfor();
        // Resets the switch to the stored setting, discarding any unsaved state from an earlier
        // visit.
        invitationRecvEnable.b_switch.SetOn(IsAllianceAllowInvitations());
    }

    public override int getListType()
    {
        return barIndex;
    }

    public override void displayInfor()
    {
        // Cleared before the request so the previous tab's rows do not linger while the new list
        // loads.
        scrollList.Clear();
        if (barIndex == 0)
        {
            UserSetting.getInstance().getBlockUserList(new CallableAction(o => successGetDataList(o as UnityScript.Lang.Array)));
            // On this tab the list ends where the invitation panel begins, so the two do not
            // overlap.
            scrollList.rect.height = invitation.rect.y - scrollList.rect.y;
        }
        else if (barIndex == 1)
        {
            UserSetting.getInstance().getIgnoreUserList(new CallableAction(o => successGetDataList(o as UnityScript.Lang.Array)));
            // With no panel on this tab, the list runs down to a fixed bottom at 960.
            scrollList.rect.height = 960 - scrollList.rect.y;
        }
    }

    void successGetDataList(UnityScript.Lang.Array arr )
    {
        // An empty result leaves the list cleared and only raises the flag for the empty-state
        // label.
        if(arr.length == 0)
        {
            isDisPlay = true;
            return;
        }
        isDisPlay = false;
        scrollList.SetData(arr);
        scrollList.ResetPos();
    }

    public override void Update()
    {
        scrollList.Update();
    }

    public override void DrawItem()
    {
        if(isDisPlay)
            noUserSetting.Draw();
        scrollList.Draw();
        toolBar.Draw();
        // The invitation panel belongs to the block-list tab only.
        if (barIndex == 0)
            invitation.Draw();
    }

    public override void DrawBackground()
    {
        // The background is painted only for Repaint events and skipped for the layout and input
        // passes that IMGUI also sends through the draw calls.
        if (Event.current.type != EventType.Repaint)
            return;
        DrawMiddleBg();
        bgMiddleBodyTop.Draw();
    }

    public override void DrawTitle()
    {
        menuHead.Draw();
	}

    public override void RecvEnable_Click(System.Object param)
    {
    }
}

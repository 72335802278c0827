/*
 * Lets the player enter an invite code and shows who invited them once a code has been used. The
 * status is static, so it is shared by all instances and kept between openings until a game
 * restart resets it to Unknown. OnPush reuses a known status or asks the server through
 * ReqCheckCanInput. Redeeming checks the code's format locally before sending it. SetDataStatus is
 * the one place that chooses which UI group is drawn and updated.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class RedeemInviteCodeSubMenu : SubMenu
{
    private enum DataStatus
    {
        Unknown,
        CanInput,
        AlreadyUsed
    }

    [SerializeField] private ComposedUIObj canInputUIGroup;
    [SerializeField] private ComposedUIObj afterInputUIGroup;
    [SerializeField] private Label inviteCodeDescLabel;
    [SerializeField] private InputText inviteCodeInput;
    [SerializeField] private Label inviteCodeBg;
    [SerializeField] private Button redeemButton;
    [SerializeField] private Label howToGetInviteCodeLabel;
    [SerializeField] private Label alreadyUsedDescLabel;
    [SerializeField] private Button inviteOthersDescButton;
    [SerializeField] private string invalidInviteCodeInputKey;
    [SerializeField] private string inputCodeDescKey;
    [SerializeField] private string alreadyUsedDescKey;
    [SerializeField] private string inviteOthersDescKey;
    [SerializeField] private string howToGetInviteCodeKey;
    private ComposedUIObj currentStateUIGroup;
    /// <summary>
    /// Static, so a reply reached from any instance is reused on the next open without another
    /// request.
    /// </summary>
    private static DataStatus dataStatus = DataStatus.Unknown;

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        canInputUIGroup.Init();
        afterInputUIGroup.Init();
        inviteCodeInput.Init();
        redeemButton.OnClick = new Action<object>(OnClickRedeem);
        redeemButton.changeToBlueNew();
        redeemButton.txt = KBN.Datas.getArString("Common.OK_Button");
        howToGetInviteCodeLabel.txt = KBN.Datas.getArString(howToGetInviteCodeKey);
        inviteCodeDescLabel.txt = KBN.Datas.getArString(inputCodeDescKey);
        inviteCodeBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
        alreadyUsedDescLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
        inviteOthersDescButton.txt = KBN.Datas.getArString(inviteOthersDescKey);
        inviteOthersDescButton.OnClick = new Action<object>(OnClickInviteOthers);
        currentStateUIGroup = canInputUIGroup;
        title.txt = KBN.Datas.getArString("Settings.RedeemInviteCode");

        // A restart clears the cached status, so the next OnPush asks the server again.
        GameMain.instance().resgisterRestartFunc(new Action(() => dataStatus = DataStatus.Unknown));
    }

    private void OnClickInviteOthers(object param)
    {
        // Closes the parent menu by name, then opens the share menu.
        MenuMgr.getInstance().PopMenu(base.m_parent.menuName);
        MenuMgr.getInstance().PushMenu("ShareMenu", null);
    }

    public override void DrawItem()
    {
        btnBack.Draw();
        currentStateUIGroup.Draw();
    }

    public override void Update()
    {
        currentStateUIGroup.Update();
    }

    public override void OnPush(object obj)
    {
        RedeemInviteCodeSubMenu self = this;
        InputText.closeActiveInput();
        // Each open starts with an empty field and no active text input.
        inviteCodeInput.txt = string.Empty;
        // The cached status is applied first, so a known answer shows the right group at once.
        // Unknown shows the input group until the server replies.
        self.SetDataStatus(dataStatus);

        if (dataStatus == DataStatus.Unknown)
        {
            self.ReqCheckCanInput();
        }
    }

    private void ReqCheckCanInput()
    {
        string op = "inviteCode.php";
        var param = new Hashtable();
        param.Add("op", "check_has_awarded");
        KBN.UnityNet.reqWWW(op, param, new Action<HashObject>(OnCheckCanInputSuccess), new Action<string, string>(OnCheckCanInputFailure));
    }

    private void OnCheckCanInputSuccess(HashObject ho)
    {
        bool canInput = KBN._Global.GetBoolean(ho["canInput"]);
        RedeemInviteCodeSubMenu self = this;
        self.SetDataStatus(canInput ? DataStatus.CanInput : DataStatus.AlreadyUsed);

        // Only the already-used case fills the description, formatting the server's whoInvitedMe
        // value into the localized text.
        if (dataStatus == DataStatus.AlreadyUsed)
        {
            alreadyUsedDescLabel.txt = String.Format(
                KBN.Datas.getArString(alreadyUsedDescKey),
                KBN._Global.GetString(ho["whoInvitedMe"])
            );
        }
    }

    private void OnCheckCanInputFailure(string errMsg, string errCode)
    {
        RedeemInviteCodeSubMenu self = this;
        // On a failed check the input form is shown, so the player can still try to redeem.
        self.SetDataStatus(DataStatus.CanInput);
    }

    private void OnClickRedeem(object param)
    {
        RedeemInviteCodeSubMenu self = this;
        self.ReqRedeem();
    }

    private void ReqRedeem()
    {
        InputText.closeActiveInput();
        var code = inviteCodeInput.txt;
        if (code == null) code = string.Empty;
        // Surrounding spaces are removed and the code is upper-cased before checking, so " kbn123
        // " becomes "KBN123" and passes.
        code = code.Trim().ToUpper();

        // The code must be KBN followed by one or more digits and nothing else. "KBN" and "KBN12A"
        // fail and show the error without a request.
        if (string.IsNullOrEmpty(code) || !Regex.IsMatch(code, "^KBN\\d+$"))
        {
            ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString(invalidInviteCodeInputKey));
            return;
        }

        string op = "inviteCode.php";
        var param = new Hashtable();
        param.Add("op", "active_invite_code");
        param.Add("invite_code", code);
        // No failure callback is given, so a failed redeem leaves the form as it was.
        KBN.UnityNet.reqWWW(op, param, new Action<HashObject>(OnRedeemSuccess), null);
    }

    private void OnRedeemSuccess(HashObject ho)
    {
        RedeemInviteCodeSubMenu self = this;
        self.SetDataStatus(DataStatus.AlreadyUsed);
        // The inviter's name is read from the toast's msgParams under the key a0. It is then
        // formatted into the same description used by the status check.
        var whoInvitedMe = KBN._Global.GetString(ho["toast"]["msgParams"][("a")+"0"]);
        alreadyUsedDescLabel.txt = String.Format(
            KBN.Datas.getArString(alreadyUsedDescKey),
            KBN._Global.GetString(whoInvitedMe)
        );
    }

    private void SetDataStatus(DataStatus newStatus)
    {
        // The active input is closed before the visible group changes, so the text field is not
        // left focused once it is hidden.
        InputText.closeActiveInput();
        dataStatus = newStatus;

        switch(dataStatus)
        {
            case DataStatus.CanInput:
                currentStateUIGroup = canInputUIGroup;
                break;
            case DataStatus.AlreadyUsed:
                currentStateUIGroup = afterInputUIGroup;
                break;
            // Unknown and any unexpected value show the input group.
            case DataStatus.Unknown:
            default:
                currentStateUIGroup = canInputUIGroup;
                break;
        }
    }
}

/*
 * Runs an account-creation screen where the player enters an email and a password twice. Init sets
 * the localized texts and wires the create button to Register, and DrawItem draws every widget
 * each frame. Register checks the input with CheckInput, then sends the email and first password
 * to UnityNet.Register with RegisterSuccess as the callback. On success the returned identifiers
 * and token are stored in Datas, the rewards are granted, login is completed and the menu is
 * popped. OnPush clears the fields when the screen is shown, and OnPop deactivates the on-screen
 * keyboard when it is left.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CreatPrivetorId : SubMenu
{
    public Label email;

    public TextField emailTextField;

    public Label password;

    public TextField passwordTextField;

    public Label password2;

    public TextField password2TextField;

    public Button btnCreat;

    public Label backLabel;

    public Label passwordRule;

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        this.title.SetFont(FontSize.BIG, FontType.HYSMALLTI);
        this.title.txt = KBN.Datas.getArString("Settings.CreatAccount_Title");
        this.email.txt = KBN.Datas.getArString("Settings.Email");
        this.password.txt = KBN.Datas.getArString("Settings.Password");
        this.password2.txt = KBN.Datas.getArString("Settings.PasswordAgain");
        this.btnCreat.txt = KBN.Datas.getArString("Common.Create");
        // Clicking create runs Register, so no network call is made until CheckInput passes.
        this.btnCreat.OnClick = new UIObject.OnClickHandle(this.Register);
        // Only the password fields are cleared here; OnPush clears all three fields again each
        // time the screen is pushed.
        this.passwordTextField.txt = string.Empty;
        this.password2TextField.txt = string.Empty;
        this.passwordRule.txt = KBN.Datas.getArString("Settings.PasswordRule");
        this.emailTextField.Init();
        this.emailTextField.setReadEndEnable(true);
    }

    public override void DrawItem()
    {
        this.title.Draw();
        this.backLabel.Draw();
        this.email.Draw();
        this.emailTextField.Draw();
        this.password.Draw();
        this.passwordTextField.Draw();
        this.password2.Draw();
        this.password2TextField.Draw();
        this.passwordRule.Draw();
        this.btnBack.Draw();
        this.btnCreat.Draw();
    }

    public virtual void Register(object param)
    {
        // CheckInput shows its own error, so Register simply returns on failure.
        if (!this.CheckInput())
        {
            return;
        }
        // Only the first password field is sent; the second is used only for the match check. No
        // failure callback is passed.
        UnityNet.Register(this.emailTextField.txt, this.passwordTextField.txt, this.RegisterSuccess, null);
    }

    public virtual void RegisterSuccess(HashObject result)
    {
        // Reports BI event 303 before the session data is stored.
        UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 303);
        // The naid, privetor_id and access_token come from the server response, but the email
        // comes from the text field.
        Datas.instance().setNaid(KBN._Global.GetString(result["naid"]));
        Datas.instance().setPrivetorId(KBN._Global.INT64(result["privetor_id"]));
        Datas.instance().setAccessToken((string)result["access_token"].Value);
        Datas.instance().setEmail(this.emailTextField.txt);
        // Rewards are granted before LoginSucess runs and before the menu is closed.
        this.AddRewards(result["rewards"]);
        GameMain.instance().LoginSucess();
        MenuMgr.getInstance().PopMenu(string.Empty);
    }

    private bool CheckInput()
    {
        bool flag;
        // An empty email or password fails with error 1600 before the passwords are compared.
        if (this.emailTextField.txt == string.Empty || this.passwordTextField.txt == string.Empty)
        {
            ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Error.err_1600"));
            flag = false;
            return flag;
        }
        // On a mismatch both password fields are cleared, so the user must retype both.
        if (this.passwordTextField._txt != this.password2TextField._txt)
        {
            ErrorMgr.instance().PushError(null,  KBN.Datas.getArString("Settings.InvalidPassword"));
            this.passwordTextField.txt = string.Empty;
            this.password2TextField.txt = string.Empty;
            flag = false;
            return flag;
        }
        if (this.passwordTextField._txt == string.Empty)
        {
            ErrorMgr.instance().PushError(null,  KBN.Datas.getArString("Settings.InputPassword"));
            this.passwordTextField.txt = string.Empty;
            this.password2TextField.txt = string.Empty;
            flag = false;
            return flag;
        }
        flag = true;
        return flag;
    }

    /// <summary>
    /// Resets every field so a reopened screen starts blank.
    /// </summary>
    public override void OnPush(object param)
    {
        this.passwordTextField.txt = string.Empty;
        this.password2TextField.txt = string.Empty;
        this.emailTextField.txt = string.Empty;
    }

    public virtual void AddRewards(HashObject rewards)
    {
        object seed = GameMain.instance().getSeed();
        // Gems are added even when the count is 0. The rater alert opens only if the gems key
        // exists and the count is positive.
        int num = KBN._Global.INT32(rewards["gems"]);
        Payment.instance().AddGems(num);
        if (rewards["gems"] != null && num > 0)
        {
            GameMain.instance().CheckAndOpenRaterAlert("kabamid");
        }
        // Each key of "items" is an item id and its value is a count. For example, key "5" with
        // value 2 calls AddItem(5, 2).
        UnityScript.Lang.Array array = (UnityScript.Lang.Array)(System.Array)KBN._Global.GetObjectKeys(rewards["items"]);
        HashObject item = rewards["items"];
        int length = array.length;
        for (int index = 0; index < length; index++)
        {
            MyItems.instance().AddItem(KBN._Global.INT32(array[index]), KBN._Global.INT32(item[Convert.ToString(array[index])]));
        }
        // Chests are added to the same inventory in the same way as items.
        HashObject hashObject = rewards["chests"];
        array = (UnityScript.Lang.Array)(System.Array)KBN._Global.GetObjectKeys(hashObject);
        length = array.length;
        for (int index = 0; index < length; index++)
        {
            MyItems.instance().AddItem(KBN._Global.INT32(array[index]), KBN._Global.INT32(hashObject[Convert.ToString(array[index])]));
        }
    }

    public override void DrawBackground()
    {
    }

    public override void OnPop()
    {
        // Deactivates the keyboard, if there is one, so it does not stay open after this screen
        // closes.
        if (InputText.getKeyBoard() != null)
        {
            InputText.getKeyBoard().active=false;
        }
    }

    public override void DefaultBack(object parram)
    {
        // Back sends BI event 301 and pops only this sub-menu from its parent, unlike success,
        // which pops through MenuMgr.
        UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 301);
        this.m_parent.PopSubMenu();
    }

}

/*
 * A sub-menu where the player enters an email and password to migrate an account. The confirm
 * button calls excuteMigrate, which rejects empty input with a localized error. Otherwise it hands
 * both values to UnityNet.MigrateMailBox with a success and a failure callback. On success it
 * reads the chosen server, item count and time from the MigrateMenu pop menu that is showing,
 * replaces it with the MigrateConfirmHelp menu and passes those values along with the credentials.
 * A failure code becomes a localized error message.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MigrateAccount : SubMenu
{
    public Label mtitle;
    public Label line;
    public Label mframeTop;

    public Button confirm;

    public Label tipsLabel;
    public Label emaileLabel;
    public Label passwordLabel;

    public TextField emaileInut;
    public TextField passwordInput;
	
    public MigrateAccount ()
    {}

    /// <summary>
    /// Wraps a C# delegate as a Boo ICallable so it can be passed to UnityNet; Call forwards the
    /// argument array to the delegate and returns its result.
    /// </summary>
    private class MigrateCallback : Boo.Lang.ICallable
    {
        private readonly Func<object[], object> body;

        public MigrateCallback(Func<object[], object> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            return body(args);
        }
    }

    /// <summary>
    /// Runs the setup for the form: it wires the button, fills in the localized texts, gives both
    /// fields the same background and empties them so no earlier input carries over.
    /// </summary>
    public override void Init()
    {
        confirm.OnClick = new Action<object>(OnConfirm);
        
        mtitle.txt = KBN.Datas.getArString( "Migrate.Confirm_Title" );
        tipsLabel.txt = KBN.Datas.getArString( "Migrate.Confirm_Test" );
        emaileLabel.txt = KBN.Datas.getArString( "ModalTitle.Email" );
        passwordLabel.txt = KBN.Datas.getArString( "Settings.Password" );
        confirm.txt = KBN.Datas.getArString( "Migrate.Confirm_Button" );

        emaileInut.mystyle.normal.background = TextureMgr.instance ().LoadTexture ( "Migrate_Email_InputBackGround" , TextureType.DECORATION);
        passwordInput.mystyle.normal.background = TextureMgr.instance ().LoadTexture ( "Migrate_Email_InputBackGround" , TextureType.DECORATION);
        
        emaileInut.ClearField ();
        passwordInput.ClearField ();
    }

    public override void OnPush(object param)
    {}

    public override void excuteMigrate()
    {
        string emaileTxt = emaileInut.txt;
        string passwordTxt = passwordInput.txt;

        // Null and empty strings both count as missing; only Length is checked, so a value made
        // only of spaces passes on to the request.
        if (emaileTxt == null || passwordTxt == null || emaileTxt.Length == 0 || passwordTxt.Length == 0)
        {
            ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_1600"));
        }
        else
        {
            // Success callback: args[0] is the response hash, and its "ok" value goes through
            // Boo's truth conversion; when that is false the callback does nothing.
            Boo.Lang.ICallable ok = new MigrateCallback( delegate( object[] args ){
                HashObject result = args[0] as HashObject;
                if( Boo.Lang.Runtime.RuntimeServices.ToBool( result["ok"].Value ) ){
                    // The selected server, item count and time are copied into locals before the
                    // PopMenu call below closes this menu.
                    PopMenuComponent curMenu = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent;
                    MigrateMenu migratePopMenu = curMenu.GetPopMenu() as MigrateMenu;

                    int selectServerId = migratePopMenu.getSelectServeId();
                    int needItemCount = migratePopMenu.getNeedItemCount();
                    // Concatenating with "" turns the time value into a string for the parameter
                    // hash.
                    string migrateTime = migratePopMenu.getMigrateTime() + "";

                    MenuMgr.getInstance().PopMenu("");
                    MenuMgr.getInstance().PushMenu( "MigrateConfirmHelp" ,new Boo.Lang.Hash(){{ "selectServerId" ,selectServerId},
                                                                                     { "needItemCount" , needItemCount },
                                                                                     { "migrateTime" , migrateTime },
                                                                                     { "account" , emaileTxt },
                                                                                     { "password" , passwordTxt }
                                                                                     
                                                                                },
                                                                                "trans_zoomComp");
                }
                return null;
            });

            // Failure callback: args[1] is the error code, which picks the localized message key,
            // so code "1600" reads "Error.err_1600".
            Boo.Lang.ICallable error = new MigrateCallback( delegate( object[] args ){
                string errorCode = args[1] as string;
                ErrorMgr.instance().PushError("", KBN.Datas.getArString(string.Format( "Error.err_{0}" , errorCode )));
                return null;
            });

            UnityNet.MigrateMailBox( emaileTxt , passwordTxt ,ok ,error );
        }
    }

    private void OnConfirm(object param)
    {
        excuteMigrate ();
    }

    public override void Update ()
    {}

    public override void DrawItem ()
    {
        // Draws every component in componetList in list order.
        for (int i = 0; i < componetList.Count; i++) {
            componetList[i].Draw();
        }
    }

    public override void DrawBackground ()
    {}
}

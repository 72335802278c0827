/*
 * Login popup where the player enters an email and password. A successful server login replaces
 * the stored account identity and restarts the game. Init localises the labels, hides the close
 * button and wires the login button, and OnPush prefills the stored email and clears the password.
 * Login sends the credentials through UnityNet.Login, which is given LoginSuccess as its success
 * callback.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PasswordChange : PopMenu
{
	public Label email;
	public TextField emailTextField;
	public Label password;
	public TextField passwordTextField;
	public Label backLabel2;
	public Button btnLogin;
	public Label passwordChanged;
	public Label reLog;
	public Label logo;

	public PasswordChange()
	{
	}

	public override  void Init()
	{
		base.Init();
		title.txt = KBN.Datas.getArString("Settings.Login");
		email.txt = KBN.Datas.getArString("Settings.Email");
		password.txt = KBN.Datas.getArString("Settings.Password");
		btnLogin.txt = KBN.Datas.getArString("Settings.Login");
		passwordChanged.txt = KBN.Datas.getArString("Settings.PasswordUpdate");
		reLog.txt = KBN.Datas.getArString("Settings.LoginAgain");
		btnLogin.OnClick = new Del.DelVoidFunc(Login);
		btnClose.SetVisible(false);
	}
    
	public override  void DrawItem()
	{
		title.Draw();
		logo.Draw();
		backLabel2.Draw();
		email.Draw();
		emailTextField.Draw();
		password.Draw();
		passwordTextField.Draw();
		btnLogin.Draw();
		passwordChanged.Draw();
		reLog.Draw();
	}

	public override  void Login()
	{
		if (!CheckFormate()){
			return;
		}
		// Only a success callback is supplied; the fourth argument is null.
		UnityNet.Login(emailTextField.txt, passwordTextField.txt, LoginSuccess, null);
	}

	public override  void LoginSuccess(HashObject result)
	{
		long before_privetor_id = Datas.instance().getPrivetorId();
		// Writes naid, privetor_id, access_token, lastServerId and tvuid from the response, plus
		// the typed email, into Datas before LoginSucess and restartGame run.
		Datas.instance().setNaid(KBN._Global.GetString(result["naid"]));
		Datas.instance().setPrivetorId(KBN._Global.INT64(result["privetor_id"]));
		Datas.instance().setAccessToken((string)result["access_token"].Value);
		Datas.instance().setWorldid(KBN._Global.INT32(result["lastServerId"]));
		Datas.instance().setTvuid(KBN._Global.INT32(result["tvuid"]));
		Datas.instance().setEmail(emailTextField.txt);
		MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Settings.LoginSuccess"));
		GameMain.instance().LoginSucess();
		GameMain.instance().restartGame();
	}
    
	public override  void OnPush(object param)
	{
		// Runs on each push, so reopening the popup shows the current stored email and never a
		// previously typed password.
		emailTextField.txt = Datas.instance().getEmail();
		passwordTextField.txt = string.Empty;
	}
    
	private bool  CheckFormate()
	{
		return true;
	}

}

/*
 * Shows the screen for an account that is already signed in. Init sets the localized text and
 * wires the login button. OnPush puts the stored email into the account label each time the screen
 * opens. Login moves on to the parent's login submenu and sends a BI event.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class LoginState : SubMenu
{
	public Label account;
	public Label signIn;
	public Label manageAccount;
	public Label privetor;
	public Label logo;
	public Label backLabel2;
	public Button btnLogin;

	public LoginState()
	{
	}

	public override  void Init(ComposedMenu parent)
	{
		base.Init(parent);
		signIn.txt = KBN.Datas.getArString("Settings.SignedInAs");
		manageAccount.txt = KBN.Datas.getArString("Settings.ManageAccount");
		privetor.txt = KBN.Datas.getArString("Settings.ManageAccount_Web");
		btnLogin.txt = KBN.Datas.getArString("Settings.Login");
		btnLogin.OnClick = new Del.DelObjectFunc(Login);
	}

	public override  void DrawItem()
	{
		btnBack.Draw();
		logo.Draw();
		backLabel2.Draw();
		signIn.Draw();
		account.Draw();
		manageAccount.Draw();
		privetor.Draw();
		btnLogin.Draw();
	}

	public override  void OnPush(object param)
	{
		account.txt = Datas.instance().getEmail();
	}

	public override  void Login(object param)
	{
		PlayerSetting player = m_parent as PlayerSetting;
		long privetor_id = Datas.instance().getPrivetorId();
		// The parent is cast to PlayerSetting to reach its login submenu, and the click's param is
		// passed straight to that submenu's OnPush.
		m_parent.PushSubMenu(player.login, param);
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 4);
	}
   
	public override  void DrawBackground()
	{
	}
    
}

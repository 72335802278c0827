/*
 * Logs in with email and password, and also has a panel for password reset. Init sets the text and
 * handlers and shows the login panel. OnPush fills in the saved email, clears the password and
 * sets AfternLogin to Restart. Login checks the fields and calls UnityNet.Login with LoginSuccess
 * as the callback. LoginSuccess stores the session values in Datas and then runs AfternLogin. The
 * forgot-password buttons switch panels through showLogInInfo, and the reset path calls
 * UnityNet.ResetPassword with ResetPasswordSuccess as the callback.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PrivetorLogin : SubMenu
{
	public Label email;
	public TextField emailTextField;
	public Label password;
	public TextField passwordTextField;
	public Label backLabel;
	public Button btnLogin;
	public Button btnForget;
	public Button btnForgetEmail;
	public Label forgetPassword;
	public TextField forgetPasswordTextField;
	public Label forgetPasswordTips;
	public Button btnResetPassword;
	public Label resetPasswordSucessTips;
	/// <summary>
	/// Runs after a successful login. OnPush sets it back to Restart every time, so a caller that
	/// wants other behaviour has to assign it after the push.
	/// </summary>
	public Del.DelVoidFunc AfternLogin;
	
	public PrivetorLogin()
	{
	}

	public override  void Init(ComposedMenu parent)
	{
		base.Init(parent);
		title.txt = KBN.Datas.getArString("Settings.Login");
		email.txt = KBN.Datas.getArString("Settings.Email");
		password.txt = KBN.Datas.getArString("Settings.Password");
		btnLogin.txt = KBN.Datas.getArString("Settings.Login");
		btnLogin.OnClick = new Del.DelVoidFunc(Login);
		btnForget.txt = KBN.Datas.getArString("Settings.ForgetPassword");
		btnForgetEmail.txt = KBN.Datas.getArString("Settings.ForgotEmail");
		btnForget.OnClick = new Del.DelVoidFunc(OnForgetPassword);
		btnForgetEmail.OnClick = new Del.DelVoidFunc(OnForgetEmail);
		forgetPassword.txt = KBN.Datas.getArString("Settings.ForgotyourPass");
		btnResetPassword.txt = KBN.Datas.getArString("Settings.UpdatePassword");
		btnResetPassword.OnClick = new Del.DelVoidFunc(OnResetPassword);
		forgetPasswordTips.txt = KBN.Datas.getArString("Settings.UpdatePasswordTips");
		showLogInInfo(true, false, false);
	}

	public override  void handleTextClicked()
	{
	}
    
	public override  void DrawItem()
	{
		title.Draw();
		backLabel.Draw();
		email.Draw();
		emailTextField.Draw();
		password.Draw();
		passwordTextField.Draw();
		btnBack.Draw();
		btnLogin.Draw();
		btnForget.Draw();
		btnForgetEmail.Draw();
		forgetPassword.Draw();
		forgetPasswordTextField.Draw();
		forgetPasswordTips.Draw();
		resetPasswordSucessTips.Draw();
		btnResetPassword.Draw();
	}

	public override  void Login()
	{
		if (!CheckFormate()){
			return;
		}
		// The field text is sent as typed, and only emptiness has been checked.
		UnityNet.Login(emailTextField.txt, passwordTextField.txt, LoginSuccess, null);
	}

	public override  void LoginSuccess(HashObject result)
	{
		// The session values come from the response keys, but the email is taken from the text
		// field, not from the response.
		Datas.instance().setNaid(KBN._Global.GetString(result["naid"]));
		Datas.instance().setPrivetorId(KBN._Global.INT64(result["privetor_id"]));
		Datas.instance().setAccessToken((string)result["access_token"].Value);
		Datas.instance().setWorldid(KBN._Global.INT32(result["lastServerId"]));
		Datas.instance().setTvuid(KBN._Global.INT32(result["tvuid"]));
		Datas.instance().setEmail(emailTextField.txt);
		// The whole response is also passed to Datas for its own stored server data.
		Datas.instance().SaveServerDataForClient(result);

		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 403);
		AfternLogin();
	}

	/// <summary>
	/// Runs in order: show the success message, switch the parent PlayerSetting to its login state,
	/// notify GameMain, then restart the game.
	/// </summary>
	private void  Restart()
	{
		MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Settings.LoginSuccess"));
		PlayerSetting player = m_parent as PlayerSetting;
		player.SwitchToLoginState();
		GameMain.instance().LoginSucess();
		GameMain.instance().restartGame();
	}
    
	public override  void OnPush(object param)
	{
		emailTextField.txt = Datas.instance().getEmail();
		passwordTextField.txt = string.Empty;
		AfternLogin = new Del.DelVoidFunc(Restart);
	}
    
	private bool  CheckFormate()
	{
		int  isSatisfyCriteria;
		// If either field is empty, the shared err_1600 message is pushed and the check fails.
		// Whitespace counts as filled.
		if (emailTextField.txt == string.Empty || passwordTextField.txt == string.Empty){
			ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Error.err_1600"));
			isSatisfyCriteria = 0;
		} else {
			isSatisfyCriteria = 1;
		}
		return isSatisfyCriteria != 0;
	}

	public override  void DrawBackground()
	{
	}
    
	public override  void DefaultBack(object parram)
	{
		// Puts the view back on the login panel, so the next time this submenu opens it does not
		// start on the reset or success view.
		showLogInInfo(true, false, false);
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 401);
		m_parent.PopSubMenu();
	}
    
	public override  void OnPop()
	{
		// Turns off the on-screen keyboard if one is open, so it does not stay up after the
		// submenu closes.
		if (InputText.getKeyBoard() != null)
		{
			InputText.getKeyBoard().active = false;
		}
	}

	/// <summary>
	/// Despite their names, true means shown. The first flag controls the login fields, the second
	/// the reset-password fields, and the third the success tip.
	/// </summary>
	private void  showLogInInfo(bool isHide, bool isHideTwoPanel, bool isResetPasswordSucess)
	{
		email.SetVisible(isHide);
		emailTextField.SetVisible(isHide);
		password.SetVisible(isHide);
		passwordTextField.SetVisible(isHide);
		btnLogin.SetVisible(isHide);
		btnForget.SetVisible(isHide);
		btnForgetEmail.SetVisible(isHide);
		forgetPassword.SetVisible(isHideTwoPanel);
		forgetPasswordTextField.SetVisible(isHideTwoPanel);
		forgetPasswordTips.SetVisible(isHideTwoPanel);
		btnResetPassword.SetVisible(isHideTwoPanel);
		resetPasswordSucessTips.SetVisible(isResetPasswordSucess);
	}

	private void  OnForgetPassword()
	{
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 404);
		showLogInInfo(false, true, false);
	}

	private void  OnResetPassword()
	{
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 404);
		// The reset panel is shown again before validation, so an empty field still leaves the
		// user on that panel with the error showing.
		showLogInInfo(false, true, false);
		if (!CheckInput()){
			return;
		}
		UnityNet.ResetPassword(forgetPasswordTextField.txt, ResetPasswordSuccess, null);
	}
    
	private void  OnForgetEmail()
	{
		UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 404);
		Application.OpenURL("https://support.example/hc/en-us/requests/new");
	}

	private bool  CheckInput()
	{
		int  isSatisfyCriteria;
		if (forgetPasswordTextField.txt == string.Empty){
			ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Error.err_1600"));
			isSatisfyCriteria = 0;
		} else {
			isSatisfyCriteria = 1;
		}
		return isSatisfyCriteria != 0;
	}
    
	public override  void ResetPasswordSuccess(HashObject result)
	{
		// Only a non-null result whose "ok" is true switches to the success tip. Any other result
		// leaves the reset panel as it was.
		if (!RuntimeServices.EqualityOperator(result, null) && !RuntimeServices.EqualityOperator(result["ok"], null) && KBN._Global.GetBoolean(result["ok"])){
			showLogInInfo(false, false, true);
			// The entered email goes into the localized template inside a red rich-text color tag.
			resetPasswordSucessTips.txt = string.Format(KBN.Datas.getArString("Settings.InvitationCodeTips_4"), "<color=#ff0000>" + forgetPasswordTextField.txt + "</color>");
		}
	}
}

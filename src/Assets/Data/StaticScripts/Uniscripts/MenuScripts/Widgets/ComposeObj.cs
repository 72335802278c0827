/*
 * Runs a compose-mail form with recipient, subject and body fields and a send button. setData
 * fills the fields, limits and read-only flags from a Hashtable and records the mail type and an
 * extra parameter. Pressing send routes the text either to an alliance invite or to a normal
 * message, and both paths report back to handleResult. On a successful reply the form shows a
 * toast, closes its sub-menu or menu, and calls the function given to setSeccessFunc.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ComposeObj : UIObject {
		
	public		Button		btnSend;
	public		Label		labelTitle;
	public		Label		labelTo;
	public		Label		labelSubject;
	public		InputText	txtTo;
	public		InputText	txtSubject;
	public		InputTextArea	txtMessage;
	public Label icon;
		
	private	Boo.Lang.ICallable successFunc;
	private object _Param;
	private int _Type;

	/// <summary>
	/// Wraps an Action&lt;HashObject&gt; as a Boo callable for Message.SendMessage, passing the
	/// handler the first argument as a HashObject, or null when there is none or it is of another
	/// type.
	/// </summary>
	private class ResultCallback : Boo.Lang.ICallable
	{
		private readonly Action<HashObject> handler;

		public ResultCallback(Action<HashObject> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}
		
	public override void Init()
	{
		labelTitle.Init();
		btnSend.Init();
		labelTo.Init();
		labelSubject.Init();
		txtTo.Init();
		txtSubject.Init();
		
		// Multi-line keyboard mode is set on the text before txtMessage.Init runs.
		txtMessage.Text.setKeyboardMultiLine();
		btnSend.OnClick = new Action(handleSend);
		txtMessage.Init();
	}
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		labelTitle.Draw();		
		btnSend.Draw();
		labelTo.Draw();
		labelSubject.Draw();
		txtTo.Draw();
		icon.Draw();
		txtSubject.Draw();
		txtMessage.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
 	public override void Update()
	{
		base.Update();
		txtMessage.Update();
	}	
	/// <summary>
	/// An empty recipient stops the send with no message; otherwise any open on-screen keyboard is
	/// closed before the request goes out.
	/// </summary>
	private	void handleSend()
	{
		string to = txtTo.txt;
		
		string subject = txtSubject.txt;
		
		string body = txtMessage.Text.txt;
		
		if (to == String.Empty)
			return;
		
		if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		
		// A type equal to InviteMail (1) sends an invite carrying the param from setData; any
		// other type sends a plain message.
		if (_Type == InviteMail)
		Alliance.getInstance().SendInvite(to,subject,body,new Action<HashObject>(handleResult),_Param);
		else
		Message.getInstance().SendMessage(to, subject, body, new ResultCallback(handleResult));
	}
	private	void handleResult(HashObject data)
	{
		// Only an ok reply acts; a failed reply leaves the form open and shows nothing.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(data["ok"].Value))
		{
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.SentMailSuccess"));
			if (EmailMenu.getInstance().isInSubMenu)
			EmailMenu.getInstance().PopSubMenu();
			else
			MenuMgr.getInstance().PopMenu(string.Empty);
			if (successFunc != null)
				successFunc.Call(new object[0]);
		}
	}
	
	public override void clearKeyboard()
	{
			if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
			if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
			if (InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
	}
	public static int InviteMail = 1;
	/// <summary>
	/// Reads the keys readonlyto, name, readonlysubject, subject, param, type, messageBody and
	/// title, and caps the recipient at 15 characters, the subject at 36 and the body at 2000.
	/// </summary>
	public override void setData(object param)
	{
		Hashtable p = param as Hashtable;
		txtTo.maxChar = 15;
		txtTo.SetDisabled(KBN._Global.ToBool(p["readonlyto"]));
		txtTo.txt = KBN._Global.ToString(p["name"]);
		KBN._Global.Log("setdisabled InputText" + KBN._Global.ToBool(p["readonlyto"]));
		txtSubject.maxChar = 36;
		txtSubject.SetDisabled(KBN._Global.ToBool(p["readonlysubject"]));
		txtSubject.txt = KBN._Global.ToString(p["subject"]);	
		KBN._Global.Log("setdisabled InputText" + KBN._Global.ToBool(p["readonlysubject"]));
		_Param = p["param"];
		_Type = KBN._Global.INT32(p["type"]);
		
		txtMessage.Text.maxChar = 2000;
		txtMessage.SetTextContent(KBN._Global.ToString(p["messageBody"]));
		
		labelTitle.txt = KBN._Global.ToString(p["title"]);
		btnSend.txt = KBN.Datas.getArString("Common.Send_button");
		labelSubject.txt = KBN.Datas.getArString("Common.Subject");
		labelTo.txt = KBN.Datas.getArString("Common.To");
		if (_Type == InviteMail)
		{
			icon.visible = true;
			icon.mystyle.normal.background = TextureMgr.instance().LoadTexture("Invitations_small2",TextureType.DECORATION);
		}
		else
		icon.visible=false;
	}	
	public override void setSeccessFunc(Boo.Lang.ICallable _func)
	{
		successFunc=_func;
	}
}

/*
 * Relays events from the Android native chat bar to game-side callbacks and keeps the bar in step
 * with the top menu. handleAndroid maps native message types to private handlers that send text,
 * resize the chat history or react to resume and back. handleNotification and OnIndexChanged ask
 * CanShowBar whether the current menu allows the bar, then open or close it. Callbacks are
 * ICallable fields set from outside. Static mBackendHeight is shared by all instances.
 */
using System;
using UnityEngine;
using Boo.Lang;
using KBN;

[Serializable]
public class AndroidChat
{
	/// <summary>
	/// Each callback is null-checked before use, so an unset one just skips its step.
	/// </summary>
	public ICallable allianceRequestPop;
	public ICallable sendChat;
	public ICallable SetChatHistoryHeight;
	public ICallable CanShowPlus;
	public ICallable GetViewY;
	public ICallable GetViewHeight;
	public Menu TargetMenu;
	public ICallable CanShowBar;
	public string TempString;
	public ICallable OnBackKey;

	public AndroidChat ()
	{
	}
	
	public virtual void OnInit() 
	{
		if (RuntimePlatform.Android != Application.platform) return;
	}

	private void CallMethod(object obj, string method, object[] p)
	{
	}

	/// <summary>
	/// Dispatches on the exact type string and ignores unknown types; for position, the message is
	/// converted to an int pixel height before scaling.
	/// </summary>
	public virtual void handleAndroid(string type, object message)
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if(type == "send")
		{
			AndroidSend(message.ToString());
		}
		else if(type == "position")
		{
			AndroidMoveTo(KBN._Global.INT32(message));
		}
		else if(type == "show")
		{
			AndroidMoveDefault();			
		}
		else if(type == "hide")
		{
			AndroidMoveBottom();
		}
		else if(type == "resume")
		{
			AndroidResume();	
		}
		else if(type == "backpress")
		{
			AndroidBackPressed();
		}
		else if(type == "plusclicked")
		{
			OnPlusClicked();
		}
	}

	/// <summary>
	/// Static, so every instance shares it; while it is 0, AndroidMoveDefault falls back to a
	/// height of 180.
	/// </summary>
	[NonSerialized]
	public static int mBackendHeight = 0;
	public static void SetBackendHeight(int h) 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		mBackendHeight = h;
	}

	private void OnPlusClicked()
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if(null != allianceRequestPop)
			allianceRequestPop.Call(new object[0]);
	}


	private void AndroidSend(string message) 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if (null == message) return;
		if(null != sendChat) 
			sendChat.Call(new object[] { message });
	}
	
	private void AndroidMoveDefault() 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if(mBackendHeight > 0)
		{
			if(null != SetChatHistoryHeight)
				SetChatHistoryHeight.Call(new object[] { CalculateViewHeight(mBackendHeight) });
		} 
		else 
		{
			if(null != SetChatHistoryHeight)
				SetChatHistoryHeight.Call(new object[] { 180 });
		}
	}
	
	private void AndroidMoveTo(int height) 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		// Heights of 10 or less are ignored and leave the history height unchanged.
		if (height <= 10) return;
		if(null != SetChatHistoryHeight)
			SetChatHistoryHeight.Call(new object[] { CalculateViewHeight(height) });
	}
	
	/// <summary>
	/// Scales a screen-pixel height to a 960-unit layout, then subtracts the view's Y. Example: 480
	/// on a 1920-pixel screen gives 480*960/1920 = 240, and a GetViewY of 40 makes it 200. Integer
	/// division truncates, and without GetViewY the result is 180 whatever the input.
	/// </summary>
	private int CalculateViewHeight(int rawHeight)
	{
		if (RuntimePlatform.Android != Application.platform) return 0;
		int viewHeight = rawHeight * 960 / Screen.height;
		if(null != GetViewY)
			return viewHeight - KBN._Global.INT32(GetViewY.Call(new object[0]));
		else
			return 180;
	}
		
	/// <summary>
	/// Uses GetViewHeight's value directly with no scaling; both callbacks must be set or nothing
	/// happens.
	/// </summary>
	private void AndroidMoveBottom() 
	{
		if(null != SetChatHistoryHeight && null != GetViewHeight)
			SetChatHistoryHeight.Call(new object[] { KBN._Global.INT32(GetViewHeight.Call(new object[0])) });
	}
	
	/// <summary>
	/// Reopens the bar only when the top menu is a Menu whose name CanShowBar approves.
	/// </summary>
	private void AndroidResume() 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if (null != CanShowBar) 
		{
			Menu menu = MenuMgr.getInstance().Top() as Menu;
			if (menu)
			{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(CanShowBar.Call(new object[] { menu.menuName })))
					Open();
			}		
		}
	}
	
	/// <summary>
	/// Runs the game's back handling before closing the bar, and notifies OnBackKey last.
	/// </summary>
	private void AndroidBackPressed() 
	{
		if (RuntimePlatform.Android != Application.platform) return;
		GameMain.instance().OnBackButtonClicked("");
		CloseChatBar();
		if (null != OnBackKey)
			OnBackKey.Call(new object[0]);
	}
	
	/// <summary>
	/// Passes false to the bool overload, which reconfigures the keyboard on every call, then sets
	/// the plus button from CanShowPlus.
	/// </summary>
	public virtual void Open() 
	{
		ShowChatBar(false);
		if (null != CanShowPlus)
			AndroidKeyboard.Instance().ShowPlus(Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(CanShowPlus.Call(new object[0])));
	}

	public virtual void handleNotification(string type, object body)
	{
		if (RuntimePlatform.Android != Application.platform) return;
		if(type == "top_menu_change")
		{
			// Expects an array whose second element is the name checked by CanShowBar; if that
			// element is not a string, null is passed instead.
			UnityScript.Lang.Array array = body as UnityScript.Lang.Array;
			if(null == array) return;
			var topMenu = array[0] as string;
			var result = array[1] as string;
			ShowChatBar(result);
		}
		else if(type == "toast_start")
		{
			CloseChatBar();
		}
		else if(type == "toast finish")
		{
			Menu menu = MenuMgr.getInstance().Top() as Menu;
			if(menu != null)
				ShowChatBar(menu.menuName);
		}
	}

	/// <summary>
	/// If CanShowBar is unset, the bar is left as it is.
	/// </summary>
	public virtual void ShowChatBar(string top)
	{
		if(null == CanShowBar) return;
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(CanShowBar.Call(new object[] { top })))
			Open();
		else
			CloseChatBar();
	}

	public virtual void OnIndexChanged()
	{
		if (RuntimePlatform.Android != Application.platform) return;
		Menu menu = MenuMgr.getInstance().Top() as Menu;
		if(menu != null)
		{
			ShowChatBar(menu.menuName);
		}
		
		if (null != CanShowPlus)
			AndroidKeyboard.Instance().ShowPlus(Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(CanShowPlus.Call(new object[0])));
		AndroidMoveBottom();
	}
	  
	public virtual void ShowChatBar(bool show)
	{
		if (RuntimePlatform.Android != Application.platform) return;
		AndroidKeyboard.Instance().Initialize(this);
		AndroidKeyboard.Instance().ShowChatBar(show);
		AndroidKeyboard.Instance().SetSendButtonText(KBN.Datas.getArString("Common.Send_button"));
		AndroidKeyboard.Instance().SetMaxChars(140);
		AndroidKeyboard.Instance().SetHint(KBN.Datas.getArString("Common.MaxCharacters"));
	}

	public virtual void CloseChatBar()
	{
		if (RuntimePlatform.Android != Application.platform) return;
		AndroidKeyboard.Instance().CloseChatBar();
	}

	public virtual void SetText(string text)
	{
		AndroidKeyboard.Instance().SetText(text);
	}

	public virtual string GetText()
	{
		return AndroidKeyboard.Instance().GetText();
	}

	public virtual void ShowKeyboard(bool willShow)
	{
		AndroidKeyboard.Instance().ShowKeyboard(willShow);
	}
}

// Stand-in for AndroidKeyboard (the game's Android native chat-bar plug-in): the native chat bar
// with its text field, hint, "+" and send button, a native view over the game's at the bottom of
// the screen while shown on Android. A tap on its field brings up the phone's keyboard (the
// engine's TouchScreenKeyboard, which the Player's `type` feeds) and the field shows what is
// typed; Send hands the text to the listener (the game's AndroidChat) as the plug-in does,
// through its handleAndroid("send", text), and empties the field; "+" is handleAndroid
// ("plusclicked", ""). Off Android the bar keeps the state the game sets and shows nothing.
using System.Reflection;
using UnityEngine;

public class AndroidKeyboard
{
	private static AndroidKeyboard instance;

	private object listener;
	private bool chatBarShown;
	private bool plusShown;
	private string text = string.Empty;
	private string hint = string.Empty;
	private string sendButtonText = string.Empty;
	private int maxChars;
	private TouchScreenKeyboard keyboard;
	private readonly System.Action view;

	private AndroidKeyboard()
	{
		view = Draw;
	}

	// One bar for the program (a new one after the engine's Reset).
	public static AndroidKeyboard Instance()
	{
		if (instance == null || !EngineHost.HasNativeView(instance.view))
		{
			instance = new AndroidKeyboard();
			EngineHost.AddNativeView(instance.view);
		}
		return instance;
	}

	// listener receives the bar's events (the game's AndroidChat).
	public void Initialize(object listener)
	{
		this.listener = listener;
	}

	// Shows the bar, with the keyboard up or not.
	public void ShowChatBar(bool showKeyboard)
	{
		chatBarShown = true;
		ShowKeyboard(showKeyboard);
	}

	public void CloseChatBar()
	{
		chatBarShown = false;
		ShowKeyboard(false);
	}

	public void ShowPlus(bool show)
	{
		plusShown = show;
	}

	public void ShowKeyboard(bool show)
	{
		if (show && keyboard == null)
		{
			keyboard = TouchScreenKeyboard.Open(text);
		}
		else if (!show && keyboard != null)
		{
			TakeTyped();
			keyboard.active = false;
			keyboard = null;
			GUI.ClearFocus();
		}
	}

	public void SetSendButtonText(string s)
	{
		sendButtonText = s ?? string.Empty;
	}

	public void SetMaxChars(int n)
	{
		maxChars = n;
		SetText(text);
	}

	public void SetHint(string s)
	{
		hint = s ?? string.Empty;
	}

	public void SetText(string s)
	{
		text = s ?? string.Empty;
		if (maxChars > 0 && text.Length > maxChars)
			text = text.Substring(0, maxChars);
		if (keyboard != null)
			keyboard.text = text;
	}

	public string GetText()
	{
		TakeTyped();
		return text;
	}

	// What the keyboard holds goes to the field (within the bar's limit).
	private void TakeTyped()
	{
		if (keyboard == null)
			return;
		string typed = keyboard.text;
		if (maxChars > 0 && typed.Length > maxChars)
			typed = typed.Substring(0, maxChars);
		text = typed;
		if (keyboard.done)
		{
			keyboard = null;
			GUI.ClearFocus();
		}
	}

	private void Send(string type, string message)
	{
		if (listener == null)
			return;
		MethodInfo handler = listener.GetType().GetMethod("handleAndroid", new System.Type[] { typeof(string), typeof(object) });
		if (handler != null)
			handler.Invoke(listener, new object[] { type, message });
	}

	// The bar over the game's view: "+" (when shown), the field, Send.
	private void Draw()
	{
		if (!chatBarShown || Application.platform != RuntimePlatform.Android)
			return;
		TakeTyped();
		float top = Screen.height - 80f;
		float left = 10f;
		if (plusShown)
		{
			if (GUI.Button(new Rect(10f, top + 10f, 60f, 60f), "+"))
				Send("plusclicked", string.Empty);
			left = 80f;
		}
		Rect field = new Rect(left, top + 10f, 490f - left, 60f);
		if (text.Length == 0)
			GUI.Label(field, hint);
		string edited = GUI.TextField(field, text);
		if (edited != text)
			SetText(edited);
		if (GUI.LastHasFocus && keyboard == null)
			ShowKeyboard(true);
		if (GUI.Button(new Rect(500f, top + 10f, 130f, 60f), sendButtonText))
		{
			string message = GetText();
			SetText(string.Empty);
			Send("send", message);
		}
	}
}

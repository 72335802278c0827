// Stand-in for AndroidKeyboard (the game's Android native chat-bar plug-in): the native chat bar
// with its text field, hint and send button. Off Android there is no native bar: the stand-in
// keeps the state the game sets (text, hint, limits, shown or not) and shows nothing.
public class AndroidKeyboard
{
	private static AndroidKeyboard instance;

	private object listener;
	private bool chatBarShown;
	private bool keyboardShown;
	private bool plusShown;
	private string text = string.Empty;
	private string hint = string.Empty;
	private string sendButtonText = string.Empty;
	private int maxChars;

	public static AndroidKeyboard Instance()
	{
		if (instance == null)
			instance = new AndroidKeyboard();
		return instance;
	}

	public object Listener { get { return listener; } }
	public bool IsChatBarShown { get { return chatBarShown; } }
	public bool IsKeyboardShown { get { return keyboardShown; } }
	public bool IsPlusShown { get { return plusShown; } }
	public string Hint { get { return hint; } }
	public string SendButtonText { get { return sendButtonText; } }
	public int MaxChars { get { return maxChars; } }

	// listener receives the bar's events (the game's AndroidChat).
	public void Initialize(object listener)
	{
		this.listener = listener;
	}

	public void ShowChatBar(bool show)
	{
		chatBarShown = show;
	}

	public void CloseChatBar()
	{
		chatBarShown = false;
		keyboardShown = false;
	}

	public void ShowPlus(bool show)
	{
		plusShown = show;
	}

	public void ShowKeyboard(bool show)
	{
		keyboardShown = show;
	}

	public void SetSendButtonText(string s)
	{
		sendButtonText = s ?? string.Empty;
	}

	public void SetMaxChars(int n)
	{
		maxChars = n;
		if (maxChars > 0 && text.Length > maxChars)
			text = text.Substring(0, maxChars);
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
	}

	public string GetText()
	{
		return text;
	}
}

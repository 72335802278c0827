// Stand-in for UnityEngine.TouchScreenKeyboard (Unity engine): the on-screen keyboard. The one
// opened last is active until done; text typed by the Player (EngineHost.Type) goes to it, and a
// typed line ending in a newline finishes it (done); "\b" deletes a character.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		string content;
		bool isActive;
		bool isDone;
		public readonly TouchScreenKeyboardType type;

		public static bool hideInput;

		TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
		{
			content = text == null ? "" : text;
			this.type = type;
			isActive = true;
		}

		public static TouchScreenKeyboard Open(string text)
		{
			return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, "");
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return Open(text, keyboardType, true, false, false, false, "");
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
		{
			return Open(text, keyboardType, autocorrection, false, false, false, "");
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			return Open(text, keyboardType, autocorrection, multiline, false, false, "");
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			return Open(text, keyboardType, autocorrection, multiline, secure, false, "");
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			return Open(text, keyboardType, autocorrection, multiline, secure, alert, "");
		}

		/// <summary>
		/// Only the text and the keyboard type are kept. Autocorrection, multiline, secure, alert
		/// and the placeholder are ignored here, where Unity passes them to the system keyboard. A
		/// keyboard that was open before is deactivated, and the new one becomes the only one that
		/// receives typed text.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (current != null)
				current.isActive = false;
			current = new TouchScreenKeyboard(text, keyboardType);
			return current;
		}

		public static bool isSupported
		{
			get { return Application.isMobilePlatform; }
		}

		public static bool visible
		{
			get { return current != null && current.isActive && !current.isDone; }
		}

		public string text
		{
			get { return content; }
			set { content = value == null ? "" : value; }
		}

		public bool active
		{
			get { return isActive && !isDone; }
			set
			{
				isActive = value;
				if (!value && current == this)
					current = null;
			}
		}

		public bool done
		{
			get { return isDone; }
		}

		internal static bool Receive(string typed)
		{
			TouchScreenKeyboard k = current;
			if (k == null || !k.isActive || k.isDone)
				return false;
			if (typed.EndsWith("\n"))
			{
				k.Add(typed.Substring(0, typed.Length - 1));
				k.isDone = true;
				k.isActive = false;
				current = null;
			}
			else
				k.Add(typed);
			return true;
		}

		// Typed text; "\b" deletes the character before it, as the phone's backspace.
		void Add(string typed)
		{
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					if (content.Length > 0)
						content = content.Substring(0, content.Length - 1);
				}
				else
					content += c;
			}
		}
	}
}

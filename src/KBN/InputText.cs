using System;
using UnityEngine;

namespace KBN
{
	// A text entry. A click makes it the active input and opens the on-screen keyboard; the
	// keyboard's text goes through filterInputFunc into txt, and when the keyboard is done (or
	// input ends otherwise) inputDoneFunc may change the text and endInput is told.
	[Serializable]
	public class InputText : SimpleUIObj
	{
		public const int DT_DONE = 0;
		public const int DT_FOCUSOUT = 1;
		public const int DT_HIDE = 2;

		public static InputText activeTarget;
		public static TouchScreenKeyboard keyboard;

		public int maxChar;
		public TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
		public bool hidInput = true;
		public bool AutoChangeStatus = true;
		public Texture2D clickBackground;
		public Texture2D nomalBackground;

		public MulticastDelegate startInput;
		public MulticastDelegate endInput;
		public Func<string, string> inputDoneFunc;
		public Func<string, string, string> filterInputFunc;

		protected bool isMultiLine;
		protected bool done = true;
		protected bool lastVisible;
		// the text the keyboard was last given or gave: a txt that differs was set by the code
		protected string keyboardTxt;

		public static TouchScreenKeyboard getKeyBoard()
		{
			return keyboard;
		}

		public static void closeActiveInput()
		{
			if (activeTarget != null)
			{
				activeTarget.finishInput(DT_FOCUSOUT);
			}
			if (keyboard != null)
			{
				keyboard.active = false;
			}
		}

		public static string FilterInputForNumber(string oldStr, string newStr)
		{
			if (newStr == null)
			{
				return oldStr;
			}
			for (int i = 0; i < newStr.Length; i++)
			{
				if (newStr[i] < '0' || newStr[i] > '9')
				{
					return oldStr;
				}
			}
			return newStr;
		}

		public virtual string _txt
		{
			get
			{
				return txt;
			}
			set
			{
				txt = value;
				UpdateString();
			}
		}

		public override void Init()
		{
			base.Init();
			if (nomalBackground == null)
			{
				nomalBackground = mystyle.normal.background;
			}
			if (clickBackground == null)
			{
				clickBackground = nomalBackground;
			}
			done = true;
		}

		public void setKeyboardMultiLine()
		{
			isMultiLine = true;
			mystyle.wordWrap = true;
		}

		public void setKeyboardTxt(string s)
		{
			if (keyboard != null && activeTarget == this)
			{
				keyboard.text = s;
			}
			_txt = s;
		}

		// Empties the on-screen keyboard's text when this is the active input.
		public void clearKeyboardTxt()
		{
			if (keyboard != null && activeTarget == this)
			{
				keyboard.text = string.Empty;
			}
		}

		public void setDone()
		{
			if (activeTarget == this)
			{
				finishInput(DT_DONE);
			}
		}

		public virtual void ClearField()
		{
			_txt = string.Empty;
		}

		public virtual void handleTextClicked()
		{
		}

		protected virtual void UpdateString()
		{
		}

		protected string filterInput(string newStr)
		{
			if (newStr == null)
			{
				newStr = string.Empty;
			}
			if (maxChar > 0 && newStr.Length > maxChar)
			{
				newStr = newStr.Substring(0, maxChar);
			}
			if (filterInputFunc != null)
			{
				newStr = filterInputFunc(txt, newStr);
			}
			return newStr;
		}

		protected string inputDone(string str)
		{
			if (inputDoneFunc != null)
			{
				str = inputDoneFunc(str);
			}
			if (endInput != null)
			{
				InvokeClick(endInput, str);
			}
			return str;
		}

		protected virtual void inner_Click(bool clicked)
		{
			if (AutoChangeStatus && clickBackground != null)
			{
				mystyle.normal.background = clickBackground;
			}
			if (activeTarget != null && activeTarget != this)
			{
				activeTarget.finishInput(DT_FOCUSOUT);
			}
			if (activeTarget != this)
			{
				done = false;
				lastVisible = true;
				TouchScreenKeyboard.hideInput = hidInput;
				keyboard = TouchScreenKeyboard.Open(txt, type, true, isMultiLine, false);
				keyboardTxt = txt;
				activeTarget = this;
				if (startInput != null)
				{
					InvokeClick(startInput, null);
				}
				handleTextClicked();
			}
		}

		protected virtual void finishInput(int type)
		{
			lastVisible = false;
			done = true;
			if (AutoChangeStatus && nomalBackground != null)
			{
				mystyle.normal.background = nomalBackground;
			}
			if (activeTarget == this)
			{
				activeTarget = null;
			}
			_txt = inputDone(txt);
		}

		// With read-end on, a text too wide for the field shows its end (an e-mail address shows
		// its domain), cut at the front.
		protected bool readEndEnable;

		public void setReadEndEnable(bool enable)
		{
			readEndEnable = enable;
		}

		protected string shownText()
		{
			string text = txt;
			if (!readEndEnable || string.IsNullOrEmpty(text) || rect.width <= 0)
			{
				return text;
			}
			float room = rect.width - mystyle.padding.left - mystyle.padding.right;
			while (text.Length > 1 && mystyle.CalcSize(new GUIContent(text)).x > room)
			{
				text = text.Substring(1);
			}
			return text;
		}

		public override void SetVisible(bool visible)
		{
			if (!visible && activeTarget == this)
			{
				finishInput(DT_HIDE);
			}
			base.SetVisible(visible);
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			if (activeTarget == this && keyboard != null)
			{
				// a text the code set while the keyboard is up (a field emptied) is the keyboard's too
				if (txt != keyboardTxt)
				{
					keyboard.text = txt;
				}
				string typed = filterInput(keyboard.text);
				if (typed != keyboard.text)
				{
					keyboard.text = typed;
				}
				if (typed != txt)
				{
					_txt = typed;
				}
				keyboardTxt = txt;
				GUI.Label(rect, shownText(), mystyle);
				if (keyboard.done)
				{
					finishInput(DT_DONE);
				}
				else if (!keyboard.active)
				{
					finishInput(DT_FOCUSOUT);
				}
				return 1;
			}
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			bool clicked = GUI.Button(rect, shownText(), mystyle);
			GUI.enabled = wasEnabled;
			if (clicked && !disabled)
			{
				inner_Click(true);
				return 1;
			}
			return 0;
		}
	}
}

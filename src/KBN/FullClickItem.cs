using System;
using UnityEngine;

namespace KBN
{
	// A list row that is a button as a whole: btnDefault covers the row under its contents,
	// with a separating line under it.
	[Serializable]
	public partial class FullClickItem : ListItem
	{
		public Button btnDefault;
		public Label line;

		public override void Init()
		{
			base.Init();
			if (btnDefault != null)
			{
				if (btnDefault.rect.width <= 0)
				{
					btnDefault.rect = new Rect(0, 0, rect.width, rect.height);
				}
				if (btnDefault.OnClick == null)
				{
					btnDefault.OnClick = new OnClickHandle(onClick);
				}
			}
		}

		// Both the row and its select button call clickFunc with the click parameter.
		public virtual void SetClickFunc(Boo.Lang.ICallable clickFunc)
		{
			OnClickHandle handler = delegate(object param)
			{
				if (clickFunc != null)
				{
					clickFunc.Call(new object[] { param });
				}
			};
			if (btnDefault != null)
			{
				btnDefault.OnClick = handler;
			}
			if (btnSelect != null)
			{
				btnSelect.OnClick = handler;
			}
		}

		// Both the row and its select button call clickFunc (any delegate shape).
		public void SetClickFunc(Delegate clickFunc)
		{
			MulticastDelegate handler = clickFunc as MulticastDelegate;
			if (btnDefault != null)
			{
				btnDefault.OnClick = handler;
			}
			if (btnSelect != null)
			{
				btnSelect.OnClick = handler;
			}
		}

		public override void DrawDefaultBtn()
		{
			if (btnDefault != null)
			{
				btnDefault.Draw();
			}
		}

		public override void DrawBackground()
		{
			DrawDefaultBtn();
		}

		public override void DrawItem()
		{
			base.DrawItem();
			if (line != null)
			{
				line.Draw();
			}
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void gotoNext()
		{
		}

		public virtual void setEndPos(Vector2 param)
		{
		}

		public virtual void initAnimPos(Vector2 cur, Vector2 disire)
		{
		}

		public virtual void setNextButton(SimpleButton btn)
		{
		}

		public virtual void SetDisable(bool param)
		{
		}

		public virtual void Setshowbg(bool param)
		{
		}

		public virtual void SetshowNextBtn(bool param)
		{
		}

		public virtual void startTyping()
		{
		}

		public virtual void endTyping()
		{
		}

		public virtual void SetDiamond()
		{
		}

		public virtual void handleBtn()
		{
		}

		public virtual void PreViewReward()
		{
		}

		public virtual string ShortSpellString(string s)
		{
			return s;
		}

	}
}

/*
 * A PopMenu whose confirm, cancel and close buttons are wired in Init to two private handlers.
 * SetAction stores the text, the callbacks and an optional item picture for each showing, and
 * BeginActive shows the dialog again with the cancel setting applied. Confirm closes the dialog
 * first when autoClose is set and then calls okFunc. Cancel always closes it and then calls
 * cancelFunc, so a callback that opens another dialog does so after this one has closed. The
 * layout methods place the buttons and message from the dialog's size.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The yes/no pop-up of MenuMgr.PushConfirmDialog: a title, a message, a confirm and a
	// cancel button. Confirm calls okFunc (and closes the dialog when autoClose), cancel and
	// the close button close it and call cancelFunc.
	[Serializable]
	public class ConfirmDialog : PopMenu
	{
		public Label m_msg;
		public Button btnConfirm;
		public Button btnCancel;
		public ItemPic itemPic;

		protected Action<object> m_okFunc;
		protected Action<object> m_cancelFunc;
		protected bool autoClose = true;
		protected bool cancelAble = true;
		protected int itemId;
		protected int itemCount;
		protected int notificationType;

		public override void Init()
		{
			if (string.IsNullOrEmpty(menuName))
			{
				menuName = "ConfirmDialog";
			}
			base.Init();
			if (btnConfirm != null)
			{
				btnConfirm.OnClick = new OnClickHandle(priv_onConfirm);
			}
			if (btnCancel != null)
			{
				btnCancel.OnClick = new OnClickHandle(priv_onCancel);
			}
			if (btnClose != null)
			{
				btnClose.OnClick = new OnClickHandle(priv_onCancel);
			}
		}

		public void SetAction(string content, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose)
		{
			// The shorter overloads pass itemId 0, so no item picture shows; the four-argument one
			// also forces autoClose to true.
			SetAction(content, titleContent, okFunc, cancelFunc, autoClose, 0, 0);
		}

		public void SetAction(string content, string titleContent, Action<object> okFunc, Action<object> cancelFunc)
		{
			SetAction(content, titleContent, okFunc, cancelFunc, true, 0, 0);
		}

		public void SetAction(string content, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose, int itemId, int itemCount)
		{
			if (m_msg != null)
			{
				m_msg.txt = content;
			}
			if (title != null)
			{
				title.txt = titleContent;
			}
			m_okFunc = okFunc;
			m_cancelFunc = cancelFunc;
			this.autoClose = autoClose;
			this.itemId = itemId;
			this.itemCount = itemCount;
			if (itemPic != null)
			{
				// An itemId of zero or less hides the picture, and DrawItem checks the same
				// condition.
				itemPic.SetVisible(itemId > 0);
				if (itemId > 0)
				{
					itemPic.SetId(itemId);
				}
			}
		}

		// Readies the dialog before MenuMgr pushes it.
		public void BeginActive()
		{
			SetVisible(true);
			SetDisabled(false);
			if (btnCancel != null)
			{
				// cancelAble persists between showings: after SetCancelAble(false) the cancel and
				// close buttons stay hidden until it is set back to true.
				btnCancel.SetVisible(cancelAble);
			}
			if (btnClose != null)
			{
				btnClose.SetVisible(cancelAble);
			}
		}

		public void SetCancelAble(bool able)
		{
			cancelAble = able;
			if (btnCancel != null)
			{
				btnCancel.SetVisible(able);
			}
			if (btnClose != null)
			{
				btnClose.SetVisible(able);
			}
		}

		public void setCurNotificationType(int type)
		{
			notificationType = type;
		}

		private void priv_onConfirm(object param)
		{
			// The callback is read before close(), so the call uses the one stored for this
			// showing. With autoClose false the dialog stays open, and the callback has to close
			// it.
			Action<object> func = m_okFunc;
			if (autoClose)
			{
				close();
			}
			if (func != null)
			{
				func(param);
			}
		}

		private void priv_onCancel(object param)
		{
			Action<object> func = m_cancelFunc;
			// Cancel closes whatever autoClose says.
			close();
			if (func != null)
			{
				func(param);
			}
		}

		public override void setButtonText(string confirmTxt, string cancelTxt)
		{
			if (btnConfirm != null)
			{
				btnConfirm.txt = confirmTxt;
			}
			if (btnCancel != null)
			{
				btnCancel.txt = cancelTxt;
			}
		}

		public override void setDefaultButtonText()
		{
			setButtonText(KBN.Datas.getArString("Common.OK_Button"), KBN.Datas.getArString("Common.Cancel"));
		}

		public override void setLayout(int wid, int hgt)
		{
			base.setLayout(wid, hgt);
			float bw = 200;
			float bh = 70;
			// The buttons sit 40 below the bottom edge, meeting at the centre with a 40 gap. For
			// 580 by 400: by = 290, confirm x = 290 - 220 = 70, cancel x = 310. wid / 2 is integer
			// division, so an odd width loses half a pixel.
			float by = hgt - bh - 40;
			if (btnConfirm != null)
			{
				btnConfirm.rect = new Rect(wid / 2 - bw - 20, by, bw, bh);
			}
			if (btnCancel != null)
			{
				btnCancel.rect = new Rect(wid / 2 + 20, by, bw, bh);
			}
		}

		public override void setDefautLayout()
		{
			setLayout(580, 400);
			setTitleY(40);
			// Width 0 is turned into rect.width - 140 by the overload below, for example 440 when
			// the dialog is 580 wide.
			setContentRect(70, 120, 0, 140);
		}

		public override void setContentRect(Rect _contentRect)
		{
			base.setContentRect(_contentRect);
			if (m_msg != null)
			{
				m_msg.rect = _contentRect;
			}
		}

		// Message area at (x, y), w wide (0: as wide as the dialog less x on each side).
		public void setContentRect(int x, int y, int w, int h)
		{
			// The width comes from the current rect, so this must run after the dialog's size is
			// set.
			if (w <= 0)
			{
				w = (int)rect.width - 2 * x;
			}
			setContentRect(new Rect(x, y, w, h));
		}

		public override void DrawItem()
		{
			if (m_msg != null)
			{
				m_msg.Draw();
			}
			if (itemPic != null && itemId > 0)
			{
				itemPic.Draw();
			}
			if (btnConfirm != null)
			{
				btnConfirm.Draw();
			}
			// Cancel is skipped by cancelAble itself, whatever the button's own visibility.
			if (btnCancel != null && cancelAble)
			{
				btnCancel.Draw();
			}
		}
	}
}

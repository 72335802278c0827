/*
 * Renders one row of the mail list as either a message or a report, depending on the list type
 * passed to resetData. resetData loads the row's header from the message store by type and index
 * and sets the fonts, texts and envelope or invitation icon. It also hooks the click button to
 * handleGoto, which marks the row clicked, passes it to the mail menu and marks it read. DrawItem
 * runs every frame: in the menu's edit mode it slides the texts and icon right over ten frames,
 * then shows the multi-select toggle, and it slides them back once edit mode ends.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EmailItem : ListItem
{
	public Label userName;

	public Label date;

	public Label subject;

	public Label reportMes;

	public Label reportSub;

	public Label iconGoto;

	public ToggleButton btnNewMultiSelect;

	public Label frame;

	public Label envelopeIcon;

	private Texture2D textOpenEnvelope;

	private Texture2D textCloseEnvelope;

	public Label bgClick;

	public Label bgUnread;

	public SimpleButton clickBtn;

	public bool isSysBox;

	/// <summary>
	/// Slide frame counter kept between 0 and maxtimes; DrawItem moves it by one each frame, toward
	/// maxtimes in edit mode and toward 0 otherwise.
	/// </summary>
	private int count;

	private int maxtimes = 10;

	private int minTimes;

	/// <summary>
	/// Pixels moved per frame, so a full slide of 10 frames moves the labels 50 pixels.
	/// </summary>
	private int moveSpeed = 5;

	private bool isMove;

	private int messageType;

	private int index;

	private bool isRead;

	private int g_id;

	/// <summary>
	/// Last select-all state copied into the toggle, so the toggle is overwritten only when
	/// select-all changes and otherwise keeps the user's own choice.
	/// </summary>
	private bool g_isAllSelect;

	private bool g_isClicked;

	/// <summary>
	/// Text colour of an unclicked row; setClicked switches the labels between this colour and
	/// white.
	/// </summary>
	private Color g_originalColor = new Color(0.424f, 0.282f, 0.149f, 1f);

	private Color g_clickColor = new Color(1f, 1f, 1f, 1f);

	public override bool isSelect
	{
		get
		{
			// Select-all in the mail menu overrides the row's own toggle.
			if (EmailMenu.getInstance().isListItemSelectAll())
			{
				return true;
			}
			return btnNewMultiSelect.selected;
		}
	}

	public override void DrawItem()
	{
		if (!isRead)
		{
			bgUnread.Draw();
		}
		else
		{
			frame.Draw();
		}
		if (g_isClicked)
		{
			bgClick.Draw();
		}
		// In edit mode the counter climbs to maxtimes; outside it the counter falls back to 0. The
		// click button is drawn only outside edit mode, so a row cannot be opened while editing.
		if (EmailMenu.getInstance().isEditable())
		{
			if (count < maxtimes)
			{
				count++;
				isMove = true;
			}
			else
			{
				isMove = false;
			}
		}
		else
		{
			if (count > 0)
			{
				count--;
				isMove = true;
			}
			else
			{
				isMove = false;
			}
			clickBtn.Draw();
		}
		envelopeIcon.Draw();
		if (messageType != EmailMenu.REPORT_TYPE)
		{
			userName.Draw();
			subject.Draw();
			date.Draw();
			// Positions change after drawing, so each move shows on the next frame; the date label
			// stays where it is.
			if (isMove)
			{
				if (EmailMenu.getInstance().isEditable())
				{
					userName.rect.x = userName.rect.x + moveSpeed;
					subject.rect.x = subject.rect.x + moveSpeed;
					envelopeIcon.rect.x = envelopeIcon.rect.x + moveSpeed;
				}
				else
				{
					userName.rect.x = userName.rect.x - moveSpeed;
					subject.rect.x = subject.rect.x - moveSpeed;
					envelopeIcon.rect.x = envelopeIcon.rect.x - moveSpeed;
				}
			}
		}
		else
		{
			reportSub.Draw();
			reportMes.Draw();
			if (isMove)
			{
				if (EmailMenu.getInstance().isEditable())
				{
					reportSub.rect.x = reportSub.rect.x + moveSpeed;
					envelopeIcon.rect.x = envelopeIcon.rect.x + moveSpeed;
				}
				else
				{
					reportSub.rect.x = reportSub.rect.x - moveSpeed;
					envelopeIcon.rect.x = envelopeIcon.rect.x - moveSpeed;
				}
			}
		}
		// The toggle appears only when the slide is complete, at count 10, which equals maxtimes.
		if (count == 10)
		{
			btnNewMultiSelect.Draw();
			if (g_isAllSelect != EmailMenu.getInstance().isListItemSelectAll())
			{
				btnNewMultiSelect.selected = EmailMenu.getInstance().isListItemSelectAll();
				g_isAllSelect = EmailMenu.getInstance().isListItemSelectAll();
			}
		}
		iconGoto.Draw();
	}

	public override int itemIndex
	{
		get
		{
			return index;
		}
	}

	/// <summary>
	/// Acts only on an unread row. The fonts set here equal those resetData already applies, and
	/// updateIcon decides whether the envelope switches to its open texture.
	/// </summary>
	public override void setReaded(bool updateIcon)
	{
		if (!isRead)
		{
			if (messageType == EmailMenu.REPORT_TYPE)
			{
				((SimpleUIObj)reportSub).font = FontSize.Font_21;
				((SimpleUIObj)reportMes).font = FontSize.Font_21;
			}
			else
			{
				((SimpleUIObj)userName).font = FontSize.Font_24;
				((SimpleUIObj)subject).font = FontSize.Font_18;
				((SimpleUIObj)date).font = FontSize.Font_21;
			}
			if (updateIcon)
			{
				((SimpleUIObj)envelopeIcon).mystyle.normal.background = textOpenEnvelope;
			}
			isRead = true;
		}
	}

	/// <summary>
	/// Passes type, index and the system flag to the mail menu, then marks the row read with the
	/// same steps as setReaded(true).
	/// </summary>
	private void handleGoto()
	{
		setClicked(true);
		Hash hash = new Hash();
		hash["type"] = messageType;
		hash["index"] = index;
		hash["isSys"] = isSysBox;
		if (messageType == EmailMenu.REPORT_TYPE)
		{
			EmailMenu.getInstance().clickReport(hash);
		}
		else
		{
			EmailMenu.getInstance().clickInbox(hash);
		}
		if (!isRead)
		{
			if (messageType == EmailMenu.REPORT_TYPE)
			{
				((SimpleUIObj)reportSub).font = FontSize.Font_21;
				((SimpleUIObj)reportMes).font = FontSize.Font_21;
			}
			else
			{
				((SimpleUIObj)userName).font = FontSize.Font_24;
				((SimpleUIObj)subject).font = FontSize.Font_18;
				((SimpleUIObj)date).font = FontSize.Font_21;
			}
			((SimpleUIObj)envelopeIcon).mystyle.normal.background = textOpenEnvelope;
			isRead = true;
		}
	}

	public override void resetData(int _type, int _index)
	{
		useGroupDraw = false;
		bgUnread.setBackground("Brown_Gradients2", TextureType.DECORATION);
		frame.setBackground("Brown_Gradients_normal", TextureType.DECORATION);
		// Default mail textures, replaced below by invitation textures for inbox headers whose
		// messageType is 1.
		textOpenEnvelope = TextureMgr.instance().LoadTexture("fuction_icon_smallMail2", TextureType.DECORATION);
		textCloseEnvelope = TextureMgr.instance().LoadTexture("fuction_icon_smallMail1", TextureType.DECORATION);
		messageType = _type;
		index = _index;
		// Restarts the slide at the unshifted position and clears the clicked state, so nothing
		// from a previous header carries over.
		count = 0;
		g_isClicked = false;
		((UIElement)clickBtn).OnClick = handleGoto;
		g_isAllSelect = EmailMenu.getInstance().isListItemSelectAll();
		HashObject messageHeader = Message.getInstance().getMessageHeader(messageType, index);
		// The header's own messageType, separate from the list type held in the field of the same
		// name.
		int num = KBN._Global.INT32(messageHeader["messageType"]);
		if (messageType == EmailMenu.INBOX_TYPE || messageType == EmailMenu.INBOX_TYPE2)
		{
			// isSys counts as true only when it is present and equal to 1.
			if (!(messageHeader["isSys"] == null))
			{
				isSysBox = KBN._Global.INT32(messageHeader["isSys"].Value) == 1;
			}
			else
			{
				isSysBox = false;
			}
			if (num == 1)
			{
				textOpenEnvelope = TextureMgr.instance().LoadTexture("Invitations_small2", TextureType.DECORATION);
				textCloseEnvelope = TextureMgr.instance().LoadTexture("Invitations_small1", TextureType.DECORATION);
			}
		}
		if (messageType != EmailMenu.REPORT_TYPE)
		{
			// A messageRead of exactly 1 means read; any other value means unread.
			isRead = ((KBN._Global.INT32(messageHeader["messageRead"].Value) != 1) ? false : true);
			envelopeIcon.rect.y = 0f;
			envelopeIcon.rect.width = 55f;
			envelopeIcon.rect.height = 53f;
			if (isRead)
			{
				((SimpleUIObj)userName).font = FontSize.Font_24;
				((SimpleUIObj)subject).font = FontSize.Font_18;
				((SimpleUIObj)date).font = FontSize.Font_21;
				((SimpleUIObj)envelopeIcon).mystyle.normal.background = textOpenEnvelope;
			}
			else
			{
				((SimpleUIObj)userName).font = FontSize.Font_24;
				((SimpleUIObj)subject).font = FontSize.Font_18;
				((SimpleUIObj)date).font = FontSize.Font_21;
				((SimpleUIObj)envelopeIcon).mystyle.normal.background = textCloseEnvelope;
			}
			// Header type 2 with a string allianceName shows the sender through the
			// Alliance.MessageSender format; every other case shows displayName.
			if (num == 2 && !(messageHeader["allianceName"] == null) && messageHeader["allianceName"].Value as string != null)
			{
				string text = messageHeader["allianceName"].Value as string;
				string aRString = KBN.Datas.getArString("Alliance.MessageSender");
				string txt = string.Format(aRString, text);
				((SimpleUIObj)userName).txt = txt;
			}
			else
			{
				Label label = userName;
				object obj = messageHeader["displayName"].Value;
				if (!(obj is string))
				{
					obj = RuntimeServices.Coerce(obj, typeof(string));
				}
				((SimpleUIObj)label).txt = (string)obj;
			}
			Label label2 = subject;
			object obj2 = messageHeader["subject"].Value;
			if (!(obj2 is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			((SimpleUIObj)label2).txt = (string)obj2;
			((SimpleUIObj)date).txt = KBN._Global.DateTime(KBN._Global.INT64(messageHeader["unixTime"]));
			// Messages are identified by messageId and reports by rid; the id property returns
			// whichever one was stored here.
			g_id = KBN._Global.INT32(messageHeader["messageId"]);
		}
		else
		{
			isRead = ((KBN._Global.INT32(messageHeader["messageRead"].Value) != 1) ? false : true);
			if (isRead)
			{
				((SimpleUIObj)reportSub).font = FontSize.Font_21;
				((SimpleUIObj)reportMes).font = FontSize.Font_21;
			}
			else
			{
				((SimpleUIObj)reportSub).font = FontSize.Font_21;
				((SimpleUIObj)reportMes).font = FontSize.Font_21;
			}
			Label label3 = reportSub;
			object obj3 = messageHeader["subject"].Value;
			if (!(obj3 is string))
			{
				obj3 = RuntimeServices.Coerce(obj3, typeof(string));
			}
			((SimpleUIObj)label3).txt = (string)obj3;
			Label label4 = reportMes;
			object obj4 = messageHeader["date"].Value;
			if (!(obj4 is string))
			{
				obj4 = RuntimeServices.Coerce(obj4, typeof(string));
			}
			((SimpleUIObj)label4).txt = (string)obj4;
			g_id = KBN._Global.INT32(messageHeader["rid"]);
		}
	}

	/// <summary>
	/// Swaps a report row's icon for a win or lose image and gives it a different position and size
	/// from the envelope placement set in resetData.
	/// </summary>
	public override void setReportIconBySuccessState(bool successful)
	{
		Texture2D background = null;
		if (successful)
		{
			background = TextureMgr.instance().LoadTexture("icon_reports_win", TextureType.DECORATION);
		}
		else
		{
			background = TextureMgr.instance().LoadTexture("icon_reports_lose", TextureType.DECORATION);
		}
		((SimpleUIObj)envelopeIcon).mystyle.normal.background = background;
		envelopeIcon.rect.y = 33f;
		envelopeIcon.rect.width = 45f;
		envelopeIcon.rect.height = 53f;
	}

	public override bool hasRead
	{
		get
		{
			return isRead;
		}
	}

	public override int id
	{
		get
		{
			return g_id;
		}
	}

	/// <summary>
	/// Colours all five text labels whatever the row type, white when clicked and the original
	/// brown otherwise.
	/// </summary>
	public override void setClicked(bool _click)
	{
		g_isClicked = _click;
		if (_click)
		{
			((SimpleUIObj)userName).mystyle.normal.textColor = g_clickColor;
			((SimpleUIObj)date).mystyle.normal.textColor = g_clickColor;
			((SimpleUIObj)subject).mystyle.normal.textColor = g_clickColor;
			((SimpleUIObj)reportMes).mystyle.normal.textColor = g_clickColor;
			((SimpleUIObj)reportSub).mystyle.normal.textColor = g_clickColor;
		}
		else
		{
			((SimpleUIObj)userName).mystyle.normal.textColor = g_originalColor;
			((SimpleUIObj)date).mystyle.normal.textColor = g_originalColor;
			((SimpleUIObj)subject).mystyle.normal.textColor = g_originalColor;
			((SimpleUIObj)reportMes).mystyle.normal.textColor = g_originalColor;
			((SimpleUIObj)reportSub).mystyle.normal.textColor = g_originalColor;
		}
	}

	public override void Init()
	{
		((UIObject)userName).Init();
		((UIObject)date).Init();
		((UIObject)subject).Init();
		((UIObject)reportMes).Init();
		((UIObject)reportSub).Init();
	}
}

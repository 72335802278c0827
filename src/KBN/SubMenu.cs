using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A page shown inside a ComposedMenu (its parent) over the parent's tab content; the
	// parent pushes and pops it with a horizontal move. Its back button pops it off the parent.
	[Serializable]
	public partial class SubMenu : Menu
	{
		public Button btnBack;
		public Tile bgBottomBodyPic;
		public List<UIObject> componetList = new List<UIObject>();
		// The page's title (the text the page sets in title) drawn by the base, over the frame's top,
		// for the pages whose own DrawItem leaves it out (their view sets it; the others draw it
		// themselves).
		public bool baseDrawsTitle;

		[NonSerialized]
		public ComposedMenu m_parent;

		public virtual void Init(ComposedMenu parent)
		{
			m_parent = parent;
			Init();
		}

		public override void Init()
		{
			base.Init();
			if (btnBack != null)
			{
				btnBack.OnClick = new OnClickHandle(DefaultBack);
			}
		}

		// Back button: leave this page for the one under it.
		public virtual void DefaultBack(object param)
		{
			if (m_parent != null)
			{
				m_parent.PopSubMenu();
			}
		}

		public override void close()
		{
			DefaultBack(null);
		}

		public override void DrawTitle()
		{
			base.DrawTitle();
			if (baseDrawsTitle && title != null)
			{
				title.Draw();
			}
		}

		public override void DrawItem()
		{
			for (int i = 0; i < componetList.Count; i++)
			{
				if (componetList[i] != null)
				{
					componetList[i].Draw();
				}
			}
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void ChangePage(int changePage)
		{
		}

		public virtual void parseOtherData(HashObject resData)
		{
		}

		public virtual void getRoleInfo(object param)
		{
		}

		public virtual void parseResource(HashObject resData)
		{
		}

		protected float _elevateLightPointX;
		public virtual float ElevateLightPointX
		{
			get
			{
				return _elevateLightPointX;
			}
			set
			{
				_elevateLightPointX = value;
			}
		}

		protected float _elevateLightPointY;
		public virtual float ElevateLightPointY
		{
			get
			{
				return _elevateLightPointY;
			}
			set
			{
				_elevateLightPointY = value;
			}
		}

		public virtual void InitLangData()
		{
		}

		public virtual void SetLang(object param)
		{
		}

		public virtual string GetDescriptionByType(int type)
		{
			return string.Empty;
		}

		public virtual void setConditionInfo(object param)
		{
		}

		public virtual void item1_Click(object param)
		{
		}

		public virtual void item2_Click(object param)
		{
		}

		public virtual void item3_Click(object param)
		{
		}

		public virtual void item4_Click(object param)
		{
		}

		public virtual void Login(object param)
		{
		}

		protected virtual void valueChangedFunc(long v)
		{
		}

		public override string handlerFilterInputFunc(string oldStr, string newStr)
		{
			return newStr;
		}

		public override string handlerInputDoneFunc(string input)
		{
			return input;
		}

		public virtual void CreatId(object param)
		{
		}

		public virtual void ResetPasswordSuccess(HashObject result)
		{
		}

		public virtual void handleTextClicked()
		{
		}

		public virtual void AdjustRectByChatNotice()
		{
		}

		public virtual void AdjustRectByInputboxMoving(int moveSpeed)
		{
		}

		public virtual void AdjustRectByInputbox()
		{
		}

		public virtual void resetBottomOriginalPos()
		{
		}

		public virtual void TrimOne2OneMsgDatas()
		{
		}

		public virtual void SendChat(string message, bool isShareReport, string realMsg)
		{
		}

		public virtual void excuteMigrate()
		{
		}

		protected virtual void handleReplyBtn()
		{
		}

		protected virtual void nextEmail()
		{
		}

		protected virtual void preEmail()
		{
		}

		protected virtual void Forward()
		{
		}

		protected virtual void OnAccept()
		{
		}

		protected virtual void OnRefuse()
		{
		}

		protected virtual void handleBlock()
		{
		}

		protected virtual void successBlock(object data)
		{
		}

		protected virtual string GetDetailContent()
		{
			return string.Empty;
		}

		protected virtual void UpdateButtonState()
		{
		}

		protected virtual void handleBackBtn()
		{
		}

		public virtual void BuildCity()
		{
		}

		public virtual void BuildSuccess(object result)
		{
		}

		protected virtual void handleDelete()
		{
		}

		protected virtual void ComfirmAssignLeader()
		{
		}

		protected virtual void RealAccept()
		{
		}

		protected virtual void setInboxViewData()
		{
		}

		protected virtual void handleShare()
		{
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual object getLang(int type)
		{
			return null;
		}
	}
}

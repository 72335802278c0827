/*
 * A base row for lists. Init gives the select button selectClick as its handler. A click then goes
 * through onClick to handlerDelegate.handleItemAction. Draw opens a GUI group at the row's rect,
 * then runs DrawBackground and DrawItem inside it, then restores the alpha and computes the screen
 * rect. DrawItem draws the four fixed parts and then componetList in order, and AddItem stacks
 * extra parts beneath the lowest one. Most remaining members are virtual hooks whose bodies are
 * empty or return a default, plus backing fields that subclasses override or fill for their own
 * screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A row of a list: an icon, a title, a description and a select button, filled from one
	// datum by SetRowData; clicks go to the list's handler (handlerDelegate) as item actions.
	[Serializable]
	public partial class ListItem : UIObject
	{
		public Label title;
		public Label description;
		public Label icon;
		public Button btnSelect;
		/// <summary>
		/// Extra parts drawn after the fixed four, in the order they were added. AddItem places
		/// them from top to bottom. Null entries are skipped both when drawing and when AddItem
		/// searches for the lowest part.
		/// </summary>
		public List<UIObject> componetList = new List<UIObject>();
		/// <summary>
		/// True clips the parts to the row's rect. False opens a group at the row's origin that is
		/// four times the screen in each direction, so in practice nothing is cut off (see Draw).
		/// </summary>
		public bool useGroupDraw = true;
		// Chat rows: sized for the screen's shape (see GetScreenScale).
		public bool inScreenAspect;
		public bool lockWidthInAspect;
		public bool lockHeightInAspect;
		public bool useDrawrect;
		// The row's normal size in its list (the step to the next row); 0 = its rect's size.
		public Vector2 DistNormal;

		/// <summary>
		/// These runtime fields are set by the owning list rather than saved with the layout.
		/// </summary>
		[NonSerialized]
		public IEventHandler handlerDelegate;
		// The row's data id, set by the rows from their data.
		[NonSerialized]
		public int ID;
		[NonSerialized]
		public int indexInList;
		[NonSerialized]
		public int itemAllCount;

		public override void Init()
		{
			base.Init();
			// Only a button that has no handler yet gets selectClick, so a handler assigned before
			// Init (by the layout or a subclass) is kept.
			if (btnSelect != null && btnSelect.OnClick == null)
			{
				btnSelect.OnClick = new OnClickHandle(selectClick);
			}
		}

		// The select button: tells the list's handler this row was chosen.
		protected override void selectClick(object clickParam)
		{
			// Routing through onClick means a subclass that overrides onClick changes both the
			// button click and any other caller of onClick.
			onClick(clickParam);
		}

		protected override void onClick(object clickParam)
		{
			// A row with no handler ignores clicks without any error.
			if (handlerDelegate != null)
			{
				// The action name is always empty and the click parameter is passed on unchanged,
				// so the handler tells rows and clicks apart by that parameter alone.
				handlerDelegate.handleItemAction(string.Empty, clickParam);
			}
		}

		// How much the screen is larger than the 640x960 layout, across and down.
		public Vector2 GetScreenScale()
		{
			// For example, a 1280x1920 screen gives (2, 2) and a 750x1334 screen gives about
			// (1.17, 1.39).
			return new Vector2(Screen.width / 640.0f, Screen.height / 960.0f);
		}

		// Puts a part under the ones added before it; the row grows to hold it.
		public void AddItem(UIObject item)
		{
			if (item == null)
			{
				return;
			}
			// Starting at 0 puts the first part at the top. If existing parts end at 40 and 90,
			// the new part is placed at y 90.
			float y = 0;
			for (int i = 0; i < componetList.Count; i++)
			{
				if (componetList[i] != null && componetList[i].rect.yMax > y)
				{
					y = componetList[i].rect.yMax;
				}
			}
			item.rect.y = y;
			componetList.Add(item);
			// Height only ever grows. For example, with a height of 100 and a part placed at y 90
			// that is 30 high, yMax is 120 and the height becomes 120. A part ending above the
			// current bottom leaves the height unchanged.
			if (item.rect.yMax > rect.height)
			{
				rect.height = item.rect.yMax;
			}
		}

		/// <summary>
		/// Stores the position in the same field that the IndexInList property reads and writes.
		/// </summary>
		public virtual void SetIndexInList(int index)
		{
			indexInList = index;
		}

		public virtual void SetListCount(int count)
		{
			itemAllCount = count;
		}

		// False while the row should stay in its list.
		public virtual bool willBeRemoved()
		{
			return false;
		}

		public virtual void UpdateData()
		{
		}

		public override int Draw()
		{
			// Returns -1 when nothing was drawn and 0 after drawing.
			if (!visible)
			{
				return -1;
			}
			// The colour returned here is handed back to prot_endAlpha only after the group
			// closes, so the pair brackets everything the row draws.
			Color oldColor = prot_beginAlpha();
			// the parts sit at their places inside the item: in its group (clipped to it), or
			// without the group only moved to the item's place (parts may reach out of it)
			if (useGroupDraw)
			{
				GUI.BeginGroup(rect);
			}
			else
			{
				// This oversized group only shifts the coordinate origin, so parts can draw
				// outside the row, for example onto neighbouring rows.
				GUI.BeginGroup(new Rect(rect.x, rect.y, Screen.width * 4, Screen.height * 4));
			}
			// Background first so the parts draw over it. Both are inside the group, so their
			// rects are relative to the row's top-left corner.
			DrawBackground();
			DrawItem();
			GUI.EndGroup();
			// The alpha is restored after EndGroup, matching the order in which the two were
			// opened.
			prot_endAlpha(oldColor);
			prot_calcScreenRect();
			return 0;
		}

		/// <summary>
		/// Empty here, so a base row has no background. Subclasses draw theirs inside the group,
		/// beneath the parts.
		/// </summary>
		public override void DrawBackground()
		{
		}

		public virtual void DrawItem()
		{
			// The fixed parts draw in the order icon, title, description, button, so where they
			// overlap the later ones appear on top.
			if (icon != null)
			{
				icon.Draw();
			}
			if (title != null)
			{
				title.Draw();
			}
			if (description != null)
			{
				description.Draw();
			}
			if (btnSelect != null)
			{
				btnSelect.Draw();
			}
			// componetList draws last, over the fixed parts, in the order the parts were added.
			for (int i = 0; i < componetList.Count; i++)
			{
				if (componetList[i] != null)
				{
					componetList[i].Draw();
				}
			}
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void OnPageLeft()
		{
		}

		public virtual void OnPageRight()
		{
		}

		public virtual void openBuffmenu()
		{
		}

		public virtual void handleArrawClick()
		{
		}

		public virtual void handleReceiveClick()
		{
		}

		public virtual void SetArrawClickFunction(System.Action _clickFuncton)
		{
		}

		public virtual void Init(object param)
		{
		}

		public virtual void CancelTrain(object param)
		{
		}

		public virtual void ShowAnimation()
		{
		}

		public virtual void handleReset()
		{
		}

		/// <summary>
		/// The base class never writes the protected backing fields. Read-only properties like this
		/// one return the type's default (0, false or null) unless a subclass sets the field.
		/// </summary>
		protected long _timestamp;
		public virtual long timestamp
		{
			get
			{
				return _timestamp;
			}
		}

		protected bool _isTimeSeparatorVisible;
		public virtual bool isTimeSeparatorVisible
		{
			get
			{
				return _isTimeSeparatorVisible;
			}
		}

		public virtual void changeIconForAlliance(int title, bool isMVP)
		{
		}

		public virtual void SetTimeSeparatorVisible(bool v)
		{
		}

		protected virtual void enableButton(bool enabled)
		{
		}

		protected int _uid;
		public virtual int uid
		{
			get
			{
				return _uid;
			}
		}

		public virtual void okFunc(HashObject result)
		{
		}

		protected virtual void valueChangedFunc(bool b)
		{
		}

		protected virtual void DrawInternal()
		{
		}

		public virtual void OnPushOver()
		{
		}

		public virtual void OnPop()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void resetLayout()
		{
		}

		protected string _avatarName;
		public virtual string AvatarName
		{
			get
			{
				return _avatarName;
			}
		}

		/// <summary>
		/// The get/set pairs only store a value. Nothing in the base class's drawing reads them.
		/// </summary>
		protected bool _locked;
		public virtual bool Locked
		{
			get
			{
				return _locked;
			}
			set
			{
				_locked = value;
			}
		}

		protected bool _highlight;
		public virtual bool Highlight
		{
			get
			{
				return _highlight;
			}
			set
			{
				_highlight = value;
			}
		}

		public virtual void OnAvatarClick()
		{
		}

		public virtual void Init(int type, string loginName)
		{
		}

		public virtual void setStatus(bool login, int type)
		{
		}

		public virtual void RenameCity()
		{
		}

		public virtual void EnterCity()
		{
		}

		public virtual void CreatCity()
		{
		}

		public virtual void BuyCityItem()
		{
		}

		protected int _index;
		public virtual int Index
		{
			get
			{
				return _index;
			}
		}

		public virtual void SetSelected(bool b)
		{
		}

		public virtual void SetData(int troopType, int troopCount, bool isLast)
		{
		}

		protected virtual void changeTextColor(string colorName, string colorMessage)
		{
		}

		protected virtual void SetHelpButtonEnabled(bool enabled)
		{
		}

		protected string _type;
		public virtual string type
		{
			get
			{
				return _type;
			}
		}

		public virtual void OnlyShowHammer()
		{
		}

		/// <summary>
		/// These queries default to 0 or false, so a list asking a plain row receives "none".
		/// </summary>
		public virtual int GetHammerId()
		{
			return 0;
		}

		public virtual int GetNeedItemId()
		{
			return 0;
		}

		public virtual int GetNeedItemCount()
		{
			return 0;
		}

		public virtual int GetCostGems()
		{
			return 0;
		}

		public virtual bool IsMaxLevelUpRate()
		{
			return false;
		}

		public virtual int ItemLevel()
		{
			return 0;
		}

		public virtual bool IsCanUse()
		{
			return false;
		}

		public virtual void UpdateItemDatas(int needItemId, int needItemCnt)
		{
		}

		public virtual void UpdateItemDatas(int itemId, int needItemId, int needItemCnt)
		{
		}

		public virtual void SetOnClickDelegate(Boo.Lang.ICallable del)
		{
		}

		public virtual void Hilighten()
		{
		}

		public virtual void Darken()
		{
		}

		public virtual void Screen2LocalPos(Vector2 screenPos)
		{
		}

		public virtual void chenckUpdateCarmotState()
		{
		}

		public virtual void updateBuffIcons()
		{
		}

		public virtual void changeBackground(Texture2D _background)
		{
		}

		protected virtual void extraButtonHandler(object clickParam)
		{
		}

		public virtual void RefreshData(float factor)
		{
		}

		public virtual void OnPeekInsideButton()
		{
		}

		public virtual void OnPeekInsideButtonNEW()
		{
		}

		protected int _getId;
		public virtual int getId
		{
			get
			{
				return _getId;
			}
		}

		/// <summary>
		/// These cover and clip properties are typed as object and are only stored here. What they
		/// hold is decided by the subclass that uses them.
		/// </summary>
		protected object _coverMaterial;
		public virtual object CoverMaterial
		{
			get
			{
				return _coverMaterial;
			}
			set
			{
				_coverMaterial = value;
			}
		}

		protected object _coverTexture;
		public virtual object CoverTexture
		{
			get
			{
				return _coverTexture;
			}
			set
			{
				_coverTexture = value;
			}
		}

		protected bool _coverIsVisible;
		public virtual bool CoverIsVisible
		{
			get
			{
				return _coverIsVisible;
			}
			set
			{
				_coverIsVisible = value;
			}
		}

		protected object _clipScreenRect;
		public virtual object ClipScreenRect
		{
			get
			{
				return _clipScreenRect;
			}
			set
			{
				_clipScreenRect = value;
			}
		}

		protected float _progress;
		public virtual float Progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
			}
		}

		protected virtual void protOnValueChanged(int newValue)
		{
		}

		public virtual void SetInputText()
		{
		}

		protected virtual void onSelected(object cp)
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

		protected virtual void layoutPop()
		{
		}

		public virtual void CreatCity(object param)
		{
		}

		public virtual void ViewCityRequirement()
		{
		}

		protected bool _unhideAnimationFlag;
		public virtual bool UnhideAnimationFlag
		{
			get
			{
				return _unhideAnimationFlag;
			}
			set
			{
				_unhideAnimationFlag = value;
			}
		}

		protected float _unhideAnimationGammaFactor;
		public virtual float UnhideAnimationGammaFactor
		{
			get
			{
				return _unhideAnimationGammaFactor;
			}
			set
			{
				_unhideAnimationGammaFactor = value;
			}
		}

		protected int _itemIndex;
		public virtual int itemIndex
		{
			get
			{
				return _itemIndex;
			}
		}

		public virtual void setReaded(bool updateIcon)
		{
		}

		public virtual void resetData(int _type, int _index)
		{
		}

		public virtual void setReportIconBySuccessState(bool successful)
		{
		}

		protected bool _hasRead;
		public virtual bool hasRead
		{
			get
			{
				return _hasRead;
			}
		}

		protected int _id;
		public virtual int id
		{
			get
			{
				return _id;
			}
		}

		public virtual void setClicked(bool _click)
		{
		}

		protected bool _isSelect;
		public virtual bool isSelect
		{
			get
			{
				return _isSelect;
			}
		}

		public virtual void InitPosition(int i, int x)
		{
		}

		public virtual void InitTweenPosition(float x, float x_to)
		{
		}

		public virtual void SetRowData(object data, int type)
		{
		}

		public virtual int GetPageType()
		{
			return 0;
		}

		public virtual void SetPageTab(int pageType)
		{
		}

		public virtual void handlePageChange(object param)
		{
		}

		public virtual void SetPageNormal()
		{
		}

		// The row's place in its list (SetIndexInList) as an object.
		public virtual object IndexInList
		{
			get
			{
				// Boxes the int field, so callers receive an object that holds an int.
				return indexInList;
			}
			set
			{
				// Convert.ToInt32 accepts an int, a long, numeric text such as "3", or a double
				// rounded to even (2.5 becomes 2). Null becomes 0, and non-numeric text throws
				// FormatException.
				indexInList = Convert.ToInt32(value);
			}
		}

		public virtual void OnClickReinforceBtn()
		{
		}

		public virtual void OnClickrenameBtn()
		{
		}

		protected ArmSkill _skill;
		public virtual ArmSkill Skill
		{
			get
			{
				return _skill;
			}
			set
			{
				_skill = value;
			}
		}

		public virtual void Init(QueueItem updateData)
		{
		}

		public virtual QueueItem getElement()
		{
			// Both element accessors return default(QueueItem) until a subclass provides a real
			// element.
			return default(QueueItem);
		}

		public virtual QueueItem clearElement()
		{
			return default(QueueItem);
		}

		public virtual void SetClickItemIcon(Boo.Lang.ICallable del)
		{
		}

		public virtual void SetOnClickBGBtn(Boo.Lang.ICallable del)
		{
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual object GetData()
		{
			// The base row has no data to give, so callers must handle null.
			return null;
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual object getData()
		{
			return null;
		}
	}
}

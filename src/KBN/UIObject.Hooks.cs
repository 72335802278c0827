/*
 * Declares the virtual hooks, shared fields and default bodies that subclasses override, so a menu
 * or list can call any UIObject without knowing its concrete type. Most bodies are empty or return
 * a neutral value (null, 0, false, an empty list), so calling a hook on a widget that does not
 * override it has no effect. The rest forward to core members in UIObject.cs: hiding goes through
 * SetVisible, colour through SetColor into m_color, text through txt, and children through
 * addChild and ClearChild. Several overloads route to one overload, so a subclass that overrides
 * only that one still receives calls made through the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The hooks that the client's widgets override on UIObject: the calls their menus and
	// lists make on any item (set its data, refresh it, hand it a controller, ...). The base
	// keeps or forwards what it can (visibility, colour, width, text) and otherwise does nothing,
	// as a plain widget has nothing to set, refresh or fill.
	public partial class UIObject
	{

		// Values that some widgets show and that their owners read and set.
		protected object m_title;
		protected object m_data;
		protected Knight m_theKnight;
		protected object m_theArm;
		protected object m_armData;
		protected object m_canShowArm;
		protected string m_content;
		protected Rect[] m_destinations;
		protected int m_experence;
		protected int m_indexShowing;
		protected bool m_isShowing;
		protected Vector2 m_offset;
		protected Label m_photo;
		protected bool m_selected;
		protected float m_graduationHeight;
		/// <summary>
		/// Set only through the navigatorController setter; the base Init(NavigatorController) and
		/// resetNC ignore their argument and leave this field as it was.
		/// </summary>
		protected NavigatorController m_navigatorController;

		public virtual object Title
		{
			// Title holds any object as given; nothing in the base converts it to text or draws
			// it.
			get { return m_title; }
			set { m_title = value; }
		}

		// The layout frame a widget lays its parts out in (read from its UI layout file).
		public virtual UILayout.UIFrame UIFrame
		{
			// Null means no layout: prot_drawItems in UIObject.cs returns at once on null, so a
			// widget must override this getter for Draw to arrange and draw layout children.
			get { return null; }
		}

		public virtual object Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		public virtual Knight TheKnight
		{
			get { return m_theKnight; }
			set { m_theKnight = value; }
		}

		public virtual object TheArm
		{
			get { return m_theArm; }
			set { m_theArm = value; }
		}

		public virtual object ArmData
		{
			get { return m_armData; }
			set { m_armData = value; }
		}

		public virtual object CanShowArm
		{
			get { return m_canShowArm; }
			set { m_canShowArm = value; }
		}

		public virtual string Content
		{
			get { return m_content; }
			set { m_content = value; }
		}

		public virtual Rect[] Destinations
		{
			get { return m_destinations; }
			set { m_destinations = value; }
		}

		public virtual int Experence
		{
			get { return m_experence; }
			set { m_experence = value; }
		}

		public virtual int IndexShowing
		{
			get { return m_indexShowing; }
			set { m_indexShowing = value; }
		}

		public virtual bool IsShowing
		{
			get { return m_isShowing; }
			set { m_isShowing = value; }
		}

		public virtual Vector2 Offset
		{
			get { return m_offset; }
			set { m_offset = value; }
		}

		public virtual Label Photo
		{
			get { return m_photo; }
			set { m_photo = value; }
		}

		public virtual bool Selected
		{
			get { return m_selected; }
			set { m_selected = value; }
		}

		public virtual float graduationHeight
		{
			get { return m_graduationHeight; }
			set { m_graduationHeight = value; }
		}

		public virtual NavigatorController navigatorController
		{
			get { return m_navigatorController; }
			set { m_navigatorController = value; }
		}

		public virtual bool CanEat()
		{
			// Any widget that does not override this answers false.
			return false;
		}

		public virtual void Claim()
		{
		}

		public virtual void ClearData()
		{
		}

		public virtual void DestroyResource()
		{
		}

		public virtual void DrawHand()
		{
		}

		public virtual string GetBodyMessage()
		{
			// Returns txt, the same text SetTextContent stores; the base SetBodyMessgae leaves txt
			// unchanged, so only SetTextContent or the txt setter changes what this returns.
			return txt;
		}

		public virtual ScrollView GetChestScrollView()
		{
			return null;
		}

		public virtual ScrollList GetItemsScrollList()
		{
			return null;
		}

		public virtual List<int> GetLevelUpIndex(int from, int to)
		{
			// A new empty list on each call, never null, so callers can loop over it without a
			// check; from and to are not read here.
			return new List<int>();
		}

		public virtual int GetSkillPanelTabIndex()
		{
			return 0;
		}

		public virtual long GetValue()
		{
			return 0;
		}

		public virtual int GoToNextPage()
		{
			return 0;
		}

		public virtual void HandleNotification(string type, object body)
		{
		}

		public virtual void Hide()
		{
			// Only clears the visible flag; Draw in UIObject.cs then returns -1 before drawing
			// anything, children included, until SetVisible(true) runs again.
			SetVisible(false);
		}

		public virtual void Init(IEventHandler _delegate)
		{
		}

		public virtual void Init(NavigatorController nc)
		{
		}

		public virtual void Init(bool selected)
		{
		}

		public virtual void Init(int type)
		{
		}

		public virtual void Init(int id, HashObject subItems)
		{
		}

		// The castle-defence item a castle panel shows (NewCastleDefenseContent has one).
		public virtual Item2Defend ItemToDefend
		{
			// Null in the base, so a caller must check the result on widgets that do not override
			// it.
			get
			{
				return null;
			}
		}

		// A technology tree row with its skills (TechnologyTreeRowItem).
		public virtual void Init(OneRowSkill row, int rowCount)
		{
			// Falls back to the parameterless Init from UIObject.cs; row and rowCount are dropped,
			// so a widget that needs them must override this overload.
			Init();
		}

		public virtual void InitAward(string titleText)
		{
		}

		public virtual void InitMonthCard(int id, HashObject subItems)
		{
		}

		public virtual void InitValue(int val)
		{
		}

		public virtual void OnChoose()
		{
		}

		public virtual void OnCraftSuccess(HashObject param)
		{
		}

		public virtual void OnExperenceChanged(int e)
		{
		}

		public virtual void OnParentPopOver()
		{
			// OnPopOver in UIObject.cs calls OnClear, so overriding OnClear alone is enough to
			// react here and in OnPopOverOrDestroy.
			OnPopOver();
		}

		public virtual void OnPopOverOrDestroy()
		{
			OnPopOver();
		}

		public virtual void OnPush()
		{
			// Passes null to OnPush(object), the overload subclasses override; an override there
			// must accept a null param for calls made through this one.
			OnPush(null);
		}

		public virtual void OnStudySuccess(HashObject param)
		{
		}

		public virtual void OpenRule()
		{
		}

		public virtual void ReqUpdateData()
		{
		}

		public virtual void Reset()
		{
		}

		public virtual void ResetAllPosition()
		{
		}

		public virtual void SetBodyMessgae(string bodyM)
		{
		}

		public virtual void SetBuffCallback(System.Action<string> callback)
		{
		}

		public virtual void SetData()
		{
		}

		public virtual void SetData(HashObject mainData, HashObject detailInfo)
		{
		}

		protected virtual void SetData(bool isStar)
		{
		}

		public virtual void SetData(int scoreNum)
		{
		}

		public virtual void SetData(int index, int number)
		{
		}

		public virtual void SetData(object leftData, object rightData)
		{
		}

		public virtual CityInfo City
		{
			// City is not backed by m_city: it stays null here even after SetData(CityInfo), while
			// SelectedCity returns the stored city.
			get { return null; }
		}

		// The two halves of a row of pairs (NewSubItemPair, TroopListItemPair); each pair narrows the type.
		public virtual ListItem Left
		{
			// Null in the base; a caller reading the halves of a pair must check for null on
			// widgets that are not pairs.
			get { return null; }
		}

		public virtual ListItem Right
		{
			get { return null; }
		}

		public virtual void SetData(TroopListItem.DisplayData leftData, TroopListItem.DisplayData rightData)
		{
		}

		public virtual void SetData(string atkName, string defName, bool isWin)
		{
		}

		public virtual void SetDoneDelegate(Boo.Lang.ICallable del)
		{
		}

		public virtual void SetLayout(string menuName)
		{
		}

		public virtual void SetMailTip(string message)
		{
		}

		public virtual void SetMessageSubject(string subject)
		{
		}

		public virtual void SetMight(int val)
		{
		}

		public virtual void SetNums(int _num)
		{
		}

		public virtual void SetParnerList()
		{
		}

		public virtual void SetPropLabelLight(bool light)
		{
		}

		public virtual void SetSuccessOrFail(bool success)
		{
		}

		public virtual void SetTextContent(string content)
		{
			// Stores into txt, which GetBodyMessage and getSearchText then return.
			txt = content;
		}

		public virtual void SetTraceObject(UIObject uiObj)
		{
		}

		public virtual void SetTraceToolbarIndex(int index)
		{
		}

		public virtual void SetWidth(int _width)
		{
			// Changes only rect.width; x, y and height stay as they were, and the int is widened
			// to the float field.
			rect.width = _width;
		}

		public virtual void ShowValLabel(bool show)
		{
		}

		public virtual void SkipTextAdvancedAnim()
		{
		}

		public virtual void StartScaleAnim()
		{
		}

		public virtual void StartTextAdvancedAnim()
		{
		}

		public virtual void StopScaleAnim()
		{
		}

		public virtual void TroopSubTabChanged(int index)
		{
		}

		public virtual void addUIObject(UIObject item)
		{
			// Forwards to addChild, whose base body is empty: the item is kept only if the
			// subclass overrides addChild.
			addChild(item);
		}

		protected virtual void buttonHandler(object clickParam)
		{
		}

		public virtual void clear()
		{
			// clear and Clear are separate virtuals; overriding Clear covers both names, while
			// overriding clear alone does not change what Clear does.
			Clear();
		}

		public virtual void clearUIObject()
		{
			// Same relation as clear: forwards to ClearChild, which is empty in the base.
			ClearChild();
		}

		public virtual void completeResearch(object param)
		{
		}

		public virtual void disableButtons(bool enable)
		{
		}

		protected virtual string filterInputFunc(string oldStr, string newStr)
		{
			// The input filters here and in handlerFilterInputFunc and handlerInputDoneFunc return
			// null in the base; callers must handle a null result.
			return null;
		}

		public virtual object getDefaultTypeData()
		{
			return null;
		}

		public virtual string getSearchText()
		{
			// Same text as GetBodyMessage, since both read txt.
			return txt;
		}

		public virtual void handleClick()
		{
		}

		public virtual void handleGetReward()
		{
		}

		public virtual string handlerFilterInputFunc(string oldStr, string newStr)
		{
			return null;
		}

		public virtual string handlerInputDoneFunc(string input)
		{
			return null;
		}

		protected virtual void handlerSliderValueChanged(long val)
		{
		}

		public virtual void hideSelf()
		{
			// Same effect as Hide; an override of one does not change the other.
			SetVisible(false);
		}

		public virtual void indexChangedFunc(int index)
		{
		}

		public virtual void initInfor(object data)
		{
		}

		protected virtual string inputDoneFunc(string newStr)
		{
			return null;
		}

		public virtual void inputPager_Changed(int pageIndex)
		{
		}

		public virtual void moveToButtom()
		{
		}

		public virtual void moveToTop()
		{
		}

		public virtual void onSearchBtnClick(object clickParam)
		{
		}

		public virtual void onShowLevelBtnClick(object clickParam)
		{
		}

		public virtual void onShowMarchLineBtnClick(object clickParam)
		{
		}

		public virtual void playAnimation()
		{
		}

		public virtual void popSubResource()
		{
		}

		protected virtual void popedFunc(NavigatorController nc, UIObject prevObj)
		{
		}

		public virtual void pushSubResource(int _type)
		{
		}

		protected virtual void pushedFunc(NavigatorController nc, UIObject prevObj)
		{
		}

		public virtual void rallyDataRemove(int removeRallyId)
		{
		}

		public virtual void refresh(HashObject data)
		{
		}

		public virtual void refresh(HashObject data, bool isLeft)
		{
			// Drops isLeft and calls the one-argument refresh, so a single override of
			// refresh(HashObject) serves both sides of a pair.
			refresh(data);
		}

		public virtual void resetArtifactItem()
		{
		}

		public virtual void resetDisplay(object param)
		{
			// Both resetDisplay overloads drop their argument and call the parameterless one
			// declared in UIObject.cs.
			resetDisplay();
		}

		public virtual void resetDisplay(string str)
		{
			resetDisplay();
		}

		public virtual void resetNC(NavigatorController nc)
		{
		}

		public virtual void resetState()
		{
		}

		protected virtual void selectClick(object clickParam)
		{
		}

		public virtual void selectedIndexChanged(ToggleButton tb, bool val)
		{
		}

		public virtual void setBtnBackVisible(bool _isVisible)
		{
		}

		public virtual void setColor(Color _color)
		{
			// setColor and setObjColor both end in SetColor, which stores m_color; prot_beginAlpha
			// multiplies GUI.color by it on the next Draw, so white leaves the colour unchanged.
			SetColor(_color);
		}

		public virtual void setData()
		{
		}

		public virtual void setData(UnityScript.Lang.Array data, int type)
		{
		}

		public virtual void setData(UnityScript.Lang.Array _curPro, long _upkeep)
		{
		}

		public virtual void setData(int _curPage, int _totalPage)
		{
		}

		public virtual void setFunction(Boo.Lang.ICallable _setListFunc)
		{
		}

		public virtual void setListData(UnityScript.Lang.Array data)
		{
		}

		public virtual void setObjColor(Color color)
		{
			SetColor(color);
		}

		public virtual void setXFieldContent(string str)
		{
		}

		public virtual void setXY(string xStr, string yStr)
		{
		}

		public virtual void setYFieldContent(string str)
		{
		}

		public virtual void show(Hashtable param)
		{
		}

		public virtual void showDescription()
		{
		}

		public virtual void updateConquerItem(int targetId)
		{
		}

		public virtual void updateData(HashObject data)
		{
			// The cast to object makes the call bind to updateData(object) in UIObject.cs; without
			// it, overload resolution would pick this same HashObject overload and recurse until
			// the stack overflows.
			updateData((object)data);
		}

		public virtual void updateData(UnityScript.Lang.Array data)
		{
			// Same cast as above, for an Array argument.
			updateData((object)data);
		}

		public virtual void updateData(int martch_type)
		{
			// The cast boxes the int, so an override of updateData(object) receives a boxed int,
			// not a HashObject.
			updateData((object)martch_type);
		}

		// Hooks of the building contents and the screens they open (city).
		public virtual void HideDestroyAndDeconstructBtn()
		{
		}

		public virtual void UpdateData(object param)
		{
			// requireAutoSize defaults to false; subclasses override the two-argument form to
			// receive calls made through either form.
			UpdateData(param, false);
		}

		public virtual void UpdateData(object param, bool requireAutoSize)
		{
		}

		protected virtual ConfirmDialog PushCustomDialog(String content, String title, Action<object> okFun, Action<object> cancelFun)
		{
			// Null from the base: a caller that uses the dialog must check it first.
			return null;
		}

		protected virtual void showContent()
		{
		}

		public virtual void OpenInGameHelp()
		{
		}

		public virtual void setWaitingFlagTrue()
		{
		}

		protected virtual void showRequire()
		{
			// autoSize defaults to false, as UpdateData does for requireAutoSize.
			showRequire(false);
		}

		protected virtual void showRequire(bool autoSize)
		{
		}

		public virtual void callDestory(object param)
		{
		}

		protected virtual void realDestory()
		{
		}

		protected virtual void confirm_Destory()
		{
		}

		public virtual void callDesconstruct(object param)
		{
		}

		protected virtual void realDesconstruct()
		{
		}

		protected virtual void confirm_Desconstruct()
		{
		}

		protected virtual void checkBuilding(int type, Boo.Lang.ICallable callback)
		{
		}

		protected virtual void call_getmore()
		{
		}

		public virtual void callStausAction(object param)
		{
		}

		protected virtual void confirm_cancel()
		{
		}

		protected virtual void realUpgrade()
		{
		}

		protected virtual void realInstantUpgrade()
		{
		}

		public virtual void DrawBackground()
		{
		}

		public virtual void toMainChrome()
		{
		}

		public virtual void CheckPrestigeOnOff()
		{
		}

		public virtual void CheckCitySwitch()
		{
		}

		// Hooks of the city selector items and the keyboard-owning widgets.
		protected CityInfo m_city;

		public virtual CityInfo SelectedCity()
		{
			// Returns what SetData(CityInfo) last stored, or null before any call.
			return m_city;
		}

		public virtual void SetData(CityInfo city)
		{
			// Overload resolution picks this only when the argument's static type is CityInfo; a
			// city passed as object reaches SetData(object) in UIObject.cs, which leaves m_city
			// unset.
			m_city = city;
		}

		public virtual void clearKeyboard()
		{
		}

		public virtual void setSeccessFunc(Boo.Lang.ICallable _func)
		{
		}

		// Hooks of the gear panels, technology rows and payment notices.
		public virtual void SetPanels(Arm arm)
		{
		}

		public virtual void OnCurrentArmChanged(Arm o, Arm n)
		{
		}

		protected virtual void onClick(object param)
		{
		}

		public virtual void SetPreposeSkillDownLine(int index, bool light)
		{
		}

		public virtual void SetLightLinePassPointSetVisible()
		{
		}

		protected virtual void setStatusConData(int status)
		{
		}

		public virtual void ClearScrollListOfRequireCon()
		{
		}

		public virtual void DrawDefaultBtn()
		{
		}

		public virtual void SetScrollPos(int x, int y)
		{
		}

		public virtual void OnPopped()
		{
		}

		public virtual void Show(HashObject data)
		{
			// Sets visible without reading data, so a widget that shows the data must override
			// this.
			SetVisible(true);
		}
	}
}

/*
 * Runs one step of a scripted tutorial sequence. NewFteStep reads the step's guideAction name,
 * builds the matching StepAction subclass, and routes that action's completion back out through
 * its own done callback, passing the step itself. StepAction gives every action a shared
 * lifecycle. Begin shows the dialog, arrow and highlight for a traced UI object and starts a 0.5 s
 * timer that ends in OnBeginDone. Done releases those displays and calls doneDelegate. The
 * subclasses change parts of that flow to wait for a dialog, a flag icon, a button or toolbar
 * change, a drag and drop, or a plain delay. FteCallable wraps ordinary delegates wherever an
 * ICallable is expected.
 */
using System;
using Boo.Lang;
using KBN;
using UnityEngine;
using UnityScript.Lang;
using JasonReflection;
using Array = UnityScript.Lang.Array;

/** 
 * class NewFteStep
 */
[Serializable]
public class NewFteStep
{
	/// <summary> 
	/// constructor.
	/// </summary> 
	public NewFteStep(NewFteStepData data)
	{
		stepData = data;
		actionEntity = null;
	}

	//////////////////////////////////////////////////////////////////////////

	public virtual NewFteStepData StepData
	{
		get { return stepData; }
	}

	public virtual bool IsDone
	{
		// False until Begin has created an action. A step whose guideAction matched no known name
		// therefore never reports done.
		get { return null != actionEntity ? actionEntity.IsDone : false; }
	}

	public virtual StepAction Action
	{
		get { return actionEntity; }
	}

	/// <summary> 
	/// Route to specific action type.
	/// </summary> 
	public virtual void Begin(int fteID)
	{
		// With no data the step logs and returns with no action. IsDone then stays false and Done
		// is never fired by an action.
		if (null == stepData)
		{
			_Global.Log("Null fte step data!!!");
			return;
		}

		// Names are compared exactly and are case-sensitive. A name not listed below creates no
		// action and nothing further happens.
		string actionName = stepData.guideAction;
		/// Message displaying Actions.
		if      (actionName == "ShowDialog")       actionEntity = new ActionShowDialog(stepData.displayData);
		/// Control game ui widgets Actions.
		else if (actionName == "GuideButton")      actionEntity = new GuideControlValueChanged(stepData.displayData);
		else if (actionName == "GuideDragDrop")    actionEntity = new GuideDragDropped(stepData.displayData);
		else if (actionName == "ShowTabFlag")      actionEntity = new ActionShowTabFlag(stepData.displayData);
		/// For changing the cenario/fake data in the fte.
		else if (actionName == "GearUpgradeInit")  actionEntity = new NewFteStep_UpgradeDataInit(stepData.displayData);
		else if (actionName == "GearEnhanceInit")  actionEntity = new NewFteStep_EnhanceDataInit(stepData.displayData);
		else if (actionName == "GearLevelupInit")  actionEntity = new NewFteStep_LevelupDataInit(stepData.displayData);
		else if (actionName == "GearItemsClear")   actionEntity = new NewFteStep_CearItemsClear(stepData.displayData);
		else if (actionName == "ClearFakeDatas")   actionEntity = new NewFteStep_ClearFakeDatas(stepData.displayData);
		else if (actionName == "WaitTime")         actionEntity = new ActionTimeWait(stepData.displayData);

		if (null != actionEntity)
		{
			// The action reports to this step's Done, which forwards the step rather than the
			// action. The hook is set before the action's Begin, so it is in place at whatever
			// point the action finishes.
			actionEntity.doneDelegate = new FteCallable(new Action(Done));
			actionEntity.Begin(fteID, this);
		}
	}

	public virtual HashObject FindServerMsgReplay(string phpInvoke)
	{
		// Server reply lookup is delegated to the step data. It yields null when the step has no
		// data.
		return null != stepData ? stepData.FindServerMsgReplay(phpInvoke) : null;
	}

	public virtual void ForceComplete()
	{
		if (null != actionEntity)
			actionEntity.ForceComplete();
	}

	public virtual void Active(bool active)
	{
		if (null != actionEntity)
			actionEntity.Active(active);
	}

	public virtual void Done()
	{
		// If the owner never called SetDoneDelegate, completion of the step reaches no one.
		if (null != doneDelegate)
			doneDelegate.Call(new object[] { this });
	}

	public virtual void SetDoneDelegate(ICallable del)
	{
		doneDelegate = del;
	}

	private NewFteStepData	stepData;
	private StepAction		actionEntity;
	private ICallable		doneDelegate;
}

/** 
 * FteCallable class define - hands a delegate over where a callable is expected.
 */
public sealed class FteCallable : ICallable
{
	public FteCallable(Delegate target)
	{
		this.target = target;
	}

	public object Call(object[] args)
	{
		// Arguments are fitted to the target's parameter count. For example, an Action target
		// called with {step} gets an empty array and the step is dropped. An Action<string,
		// object> target given one argument gets null in its second slot.
		int paramCount = target.Method.GetParameters().Length;
		object[] callArgs = new object[paramCount];

		// Null args leaves every slot null.
		if (null != args)
			System.Array.Copy(args, callArgs, Math.Min(paramCount, args.Length));

		// For void targets DynamicInvoke returns null.
		return target.DynamicInvoke(callArgs);
	}

	public override bool Equals(object obj)
	{
		FteCallable other = obj as FteCallable;
		// Delegate equality compares target object and method. A wrapper built anew around the
		// same instance method, as GuideDragDropped.Done does, is equal to the one built in Begin.
		return null != other && object.Equals(target, other.target);
	}

	public override int GetHashCode()
	{
		// Kept consistent with Equals by hashing the wrapped delegate. A null target hashes to 0.
		return null != target ? target.GetHashCode() : 0;
	}

	private Delegate target;
}

/** 
 * StepAction class define.
 */
[Serializable]
public class StepAction
{
	/// <summary> 
	/// constructor.
	/// </summary> 
	public StepAction(NewFteDisplayData data)
	{
		displayData		= data;
		isDone			= false;
		doneDelegate	= null;

		traceObj		= null;
		arrowObj		= null;
		highlightObj	= null;
		dialog			= null;
	}

	//////////////////////////////////////////////////////////////////////////

	public virtual UIObject TraceUIObj { get { return traceObj; } }

	/// <summary> 
	/// Begin execute this action.
	/// </summary> 
	public virtual void Begin(int fteID, NewFteStep fteStep)
	{
		// displayData is not checked for null, so every flag read here assumes data was supplied.
		if (displayData.hasDialog)						// Do we need dialog to display the message?
		{
			// The dialog is a shared one owned by the display manager. This action only keeps a
			// reference to it and fills it with its data.
			dialog = NewFteDisplayMgr.Instance().ShowDialog(true);
			dialog.Data = displayData;
		}

		if (displayData.hasArrow || displayData.hasHighlight)
		{
			traceObj = (NewFteMgr.GetMenuMemberObject(displayData.traceObjName) as UIObject);

			// An arrow or highlight cannot work without a resolved trace object, so a wrong name
			// stops the step with an exception.
			if (null == traceObj)
			{
				_Global.Log("traceObjName:" + displayData.traceObjName);
				throw new NullReferenceException("Hi, do you write a wrong traceObjName:" + displayData.traceObjName);
			}

			// Visibility starts out the same as the traced object's. At this point arrowObj and
			// highlightObj are still null, so only the dialog and the background mask are
			// affected.
			Active(traceObj.isVisible());
			NewFteDisplayMgr.Instance().AddTraceUIObject(traceObj);

			// Written into displayData before CreateHighLightBorder and CreateGuideArrow receive
			// that same data object.
			displayData.traceObj = traceObj;

			// Notify to Search Highlight Border
			highlightObj = NewFteDisplayMgr.Instance().CreateHighLightBorder(displayData);
		}

		// The arrow tell the user, he/she can know the specific position on the screen should be select.
		if (displayData.hasArrow)
		{
			arrowObj = NewFteDisplayMgr.Instance().CreateGuideArrow(displayData);
		}

		// trace adding UIObject.
		StartSkipFrameTimer();
	}

	/// <summary> 
	/// When begin is done. deal highlight and else.
	/// </summary> 
	protected virtual void OnBeginDone()
	{
	}

	/// <summary> 
	/// Event player/User should emmit, it will control game play goon.
	/// </summary> 
	protected virtual void Done()
	{
		// Set first, so IsDone already reads true while the done callback below runs.
		isDone = true;

		// release resources.
		if (null != traceObj)
		{
			// traceObj is cleared after removal. arrowObj and highlightObj keep their references.
			NewFteDisplayMgr.Instance().RemoveTraceUIObject(traceObj);
			traceObj = null;
		}
		if (null != arrowObj)
			NewFteDisplayMgr.Instance().DeleteGuideArrow(arrowObj);

		if (null != highlightObj)
			NewFteDisplayMgr.Instance().DeleteHighLightBorder(highlightObj);

		// The flag is checked rather than the dialog field, so the shared dialog is hidden
		// whenever this action asked for one.
		if (displayData.hasDialog)
		{
			NewFteDisplayMgr.Instance().ShowDialog(false);
			dialog = null;
		}

		// Tell doneCall
		if (null != doneDelegate)
			doneDelegate.Call(new object[] { this });
	}

	public virtual void ForceComplete()
	{
		// Runs the full Done path, callback included, so the owner advances exactly as if the user
		// had acted.
		Done();
	}

	public virtual bool IsDone
	{
		get { return isDone; }
	}

	public virtual void Active(bool active)
	{
		if (null != arrowObj)
			arrowObj.SetVisible(active);

		if (null != highlightObj)
			highlightObj.SetVisible(active);

		if (displayData.hasDialog)
			NewFteDisplayMgr.Instance().ShowDialog(active);

		// The background mask always follows the active flag here. ActionShowTabFlag overrides
		// this and forces it off.
		NewFteDisplayMgr.Instance().ShowBGMask(active);
	}

	//////////////////////////////////////////////////////////////////////////
	// Internal use functions

	/// <summary> Wait some delay time for getting the UI inited.
	 /// Delay 0.5s
	/// </summary>
	protected virtual void StartSkipFrameTimer()
	{
		// Gives the UI 0.5 s before OnBeginDone runs. Subclasses that hook input there ignore any
		// interaction made during that window.
		NewFteDisplayMgr.Instance().AddTimer(new TimerSimulator(0.5f, new FteCallable(new Action(OnTimerDone))));
	}

	protected virtual void OnTimerDone()
	{
		OnBeginDone();
	}

	//////////////////////////////////////////////////////////////////////////
	// datas

	protected NewFteDisplayData	displayData;
	protected bool				isDone;
	/// <summary>
	/// Public so NewFteStep.Begin can assign it before calling Begin.
	/// </summary>
	public ICallable			doneDelegate;

	protected UIObject		traceObj;
	protected UIObject		arrowObj;
	protected UIObject		highlightObj;
	protected NewFteDialog	dialog;
}


/** 
 * fte notify getting message
 */
[Serializable]
public class ActionShowDialog : StepAction
{
	public ActionShowDialog(NewFteDisplayData data) : base(data) {}

	/// <summary> 
	/// override base OnBeginDone property.
	/// </summary> 
	protected override void OnBeginDone()
	{
		// The dialog's own done callback is connected only after the 0.5 s delay. Without that
		// connection this action has no way to finish on its own.
		if (null != dialog)
		{
			dialog.OnDoneDelegate = new FteCallable((Action)delegate
			{
				Done();
			});
		}
	}
	protected override void Done()
	{
		// Detached before base.Done, so the dialog cannot call back into an action that has
		// already finished.
		if (null != dialog)
			dialog.OnDoneDelegate = null;
		base.Done();

		_Global.Log("Finish ActionShowDialog");
	}
}


/** 
 * ActionShowTabFlag class define
 */
[Serializable]
public class ActionShowTabFlag : StepAction
{
	public ActionShowTabFlag(NewFteDisplayData data) : base(data)
	{
		flagIcon = null;
		// -1 means no tab index has been parsed yet.
		tabIndex = -1;
	}

	/// <summary> 
	/// override base begin property
	/// </summary> 
	public override void Begin(int fteID, NewFteStep fteStep)
	{
		// The toolbar path is tried first. Otherwise the named object gets a plain flag icon, and
		// the lookup result is used below without a null check. On the toolbar path the mask is
		// simply turned off.
		if (!TraceToolbar())
		{													// Deal pure flag icon showing case.
			traceObj = (NewFteMgr.GetMenuMemberObject(displayData.traceObjName) as UIObject);
			flagIcon = NewFteDisplayMgr.Instance().CreateFlagIcon(traceObj);
		}
		else
			NewFteDisplayMgr.Instance().ShowBGMask(false);

		// Completion comes only from the flag icon, through this callback.
		if (null != flagIcon)
			flagIcon.SetDoneDelegate(new FteCallable((Action)delegate(){ Done(); }));
		
		// This calls the overridden Active, which also turns the background mask off again.
		Active(traceObj.isVisible());
		NewFteDisplayMgr.Instance().AddTraceUIObject(traceObj);
		
		displayData.traceObj = traceObj;

		StartSkipFrameTimer();
	}

	/// <summary> 
	/// Nested function of Begin.
	/// </summary> 
	private bool TraceToolbar()
	{
		string fullName = displayData.traceObjName;									// Full Name
		// Splitting on dots gives the parts of the name. The first part names the menu.
		string[] objNames = fullName.Split(".".ToCharArray());							// Part List
		
		// First step - Trace source object
		if (0 == objNames.Length)	return false;										// Null menu obj

		object obj = UtilityTools.GetMenuObject(objNames[0]);							// Get menu obj

		// More deeply - found the target obj.
		if (null == obj)	return false;												// Not found the specific obj

		// Only a ToolBar that is currently visible takes this path. Anything else falls back to
		// the plain flag icon.
		ToolBar toolbar = (NewFteMgr.GetMenuMemberObject(fullName) as ToolBar);

		if (null != toolbar && toolbar.isVisible())										// Only if visible and ...
		{
			// Get the index value
			int lastDot = fullName.LastIndexOf('.');

			if (-1 != lastDot)
			{
				// Worked example: "Menu.bar.2" has its last dot at index 8, so the substring
				// starting at 9 with length 10-8-1=1 is "2", and tabIndex becomes 2.
				string indexStr = fullName.Substring(lastDot+1, fullName.Length-lastDot-1);
				tabIndex = UtilityTools.GetNumberInt(indexStr);
			}

			flagIcon = NewFteDisplayMgr.Instance().CreateFlagIcon(toolbar);

			flagIcon.SetTraceToolbarIndex(tabIndex);
			traceObj = toolbar;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Left empty, so the timer causes nothing here. Only the flag icon ends this action.
	/// </summary>
	protected override void OnBeginDone()
	{
		//Do nothing.
	}

	/// <summary> 
	/// override base Done
	/// </summary> 
	protected override void Done()
	{
		if (null != flagIcon)
		{
			// The icon is removed before base.Done releases the trace object and fires the
			// callback.
			NewFteDisplayMgr.Instance().DeleteFlagIcon((UIObject)(flagIcon));
			flagIcon = null;
		}
		
		base.Done();
	}
	
	public override void Active(bool active)
	{
		base.Active(active);
		
		if (null != flagIcon)
			flagIcon.SetVisible(active);
		// Runs after base.Active has set the mask from the active flag, so this action always
		// keeps the mask hidden.
		NewFteDisplayMgr.Instance().ShowBGMask(false);
	}

	private NewFteFlagIcon	flagIcon;
	private int				tabIndex;
}


/** 
 * GuideControlValueChanged class define
 */
[Serializable]
public class GuideControlValueChanged : StepAction
{
	public GuideControlValueChanged(NewFteDisplayData data) : base(data)
	{
		// Will hold exactly three entries: the control, its original handler, and its original
		// parameter.
		replaceParams = new Array();
	}

	/// <summary> 
	/// When begin done
	/// </summary> 
	protected override void OnBeginDone()
	{
		// Hooking waits for the 0.5 s delay. A traceObj that is neither a Button nor a ToolBar is
		// never hooked, and such an action only ends through ForceComplete.
		if     (traceObj is Button)		 TraceButton(traceObj as Button);
		else if(traceObj is ToolBar)		 TraceToolbar(traceObj as ToolBar);
	}

	/// <summary> 
	/// Base override.
	/// </summary> 
	protected override void Done()
	{
		_Global.Log("Finish button click event, will go to next step");
		base.Done();
	}

	private void TraceButton(Button btn)
	{
		// Order matters: ReplaceBtnOnClick reads the handler by index 0 to 2.
		replaceParams.Add(btn);
		replaceParams.Add(btn.OnClick);
		replaceParams.Add(btn.clickParam);												// In case, this object param will be lost after change trace body.

		// The saved triple itself becomes the click parameter. The replacement handler ignores its
		// argument and reads the field.
		btn.clickParam	= replaceParams;
		btn.OnClick		= new Action<object>(ReplaceBtnOnClick);
	}

	private void ReplaceBtnOnClick(object param)
	{
		if (null == replaceParams)
			throw new ArgumentNullException("ReplaceBtnOnClick");

		// Any count other than three, such as after hooking twice, throws.
		if ( replaceParams.Count !=3 )
			throw new ArgumentNullException("ReplaceBtnOnClick");

		Button					handler	= replaceParams[0] as Button;
		MulticastDelegate		callback= replaceParams[1] as MulticastDelegate;
		object					param1	= replaceParams[2];

		if (null != callback)
		{
			try
			{
				// The original handler gets its original parameter. If it takes no parameters, the
				// count mismatch triggers a retry with none. Exceptions thrown inside the handler
				// arrive wrapped in TargetInvocationException and are not caught here.
				callback.DynamicInvoke(param1);
			}
			catch	(System.Reflection.TargetParameterCountException)
			{
				callback.DynamicInvoke();
			}
		}

		// The original handler and parameter are restored after the first click, so later clicks
		// bypass this action. Done then ends the step.
		handler.OnClick	= callback;
		handler.clickParam = param1;
		Done();
	}

	private void TraceToolbar(ToolBar toolbar)
	{
		replaceParams.Add(toolbar);
		replaceParams.Add(toolbar.indexChangedFunc);
		// A null placeholder keeps the triple at three entries for the count check.
		replaceParams.Add(null);

		toolbar.indexChangedFunc = ReplaceToolbarTabChanged;
	}

	private void ReplaceToolbarTabChanged(int index)
	{
		if (null == replaceParams)
			throw new ArgumentNullException("ReplaceToolbarTabChanged");

		if ( replaceParams.Count !=  3 )
			throw new ArgumentNullException("ReplaceToolbarTabChanged");

		ToolBar			handler	= replaceParams[0] as ToolBar;
		Action<int>		callback= replaceParams[1] as Action<int>;
		object			param	= replaceParams[2];

		// The selected index is forwarded to the original handler before it is restored.
		if (null != callback)
			callback(index);

		handler.indexChangedFunc	= callback;
		Done();
	}

	private Array	replaceParams;
}

//////////////////////////////////////////////////////////////////////////
/** 
 * GuideDragDropped class define
 */
[Serializable]
public class GuideDragDropped : StepAction
{

	public GuideDragDropped(NewFteDisplayData data) : base(data)
	{
		dropTargetObj				= null;
		targetHighlightBorder		= null;
	}

	/// <summary> 
	/// override begin function.
	/// </summary> 
	public override void Begin(int fteID, NewFteStep fteStep)
	{
		// The base Begin runs first to resolve traceObj, which becomes the dragged object. That
		// needs hasArrow or hasHighlight.
		base.Begin(fteID, fteStep);								// call parent method first

		if (string.IsNullOrEmpty(displayData.dragDroppedTargetName))
			throw new ArgumentNullException("A wrong or null dropped target object name!!!");

		// Get the draging object and target object.
		draggingObj		= traceObj;
		dropTargetObj	= (NewFteMgr.GetMenuMemberObject(displayData.dragDroppedTargetName) as UIObject);

		if (null == dropTargetObj)
			throw new NullReferenceException("Hi, do you write a wrong dropped target Name: " + displayData.dragDroppedTargetName);

		// Notify to Search Highlight Border for target object.
		targetHighlightBorder = NewFteDisplayMgr.Instance().CreateHighLightBorder(dropTargetObj);

		// Notify to Create drag indicator object.
		dragIndicator				= NewFteDisplayMgr.Instance().ShowDragIndicator(true);
		// ShowDragIndicator's result is used without a null check.
		dragIndicator.Data			= (object)displayData;

		// Notify FTE manager to trace draging droped process.
		NewFteMgr.Instance().RegisterDragDropBegin(new FteCallable(new Action<string, object>(OnDragDroppedBegin)));
		// The begin callback is registered through an FteCallable and the done callback as a plain
		// delegate. Done unregisters each in the same form.
		NewFteMgr.Instance().RegisterDragDropDone(OnDragDroppedDone);
	}

	/// <summary> 
	/// override done property.
	/// </summary> 
	protected override void OnBeginDone()
	{
		base.OnBeginDone();
		// The indicator animation starts only after the 0.5 s delay.
		BeginIndicatorAnim();									// Start perform arrow animation	
	}

	protected override void Done()
	{
		// Clear trace callback function register.
		NewFteMgr.Instance().UnregisterDragDropBegin(new FteCallable(new Action<string, object>(OnDragDroppedBegin)));
		NewFteMgr.Instance().UnregisterDragDropDone(OnDragDroppedDone);

		if (null != dropTargetObj)
		{
			NewFteDisplayMgr.Instance().RemoveTraceUIObject(dropTargetObj);
			dropTargetObj = null;
		}

		if (null != targetHighlightBorder)
		{
			NewFteDisplayMgr.Instance().DeleteHighLightBorder(targetHighlightBorder);
			targetHighlightBorder = null;
		}

		// The animation is stopped before the indicator is hidden.
		StopIndicatorAnim();
		NewFteDisplayMgr.Instance().ShowDragIndicator(false);

		// The base Done runs last, so the done callback fires after this action's own cleanup.
		base.Done();
	}

	public override void Active(bool active)
	{
		base.Active(active);

		if (null != dropTargetObj)
			dropTargetObj.SetVisible(active);

		if (null != targetHighlightBorder)
			targetHighlightBorder.SetVisible(active);

		if (null != dragIndicator)
			dragIndicator.SetVisible(active);
	}

	private void OnDragDroppedBegin(string dragObjMemName, object parent)
	{
		if (null != parent)
		{
			Array pairInfo = new Array();

			// The named field is looked up on the parent with any visibility, static or instance.
			// GetField returns null when no such field exists. The pair is stored as [FieldInfo,
			// owner].
			pairInfo[0] = parent.GetType().GetField(dragObjMemName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			pairInfo[1] = parent;

			NewFteDisplayMgr.Instance().TopObjPairInfo = pairInfo;
		}

		// The indicator is hidden while the user is dragging.
		NewFteDisplayMgr.Instance().ShowDragIndicator(false);
	}

	private void OnDragDroppedCanceled(UIObject dragObj)
	{
		// draging operation canceled !!!
		dragIndicator = NewFteDisplayMgr.Instance().ShowDragIndicator(true);
		BeginIndicatorAnim();
	}

	private void OnDragDroppedDone(UIObject dragObj, string srcType)
	{
		// Cleared on every drop, including drops that are rejected below.
		NewFteDisplayMgr.Instance().TopObjPairInfo = null;

		// Source type is NOT match, means this is a wrong operation.
		if (!string.IsNullOrEmpty(displayData.dragTraceTargetType) && srcType != displayData.dragTraceTargetType)
		{
			// For example, dragTraceTargetType "A" with srcType "B" returns here without Done, and
			// the step keeps waiting. An empty expected type accepts any source.
			return;
		}

		// The kinds are checked in order, and the first that matches decides the result.
		if (IsMatchGearScrollViewItem(dragObj))								// For upgrade case
		{
			if (!string.IsNullOrEmpty(displayData.dragTraceSourceType))
			{
				GearScrollViewItem item = dragObj as GearScrollViewItem;
				// sourceType is compared through its string form.
				if (null != item && item.tagItem.sourceType.ToString() != displayData.dragTraceSourceType)
				{
					return;
				}
			}
			Done();
		}
		else if(IsMatchStoneItem(dragObj))											// for enhance case
		{
			if (!string.IsNullOrEmpty(displayData.dragTraceSourceType))
			{
				StoneItem item = dragObj as StoneItem;

				if (null != item && item.tagItem.sourceType.ToString() != displayData.dragTraceSourceType)
				{
					return;
				}
			}
			Done();
		}
		else if(IsMatchStrengthenItem(dragObj))
		{
			Done();
		}
	}

	private bool IsMatchGearScrollViewItem(UIObject dragObj)
	{
		if (dragObj as GearScrollViewItem)
		{
			GearScrollViewItem src = draggingObj  as GearScrollViewItem;
			GearScrollViewItem dest= dragObj as GearScrollViewItem;

			// A match when either item has no arm, or when both arms share a PlayerID.
			if ((null == src.TheArm || null == dest.TheArm) || src.TheArm.PlayerID == dest.TheArm.PlayerID)
				return true;
		}
		return false;
	}

	private bool IsMatchStoneItem(UIObject dragObj)
	{
		if (dragObj as StoneItem)
		{
			StoneItem src= draggingObj as StoneItem;
			StoneItem dst= dragObj as StoneItem;

			// If either side is not a StoneItem, the drop is treated as a match.
			if (null == src || null == dst) 
				return true;

			if (src.Id == dst.Id)
				return true;
		}
		return false;
	}

	private bool IsMatchStrengthenItem(UIObject dragObj)
	{
		if (dragObj as StrengthenItem)
		{
			StrengthenItem src = draggingObj as StrengthenItem;
			StrengthenItem dst = dragObj as StrengthenItem;

			int srcGemId = src.GetHammerId();
			int dstGemId = dst.GetHammerId();

			// A match when both items report the same hammer id.
			if (srcGemId == dstGemId)
				return true;
		}
		return false;
	}

	//////////////////////////////////////////////////////////////

	private void BeginIndicatorAnim()
	{
		if (null != draggingObj && null != dropTargetObj && null != dragIndicator)
			PositionAnimation.StartAnim(dragIndicator, draggingObj.ScreenRect.center, dropTargetObj.ScreenRect.center, null);
	}

	private void StopIndicatorAnim()
	{
		if (null != dragIndicator)
			PositionAnimation.StopAnim(dragIndicator, true);
	}

	private UIObject		draggingObj;
	private UIObject		dropTargetObj;
	private UIObject		targetHighlightBorder;

	private NewFteDragIndicator	dragIndicator;
}

/** 
 * ActionTimeWait class define
 */
[Serializable]
public class ActionTimeWait : StepAction
{
	//////////////////////////////////////////////////////////////////////////
	public ActionTimeWait(NewFteDisplayData data) : base(data) {}
	
	/// <summary> 
	/// Begin execute this action.
	/// </summary> 
	public override void Begin(int fteID, NewFteStep fteStep)
	{
		// trace adding UIObject.
		StartSkipFrameTimer();
	}
	
	/// <summary> 
	/// Wait some delay time for getting the UI inited.
	/// </summary>
	protected override void StartSkipFrameTimer()
	{
		_Global.Log("[NewFte]:ActionTimeWait.StartSkipFrameTimer " + displayData.waitTime);
		// Replaces the fixed 0.5 s with displayData.waitTime. With waitTime 2 the action finishes
		// two seconds after Begin. Begin here skips the base, so no dialog, arrow, highlight or
		// mask is set up.
		NewFteDisplayMgr.Instance().AddTimer(new TimerSimulator(displayData.waitTime, new FteCallable(new Action(OnTimerDone))));
	}
	
	protected override void OnTimerDone()
	{
		_Global.Log("[NewFte]:ActionTimeWait.OnTimerDone");
			
		// This ends the action directly when the timer fires, instead of going through the empty
		// OnBeginDone.
		Done();
	}
}

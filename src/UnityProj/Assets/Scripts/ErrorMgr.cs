/*
 * Shows one error dialog at a time with a zoom-pop transition and queues later errors until the
 * current one closes. PushError shows a dialog at once when nothing is visible and the queue is
 * empty; otherwise it queues the error, but only when an action is given. FixedUpdate advances the
 * transition, going from EXPAND or SHRINK to ACTIVE. When a shrink finishes, it clears the shown
 * flag and displays the oldest queued error. Init must run before any push, because it creates the
 * transitions and registers the singleton.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class ErrorMgr : KBN.ErrorMgr 
{
    public	ErrorDialog m_errorDialog;
	private Transition_ZoomPop transition;
	private Transition_immediate immediateTransition;
	/// <summary>
	/// Holds a boxed bool: IsShowError returns it as-is, and IsShow unboxes it.
	/// </summary>
	private System.Object m_bShow;
	protected MENUSTATE state;
	private UnityScript.Lang.Array	errorQueue;

	public ErrorMgr()              
	{
		state =	MENUSTATE.IDLE;
		errorQueue	= new UnityScript.Lang.Array();
	}

	[Boo.Lang.DuckTyped]
	public override object IsShowError()
	{
		return m_bShow;
	}
	
	public override bool IsShow()
	{
		return Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(m_bShow);
	}
	
	public override void Init()
	{
		m_errorDialog.Init();
		ErrorMgr.singleton = this;
		// On restart the singleton is cleared, so instance() returns null until Init runs again.
		GameMain.instance().resgisterRestartFunc(new Func<object>(() => { ErrorMgr.singleton = null; return null; }));
		transition = new Transition_ZoomPop();
		immediateTransition = new Transition_immediate();
		m_bShow = false;
		errorQueue.Clear();
	}

	public static ErrorMgr instance()
	{
		return ErrorMgr.singleton as ErrorMgr;
	}

	public override void PushError(string title, string errorMsg, bool closeAble)
	{
		PushError(title, errorMsg, closeAble, string.Empty, null, new Rect(0, 0, 0, 0));
	}

	public override void PushError(string title, string errorMsg)
	{
		PushError(title, errorMsg, true, string.Empty, null, new Rect(0, 0, 0, 0));
	}

	public override void PushError(string title, string errorMsg, bool closeAble, string btnName, MulticastDelegate action)
	{
		PushError(title, errorMsg, closeAble, btnName, action, new Rect(0, 0, 0, 0));
	}

	public override void ForcePushError(string title, string errorMsg)
	{
		// Discards every queued error and closes the visible dialog without animation. This leaves
		// m_bShow false with an empty queue, so the PushError below shows the new error directly.
		if(errorQueue.length > 0)
			errorQueue.Clear();
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(m_bShow))
		{
			m_bShow = false;
			state = MENUSTATE.IDLE;
			immediateTransition.StartTrans(m_errorDialog, null);
			immediateTransition.FadeoutUpdate();
		}
		PushError(title, errorMsg, true, string.Empty, null, new Rect(0, 0, 0, 0));
	}

	public override void PushError(string title, string errorMsg, bool closeAble, string btnName, MulticastDelegate action, Rect contentRect)
	{
		// While a dialog is visible or errors are waiting, an error without an action is dropped
		// rather than queued.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(m_bShow) || errorQueue.length > 0){
			if(action != null)
			{
				Error error = new Error();
				error.btnName	= btnName;
				error.title		= title;
				error.errorMsg	= errorMsg;
				error.action	= action;
				error.rect		= contentRect;
				error.closeAble	= closeAble;
				errorQueue.Push(error);	
			}
			return;
		}
		this.PushErrorDialog(title, errorMsg, closeAble);
		// The zero-width rect passed by the shorter overloads leaves the dialog's content rect
		// unchanged.
		if(contentRect.width > 0)
			m_errorDialog.setContentRect(contentRect);
		if(action != null)
			m_errorDialog.setAction(btnName, action);
	}

	private void PushErrorDialog(string title, string errorMsg, bool closeAble)
	{
		// If a dialog is visible and shrinking, its fade-out is finished immediately and the new
		// dialog replaces it. If it is expanding or active, the call does nothing.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(m_bShow)){
			if(state == MENUSTATE.SHRINK)
				transition.FadeOut2End();
			else
				return;
		}

		GameMain gameMain = GameMain.instance();
		if(gameMain)
			gameMain.hideTileInfoPopup();

		m_errorDialog.SetTip(title);
		m_errorDialog.SetMsg(errorMsg);
		m_errorDialog.SetDefault();
		m_errorDialog.btnClose.SetVisible(closeAble);
		m_errorDialog.OnPush(null);
		m_errorDialog.SetVisible(true);
		m_errorDialog.SetDisabled(false);
		m_errorDialog.transition = transition;
		// The fade-in passes the dialog as the second argument, whereas PopError passes it first
		// to fade out.
		transition.StartTrans( null, m_errorDialog);
		state = MENUSTATE.EXPAND;
		transition.FadeinUpdate();
		m_bShow = true;

		if(null != InputText.getKeyBoard())
			InputText.getKeyBoard().active = false;
	}

	public override void PopError()
	{
		if(!Boo.Lang.Runtime.RuntimeServices.ToBool(m_bShow))
			return;

		transition.StartTrans( m_errorDialog, null);
		transition.FadeoutUpdate();
		state = MENUSTATE.SHRINK;
	}
	
	public override void FixedUpdate()
	{
		if(state == MENUSTATE.EXPAND)
		{
			transition.FadeinUpdate();
			if(transition.IsFin())
				state = MENUSTATE.ACTIVE;
		}
		else if(state == MENUSTATE.SHRINK)
		{
			transition.FadeoutUpdate();
			if(transition.IsFin())
			{
				// The state becomes ACTIVE with m_bShow false; PushNext then switches it back to
				// EXPAND.
				state = MENUSTATE.ACTIVE;
				m_bShow = false;
				if(errorQueue.length > 0)
					PushNext();
			}
		}
		m_errorDialog.Update();
	}

	private void PushNext()
	{
		// Shift takes the oldest queued error, so errors appear in the order they were pushed.
		Error error = errorQueue.Shift() as Error;
		this.PushErrorDialog(	error.title, error.errorMsg, error.closeAble);
		if(error.action != null)
			m_errorDialog.setAction(error.btnName, error.action);
		if(error.rect.width > 0)
			m_errorDialog.setContentRect(error.rect);
	}

	public override void OpenNoMoneyDialog( int needMoney )
	{
		PushError(KBN.Datas.getArString("Error.NeedCash_Title "), KBN.Datas.getArString("Error.NeedCash"));
	}
	
	#region UI Draw
	public override void Draw()
	{
		if(!Boo.Lang.Runtime.RuntimeServices.ToBool(m_bShow))
			return;
		// A depth of 0 draws the dialog above GUI drawn with greater depth values.
		GUI.depth = 0;
		m_errorDialog.Draw();
	}
	#endregion
}

/*
 * Hosts the step views on screen. loadStep builds a StepVO from the current step table, creates a
 * view through StepViewFactory and cross-fades from the previous view to the new one. Until the
 * old view reports its fade-out end, both views are drawn and updated, old first. Init must run
 * before Draw because it sets the delegate, the 640-by-960 group rect and the black mask.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

public class FTEDialog : IEventHandler
{
	protected IEventHandler _delegate;
	protected StepVO stepVO;
	protected FTEStepView prevStepView;
	protected FTEStepView nextStepView;
	protected Rect rect;
	public bool globalMask;
	protected SimpleLabel _mask;

	public virtual void Init( IEventHandler @delegate )
	{
		_delegate = @delegate;
		rect = new Rect( 0 , 0 , 640 , 960 );
		_mask = new SimpleLabel();
		_mask. Sys_Constructor();
		if( _mask.mystyle.normal.background == null )
			_mask.mystyle.normal.background = Resources.Load("Textures/UI/background/square_black") as Texture2D;
	}

	public virtual void clearStep()
	{
		prevStepView = null;
		nextStepView = null;
	}

	private void clearPrevStep()
	{
		prevStepView = null;
	}

	/// <summary>
	/// The key is "step" plus the number, so 301 looks up "step301". A missing entry logs an error
	/// and returns null, leaving both views untouched. On success the current view becomes
	/// prevStepView, replacing any older previous view.
	/// </summary>
	public virtual StepVO loadStep( int step )
	{
		stepVO = new StepVO();
		Hashtable temp = FTEConstant.FTE_Steps();
		if( RuntimeServices.ToBool( temp["step"+step] ) )
		{
			stepVO.mergeDataFrom( temp["step"+step] );
		}
		else
		{
			ErrorMgr.instance().PushError("FTE", " STEP: "+ step + " Missed!" );
			return null;
		}
		stepVO.setStep( step );
		prevStepView = nextStepView;
		nextStepView = StepViewFactory.getInstance().creatStepView( stepVO );
		nextStepView.Init( stepVO , this );
		startStep();
		return stepVO;
	}
	public virtual void setNextButton( object b )
	{
		if( nextStepView != null )
			nextStepView.setNextButton( b );
	}
	public virtual void hideStep()
	{
		if( nextStepView != null )
			nextStepView.hide();
	}
	public virtual void showNext()
	{
		if( nextStepView != null )
			nextStepView.setGroupUIVisible( true );
	}
	protected virtual void startStep()
	{
		if( prevStepView != null )
			prevStepView.startFadeOut();

		if( nextStepView != null )
			nextStepView.startFadeIn();
	}

	/// <summary>
	/// FadeIn_End is ignored, FadeOut_End drops the previous view, and every other action goes to
	/// _delegate.
	/// </summary>
	public virtual void handleItemAction( string action , object param )
	{
		if( action == FTEConstant.Action.FadeIn_End )
		{
			return;
		}
		if( action == FTEConstant.Action.FadeOut_End )
		{
			clearPrevStep();
		}
		else
		{
			_delegate.handleItemAction( action , param );
		}
	}
	public virtual void Draw()
	{
		GUI.BeginGroup( rect );
		if( globalMask )
		{
			drawGlobalMask();
		}
		// The previous view is drawn first so the incoming view paints over it.
		if( prevStepView != null )
			prevStepView.Draw();
		if( nextStepView != null )
			nextStepView.Draw();
		GUI.EndGroup();
	}
	protected virtual void drawGlobalMask()
	{
		// GUI.color is saved and restored so the black tint covers only the mask.
		Color color = GUI.color;
		GUI.color = new Color( 0 , 0 , 0, 1);
		_mask.Draw();
		GUI.color = color;
	}
	public virtual void Update()
	{
		if( prevStepView != null )
			prevStepView.Update();
		if( nextStepView != null )
			nextStepView.Update();
	}
	public virtual void FixedUpdate()
	{
		if( prevStepView != null )
			prevStepView.FixedUpdate();
		if( nextStepView != null )
			nextStepView.FixedUpdate();
	}
}

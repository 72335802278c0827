/*
 * Shows the current gear knight's info and lets the user switch to the previous or next knight by
 * dragging or with the forward and backward buttons, both going through a KnightTransition. Init
 * sets up the info menu, the transition and the buttons, and registers the panel as a knight
 * listener with GearData; OnClear removes that listener. Each Draw first calls the gesture and
 * touchable activation callbacks with this panel. It then draws the info menu only while
 * canShowPanel is true, followed by the transition and the buttons. When a transition ends,
 * OnFinish shifts GearData's current knight by the side it reports, and OnCurrentKnightChanged
 * refreshes the shown data and the button dimming.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static KBN.GestureManager;

[Serializable]
public class GearGeneralsInfoPanel : TabContentUIObject, ITouchable, GestureReceiver
{
	public GearKnightInfoMenu prefabKnightInfo;

	private Action<GestureReceiver> receiverActivated;

	private readonly float DragDisThreshold = 8.0f;

	private GearKnightInfoMenu dragUIObj = null;

	public Button forwardButton;

	public Button backwardButton;

	private KnightTransition transition;

	/// <summary>
	/// Cleared when a drag starts with no transition running and set again in OnFinish, so the
	/// static info menu is hidden while the transition draws.
	/// </summary>
	private bool canShowPanel;
	private Rect mAbsoluteRect;
	private Action<ITouchable> mActivated;

	public override void Init()
	{
		base.Init ();

		prefabKnightInfo.Init();
		prefabKnightInfo.RegisterGesture();
		InitKnightInfoList();

		RegisterGUIEvents();
		RegisterGesture();
		InitVariables();
		InitAbsoluteRect();

		InitTransition();

		// Paired with RemoveKnightListener in OnClear; an Init without a matching OnClear leaves
		// the listener registered.
		GearData.Instance().AddKnightListener(this);
	}

	void InitKnightInfoList()
	{
	}

	void RegisterGUIEvents()
	{

	}

	void RegisterGesture()
	{

	}

	void UnregisterGesture()
	{
	}

	void InitVariables()
	{

	}

    public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}

		UpdateGestures();

		GUI.BeginGroup(rect);

		if (canShowPanel)
			prefabKnightInfo.Draw();

		DrawTransition();

		DrawInterface();

		GUI.EndGroup();

        return 0;
	}
	
	public override void Update()
	{
		prefabKnightInfo.Update();
		UpdateTransition();
	}

	public override void OnClear()
	{
        prefabKnightInfo.OnClear();
		UnregisterGesture();

		GearData.Instance().RemoveKnightListener(this);
	}

	public override void UpdateKnightInfo()
	{
        prefabKnightInfo.Data = GearData.Instance().CurrentKnight;
	}

	public override void UpdateKnightBaseInfo()
	{
		if (null == GearData.Instance().CurrentKnight)
			return;

		HashObject seed = GameMain.instance().getSeed();

		int cityID = GearData.Instance().CurrentKnight.CityID;
        int knightID = GearData.Instance().CurrentKnight.KnightID;
        // Builds the seed keys from the IDs; for example, city 3 and knight 12 read
        // seed["knights"]["city3"]["knt12"].
        HashObject tempKnight = seed["knights"]["city" + cityID]["knt" + knightID];

        // The level is refreshed only when the seed entry exists, but SetKnightInfo runs either
        // way.
        if (null != tempKnight)
            GearData.Instance().CurrentKnight.Level = KBN._Global.INT32(tempKnight["knightLevel"]);

		prefabKnightInfo.SetKnightInfo( 
			GearData.Instance().CurrentKnight);
	}

	public override void SetReceiverActiveFunction( Action<GestureReceiver> activated )
	{
		receiverActivated = activated;
	}

	void UpdateGestures()
	{
		if ( null != receiverActivated )
			receiverActivated( this );
	}

	public override void OnGesture( GestureEventType type, List<ITouchable> touchables,object time)
	{
		// Gestures are ignored unless GearMenu is the top menu.
		if( (MenuMgr.getInstance().Top() == null) || (MenuMgr.getInstance().Top().menuName != "GearMenu") )
			return;

		if( touchables == null )
			return ;

		if( touchables.Count == 0 )
			return ;

		for( int i = 0; i < touchables.Count; ++i )
		{
			if( null == touchables[i] )
			{
				continue ;
			}

			// Only entries of this panel type react. DOWN, UP and TAP go on to the next entry,
			// while move events drive the transition once per matching entry.
			var temp = touchables[i] as GearGeneralsInfoPanel;

			if( temp != null )
			{
				switch( type )
				{

				case GestureEventType.DOWN:
					continue ;
				case GestureEventType.UP:
					continue;
				case GestureEventType.TAP:
					continue ;
				case GestureEventType.MOVE_BEGIN:
					Begin();
                        break;
				case GestureEventType.MOVE:
					InputCurrent();
                        break;
				case GestureEventType.MOVE_END:
					Finish();
                        break;

				}
			}
		}
	}

	private void OnDragDropEvent()
	{

	}

	public override void OnSelect()
	{
		SetVisible(true);

		prefabKnightInfo.Data = GearData.Instance().CurrentKnight;

		if (MenuMgr.getInstance().getMenu("GearMenu") is GearMenu)
		{
			( (MenuMgr.getInstance().getMenu("GearMenu")) as GearMenu).InitGearGeneralBackground();
		}
	}

	void InitTransition()
	{
		transition = new KnightTransition();

		// OnFinish receives the side the transition settled on.
		transition.OnTransitionFinish = delegate (int side) {
			OnFinish(side);
		};
		canShowPanel = true;

		transition.Init();

		forwardButton.OnClick = ForwardClick;
		backwardButton.OnClick = BackwardClick;
		forwardButton.alphaEnable = true;
		backwardButton.alphaEnable = true;
		forwardButton.alpha = 1;
		backwardButton.alpha = 1;
	}

	void Begin()
	{
		Knight prev = GearData.Instance().PreviousKnight;
		Knight nxt = GearData.Instance().NextKnight;
		Knight curr = GearData.Instance().CurrentKnight;

		// Begin can be called while a transition is already running; canShowPanel is only cleared
		// when a new transition starts.
		if (!transition.IsTransiting)
			canShowPanel = false;

		transition.Begin(prefabKnightInfo, prev,curr,nxt);
	}

	void Finish()
	{
		transition.Finish();
	}

	void Finish(double destination)
	{
		transition.Finish(destination);
	}

	void ForwardClick()
	{
		// A click runs a whole transition at once: Begin captures the neighbours, and Finish(1)
		// sends it to the next knight.
		if (null == GearData.Instance().NextKnight)
			return;
		Begin();
		Finish(1);
	}

	void BackwardClick()
	{
		if (null == GearData.Instance().PreviousKnight)
			return;
		Begin();
		Finish(-1);
	}

	void TransitionOnKnightChanged()
	{
		// An alpha of 0.2 dims a button with no neighbour in that direction; the click handlers
		// also return early in that case.
		if (null == GearData.Instance().NextKnight)
			forwardButton.alpha = 0.2f;
		else
			forwardButton.alpha = 1.0f;

		if (null == GearData.Instance().PreviousKnight)
			backwardButton.alpha = 0.2f;
		else
			backwardButton.alpha = 1.0f;
	}

	void OnFinish(int side)
	{
		canShowPanel = true;
		// Any side other than -1 or 1 only brings the info menu back, with no knight shift.
		if (side == -1)
			GearData.Instance().ShiftPreviousKnight();

		if (side == 1)
			GearData.Instance().ShiftNextKnight();
	}

	void UpdateTransition()
	{
		transition.Update();
	}

	void DrawTransition()
	{
		transition.Draw();
		forwardButton.Draw();
		backwardButton.Draw();
	}

	void InputCurrent()
	{
		transition.InputCurrent();
	}

	void InitAbsoluteRect()
	{
		// Reports a fixed 640x960 touch area at the origin, independent of rect.
		mAbsoluteRect.x = 0;
		mAbsoluteRect.y = 0;
		mAbsoluteRect.width = 640;
		mAbsoluteRect.height = 960;
	}

	public override Rect GetAbsoluteRect(){
		return mAbsoluteRect;
	}

	public override string GetName(){
		return string.Empty;
	}

	public override bool IsVisible(){
		return visible;
	}
	
	public override int GetZOrder(){
		return 0;
	}
	
	public override void SetTouchableActiveFunction(Action<ITouchable> Activated){
		mActivated = Activated;
	}

	void DrawInterface(){
		// Hands this panel to the touchable callback on every Draw.
		if(null != mActivated)
			mActivated(this);
	}

	public override void OnCurrentKnightChanged(Knight o, Knight n)
	{
		// A null new knight keeps the old data, but the buttons are still updated.
		if (null != n)
			prefabKnightInfo.Data = n;
		TransitionOnKnightChanged();
	}
}

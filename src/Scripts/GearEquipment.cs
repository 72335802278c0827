/*
 * Runs the gear equipping screen for one knight at a time. It draws the knight panel, a category
 * arc selector and a scrolling list of arms, and turns gestures from GestureManager into
 * drag-and-drop equip and unequip, knight paging and tips. Init must run before Update and Draw,
 * and its helper order matters: armSort comes before armSelect, and scrollBackground before
 * ocupied and flash. While mDragedItem is non-null, paging, list scrolling and arc input are
 * paused until a line animation's finish callback applies the change through GearManager, queues
 * the knight with Save and destroys the item. OnPopOver undoes the registrations made in Init.
 */
using UnityEngine;
using KBN;
using System.Collections.Generic;
using System;

[Serializable]
public class GearEquipment : TabContentUIObject, ITouchable, GestureReceiver
{
    public Label[] armDrawLabels;
    public KnightPanel panel;
    public Label photoFrame;
    public Label flowerLeftBottom;
    public Label flowerRightTop;
    public Label logoImg;
    private Rotate m_rotate;
    public Label scrollBackground; 
    public InfoTipsBar cannotEquipTips;
	public Button shareButton;
    /// <summary>
    /// Share state. startShare sets this to 0, Update then adds frame time while it is below 1, and
    /// Draw hides the arrows, skill, share and help controls (showing logoImg instead) until it
    /// reaches 1. endShare jumps it straight to 2. At 60 fps that is about 60 frames of hidden
    /// controls.
    /// </summary>
    private float timmer = 2;
	/// <summary>
	/// Region handed to SaveGearShareTexture. OnPush resets it each time the screen opens, with a
	/// top of 160 on iPhone X layouts and 140 otherwise.
	/// </summary>
	public Rect screenShortRect = new Rect(60, 140, 500, 580);
	public Rect[] KnightArmDestinations;
	public GearInformationTip tip;
	private GearArmTip gearTip;
	private GearScrollViewItem tipItem;
	private GearArmSelect armSelect;
	public ArcSelectControl arcSelectControl;
	public ScrollList weaponsView;
	private List<Arm> arms;
	/// <summary>
	/// Invisible touchable that covers the window above the scroll bar. Drags that start on it page
	/// between knights through OnOcupied.
	/// </summary>
	private OcupiedTouchable ocupied;
	private Action<GestureReceiver> receiverActivated;
	/// <summary>
	/// Cleared while the arm list is being scrolled, so a press that ends a scroll does not also
	/// pick up an item. It is set again on ENDDRAG, both in OnScroll and in OnAction.
	/// </summary>
	private bool canItem = true;


	/// <summary>
	/// Restarted for 4 seconds after every drag end in OnAction. When it fires with a positive
	/// tick, OnTime stops list updating.
	/// </summary>
	private Timer timer;


	private LineGUIAnimation putLineAnimation = null;
	private LineGUIAnimation removeLineAnimation = null;
	/// <summary>
	/// Floating copy of an arm that follows the finger or flies in a line animation. While it is
	/// non-null, paging, list updates and arc input are held back.
	/// </summary>
	private GearScrollViewItem mDragedItem;
	/// <summary>
	/// True from LineAnimate until a finish callback resets it. It blocks new drags and OnLongMove,
	/// and keeps DrawDragedItem from discarding the flying item.
	/// </summary>
	bool isAnimated = false;
	/// <summary>
	/// Item whose tip is currently open, so OnShortPressed does not reopen the tip for the same
	/// item. HideTip clears it.
	/// </summary>
	private GearScrollViewItem showItem;

	public Button sequenceButton;
	private GearArmSort armSort;

	public Button skillButton;
	public Button backButton_back;
	public Button forwardButton_back;
	public Button iButton_back;
	public Button detailButton_back;
	public FlashLabel tipHelp;

	/// <summary>
	/// Selects the message key in ShowCantEquipTips. CANNOT_MOUNT has no case there, so it keeps
	/// the default KnightsOutside key.
	/// </summary>
	[Serializable]
	public enum CantEquipCondition
	{
		KNIGHT_OUTSIDE,
		KNIGHT_LV_NOT_MET,
		CANNOT_MOUNT,
	}

	/// <summary>
	/// Order matters here: armSort must exist before InitArcControl reads its SortFunction,
	/// scrollBackground must be set up before InitOcupied and InitFlash size themselves from it,
	/// and panel before InitTransition shows it.
	/// </summary>
	public override void Init()
	{
		putLineAnimation = null;
		removeLineAnimation = null;

		InitScrollBackground();
        
		InitSequenceButton();
		InitButton();
		InitWeaponsView();
		InitArcControl();
		InitPanel();
		InitTip();
		InitAbsoluteRect();
		InitData();
		InitTransition();
		InitNet();
		InitFlash();
		InitSkillButton();
	InitShareButton();
        InitPhotoFrames();

		InitOcupied();

		InitBackForwardButton();

		// These registrations are undone in OnPopOver; skillButton registers itself in
		// InitSkillButton.
		GestureManager.Instance().RegistTouchable(arcSelectControl);
		GestureManager.Instance().RegistReceiver(this);
		GestureManager.Instance().RegistTouchable(this);
		GestureManager.Instance().RegistTouchable(weaponsView);
		GestureManager.Instance().RegistTouchable(ocupied);

		InitHelp();
		InitTimer();

		isAnimated = false;
		
		InitTest();
	}

	void InitScrollBackground()
	{
		scrollBackground.useTile = false;
		scrollBackground.setBackground("tool bar_bottom", TextureType.BACKGROUND);
			
		scrollBackground.Init();
	}
	void InitPanel()
	{
		panel.Init();
		// The panel receives the serialized slot rects; the equip animation later reads
		// panel.Destinations to find each slot.
		panel.KnightArmDestinations = KnightArmDestinations;
	}
    void InitPhotoFrames()
    {
        photoFrame.Init();
        photoFrame.setBackground("double_deck",TextureType.DECORATION);
        
        flowerLeftBottom.Init();
        flowerLeftBottom.setBackground("corner_pattern",TextureType.DECORATION);
        
        flowerRightTop.Init();
        flowerRightTop.setBackground("corner_pattern", TextureType.DECORATION);
        
        // Only the top-right corner ornament rotates, over 180 units; DrawPhotoFrames draws it
        // through m_rotate rather than with its own Draw.
        m_rotate = new Rotate();
        m_rotate.init(flowerRightTop, EffectConstant.RotateType.SingleRotate, Rotate.RotateDirection.Center, 0, 180);
        m_rotate.playEffect();
    }
    void InitTest()
    {
    }

	private void InitButton(){
		forwardButton.Init();
		backwardButton.Init();

		forwardButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("gear_button_flip_right_normal",TextureType.BUTTON);
        	forwardButton.mystyle.active.background = TextureMgr.instance().LoadTexture("gear_button_flip_right_down",TextureType.BUTTON);
		backwardButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("gear_button_flip_left_normal",TextureType.BUTTON);
		backwardButton.mystyle.active.background = TextureMgr.instance().LoadTexture("gear_button_flip_left_down",TextureType.BUTTON);
	
		backwardButton.SetZOrder(10);
		backwardButton.SetName("backwardButton");
		forwardButton.SetZOrder(10);
		forwardButton.SetName("forwardButton");

		forwardButton.OnClick = new Action(ForwardClick);
		backwardButton.OnClick = new Action(BackwardClick);

		forwardButton.alphaEnable = true;
		backwardButton.alphaEnable = true;

		forwardButton.alpha = 1.0f;
		backwardButton.alpha = 1.0f;

		// The hit area is copied from rect once, so moving a button later does not move where it
		// can be touched.
		forwardButton.TouchRect = new Rect(forwardButton.rect.x, forwardButton.rect.y, forwardButton.rect.width, forwardButton.rect.height);
		backwardButton.TouchRect = new Rect(backwardButton.rect.x, backwardButton.rect.y, backwardButton.rect.width, backwardButton.rect.height);

	}

	/// <summary>
	/// Called for every touchable in OnGesture's loop. It matches the names set in InitButton, so a
	/// short press on either arrow pages knights even when the arrow's own OnClick is not used.
	/// </summary>
	private void OnBackForward(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		if(item == null)
			return;
		if(type == GestureManager.GestureEventType.SHORT_PRESSED)
		{
			if(item.GetName() == "backwardButton")
				BackwardClick();
            else if(item.GetName() == "forwardButton")
				ForwardClick();
		}
	}

	public override void Update ()
	{
		UpdateArcSelect();

		
		// The list stops scrolling while an item is being dragged, so the drop targets stay still
		// under the finger.
		if(mDragedItem == null)
			weaponsView.Update();

		UpdateTransition();

        UpdateNet();


		UpdateFlash();

		UpdateSkillButton();
	panel.Update();
	
	UpdateEventTime();

	cannotEquipTips.Update();

	UpdateTimer();

	UpdateBackForwardButton();

	UpdateHelp();

    // Counts up only during a share capture, until the controls reappear at 1; see startShare.
    if(timmer < 1)
        timmer += Time.deltaTime;

	}

	private void InitTip()
	{
		gearTip = new GearArmTip();
		gearTip.tip = tip;
		gearTip.Init();
		tipItem = null;

		cannotEquipTips.Init();
		// Default text; ShowCantEquipTips replaces it before each showing.
		cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));
	}

	/// <summary>
	/// Arrows are hidden during a share capture, but the tips still draw.
	/// </summary>
	private void DrawTip()
	{
        if (timmer >= 1)
        {
            forwardButton.Draw();
            backwardButton.Draw();
        }
		gearTip.Draw();
		cannotEquipTips.Draw();
	}

	/// <summary>
	/// Tips are suppressed while the tutorial runs. Otherwise the tip shows a comparison, and the
	/// item is highlighted and remembered so HideTip can darken it again.
	/// </summary>
	private void ShowTip(GearScrollViewItem item)
	{
		 if(NewFteMgr.Instance().IsDoingFte)
			return;
		 gearTip.SetIsShowCompare(true);

		gearTip.ShowTip(item.TheArm);
		this.tipItem = item;
		tipItem.Hilighten();
		showItem = item;
	}

	/// <summary>
	/// Returns true when a tip or the cannot-equip bar was actually closed. Callers use this so
	/// that a press which only dismisses a tip does nothing else.
	/// </summary>
	private bool HideTip()
	{
		bool close = false;
		if(gearTip.IsShowTip())
		{
			gearTip.CloseTip();
			if(tipItem != null)
				tipItem.Darken();
			showItem = null;
			close = true;
		}
		if(cannotEquipTips.IsShow())
		{
			cannotEquipTips.Hide();
			close = true;
		}
		return close;
	}

	/// <summary>
	/// Calls run in painter order, each drawn over the ones before it, so the dragged item, the
	/// tips and the arrows sit above the panel, the arc and the list.
	/// </summary>
	public override int Draw ()
	{
        

        DrawPhotoFrames();
        scrollBackground.Draw();
        if (timmer >= 1)
        {
            DrawSkillButton();
		shareButton.Draw();
        }

        panel.Draw();

		DrawArcSelect();
		weaponsView.Draw();
		DrawSequenceButton();

		DrawInterface();

		DrawTransition();

		DrawOcupied();

		DrawFlash();

		DrawDragedItem();

		DrawTip();

		DrawBackForwardButton();

        if (timmer >= 1)
		DrawHelp();
        else
            logoImg.Draw();

		return 0;
	}

	/// <summary>
	/// Needs armSort from InitSequenceButton. The selector starts on main weapons and calls
	/// OnArmSelect whenever the category changes.
	/// </summary>
	private void InitArcControl()
	{
		armSelect = new GearArmSelect();
		armSelect.arcSelectControl = arcSelectControl;
		armSelect.weaponsView = weaponsView;
		armSelect.sortFunction = armSort.SortFunction;
		armSelect.OnSelect = OnArmSelect;
		armSelect.ArmsType = GearArmSelect.ArmsState.MAIN_WEAPON;
		armSelect.ShowRedRect = true;
		armSelect.Init();
	}

	/// <summary>
	/// Flashes the list frame; while the flash is visible, IsGestureValid rejects all gestures
	/// until OnFlashFinish.
	/// </summary>
	private void OnArmSelect(int index)
	{
		Hilighten();
	}

	private void UpdateArcSelect()
	{
		armSelect.Update();
	}

	private void DrawArcSelect()
	{
		// Arc input is disabled during a drag so the category cannot change under a held item.
		if(mDragedItem != null)
			armSelect.DisableInput = true;
		else
			armSelect.DisableInput = false;

		armSelect.Draw();
	}

	private void InitData()
	{
		GearData.Instance().AddKnightListener(this);
	}

	/// <summary>
	/// OnSelect refreshes the list, the title and the knight before the share region is adjusted.
	/// </summary>
	public override void OnPush (object param)
	{
		base.OnPush(param);
		OnSelect();
        
        if(_Global.isIphoneX())
            screenShortRect = new Rect(60, 160, 500, 580);
        else
	        screenShortRect = new Rect(60, 140, 500, 580);
	}

	private bool SetCurrentIndex(int index)
	{
		GearData.Instance().SetCurrentIndex(index);
		return false;
	}

	/// <summary>
	/// Closes tips and stops the arc selector when the tab loses focus; drag state is not touched
	/// here.
	/// </summary>
	public override void OnInActive()
	{
		HideTip();
		armSelect.Stop();
	}

	/// <summary>
	/// A null new knight keeps the panel's current knight, but the title, the arrow dimming and the
	/// list still refresh.
	/// </summary>
	public override void OnCurrentKnightChanged (Knight o, Knight n)
	{
		if(n != null)
			panel.TheKnight = n;

		SetMenuTitle();
		TransitionOnKnightChanged();

		ScrollOnCurrentKnightChanged(n);

	}

	private void ScrollOnCurrentKnightChanged(Knight knight)
	{
		if(knight == null)
			return;
		armSelect.UpdateCurrent();
	}

	private Knight CurrentKnight
	{
		get
		{
			return GearData.Instance().CurrentKnight;
		}
	}

	/// <summary>
	/// Sets the title only when a title handler is attached and a knight is selected. The city
	/// order comes from the knight's CityID.
	/// </summary>
	private void SetMenuTitle()
	{
		if(OnSetTitle != null && CurrentKnight != null)
			OnSetTitle(General.singleton.getKnightShowName(CurrentKnight.Name, GameMain.instance().getCityOrderWithCityId(CurrentKnight.CityID)));
	}

	/// <summary>
	/// Mirrors the registrations made in Init. A drag still in progress is destroyed here so its
	/// icon texture is unloaded.
	/// </summary>
	public override void OnPopOver()
	{
		GestureManager.Instance().RemoveTouchable(ocupied);
		GestureManager.Instance().RemoveTouchable(arcSelectControl);
		GestureManager.Instance().RemoveReceiver(this);
		GestureManager.Instance().RemoveTouchable(this);
		GestureManager.Instance().RemoveTouchable(weaponsView);
		GestureManager.Instance().RemoveTouchable(ocupied);
		GestureManager.Instance().RemoveTouchable(skillButton);



		GearData.Instance().RemoveKnightListener(this);
		armSelect.OnPopOver();
		transition.OnPopOver();

		gearTip.OnPopOver();

		weaponsView.Clear();
		if(mDragedItem != null)
			DestroyDragedItem();
		
		armSort.OnPopOver();
	}

	/// <summary>
	/// A template item tagged MAIN_ITEM is built once and handed to the list, which presumably
	/// copies it for each arm it shows.
	/// </summary>
	private void InitWeaponsView()
	{
		weaponsView.SetZOrder(1);
		GearScrollViewItem.Tag tag = new GearScrollViewItem.Tag();
		tag.type = GearScrollViewItem.ItemType.MAIN_ITEM;
		GearItems.Instance().item.tagItem = tag;
		GearItems.Instance().item.Init();
		weaponsView.Init(GearItems.Instance().item);

		 canItem = true;	
	}

	/// <summary>
	/// Add and Remove do not edit the list directly; both rebuild it from the data through
	/// armSelect.UpdateCurrent.
	/// </summary>
	private void Add()
	{
		Refresh();
	}

	private void Remove()
	{
		Refresh();
	}

	private void Refresh()
	{
		armSelect.UpdateCurrent();
	}

	private void Clear()
	{
		weaponsView.Clear();
	}

	/// <summary>
	/// Touches on the sort button: drags still page knights, and taps or double taps cycle the sort
	/// order (not during the tutorial). If an item is being held, it keeps following the finger or
	/// is released.
	/// </summary>
	private void OnSequence(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		HideTip();
		if(type == GestureManager.GestureEventType.DRAGGING)
			InputCurrent();
		else if(type == GestureManager.GestureEventType.ENDDRAG)
			Finish();
		else if(type == GestureManager.GestureEventType.SHORT_PRESSED)
		{
			if(NewFteMgr.Instance().IsDoingFte)
				return;
			armSort.OnSequenceClick();
		}
		else if(type == GestureManager.GestureEventType.DOUBLE_CLICK)
		{
			if(NewFteMgr.Instance().IsDoingFte)
				return;
			armSort.OnSequenceClick();
		}

		if(mDragedItem == null)
			return;

		if(type == GestureManager.GestureEventType.LONG_PRESSED)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
			OnOnlyWindowRelease();
		
	}

	/// <summary>
	/// Same drag and release handling as OnSequence, for touches on the arc selector.
	/// </summary>
	private void OnArc(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		HideTip();
		if(type == GestureManager.GestureEventType.DRAGGING)
			InputCurrent();
		else if(type == GestureManager.GestureEventType.ENDDRAG)
			Finish();

		if(mDragedItem == null)
			return;

		if(type == GestureManager.GestureEventType.LONG_PRESSED)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
			OnOnlyWindowRelease();
	}

	private void InitOcupied()
	{
		ocupied = new OcupiedTouchable();
		// The height leaves out the scroll bar, so drags over the arm list scroll it instead of
		// paging. A 960-high window with a 200-high bar gives a 760-high area.
		ocupied.rect = new Rect(0, 0, this.rect.width, this.rect.height - scrollBackground.rect.height);
		ocupied.SetZOrder(1);
		ocupied.SetName("ocupied");
	}

	private void DrawOcupied()
	{
		ocupied.Draw();
	}

	/// <summary>
	/// Reacts only to the named occupied touchable; STARTDRAG begins a knight transition, and later
	/// drag events feed or end it.
	/// </summary>
	private void OnOcupied(GestureManager.GestureEventType type, ITouchable item, object time)
	{
	    var d = item as OcupiedTouchable;
		if(d == null)
			return;
		if(d.GetName() != "ocupied")
			return;

		if(type == GestureManager.GestureEventType.STARTDRAG)
			Begin();
		else if(type == GestureManager.GestureEventType.DRAGGING)
			InputCurrent();
		else if(type == GestureManager.GestureEventType.ENDDRAG)
			Finish();
	}

	

	/// <summary>
	/// Outside a tutorial step, this always returns true. During a step, only a GuideDragDropped
	/// action allows items, and then only the item it traces. If that traced item is a placeholder
	/// in transit, the panel's matching item is used for the comparison.
	/// </summary>
	private bool IsCanOpItemByFte(GearScrollViewItem item)
	{
		NewFte fte = NewFteMgr.Instance().GetCurrentFte;
		if(fte != null && fte.CurrStep != null)
		{
			if(!(fte.CurrStep.Action is GuideDragDropped))
				return false;

			GearScrollViewItem tracedItem = fte.CurrStep.Action.TraceUIObj as GearScrollViewItem;
			if(panel.CheckIsNullTransitItem(tracedItem))
				tracedItem = panel.GetMatchItem(tracedItem);

			if(tracedItem != item)
				return false;
		}
		return true;
	}

	/// <summary>
	/// SHORT_P starts a drag through OnLongPress, a release over this item resolves a drop, and a
	/// short press toggles its tip.
	/// </summary>
	private void OnItem(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		GearScrollViewItem d = item as GearScrollViewItem; 
		if(d == null)
			return;

		if(type == GestureManager.GestureEventType.SHORT_P)
		{
			if(!IsCanOpItemByFte(d))
				return;
			OnLongPress(d);
		}
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
		{
			OnLongRelease(d);
		}
		else if(type == GestureManager.GestureEventType.LONG_PRESSED)
		{
		}
		else if(type == GestureManager.GestureEventType.SHORT_PRESSED)
		{
			OnShortPressed(d);
		}
		else if(type == GestureManager.GestureEventType.DOUBLE_CLICK)
		{
			OnDoubleClick(d);
		}
	}

	/// <summary>
	/// Releasing over the list first lets OnScrollRelease handle the item. A list-sourced item is
	/// destroyed there, so OnOnlyWindowRelease returns early. A panel-sourced arm of a knight at
	/// home is still held, so it then flies to the list.
	/// </summary>
	private void OnScroll(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		ScrollList d = item as ScrollList;
		if(d == null)
			return;

		if(type == GestureManager.GestureEventType.LONG_RELEASE)
		{
			OnScrollRelease();
			OnOnlyWindowRelease();
		}
		else if(type == GestureManager.GestureEventType.LONG_PRESSED)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.STARTDRAG)
			canItem = false;
		else if(type == GestureManager.GestureEventType.DRAGGING)
		{
			// During the tutorial, list updating is frozen so the traced item stays in place.
			canItem = false;
			if(NewFteMgr.Instance().IsDoingFte)
				weaponsView.updateable = false;
			else
				weaponsView.updateable = true;
		}
		else if(type == GestureManager.GestureEventType.ENDDRAG)
		{
			canItem = true;
		}
	}

	/// <summary>
	/// Window-level handling when no item was hit. LONG_RELEASE here is the main drop path for
	/// equipping or unequipping. Any gesture on the window also closes tips.
	/// </summary>
	private void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		GearEquipment d = item as GearEquipment; 
		if(d == null)
			return;

		HideTip();
		
		if(type == GestureManager.GestureEventType.SHORT_P)
		{	OnOnlyWindowLongPress();}
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
		{	 OnOnlyWindowRelease();}
		else if(type == GestureManager.GestureEventType.LONG_PRESSED)
		{   OnOnlyWindowMove();}
		else if(type == GestureManager.GestureEventType.SHORT_PRESSED)
		{	}
		else if(type == GestureManager.GestureEventType.DOUBLE_CLICK)
		{
		}
	}

	/// <summary>
	/// Window handling without the closing of tips: release, held move and knight paging input.
	/// </summary>
	private void OnWindow(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		GearEquipment d = item as GearEquipment; 
		if(d == null)
			return;

		if(type == GestureManager.GestureEventType.SHORT_P)
			return;
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
			OnWindowRelease();	
		 else if(type == GestureManager.GestureEventType.LONG_PRESSED)
			OnLongMove();
		else if (type == GestureManager.GestureEventType.SHORT_PRESSED)
			return;
		else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
			return;
		else if (type == GestureManager.GestureEventType.DRAGGING)
			InputCurrent();
		else if (type == GestureManager.GestureEventType.ENDDRAG)
			Finish();		
	}

	private bool IsGestureValid()
	{
		// Gestures are ignored while the frame flash is visible. With no flash assigned, every
		// gesture is ignored.
		return flash != null && !flash.isVisible();
	}

	/// <summary>
	/// Reset to 0 by each gesture and grown by frame time in UpdateEventTime. DrawDragedItem
	/// discards a non-animating dragged item once 1 second passes with no gesture.
	/// </summary>
	private double eventTime = 0;

	/// <summary>
	/// Only handles input while GearMenu is the top menu. Skill, sort and arc touches are handled
	/// alone and end processing; an open popup menu stops all handling. The first other touchable
	/// also goes to OnItem, and each touchable then passes through the window, scroll and occupied
	/// handlers, which filter by type. OnAction runs last unless the loop returned.
	/// </summary>
	public override void OnGesture(GestureManager.GestureEventType type, List<global::ITouchable> touchables, object time)
	{
		if(MenuMgr.getInstance().Top() == null)
			return;
		if(MenuMgr.getInstance().Top().menuName != "GearMenu")
			return;
		eventTime = 0;
		
		if(!IsGestureValid())
			return;
		
		if(touchables == null)
			return;
		if(touchables.Count <= 0)
			return;
		// Only the first remaining touchable, usually the topmost hit, is offered to OnItem.
		bool item = true;
		ArcSelectControl arc = null;
		foreach(ITouchable t in touchables)
		{
			
			
			SkillInformationMenu information = null;
			information = t as SkillInformationMenu;
			if(information != null)
			    return;

			if(t.GetName() == "skillbutton")
			{
				OnSkillButton(type, t, time);
				return;
			}

			KnightInformationPopMenu pop = null;
			pop = t as KnightInformationPopMenu;
			if(pop != null)
			    return;
			    
			OnBackForward(type, t, time);

			if(t.GetName() == "seq")
			{
				OnSequence(type, t, time);
				return;
			}

		  	arc = t as ArcSelectControl;
			if(arc != null)
			{
				OnArc(type, t, time);
				return;
			}
			if(item == true)
			{
				OnItem(type, t, time);
				item = false;
			}
			// Window-only handling applies when the window is the sole hit, or when the other hit
			// is the occupied area.
			if(touchables.Count == 1)
				OnOnlyWindow(type, t, time);
			else if(touchables.Count == 2)
			{
				if(touchables[0].GetName() == "ocupied" || touchables[1].GetName() == "ocupied")
					OnOnlyWindow(type, t, time);
			}
			OnWindow(type, t, time);
		 	OnScroll(type, t, time);
			OnOcupied(type, t, time);
		}
		OnAction(type, time);
	}

	/// <summary>
	/// A drag end finishes any knight transition, allows item picking again and restarts the
	/// 4-second timer that later freezes the list.
	/// </summary>
	public override void OnAction(GestureManager.GestureEventType type, object time)
	{
		if(type == GestureManager.GestureEventType.ENDDRAG)
		{
			Finish();

			canItem = true;
			
			timer.Begin(4.0, null);
		}
		else if(type == GestureManager.GestureEventType.DRAGGING)
		{
			InputCurrent();
		}
	}

	public override void SetReceiverActiveFunction (Action<GestureReceiver> Activated)
	{
		this.receiverActivated = Activated;
	}

	private void InitTimer()
	{
		timer = new Timer();
		timer.Init();
		timer.OnTime = OnTime;

	}

	/// <summary>
	/// On a positive tick the list stops updating and the timer stops, so it fires once per Begin.
	/// </summary>
	private void OnTime(int t, object p)
	{
		if(t > 0)
		{
			weaponsView.updateable = false;
			timer.Stop();
		}
	}



	private void UpdateTimer()
	{
		timer.Update();
	}

	private void DrawDragedItem()
	{
		if(mDragedItem != null)
		{	
			mDragedItem.Draw();
			// A held item that is not animating and has had no gesture for 1 second is dropped.
			// Refresh rebuilds the list so an arm taken from it shows again.
			if(eventTime >= 1.0f && !isAnimated)
			{
				DestroyDragedItem();
				Refresh();
			}
				

		}
		else
		{
			isAnimated = false;
		}
	}

	/// <summary>
	/// Unloads the icon's background texture before releasing the item. Every path that ends a drag
	/// goes through here.
	/// </summary>
	private void DestroyDragedItem()
	{
		if(mDragedItem == null)
			return;
		
		if(mDragedItem.lblIcon != null)
			UnityEngine.Resources.UnloadAsset(((SimpleUIObj)(mDragedItem.lblIcon)).mystyle.normal.background);
		
		mDragedItem.OnPopOver();

		mDragedItem = null;
	}

	/// <summary>
	/// Returns null and starts nothing when there is no dragged item, no arm or an invalid
	/// category; in that case isAnimated is left as it was. Otherwise it creates a line animation
	/// from the item's current rect to the target, starts it with the fixed timing values and sets
	/// isAnimated.
	/// </summary>
	private LineGUIAnimation LineAnimate(LineGUIAnimation lineAnimation, Rect to, Action OnLineFinish)
	{
		if(mDragedItem == null)
			 return null;

 		if(mDragedItem.TheArm == null) 
 			return null;
 		
		if(!mDragedItem.TheArm.IsValidCategory())
			return null;

		float from = 0.0f;
		float len = 1.8f;
		float acceleration = -1.45f;


		Rect fromRect = new Rect(mDragedItem.rect);
		UIObject theObject = mDragedItem;


		lineAnimation = GUIAnimationManager.Instance().CreateLineAnimation(OnLineFinish,  fromRect,  to, theObject);

		lineAnimation.SetDefault(true);
		lineAnimation.From = fromRect;
		lineAnimation.To = to;
		lineAnimation.TheObject = theObject;
		GUIAnimationManager.Instance().Start(lineAnimation, from, len, acceleration);
        isAnimated = true;

		return lineAnimation;
	}

	/// <summary>
	/// Runs when an arm reaches its panel slot. The knight is queued for saving, any arm already in
	/// that category is removed, the new arm is put on, the list refreshes and the tutorial is
	/// notified.
	/// </summary>
	private void OnLinePutFinish()
	{
		// didn't get the item
		if(mDragedItem == null)
			return;

		if(CurrentKnight == null)
			return;

		Save(CurrentKnight);

		isAnimated = false;
		
		Arm arm = CurrentKnight.GetArm(mDragedItem.TheArm.Category);
		if(arm != null)
			GearManager.Instance().RemoveArm(arm, CurrentKnight.KnightID);
		
		// put item on knight
		GearManager.Instance().PutArm(mDragedItem.TheArm, CurrentKnight.KnightID);

		this.Remove();

		NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM);

		Rect dragedRect = mDragedItem.rect;

		DestroyDragedItem();
		SoundMgr.instance().PlayRelativeToGear("KBN_1_EquipGear_v01");

		// A displaced arm gets its own floating copy at the same spot, which flies down toward the
		// list and finishes in OnLineRemoveAfterPutFinish.
		if(arm != null)
		{
			mDragedItem = GearItems.Instance().CreateMoveArmItem(arm);
			mDragedItem.rect = dragedRect;
			removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300, 1000, 10, 10), OnLineRemoveAfterPutFinish);
			OnRevomeLineStart();
		}

	}
	
	private void OnRevomeLineStart()
	{
		SoundMgr.instance().PlayRelativeToGear("KBN_1_EquipGear_v01");
	}
	
	/// <summary>
	/// Runs when an unequipped arm reaches the list. After queuing the save and refreshing, the arc
	/// switches to that arm's category and flashes, so the returned arm is visible.
	/// </summary>
	private void OnLineRemoveFinish()
	{
		// didn't get the item
		if(mDragedItem == null)
			return;

		if(CurrentKnight == null)
			return;

		Save(CurrentKnight);
		isAnimated = false;

		priv_doAdd(GearScrollViewItem.ItemType.MAIN_ITEM);

		if(mDragedItem.TheArm.Category != armSelect.CurrentType)
		{
			armSelect.SetArmType(mDragedItem.TheArm.Category);
			Hilighten();
		}
		DestroyDragedItem();
	}

	/// <summary>
	/// Tells the tutorial where the dragged item landed and refreshes the list.
	/// </summary>
	private void priv_doAdd(GearScrollViewItem.ItemType tgtPosition)
	{
		NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, tgtPosition);
		this.Add();
	}

	/// <summary>
	/// Ends the fly-out of an arm displaced by an equip; the tutorial sees it land as TEMP_ITEM.
	/// </summary>
	private void OnLineRemoveAfterPutFinish()
	{
		// didn't get the item
		if(mDragedItem == null)
			return;

		if(CurrentKnight == null)
			return;

		Save(CurrentKnight);
		isAnimated = false;

		priv_doAdd(GearScrollViewItem.ItemType.TEMP_ITEM);
		DestroyDragedItem();
	}

	/// <summary>
	/// Starts a drag. It refuses while a tip is closing, the list is scrolling, the item is
	/// depot-only, an animation runs or knights are paging. The knight must also be at home (status
	/// 1) and allowed to wear the arm.
	/// </summary>
	private void OnLongPress(GearScrollViewItem item)
	{
		if(HideTip())
			return;

		if(!canItem)
			return;
		
		// no item touched
		if(item == null)
			return;

		if(item.tagItem == null)
			return;

		if(item.tagItem.type == GearScrollViewItem.ItemType.DEPOT_ITEM)
			return;

		if(isAnimated)
			return;

        if (transition.IsTransiting)
            return;

		float respondedAlpha = 0.6f;

		if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
		{
			ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
			return;
		}

		if(!GearManager.Instance().CanPutArm(item.TheArm, GearData.Instance().CurrentKnight))
		{
			ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET);
			return;
		}

		// Taking an arm off the panel unequips it at once, while taking one from the list only
		// refreshes the list.
		if(item.tagItem.type == GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
		{
			GearManager.Instance().RemoveArm(item.TheArm, CurrentKnight.KnightID);
			respondedAlpha = (float)1.0;
		}
		else if(item.tagItem.type == GearScrollViewItem.ItemType.MAIN_ITEM)
		{
			Remove();
			respondedAlpha = (float)0.6;
		}

		mDragedItem = GearItems.Instance().CreateMoveArmItem(item.TheArm);
		mDragedItem.WithinRect(new Rect(mDragedItem.rect.x, mDragedItem.rect.y, item.rect.width, item.rect.height));

		// sourceType remembers where the arm came from for the release handlers; TEMP_ITEM marks
		// the floating copy itself.
		mDragedItem.tagItem.sourceType = item.tagItem.type;

		mDragedItem.tagItem.type = GearScrollViewItem.ItemType.TEMP_ITEM;

		
		OnLongMove();
        
		NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem",this);	

	}


	/// <summary>
	/// Handles dropping onto another item. A panel arm dropped on a different arm is unequipped and
	/// flies to the list, or is dropped if the knight is away. A list arm dropped on the panel or a
	/// depot item flies to its slot if it fits. A list arm dropped on another list item just
	/// returns to the list.
	/// </summary>
	private void OnLongRelease(GearScrollViewItem item)
	{
		if(mDragedItem == null)
			return;

		if(item == null)
			return;

		if(mDragedItem.tagItem == null)
			return;
		
		if(mDragedItem == item)
			return;
		
		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
		{
			if(item.TheArm != mDragedItem.TheArm)
			{
				if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
				{
					ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
					GearManager.Instance().RemoveArm(mDragedItem.TheArm, CurrentKnight.KnightID);
					DestroyDragedItem();
					return;
				}

				GearManager.Instance().RemoveArm(mDragedItem.TheArm, CurrentKnight.KnightID);
				removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300, 1000, 10, 10), OnLineRemoveFinish);
				OnRevomeLineStart();
				return;
			}
		
		}
		
		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.MAIN_ITEM)
		{
			if(item.tagItem.type == GearScrollViewItem.ItemType.DEPOT_ITEM 
				|| item.tagItem.type == GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
			{
				if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
				{
					ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
					priv_doAdd(GearScrollViewItem.ItemType.DEPOT_ITEM);

					DestroyDragedItem();
					return;
				}

				if(GearManager.Instance().CanPutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight))
				{

					// Slots are indexed by Category - 1, so categories start at 1. The slot rect
					// is shifted by the panel's origin into window coordinates; category 1 uses
					// Destinations[0] plus panel.rect.x and panel.rect.y.
					Rect dst = panel.Destinations[mDragedItem.TheArm.Category - 1];
					dst.x += panel.rect.x;
					dst.y += panel.rect.y;
					putLineAnimation = LineAnimate(putLineAnimation, dst, OnLinePutFinish);
				}
				else
				{

					ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET);
				}
				
				return;
			}
		}

		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.MAIN_ITEM)
		{
			if(item.tagItem.type == GearScrollViewItem.ItemType.MAIN_ITEM)
			{
				priv_doAdd(GearScrollViewItem.ItemType.DEPOT_ITEM);
				DestroyDragedItem();
				return;
			}
		}
	}

	/// <summary>
	/// Places the held item at the pointer. The mouse position is converted to GUI coordinates and
	/// centered, then raised by half the item's height so the finger does not cover it.
	/// </summary>
	private void OnLongMove()
	{

		if(mDragedItem == null)
			return;	

		if(isAnimated)
			return;

		Vector2 pt = new Vector2();

		pt = Input.mousePosition;
		pt = KBN._Global.TransCoordFromScrren(pt);
			
		Rect r = new Rect(mDragedItem.rect);
		r.x = pt.x;
		r.y = pt.y;

		mDragedItem.rect = KBN._Global.CalculateLeftTopFromCenter(r);
		mDragedItem.rect.y -= mDragedItem.rect.height / 2;
	}

	/// <summary>
	/// A tap toggles tips: the first tap on an open tip only closes it, and tapping the item
	/// already shown does not reopen it.
	/// </summary>
	private void OnShortPressed(GearScrollViewItem item)
	{
		
		if(item == null)
			return;

		if(item.tagItem.type == GearScrollViewItem.ItemType.DEPOT_ITEM)
			return;

        if (transition.IsTransiting)
            return;

		if(isAnimated)
			return;

		if(HideTip())
			return;

		if(item != showItem)
			ShowTip(item);
		
	}

	

	/// <summary>
	/// On release over the window, only a copy that came from neither the list nor the panel is
	/// discarded; the other kinds stay for the other release handlers.
	/// </summary>
	private void OnWindowRelease()
	{
		if(mDragedItem == null)
			return;

		if(mDragedItem.tagItem.sourceType != GearScrollViewItem.ItemType.MAIN_ITEM 
			&& mDragedItem.tagItem.sourceType != GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
			DestroyDragedItem();
	}

	/// <summary>
	/// A list-sourced item is destroyed here, since the list already holds the arm. A panel arm is
	/// put back on the knight if the knight is away; otherwise the list is refreshed and the item
	/// is kept for OnOnlyWindowRelease.
	/// </summary>
	private void OnScrollRelease()
	{
		if(mDragedItem == null)
			return;

		if(mDragedItem.tagItem == null)
			return;

		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
		{
			if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
			{
				ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
				GearManager.Instance().PutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight);
				DestroyDragedItem();
				return;
			}
		}
		else
		{
			DestroyDragedItem();
			return;
		}

		priv_doAdd(GearScrollViewItem.ItemType.MAIN_ITEM);

	}

	/// <summary>
	/// Release over empty space or the list. A panel arm flies to the list (unequip), or is put
	/// back if the knight is away. A list arm flies to its panel slot (equip) when it fits;
	/// otherwise the level tip shows and the item stays until DrawDragedItem times it out.
	/// </summary>
	private void OnOnlyWindowRelease()
	{
		if(mDragedItem == null)
			return;
		if(mDragedItem.tagItem == null)
			return;
		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM)
		{
			if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
			{
				ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
				GearManager.Instance().PutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight);
				DestroyDragedItem();
				return;
			}

			
			removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300, 1000, 10, 10), OnLineRemoveFinish);
			OnRevomeLineStart();
		
		}
		else if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.MAIN_ITEM)
		{
			if(General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != 1)
			{
				ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
				priv_doAdd(GearScrollViewItem.ItemType.DEPOT_ITEM);

				DestroyDragedItem();
				return;
			}

			if(GearManager.Instance().CanPutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight))
			{
				Rect dst = panel.Destinations[mDragedItem.TheArm.Category - 1];
				dst.x += panel.rect.x;
				dst.y += panel.rect.y;
				putLineAnimation = LineAnimate(putLineAnimation, dst, OnLinePutFinish);
			}
			else
			{
				ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET);
			}
			
		}
	}

	private void OnOnlyWindowMove()
	{
		
	}

	private void OnOnlyWindowLongPress()
	{
		
	}

	/// <summary>
	/// Runs a whole drag in one step (pick, position, release), so a double tap equips a list arm
	/// or unequips a panel arm. It is blocked by the tutorial or by an existing drag.
	/// </summary>
	public virtual void OnDoubleClick(GearScrollViewItem item)
	{
		
		if(!IsCanOpItemByFte(item))
		{
			return;
		}

		HideTip();
		if(mDragedItem != null)
			return;

		OnLongPress(item);
		OnLongMove();
		OnOnlyWindowRelease();

		
	}

	private void ShowCantEquipTips(CantEquipCondition condition)
	{
		string tips = "Gear.KnightsOutside";
		switch(condition)
		{
			case CantEquipCondition.KNIGHT_OUTSIDE:
				tips = "Gear.KnightsOutside";
				break;
			case CantEquipCondition.KNIGHT_LV_NOT_MET:
				tips = "Gear.KnightsLvNotMet";
				break;
		}
		// The bar stays up for 5 (StopTime) before it hides itself, unless HideTip closes it
		// sooner.
		cannotEquipTips.StopTime = 5;
		cannotEquipTips.setInfoContent(Datas.getArString(tips));
		cannotEquipTips.Show();
      	
	}

	private void InitSequenceButton()
	{
		armSort = new GearArmSort();
		armSort.sequenceButton = sequenceButton;
		// A sort change gives armSelect the new function and flashes the frame; the flash finish
		// then reloads the list.
		armSort.OnSortChanged = new CallableAction(OnSortChanged);
		armSort.Init();
	}

	private void OnSortChanged()
	{
		armSelect.sortFunction = armSort.SortFunction;
		Hilighten();
	}

	private void DrawSequenceButton()
	{
		armSort.Draw();
	}

	private Rect mAbsoluteRect;

	private void InitAbsoluteRect()
	{
		// Fixed 640x960 hit area for the window as a touchable, set independently of its rect.
		mAbsoluteRect = new Rect(0, 0, 640, 960);
	}

	/// <summary>
	/// An empty name keeps the window from matching any of the name checks in the gesture handlers.
	/// </summary>
	public override string GetName() {return string.Empty;}
	public override bool IsVisible() {return visible;}
	public override Rect GetAbsoluteRect(){return mAbsoluteRect;}
	public override int GetZOrder(){return 0;}

	private Action<ITouchable> mActivated;
	public override void SetTouchableActiveFunction (Action<ITouchable> Activated)
	{
		mActivated = Activated;
	}

	/// <summary>
	/// Reports this object to the touchable and receiver callbacks on every frame it is drawn.
	/// </summary>
	private void DrawInterface()
	{
		if(mActivated != null)
			mActivated(this);

		if(receiverActivated != null)
			receiverActivated(this);

	}

	public Button forwardButton;
	public Button backwardButton;

	private KnightTransition transition;
	/// <summary>
	/// The transition reports through OnFinish which side it settled on, and the panel starts
	/// visible.
	/// </summary>
	private void InitTransition()
	{
		transition = new KnightTransition();
		transition.OnTransitionFinish = OnFinish;

		panel.SetVisible(true);
		panel.hand.SetVisible(true);
		
		transition.Init();
	}

	/// <summary>
	/// Starts a knight page transition. It is blocked by tutorial menu locks, an open tip, a held
	/// item or a transition already running. The real panel is hidden while the transition draws
	/// the previous, current and next knights.
	/// </summary>
	private void Begin()
	{
		if(NewFteMgr.Instance().IsForbidMenuEvent)	
			return;
		
		if(gearTip.IsShowTip())
			return;

		if(mDragedItem != null)
			return;

        if (transition.IsTransiting)
            return;

		Knight previous = GearData.Instance().PreviousKnight;
		Knight next = GearData.Instance().NextKnight;
		Knight current = GearData.Instance().CurrentKnight;


        if (!transition.IsTransiting)
        {
	        panel.SetVisible(false);
	        panel.hand.SetVisible(false);
        }
		transition.Begin(panel, previous, current, next);
	}

	private void Finish()
	{
		transition.Finish();
	}

	private void Finish(double destination)
	{
		transition.Finish(destination);
	}

	/// <summary>
	/// An arrow dims to 0.2 when there is no knight in its direction.
	/// </summary>
	private void TransitionOnKnightChanged()
	{
		if(GearData.Instance().NextKnight == null)
			forwardButton.alpha = 0.2f;
		else
			forwardButton.alpha = 1.0f;

		if(GearData.Instance().PreviousKnight == null)
			backwardButton.alpha = 0.2f;
		else
			backwardButton.alpha = 1.0f;
	}

	/// <summary>
	/// Begins a transition and settles it at +1 right away; OnFinish then shifts to the next
	/// knight. Nothing happens at the last knight or during a drag.
	/// </summary>
	private void ForwardClick()
	{
		_Global.Log("#####ForwardClick0");
		if(GearData.Instance().NextKnight == null)
			return;
		_Global.Log("#####ForwardClick1");
		if(mDragedItem != null)
			return;
		
		_Global.Log("#####ForwardClick2");
		Begin();
		Finish(1.0f);
	}

	/// <summary>
	/// Same as ForwardClick but settles at -1, which shifts to the previous knight.
	/// </summary>
	private void BackwardClick()
	{
		_Global.Log("#####BackwardClick0");
		if(GearData.Instance().PreviousKnight == null)
			return;
		_Global.Log("#####BackwardClick1");
		if(mDragedItem != null)
			return;
		
		_Global.Log("#####BackwardClick2");
		Begin();
		Finish(-(1.0f));
	}

	/// <summary>
	/// Restores the panel. Side -1 shifts to the previous knight and 1 to the next; any other value
	/// stays on the current knight.
	/// </summary>
	private void OnFinish(int side)
	{
		panel.SetVisible(true);
		panel.hand.SetVisible(true);

		if(side == -1)
			GearData.Instance().ShiftPreviousKnight();
		if(side == 1)
			GearData.Instance().ShiftNextKnight();
	}

	private void UpdateTransition()
	{
		transition.Update();
	}

	private void DrawTransition()
	{
		transition.Draw();
	}

	/// <summary>
	/// While an item is held, drag input ends the transition instead of moving it, so paging cannot
	/// start mid-drag.
	/// </summary>
	private void InputCurrent()
	{
		if(mDragedItem != null)
			Finish();
		else
			transition.InputCurrent();
	}
		
	private void InitNet()
	{
		netTimer = new Timer();
		netTimer.Init();
		netTimer.OnTime = delegate(int t, object p) { OnNetTime(); };
		saveInterval = 0;
		// After a knight save error from GearNet, the list is rebuilt from the current data.
		GearNet.Instance().OnAfterKnightError = new CallableAction(OnAfterKnightError);
	}

	private void OnAfterKnightError()
	{
		armSelect.UpdateCurrent();
	}

	private void OnNetTime()
	{
	}

	private void UpdateNet()
	{
		netTimer.Update();
		// Grows by frame time every Update; it is reset only in InitNet.
		saveInterval += Time.deltaTime;
	}

	public override void OnPop()
	{
		netTimer.Stop();
	}

	/// <summary>
	/// Adds the knight to GearNet's queue; the finish callbacks call this before the arms change.
	/// </summary>
	private void Save(Knight knight)
	{
		GearNet.Instance().EnKnightQueue(knight);
	}

	private Timer netTimer;
	private double saveInterval;

	public FlashLabel flash;

	/// <summary>
	/// Runs on push and reselection. It reapplies the sort, reloads the current category, refreshes
	/// the title and arrows through OnCurrentKnightChanged, and starts the help fade.
	/// </summary>
	public override void OnSelect()
	{
		tipHelp.Begin();
		if(armSelect != null)
		{
			if(null!= armSort)
				armSelect.sortFunction = armSort.SortFunction;
			armSelect.Reset = true;
			armSelect.SetArmType(armSelect.CurrentType);
			armSelect.UpdateCurrent();
		}
		OnCurrentKnightChanged(null, GearData.Instance().CurrentKnight);
		tip.CompareRequire = true;
		this.HideTip();

		GearMenu gearMenu = MenuMgr.getInstance().getMenu("GearMenu") as GearMenu;
		if(gearMenu)
		gearMenu.InitGearEquipmentBackground();
	}

	/// <summary>
	/// A bordered frame laid over the scroll bar that flashes between 0.2 and 0.8 once.
	/// OnFlashFinish then reloads the list and hides the frame.
	/// </summary>
	void InitFlash()
	{
		if(flash == null)
			return;
		flash.Init();
		flash.From = 0.2f;
		flash.To = 0.8f;
		flash.Times = 1;

		flash.Screenplay.OnPlayFinish = OnFlashFinish;

		GearManager.Instance().SetImageNull(flash);
		
		flash.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
		flash.rect = new Rect(scrollBackground.rect);
		flash.mystyle.border.left = 8;
		flash.mystyle.border.right = 8;
		flash.mystyle.border.top = 8;
		flash.mystyle.border.bottom = 8;
		Darken();
	}

	/// <summary>
	/// Shows and restarts the flash; gestures are rejected until it hides again.
	/// </summary>
	public override void Hilighten()
	{
		if(flash == null)
			return;
		flash.SetVisible(true);
		flash.Begin();
	}

	public override void Darken()
	{
		if(flash == null)
			return;
		flash.SetVisible(false);
	}

	void OnFlashFinish()
	{
		if(armSelect != null)
		{
			armSelect.Reset = true;
			armSelect.UpdateCurrent();
		}
		
		Darken();
	}

	void UpdateFlash()
	{
		if(flash == null)
			return;
		flash.Update();
	}

	void DrawFlash()
	{
		if(flash == null)
			return;
		flash.Draw();
	}

    private void InitSkillButton()
	{
		skillButton.Init();
		skillButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
		skillButton.SetName("skillbutton");
		skillButton.SetZOrder(1000);
		skillButton.TouchRect = new Rect(skillButton.rect.x,
					skillButton.rect.y,
					skillButton.rect.width,
					skillButton.rect.height);
		GestureManager.Instance().RegistTouchable(skillButton);
	}

	void InitShareButton()
	{
		shareButton.Init();
		shareButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("facebook_buttonUp", TextureType.DECORATION);
        shareButton.mystyle.active.background = TextureMgr.instance().LoadTexture("facebook_buttonDown", TextureType.DECORATION);
		shareButton.OnClick = new Action(OnShareBtnClick);
	}


	/// <summary>
	/// startShare hides the controls before the capture region is handed to SaveGearShareTexture.
	/// </summary>
	public override void OnShareBtnClick()
	{
startShare();
		GameMain.instance().SaveGearShareTexture(screenShortRect);
	}
	public override void startShare()
	{
	        timmer = 0;
	}
	public override void endShare()
	{
		timmer = 2;
	}

	/// <summary>
	/// Short press opens knight skill info (not during the tutorial); held moves and releases still
	/// drive a drag that passes over the button.
	/// </summary>
	private void OnSkillButton(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		if(type == GestureManager.GestureEventType.SHORT_PRESSED)
		{	
			 if(NewFteMgr.Instance().IsDoingFte)
				return;
			OnSkillButtonClick();
		}
		else if(type == GestureManager.GestureEventType.LONG_PRESSED)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.LONG_RELEASE)
			OnOnlyWindowRelease();
	}

	void OnSkillButtonClick()
	{
        MenuMgr.getInstance().PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Knight,"trans_horiz");
		
	}

	void UpdateSkillButton()
	{
		skillButton.Update();
	}

	void DrawSkillButton()
	{
        
        skillButton.Draw();
	}

    /// <summary>
    /// The top-right ornament is drawn through m_rotate so its rotation applies.
    /// </summary>
    void DrawPhotoFrames()
    {
        photoFrame.Draw();
        flowerLeftBottom.Draw();
        m_rotate.drawItems();
    }

	void UpdateEventTime()
	{
		eventTime += Time.deltaTime;
	}

	/// <summary>
	/// Second set of controls sharing the same paging and skill handlers as the gesture-driven
	/// buttons.
	/// </summary>
	private void InitBackForwardButton()
	{
		backButton_back.Init();
		forwardButton_back.Init();
		iButton_back.Init();
		forwardButton_back.OnClick = new Action(ForwardClick);
		backButton_back.OnClick = new Action(BackwardClick);
		iButton_back.OnClick = new Action(OnSkillButtonClick);
	}

	private void UpdateBackForwardButton()
	{
		backButton_back.Update();
		forwardButton_back.Update();
		iButton_back.Update();
	}

	private void DrawBackForwardButton()
	{
		backButton_back.Draw();
		forwardButton_back.Draw();
		iButton_back.Draw();
	}

	/// <summary>
	/// Help text fades from 0 to 1 once each time OnSelect calls Begin; it starts hidden at alpha
	/// 0.
	/// </summary>
	private void InitHelp()
	{
		tipHelp.Init();
		tipHelp.From = 0.0f;
		tipHelp.To = 1.0f;
		tipHelp.Times = 1;
		tipHelp.Accelerate = (float)(Math.PI/16.0);
		tipHelp.txt = Datas.getArString("Gear.HelpEquip");
		tipHelp.alphaEnable = true;
		tipHelp.alpha = 0;
	}

	private void UpdateHelp()
	{
		tipHelp.Update();
	}

	private void DrawHelp()
	{
		tipHelp.Draw();
	}

}

/*
 * Runs the equipment strengthening (forging) tab. It shows the current arm's skill values, the
 * gain at the next level, the required material and a hammer list, and it lets the player swipe
 * between arms. When the player drags a hammer onto the arm icon, or double-clicks one, the drop
 * flows through OnDragDropEvents, which checks the hammer and gems, sends the request and starts
 * the hammer animation. UpdateHammerAnim then waits for the protocolState set by the network
 * callbacks before OnResponseServer deducts items and gems and refreshes the panels. Init must run
 * before Draw and Update. Update also calls into centerArm, which only OnCurrentArmChanged
 * assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using KBN;
using UnityScript.Lang;

[System.Serializable]
public class StrengthenTab : TabContentUIObject, ITouchable, GestureReceiver
{
	/// <summary>
	/// Cloned once per hammer id by InitStrengthenItems through AddListItem.
	/// </summary>
	public StrengthenItem prefabStrengthenItem;//锻造锤prefab
	
	public Label toastText;//“提示窗口”- 显示锻造后属性的"alpha显示跳跃"的窗口
	/// <summary>
	/// Hidden until PlayHammerAnim shows it with the hammer's icon while a request is pending.
	/// StopHammerAnim hides it again.
	/// </summary>
	public Label hammerAnimLabel;
	/// <summary>
	/// Flashes while a hammer is selected or dragged. StopSelectItemAnim hides it after the server
	/// reply has been handled.
	/// </summary>
	public Label selectItemAnimLabel;
	public Label topBG;
	/// <summary>
	/// Shows either the next level number or the max-level text, as set in SetItemData.
	/// </summary>
	public Label nextLevel;
	public ItemSkillProperty[] currProps;//显示当前装备技能图标及名称/数值的标签（装备栏）
	public Label maxLevelPrompt;//“已满级装备”提示窗口;
	/// <summary>
	/// Slot i shows the gain for the same skill that currProps slot i shows, because both are
	/// filled in the arm's skill enumeration order.
	/// </summary>
	public Label[] incProps;//装备增加属性(+值)
	public Label splitLineLabel;
	
	public Label strengthenItemIcon;//需锻造的装备图片显示栏Label
	public Label strengthenItemFireBG;//被选中的锻造锤的"火烤"效果
	
	public Button needItemEventBtn;
	public Label needItemIcon;//所需锻造材料的略缩图
	public Label needItemCount;//锻造拥有材料的数量/所需的数量("20/999", "20/20")
	public Label needItemIconBG;//锻造材料的略缩图的背景图片
	public Label stoveBGLabel;//火炉背景
	public Label stoveLeftPlate;//火炉左底板
	public Label stoveRightPlate;//火炉右底板
	public Label stoveExterior;//火炉上装饰部件
	public Label stoveFireAnim0;//火炉上方火焰动画001
	public Label stoveFireAnim1;//同上002
	public Label stoveFireAnim2;//同上003
	/// <summary>
	/// The two range masks act as clipping windows. DrawOthers draws each plate inside a GUI group
	/// at its mask's rect, so plate x values are relative to the mask, and any part pushed past the
	/// mask edge is cut off.
	/// </summary>
	public Label stoveLeftRangeMask;
	public Label stoveRightRangeMask;
	/// <summary>
	/// Holds a value from 0 to 1 taken from the selected hammer's show rate. DrawOthers re-centres
	/// successRateSlider on the bar thumb every frame.
	/// </summary>
	public ProgressBar successRateBar;//锻造成功率栏
	public Label successRateSlider;//成功率栏的游标
	public Label successRateLow;//成功率：低
	public Label successRateHigh;//成功率：高
	
	public Label strengthenItemsBG;//"锻造装备栏"背景
	public ScrollView strengthenItemsView;//"锻造材料列表"
	
	public StrengthenSuccFail succFailDialog;
	
	public override void Init()
	{
		// The order of the calls below matters. InitAbsoluteRect reads the hammer list's height.
		// InitVariables assigns the plate start X values that the two assignments at the end of
		// Init then use.
		base.Init();
		// Arm change callbacks arrive in OnCurrentArmChanged. OnClear removes the listener.
		GearData.Instance().AddArmListener(this);//Arm data
		
		InitLabel();
		RegisterGUIEvents();
		RegisterGesture(); // 能接收手势
		
		InitAbsoluteRect();
		InitTransition();
		InitItemsScrollView();
		InitStoveFireEffect();
		
		succFailDialog.Init();
		
		LocalizeWords();
		InitVariables();
		
		toastText.SetVisible(false);
		toastText.SetFont(FontSize.FS_18);
		hammerAnimLabel.SetVisible(false);
		selectItemAnimLabel.SetVisible(false);
		successRateBar.Init();
		successRateBar.SetCurValue(0f);
		// The bar starts at 0 and the plates start closed, so the two displays agree before any
		// hammer is chosen.
		successRateBar.mystyle.normal.background=TextureMgr.instance().LoadTexture("Success_rate",TextureType.GEAR);

		InitSkillButton();
		
		InitHelp();
		
		//重设"火炉""开关"的坐标
		stoveLeftPlate.rect.x = stoveLeftPlateStartX;
		// Both plates are placed back at their start X values, which InitVariables has just
		// assigned. This matches the 0 success rate set above.
		stoveRightPlate.rect.x = stoveRightPlateStartX;
	}
	
	private void InitLabel()
	{
		// These labels draw a tile from the gear sprite set instead of a background texture, which
		// is why useTile is set after each assignment.
		needItemIconBG.tile = TextureMgr.instance().GetGearIcon("Accelerant_panel");
		needItemIconBG.useTile = true;
		stoveBGLabel.tile = TextureMgr.instance().GetGearIcon("Stove");
		stoveBGLabel.useTile = true;
		stoveExterior.tile = TextureMgr.instance().GetGearIcon("Stove_exterior");
		stoveExterior.useTile = true;
		strengthenItemFireBG.tile = TextureMgr.instance().GetGearIcon("Stove_light");
		strengthenItemFireBG.useTile = true;
		successRateSlider.tile = TextureMgr.instance().GetGearIcon("Success_rate_cursors");
		successRateSlider.useTile = true;
		stoveRightPlate.setBackground("Stove_Door", TextureType.GEAR);
		stoveLeftPlate.setBackground("Stove_Door", TextureType.GEAR);
		
		selectItemAnimLabel.setBackground("city_background2",TextureType.BACKGROUND);
	}
	
	private void InitItemsScrollView()
	{
		strengthenItemsBG.useTile=false;
		strengthenItemsBG.setBackground("tool bar_bottom", TextureType.BACKGROUND);//锤子列表的背景图片
		strengthenItemsView.Init();
		strengthenItemsView.SetVisible(true);

		// AutoLayout runs here and again at the end of InitStrengthenItems, after the entries have
		// been added.
		strengthenItemsView.AutoLayout();
		
		InitStrengthenItems();
	}
	
	private void InitStoveFireEffect()
	{
		// The masks only clip the plates and are not shown themselves.
		stoveLeftRangeMask.SetVisible(false);
		stoveRightRangeMask.SetVisible(false);
		
		// Each flame label gets an initial tile, then StartAnim loops the "Fire" frames on it. A
		// timePerFrame of 0.15 seconds sets the playback speed.
		stoveFireAnim0.tile= TextureMgr.instance().GetGearSpt().GetTile(null);
		stoveFireAnim0.useTile = true;
		TextureAnimation texAni = TextureAnimation.StartAnim(stoveFireAnim0, true, "Fire", TextureType.GEAR, 7, null);
		texAni.timePerFrame =0.15f;
		
		stoveFireAnim1.tile= TextureMgr.instance().GetGearSpt().GetTile(null);
		stoveFireAnim1.useTile = true;
		texAni = TextureAnimation.StartAnim(stoveFireAnim1, true, "Fire", TextureType.GEAR, 7, null);
		texAni.timePerFrame = 0.15f;
		
		stoveFireAnim2.tile= TextureMgr.instance().GetGearSpt().GetTile(null);
		stoveFireAnim2.useTile = true;
		texAni = TextureAnimation.StartAnim(stoveFireAnim2, true, "Fire", TextureType.GEAR, 7, null);
		texAni.timePerFrame = 0.15f;
	}
	
	private void InitVariables()
	{
		// data stays null until the Data setter receives an Arm, for example from OnSelect or
		// OnCurrentArmChanged.
		data = null;
		
		// These 1x1 rects are overwritten by the Calc methods that DrawOthers calls at the start
		// of every frame, before any drop test reads them.
		canDropedAbsRect = new Rect(0, 0, 1, 1);
		dragDropedTargetAbsRect = new Rect(0, 0, 1, 1);
		needItemAbsRect = new Rect(0, 0, 1, 1);
		
		//炉的左右开关的X坐标
		stoveLeftPlateStartX = 54.4f;
		// SetStrengthenSuccessRate moves the left plate left and the right plate right from these
		// start values, by up to stovePlateMoveMax.
		stoveRightPlateStartX = 23.1f;
		hammerTimer = 0;
		isHammerAniming = false;
		
		// protocolState moves from None to Sended in UnityNetReqStrengthen, then to ResponseOk or
		// ResponseFail in the callbacks. It returns to None in OnResponseServer or when
		// UpdateHammerAnim times out.
		protocolState = protocolStateNone;
		protocolResult = null;
		currHammerItemId = -1;
		
		dragDropedHammer = null;
		needItemMirror = null;
		hammerAnim = null;
		selectHammerItem = null;
	}
	
	private void LocalizeWords()
	{
		successRateLow.txt= Datas.getArString("Gear.LowRate");
		successRateHigh.txt = Datas.getArString("Gear.MaxRate");
		maxLevelPrompt.SetFont(FontSize.FS_24);
		maxLevelPrompt.txt = Datas.getArString("Gear.EquipmentMaxLvPopDesc");		
	}
	#region 方向键左右跳转按钮
	private Rect mAbsoluteRect;
	
	/// <summary>
	/// Assigned by SetReceiverActiveFunction and invoked on every visible Draw through
	/// UpdateGestures.
	/// </summary>
	private System.Action<GestureReceiver> receiverActivated;
	
	/// <summary>
	/// The arm view drawn in the middle of the tab. OnCurrentArmChanged replaces it, and it is not
	/// drawn while canShowPanel is false during a swipe.
	/// </summary>
	private GearScrollViewItem centerArm;
	
	private Arm data;
	
	/// <summary>
	/// A screen-space band from the top of the arm icon down to the top of the hammer list.
	/// Releasing a dragged hammer inside it counts as a drop.
	/// </summary>
	private Rect canDropedAbsRect;
	
	/// <summary>
	/// The arm icon's screen rect, used as the end point of both fly-in animations on a drop.
	/// </summary>
	private Rect dragDropedTargetAbsRect;
	
	/// <summary>
	/// The material icon's screen rect, used as the start position of needItemMirror.
	/// </summary>
	private Rect needItemAbsRect;
	
	public Button forwardButton;
	public Button backwardButton;
	/// <summary>
	/// The plate travel at a 100% rate. For example, a rate of 0.5 gives 35, which puts the left
	/// plate at 54.4 - 35 = 19.4 and the right plate at 23.1 + 35 = 58.1.
	/// </summary>
	private readonly float stovePlateMoveMax = 70.0f;
	private float stoveLeftPlateStartX;//_54.4f;
	private float stoveRightPlateStartX;//_23.1f;
	/// <summary>
	/// Even when the reply arrives almost at once, the result is applied only after 1.5 seconds of
	/// animation.
	/// </summary>
	private readonly float hammerMiniTime = 1.5f;//收到服务器回应后锤子动画的最短播放时间
	/// <summary>
	/// If no reply has arrived after 5.5 seconds, protocolState is reset to None and the animation
	/// stops without applying any result.
	/// </summary>
	private readonly float hammerMaxiTime = 5.5f;//等待服务器回应时锤子动画的最长播放时间
	private float hammerTimer;//锤子动画已播放的时间
	private bool isHammerAniming;//
	
	private readonly int protocolStateNone = 0;
	private readonly int protocolStateSended = 1;
	private readonly int protocolStateResponseOk = 2;
	private readonly int protocolStateResponseFail = 3;
	private int protocolState;
	/// <summary>
	/// Holds the server reply, or the failure table built in ReqStrengthenError, until
	/// OnResponseServer consumes it and clears it.
	/// </summary>
	private HashObject protocolResult;
	
	/// <summary>
	/// OnResponseServer deducts hammers using this id rather than the hammer id in the reply.
	/// </summary>
	private int currHammerItemId = -1;
	
	private HammerProceduralAnim hammerAnim;
	/// <summary>
	/// Non-null from the start of a drag or double-click until its fly animation finishes. While it
	/// is set, OnGesture skips arm swiping and OnDragDroppedBegin refuses a second drag.
	/// </summary>
	private DragDropedObject dragDropedHammer;
	/// <summary>
	/// A copy of the material icon that flies to the arm icon during a drop. Its animation callback
	/// destroys it.
	/// </summary>
	private Label needItemMirror;
	
	/// <summary>
	/// The hammer chosen by a click. It is darkened when another hammer is chosen or after a server
	/// reply.
	/// </summary>
	private StrengthenItem selectHammerItem;
	
	private KnightTransition transition;
	
	/// <summary>
	/// Set to false by Begin and back to true by OnFinish, so the transition draws the arms instead
	/// of centerArm during a swipe.
	/// </summary>
	private bool canShowPanel;
	
	
#endregion 方向键左右跳转按钮
	
#region Touchable
	
	public FlashLabel tipHelp;
	public FlashLabel tipHelp2;
	
	public Button skillButton;
#endregion

	public override int Draw()
	{
		if(!visible)
			return 0;
				
		// Reporting this tab as active on each visible frame keeps it in the gesture manager's
		// candidates, both as a receiver and as a touchable.
		UpdateGestures();
		DrawInterface();
		// Everything in DrawOthers is drawn relative to the tab rect. This is why the Calc methods
		// convert their rects to screen coordinates.
		GUI.BeginGroup(rect);
			DrawOthers();
		GUI.EndGroup();
		
		if(canShowPanel)
			centerArm.Draw();
		
		DrawTransition();
		
		selectItemAnimLabel.Draw();

		toastText.Draw();
		succFailDialog.Draw();
		
		if((null != dragDropedHammer) && (null != dragDropedHammer.dragedItem))
			dragDropedHammer.dragedItem.Draw();
		if(null != needItemMirror)
			needItemMirror.Draw();
		if(null != hammerAnim)
			hammerAnim.Draw();
		
		DrawSkillButton();
		DrawHelp();
		return 0;
	}
	
	public override void DrawOthers()
	{
		// The screen rects are recomputed first so that drop tests and fly animations use this
		// frame's layout.
		CalcCanDropedAbsRect();
		CalcDragDropedTargetAbsRect();
		CalcNeedItemAbsRect();
		
		topBG.Draw();
		nextLevel.Draw();
		
		if(null != currProps)
		{
			for(int i=0; i<currProps.Length; ++i)
				currProps[i].Draw();
		}
		
		if(null != incProps)
		{
			for(int i=0; i<incProps.Length; ++i)
				incProps[i].Draw();
		}
		
		splitLineLabel.Draw();
		maxLevelPrompt.Draw();
		
		//Draw othe elements
		strengthenItemFireBG.Draw();
		
		stoveBGLabel.Draw();
		
		stoveFireAnim0.Draw();
		stoveFireAnim1.Draw();
		stoveFireAnim2.Draw();
		
		// A plate drawn inside its mask group is clipped to that group. This is how a moving plate
		// looks as if it slides behind the stove.
		GUI.BeginGroup(stoveLeftRangeMask.rect);
		stoveLeftPlate.Draw();
		GUI.EndGroup();
		
		GUI.BeginGroup(stoveRightRangeMask.rect);
		stoveRightPlate.Draw();
		GUI.EndGroup();
		stoveExterior.Draw();
		stoveLeftRangeMask.Draw();
		stoveRightRangeMask.Draw();
		
		needItemIconBG.Draw();
		needItemIcon.Draw();
		needItemEventBtn.Draw();
		needItemCount.Draw();
		successRateBar.Draw();
		// Keeps the slider centred on the right edge of the bar thumb. For example, with a thumb
		// xMax of 300 and a slider width of 40, x becomes 280.
		if(successRateSlider.rect.x != (successRateBar.thumb.rect.xMax - 0.5f * successRateSlider.rect.width))
			successRateSlider.rect.x = successRateBar.thumb.rect.xMax - 0.5f * successRateSlider.rect.width;
		successRateLow.Draw();
		successRateHigh.Draw();
		successRateSlider.Draw();
		strengthenItemsBG.Draw();
		strengthenItemsView.Draw();
	}
	
	public override void Update()
	{
		strengthenItemsView.Update();
		UpdateTransition();	
		centerArm.Update();
		UpdateHammerAnim();
		
		UpdateSkillButton();
		
		UpdateHelp();
	}
	
	public override void OnClear()
	{
		// Dragged and mirror clones are destroyed before the list is cleared and the listeners are
		// removed.
		ReleaseInstantiateItems();
		
		strengthenItemsView.clearUIObject();
		base.OnClear();
		GearData.Instance().RemoveArmListener(this);	//Arm data
		UnregisterGesture();
	}
	
	private void RegisterGUIEvents()
	{
		needItemEventBtn.OnClick = new System.Action(OnClickNeedItemBtn);
	}
	
	private void RegisterGesture()
	{
		GestureManager.Instance().RegistReceiver(this);
		GestureManager.Instance().RegistTouchable(this);
	}
	
	private void UnregisterGesture()
	{
		GestureManager.Instance().RemoveReceiver(this);
	}
	
	public override void UpdateData()
	{
	}
	
	public override void SetReceiverActiveFunction(System.Action<GestureReceiver> activated)
	{
		receiverActivated = activated;
	}
	
	/// <summary>
	/// Called from Draw, so this tab counts as active only on frames in which it is drawn.
	/// </summary>
	private void UpdateGestures()
	{
		if( receiverActivated != null )
		{
			receiverActivated(this);
		}		
	}
	
	public override void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
	{
		// Gestures are handled only while the top menu is named "ArmMenu".
		if(MenuMgr.getInstance().Top() == null 
			|| MenuMgr.getInstance().Top().menuName != "ArmMenu")
		{
			return;
		}
		
		if( touchables == null)
			return;
		if( touchables.Count == 0 )
			return;
			
		// Hammer gestures are processed first. After that, an active hammer drag stops the same
		// touch from also swiping arms.
		OnStrengthenItemGesture(type, touchables, time);
		
		if(null != dragDropedHammer)
			return;
		
		foreach(ITouchable obj in touchables)
		{
			StrengthenTab tab = obj as StrengthenTab;
			
			if( tab == null )
				continue;
			
			// Long-press events skip to the next touchable. Only the drag events drive the arm
			// transition: start, follow the finger, then settle.
			switch( type )
			{				
			case GestureManager.GestureEventType.TGestureLongPressed:
				continue;
			case GestureManager.GestureEventType.TGestureLongPressReleased:
				continue;
			case GestureManager.GestureEventType.TGestureLongMoved:
				continue;
			case GestureManager.GestureEventType.TGestureDraging:
				Begin();
				break;
			case GestureManager.GestureEventType.TGestureDragUpdate:
				InputCurrent();
				break;
			case GestureManager.GestureEventType.TGestureDragEnded:
				Finish();
				break;
			}
		}
	}
	#region 选中锤子时的闪烁动画
	private void PlaySelectItemAnim()
	{
		// UpperLimit caps the flash alpha at 0.8.
		selectItemAnimLabel.SetVisible(true);
		AlphaFlareAnim anim = AlphaFlareAnim.StartAnim(selectItemAnimLabel, -1, null);
		anim.UpperLimit = 0.8f;
	}
	#endregion
	private void StopSelectItemAnim()
	{
		
		selectItemAnimLabel.SetVisible(false);
		AlphaFlareAnim.StopAnim(selectItemAnimLabel, true);
	}
	
	#region 锤子动画(display "hammerAnimLabel" for a while when craft/double click "the craft hammer")
	private void PlayHammerAnim(int hammerItemId, bool isMaxRateHammer)
	{
		// The timer restarts from 0, so the minimum and maximum wait times in UpdateHammerAnim are
		// measured from this call.
		hammerTimer = 0;
		isHammerAniming = true;
		hammerAnimLabel.SetVisible(true);
		SoundMgr.instance().PlayRelativeToGear("KBN_6_Anvil_v02");
		
		// With an id of -1, the label keeps whatever icon it last had. Otherwise a max-rate hammer
		// shows a fixed item icon and any other hammer shows its own icon.
		if(-1 != hammerItemId)
		{
			if(isMaxRateHammer)
				GearSysHelpUtils.SetMyItemIcon(hammerAnimLabel, 5121);
			else GearSysHelpUtils.SetMyItemIcon(hammerAnimLabel, hammerItemId);
		}
		
		hammerAnim = HammerProceduralAnim.StartAnim(hammerAnimLabel, true, null);
	}
	#endregion

	private void StopHammerAnim()
	{
		hammerTimer = 0;
		isHammerAniming = false;
		hammerAnimLabel.SetVisible(false);
		HammerProceduralAnim.StopAnim(hammerAnimLabel, true);
		hammerAnim = null;
	}

	#region 提示窗口
	/******************** toastText设定 ***************************/
	private void ShowToastText(string text)
	{
		// The toast is placed in a fixed 640-wide band. It is 80 high when CalcHeight, measured at
		// screen width, exceeds one line height, and 70 otherwise. It then expands vertically over
		// 1.2 seconds, stays for 1 second and hides itself.
		toastText.rect.x = 0;
		toastText.rect.y = 420;
		toastText.rect.width = 640;
		
		float curHeight = toastText.mystyle.CalcHeight(new GUIContent(text), (float)Screen.width);
		
		if(curHeight > toastText.mystyle.lineHeight)
			toastText.rect.height = 80;
		else toastText.rect.height = 70;

		toastText.SetVisible(true);
		toastText.txt = text;
		BothwayExtendAnim.StartAnim(toastText, BothwayExtendAnim.ExtendStyle.UpDown, 1.2f, 
			() => {
			    TimeStayAnimation.StartAnim(toastText, 1.0f, () => toastText.SetVisible(false));
			    });
	}
	#endregion

	#region 属性初始化与基本UI操作

	public override string GetName()
	{
		return string.Empty;
	}
	
	public override bool		IsVisible()					{ return visible; 	}
	
	public override int			GetZOrder()					{ return 	    	  0;  		}
	
	public override void 		SetTouchableActiveFunction(System.Action<ITouchable> Activated)	{ mActivated = Activated;   	}



	/// <summary>
	/// Set through SetTouchableActiveFunction and called from DrawInterface each visible frame.
	/// </summary>
	private System.Action<ITouchable> mActivated = null;

	private void DrawInterface()
	{
		if(mActivated != null)
			mActivated(this);
	}
	
	#endregion
	
	public override void OnSelect()
	{
		// Starts the help flashes, then assigns the current arm through the Data setter. That
		// setter refreshes every panel and ignores null.
		tipHelp.Begin();
		tipHelp2.Begin();
		UpdateData();
		Data=GearData.Instance().CurrentArm;
	}
	
	#region 方向键左右跳转按钮
	private void InitTransition()
	{
		// The transition reports the side it settled on to OnFinish, which shifts GearData's
		// current arm.
		transition=new KnightTransition();
		transition.OnTransitionFinish=OnFinish;
		canShowPanel=true;
		
		transition.Init();

		forwardButton.OnClick=new System.Action(ForwardClick);
		backwardButton.OnClick=new System.Action(BackwardClick);
		
		// Enabling alpha lets TransitionOnArmChanged dim an arrow when there is no arm in that
		// direction.
		forwardButton.alphaEnable=true;
		backwardButton.alphaEnable=true;
		
		forwardButton.alpha=1f;
		backwardButton.alpha=1f;
		
		forwardButton.setNorAndActBG("gear_button_flip_right_normal","gear_button_flip_right_down");
		backwardButton.setNorAndActBG("gear_button_flip_left_normal","gear_button_flip_left_down");
		
	}
	
	private void InitAbsoluteRect()
	{
		// A rect at the origin, 640 wide and 960 minus the hammer list height tall. For example, a
		// list 160 high gives a height of 800.
		mAbsoluteRect = new Rect(0 ,0, 640, (960 - strengthenItemsView.rect.height));
	}
	
	public override Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}
	
	private void Begin()
	{
		// Swiping is blocked while the tutorial forbids menu events, while the hammer animation
		// plays, and while a transition is already running.
		if(NewFteMgr.Instance().IsForbidMenuEvent)
			return;
		
		if(isHammerAniming)
			return;
		
		if(transition.IsTransiting)
			return;
		
		Arm previous=GearData.Instance().PreviousArm;
		Arm next=GearData.Instance().NextArm;
		Arm current=GearData.Instance().CurrentArm;
		
		if(!transition.IsTransiting)
			canShowPanel=false;
		// The three arms are passed as previous, current and next. The end entries can be null at
		// either end of the arm list.
		transition.Begin(centerArm, new Arm[]{previous, current, next});
	}
	
	private void Finish()
	{
		transition.Finish();
	}
	
	private void Finish(double destination)
	{
		transition.Finish(destination);
	}
	
	private void ForwardClick()
	{
		// Begin followed by Finish(1) runs a whole transition without a drag. OnFinish then
		// receives 1 and shifts to the next arm.
		if(GearData.Instance().NextArm==null)
			return;
		Begin();
		Finish(1);
	}
	
	private void BackwardClick()
	{
		if(GearData.Instance().PreviousArm==null)
			return;
		Begin();
		Finish(-1);
	}
	
	private void TransitionOnArmChanged()
	{
		// At either end of the list the arrow is dimmed to 0.2 alpha, and its click handler
		// returns early because the neighbour is null.
		if(GearData.Instance().NextArm==null)
			forwardButton.alpha=0.2f;
		else forwardButton.alpha=1f;
		
		if(GearData.Instance().PreviousArm==null)
			backwardButton.alpha=0.2f;
		else backwardButton.alpha=1f;
	}
	
	private void OnFinish(int side)
	{
		canShowPanel=true;
		
		// A side of -1 shifts to the previous arm and 1 to the next. Any other value, such as a
		// swipe that settles back, leaves the current arm as it is.
		if(side==-1)
			GearData.Instance().ShiftPreviousArm();
		if(side==1)
			GearData.Instance().ShiftNextArm();
	}

	private void UpdateTransition()
	{
		transition.Update();
	}
	
	private void DrawTransition()
	{
		transition.Draw();
		
		forwardButton.Draw();
		backwardButton.Draw();
	}
	
	private void InputCurrent()
	{
		transition.InputCurrent();
	}
	
	public override void OnCurrentArmChanged(Arm o, Arm n)
	{
		if(n==null)
			return;
		// The outgoing view gets OnPopOver before it is replaced.
		if(centerArm!=null)
			centerArm.OnPopOver();
		
		centerArm=GearItems.Instance().CreateKnightArmItem(n);
	
		// The new arm view is drawn in a fixed rect at the centre of the tab.
		centerArm.WithinRect(new Rect(234.5f, 339, 171, 151));
		
		TransitionOnArmChanged();
		// Reads GearData's current arm rather than the n argument, and refreshes all panels
		// through the Data setter.
		Data=GearData.Instance().CurrentArm;
	}
	#endregion
	#region 锻造位置相关方法
	#region 锤子动画
	private void UpdateHammerAnim()
	{
		if(!isHammerAniming)
			return;
		
		hammerTimer += Time.deltaTime;
		
		// For example, if the reply lands at 0.4 seconds, it is applied at 1.5 seconds; if it
		// lands at 2 seconds, it is applied on that same frame. If nothing has arrived by 5.5
		// seconds, the request is dropped silently.
		if(protocolState==protocolStateResponseOk || protocolState==protocolStateResponseFail)
		{
			if (hammerTimer < hammerMiniTime)
				return;
			OnResponseServer();
			StopHammerAnim();
		}
		else 
		{
			if (hammerTimer < hammerMaxiTime)
				return;
			protocolState=protocolStateNone;
			StopHammerAnim();
		}
	}
	#endregion

	public override void OnStrengthenItemGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
	{
		StrengthenItem uiObj =  null;
		
		// uiObj becomes the first StrengthenItem under the touch, and stays null if there is none.
		for(int i=0;i<touchables.Count;i++)
		{
			if(touchables[i] is StrengthenItem)
			{
				uiObj=touchables[i] as StrengthenItem;
				break;
			}
		}
		
		
		NewFte fte = NewFteMgr.Instance().GetCurrentFte;
		// During a tutorial step, every hammer gesture is ignored unless the step is a drag-drop
		// guide. In that case long presses and double clicks are accepted only on the traced
		// object, while moves and releases always pass.
		if(fte != null && fte.CurrStep != null)
		{
			if(fte.CurrStep.Action is GuideDragDropped)
			{
				UIObject traceObj = fte.CurrStep.Action.TraceUIObj;
				if(type == GestureManager.GestureEventType.TGestureLongPressed || type == GestureManager.GestureEventType.TGestureDoubleClicked)
				{
					if(traceObj != uiObj)
						return;
				}
			}
			else return;
		}

		switch( type )
		{
			case GestureManager.GestureEventType.TGestureLongPressed:
				OnLongPressed(uiObj);
				break;
			
			case GestureManager.GestureEventType.TGestureLongMoved:
				OnLongMoved(uiObj);
				break;
			
			case GestureManager.GestureEventType.TGestureLongPressReleased:
				OnLongPressReleased(uiObj);
				break;
			case GestureManager.GestureEventType.TGestureDoubleClicked:
				OnDoubleClicked(uiObj);
				break;
			
			default:
				break;
		}	
	}
	
	private void OnLongPressed(StrengthenItem uiObj)
	{
		if(null ==  uiObj)
			return;

		// A hammer id of -1 marks an entry with no usable hammer, such as an empty chase-hammer
		// slot. Such entries cannot be dragged.
		if(-1 ==  uiObj.GetHammerId())
			return;
		OnDragDroppedBegin(uiObj);
	}
	
	private void OnLongMoved(StrengthenItem uiObj)
	{
		if(( null == dragDropedHammer) || (null == dragDropedHammer.dragedItem) )
			return;
		
		if(null != dragDropedHammer)
		{
			if((dragDropedHammer.evt != DragDropEvent.Canceled) || (dragDropedHammer.evt != DragDropEvent.Done))
			{
				// Input.mousePosition is converted to GUI coordinates, and the dragged copy is
				// centred on it. It is then lifted by half its height so it sits above the finger.
				// For example, an item 80 high with the pointer at y 500 gets a top of 500 - 40 -
				// 40 = 420.
				Vector2 transCoord = new Vector2();
				transCoord = Input.mousePosition;
				transCoord = _Global.TransCoordFromScrren(transCoord);
				
				Rect newRect = new Rect(dragDropedHammer.dragedItem.rect);
				newRect.x = transCoord.x;
				newRect.y = transCoord.y;
				
				dragDropedHammer.dragedItem.rect = _Global.CalculateLeftTopFromCenter(newRect);
				dragDropedHammer.dragedItem.rect.y = dragDropedHammer.dragedItem.rect.y - dragDropedHammer.dragedItem.rect.height*0.5f;
				
				dragDropedHammer.evt = DragDropEvent.Update;
				OnDragDropEvents(dragDropedHammer);
			}
		}
	}
	
	private void OnLongPressReleased(StrengthenItem uiObj)
	{
		if(null != dragDropedHammer)
		{
			if(null != data)
			{
				// An arm at max level cancels the drop with a toast, so the hammer flies back.
				if(data.IsMaxLevel)
				{
					ShowToastText(Datas.getArString("Gear.MaxLvNoUpgrade"));
					dragDropedHammer.evt = DragDropEvent.Canceled;
				}else
				{
					Vector2 transCoord = new Vector2();
					transCoord =Input.mousePosition;
					transCoord = _Global.TransCoordFromScrren(transCoord);
					
					// A release inside the drop band counts as done, and anywhere else cancels.
					// Both outcomes then go through OnDragDropEvents.
					if(canDropedAbsRect.Contains(transCoord))
						dragDropedHammer.evt = DragDropEvent.Done;
					else dragDropedHammer.evt = DragDropEvent.Canceled;
				}
				OnDragDropEvents(dragDropedHammer);
			}
		}
		
	}
	
	private void OnDoubleClicked(StrengthenItem uiObj)
	{
		if(null ==  uiObj)
			return;

		if(-1 ==  uiObj.GetHammerId())
			return;
		
		if(null != data)
		{
			if(data.IsMaxLevel)
			{
				ShowToastText(Datas.getArString("Gear.MaxLvNoUpgrade"));
			}else
			{
				// A double click is a shortcut. It clears any leftover clones, creates a dragged
				// copy and jumps straight to Done, so it follows the same path as a real drop.
				ReleaseInstantiateItems();
				
				dragDropedHammer = DragDropedObject.InstantiateFrom(uiObj);
				dragDropedHammer.evt = DragDropEvent.Done;
				OnDragDropEvents(dragDropedHammer);
			}
		}
	}
	
	private void CalcCanDropedAbsRect()
	{
		// The band runs the full width, from the top of the arm icon down to the top of the hammer
		// list.
		canDropedAbsRect.x = 0;
		canDropedAbsRect.y = strengthenItemIcon.rect.y;
		canDropedAbsRect.width = 640;
		canDropedAbsRect.height = strengthenItemsView.rect.y - strengthenItemIcon.rect.y;

		// Opening a GUI group at the rect moves the GUI origin to its top-left.
		// GUIToScreenPoint(0,0) therefore gives that corner in screen space, including the tab
		// group opened in Draw. Width and height are kept.
		GUI.BeginGroup(canDropedAbsRect);
		
		Vector2 calcPos = GUIUtility.GUIToScreenPoint(new Vector2(0,0));
		
		GUI.EndGroup();
		
		canDropedAbsRect.x = calcPos.x;
		canDropedAbsRect.y = calcPos.y;
	}
	
	private void CalcDragDropedTargetAbsRect()
	{
		// The same group technique turns the arm icon rect into screen coordinates.
		dragDropedTargetAbsRect = strengthenItemIcon.rect;
		
		GUI.BeginGroup(dragDropedTargetAbsRect);
		
		Vector2 calcPos = GUIUtility.GUIToScreenPoint(new Vector2(0,0));
		
		GUI.EndGroup();
		
		dragDropedTargetAbsRect.x = calcPos.x;
		dragDropedTargetAbsRect.y = calcPos.y;
	}
	
	private void CalcNeedItemAbsRect()
	{
		// The same conversion is applied to the material icon rect, which
		// InstantiateNeedItemMirror uses as the mirror's start position.
		needItemAbsRect = needItemIcon.rect;
		
		GUI.BeginGroup(needItemAbsRect);
		
		Vector2 calcPos = GUIUtility.GUIToScreenPoint(new Vector2(0,0));
		
		GUI.EndGroup();
		
		needItemAbsRect.x = calcPos.x;
		needItemAbsRect.y = calcPos.y;
	}
	
	private void OnDragDroppedBegin(StrengthenItem uiObj)
	{
		// Only one drag can exist at a time.
		if(null != dragDropedHammer)
			return;
		
		dragDropedHammer = DragDropedObject.InstantiateFrom(uiObj);
		dragDropedHammer.evt = DragDropEvent.Begin;
		OnDragDropEvents(dragDropedHammer);
		// Long-pressing also selects the hammer for the rate display and starts the flash.
		PlaySelectItemAnim();
		SetStrengthenSuccessRate(uiObj);
	}
	
	private void OnDragDropEvents(DragDropedObject dragObj)
	{
		// A copy that failed to instantiate resets the drag state so new drags can start.
		if(null == dragObj.dragedItem)
		{
			dragDropedHammer = null;
			return;
		}
		
		DragDropEvent evt = dragObj.evt;
		if(evt == DragDropEvent.Begin)
		{
			NewFteMgr.Instance().OnTraceDragDropBegin("dragedItem", dragObj);
		}
		else if(evt == DragDropEvent.Update)
		{
			// Movement is handled entirely in OnLongMoved, so there is nothing to do here.
			return;
		}
		else if (evt == DragDropEvent.Canceled)
		{
			// A cancelled hammer flies back to where it started and is then destroyed.
			StartLineAnimation(dragObj.dragedItem, dragObj.dragedItem.rect, dragObj.beginRect, 
			                   ()=>{
				UIObject.TryDestroy(dragObj.dragedItem);
				dragDropedHammer = null;
			});
		}
		else if(evt == DragDropEvent.Done)
		{
			// Everything in this callback runs only when the hammer reaches the arm icon. No
			// request is sent if the hammer is unusable or the gem check fails, but the copy is
			// destroyed in every case.
			StartLineAnimation(dragObj.dragedItem, dragObj.dragedItem.rect, dragDropedTargetAbsRect, ()=>{
				NewFteMgr.Instance().OnTraceDragDropDone(dragObj.dragedItem, DragDropEvent.Done);
				int hammerItemId = dragObj.dragedItem.GetHammerId();
				int itemCount = (int)MyItems.instance().countForItem(hammerItemId);
				
				bool isMaxRateHammer = dragObj.dragedItem.IsMaxLevelUpRate();
				
				if(true != dragObj.dragedItem.IsCanUse())
				{
					ShowToastText(Datas.getArString("Gear.TipsOfNoHammer"));
				}else
				{
					// The arm's PlayerID is sent as the request's uniqId.
					int playerId = data.PlayerID;
					int gemCnt = dragObj.dragedItem.GetCostGems();
					
					if(Payment.instance().CheckGems(gemCnt))
					{
						int needItemId = dragObj.dragedItem.GetNeedItemId();
						int needItemCnt = dragObj.dragedItem.GetNeedItemCount();
						
						int itemCnt = (int)MyItems.instance().countForItem(needItemId);
						
						// The material cost is clamped to what the player owns. For example, with
						// a need of 20, owning 12 sends 12, owning 30 sends 20, and owning 0 sends
						// 0.
						int costItemCnt = 0;
						
						if(0 >= itemCnt)
							costItemCnt = 0;
						else if(itemCnt<=needItemCnt)
							costItemCnt = itemCnt;
						else costItemCnt = needItemCnt;
						
						// One hammer is charged if the player owns any, and none otherwise.
						int costHammerCnt = itemCount <=0 ? 0 : 1;
						UnityNetReqStrengthen(playerId, hammerItemId, costHammerCnt, needItemId, costItemCnt, gemCnt);
						PlayHammerAnim(hammerItemId, isMaxRateHammer);
					}
				}
				UIObject.TryDestroy(dragObj.dragedItem);
				dragDropedHammer = null;
			});
			// The material mirror is created as soon as the drop is accepted and flies alongside
			// the hammer.
			needItemMirror = InstantiateNeedItemMirror();
			StartLineAnimation(needItemMirror, needItemMirror.rect, dragDropedTargetAbsRect, ()=>{
				UIObject.TryDestroy(needItemMirror);
				needItemMirror = null;
			});
		}
	}

	private Label InstantiateNeedItemMirror()
	{
		// The clone starts at the material icon's screen rect and shows the required material for
		// the next level.
		Label uiObj=Instantiate(needItemIcon) as Label;
		int itemId = GetNeedItemId(data);
		if(-1 == itemId)
			GearSysHelpUtils.SetEquipItemIcon(needItemIcon, null);
		else GearSysHelpUtils.SetMyItemIcon(uiObj, itemId);
		uiObj.rect = new Rect(needItemAbsRect);
		
		return uiObj;
	}
	
	private void StartLineAnimation(UIObject uiObj, Rect start, Rect end, System.Action endDel)
	{
		// The timing, arc height and drift values are passed to CreateLineAnimation unchanged.
		// endDel is the callback run when the flight ends.
		double duration = (0);
		double height = 1.8f;
		double drift = -1.45f;
		GUIAnimationManager.Instance().CreateLineAnimation(endDel, start, end, uiObj, (float)duration, (float)height, (float)drift);
	}

	private void ReleaseInstantiateItems()
	{
		// Both clones are destroyed and the references are cleared, whether or not any animation
		// is still pending for them.
		if(null != needItemMirror)
			UIObject.TryDestroy(needItemMirror);
		needItemMirror = null;
		if(null != dragDropedHammer && (null != dragDropedHammer.dragedItem))
			UIObject.TryDestroy(dragDropedHammer.dragedItem);
		dragDropedHammer = null;
	}

#endregion
	public override void SetRowData(object data)
	{
		Data=data;
	}
	
	public override object Data
	{
		set
		{
			// A null value is ignored, so the previous arm stays on screen.
			if(null == value)
				return;
			
			data = value as Arm;
			
			SetItemData(this.data);
			// Both values come from the next level's level-up row and are -1 when there is no row.
			UpdateMyStrengthenItems(GetNeedItemId(data), GetNeedItemCount(data));
		}
	}
	
	public override void UpdateItemData()
	{
		// Refreshes only the material counter and the hammer list, not the skill labels.
		SetNeedItemData(data);
		UpdateMyStrengthenItems(GetNeedItemId(data), GetNeedItemCount(data));
	}
	
	private void SetItemData(Arm data)
	{
		maxLevelPrompt.SetVisible(data.IsMaxLevel);
		//当前，下级窗口
		if(data.IsMaxLevel)
			nextLevel.txt = KBN.Datas.getArString("Gear.EquipmentMaxLvDesc");
		else nextLevel.txt = Datas.getArString("Gear.EquipmentNextLvDesc") 
										+ ":" 
										+ (data.SkillLevel + 1).ToString();
		
		SetItemProps(data);
		SetItemIncreaseProps(data);
		GearSysHelpUtils.SetEquipItemIcon(strengthenItemIcon, data);

		SetNeedItemData(data);
	}
	
	private void OnClickNeedItemBtn()
	{
		if(null == data || data.IsMaxLevel)
			return;
		// Opens the material menu with the required item id. Nothing happens at max level or when
		// there is no next-level row.
		int id = GetNeedItemId(data);
		if(-1 == id)
			return;

		Hashtable	ht	=	new	Hashtable();
		ht.Add("data", id);
		MenuMgr.getInstance().PushMenu("StrengthenMatMenu", ht, "trans_zoomComp");
	}
	
	private void SetItemProps(Arm data)
	{
		if(null == currProps)
			return;
		int i =	0;
		// All slots are cleared first, so slots beyond the arm's skill count stay empty.
		for(i = 0; i < currProps.Length; ++i)
		{
			currProps[i].ArmData = null;
			currProps[i].Data = null;
		}
		
		
		if(null != data)
		{
			i =	 0;
			foreach(KeyValuePair<int,ArmSkill> kv	in	data.ArmSkills)
			{
				if(i >= currProps.Length)
					return;
				currProps[i].ArmData =	data;
				currProps[i].Data = kv.Value;
				// The first StarLevel slots are lit. For example, a StarLevel of 2 with four
				// skills lights slots 0 and 1.
				currProps[i].SetPropLabelLight(i<data.StarLevel);
				
				i++;
			}
		}
	}
	
	private void SetItemIncreaseProps(Arm data)
	{
		if(null == incProps)
			return;
		
		if(null != data)
		{
			bool maxLevel = data.IsMaxLevel;
			
			int i =	 0;
			foreach(KeyValuePair<int,ArmSkill> kv	in	data.ArmSkills)
			{
				if(i >= incProps.Length)
				{
					break;
				}				
			
				incProps[i].SetNormalTxtColor(FontColor.FC_WHITE); // 设置为白色
			
				if (maxLevel) 
				{	
					incProps[i].txt = string.Empty;
					GearSysHelpUtils.SetLabelTexture(incProps[i], null);
					
				} 
				else 
				{
					//计算仅增加属性的数值
					KBN.GDS_GearSkill gds = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSkill>();
					
					// The gain is the difference between the skill's value at the next level and
					// at the current level.
					int currValue = gds.GetLevelData(kv.Value.ID, data.SkillLevel);    
					int nextValue = gds.GetLevelData(kv.Value.ID, data.SkillLevel + 1);
					
					bool isPercent = GearManager.Instance().IsPercent(kv.Value.ID);
					
					int tempProc = (nextValue - currValue);
					string tempStr = string.Empty;
					if(isPercent)
					{
						// Percent values are scaled by 1/10000. For example, a difference of 250
						// becomes 0.025, which the invariant "P2" format writes as "2.50 %". Any
						// other skill shows the raw difference, such as "+15".
						tempStr = ((tempProc)/10000.0f).ToString("P2",CultureInfo.InvariantCulture);
					}
					else
					{
						tempStr = (tempProc).ToString();
					}		
					string temp = "<color={0}>+{1}</color>";
					
					// The text is coloured from RGB 143,195,31 and the label gets the "Rise" tile.
					string tempColor = Constant.ColorValue.ToHTMLHexString(143,195,31);
					incProps[i].txt = string.Format(temp, tempColor, tempStr);
	
					GearSysHelpUtils.ChangeLabelToTile(incProps[i],"Rise");
				}		
			
				// For this skill id, the gain text and texture are cleared even below max level,
				// overriding what was set above.
				if(kv.Value.ID == 20000000) // 是防御
				{
				    incProps[i].txt = string.Empty;
					GearSysHelpUtils.SetLabelTexture(incProps[i], null);
				}
							
				i++;
			}
		}
	}
	
	private void SetNeedItemData(Arm data)
	{
		if(null ==  data)
			return;
		if(data.IsMaxLevel)
		{
			needItemIcon.SetVisible(false);
			needItemCount.SetVisible(false);
		}else
		{
			needItemIcon.SetVisible(true);
			needItemCount.SetVisible(true);
			
			KBN.DataTable.GearLevelUp levelData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmLevelData(data.GDSID, data.SkillLevel + 1);
			if(null == levelData)
				return;
			int needItemId = levelData.BaseItem;
			int needItemCnt = levelData.BaseItemCount;
			
			int itemAmount=(int)MyItems.instance().countForItem(needItemId);
			string txt="{0}/{1}";
			// The label shows owned/needed counts. If the player owns fewer than needed, the owned
			// count is wrapped in a colour tag: 12/20 is coloured, while 25/20 is plain.
			if(itemAmount >= needItemCnt)
				needItemCount.txt = string.Format(txt, itemAmount, needItemCnt);
			else
			{
				txt="<color={0}>{1}</color>/{2}";
				needItemCount.txt = string.Format(txt, "#ef1639FF", itemAmount, needItemCnt);
			}
			
			GearSysHelpUtils.SetMyItemIcon(needItemIcon, needItemId);
		}
	}

	
	private bool HasEnoughNeedItems(Arm data)
	{	
		// Returns true only when the player owns at least the required amount of the next level's
		// base material. It returns false when there is no level data.
		KBN.DataTable.GearLevelUp levelData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmLevelData(data.GDSID, data.SkillLevel + 1);
		if(null == levelData)
			return 	false;
		int needItemId = levelData.BaseItem;
		int needItemCnt = levelData.BaseItemCount;
		
		int itemAmount=(int)MyItems.instance().countForItem(needItemId); //拥有的道具数
		
		if(itemAmount <needItemCnt) //道具不够所需时
			return false;
		return true;
	}
	
	private int GetNeedItemId(Arm data)
	{
		if(null == data)
			return -1;
		// Returns -1 when there is no arm or no next-level row. Callers treat -1 as "no material".
		KBN.DataTable.GearLevelUp levelData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmLevelData(data.GDSID, data.SkillLevel + 1);
		if(null == levelData)
			return -1;
		return levelData.BaseItem;
	}
	
	private int GetNeedItemCount(Arm data)
	{
		if(null == data)
			return -1;
		
		// Uses the same -1 convention as GetNeedItemId, applied to the count.
		KBN.DataTable.GearLevelUp levelData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmLevelData(data.GDSID, data.SkillLevel + 1);
		if(null == levelData)
			return -1;
		return levelData.BaseItemCount;
	}
	
	//扣除需要的道具个数
	private void SubtractNeedItem(Arm data)
	{
		// Deducts the full required count of the next level's material, without clamping to what
		// the player owns.
		KBN.DataTable.GearLevelUp levelData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmLevelData(data.GDSID, data.SkillLevel + 1);
		if(null == levelData)
			return;
		int needItemId = levelData.BaseItem;
		int needItemCnt = levelData.BaseItemCount;
		if(-1 != needItemId)
			MyItems.instance().subtractItem(needItemId, needItemCnt);
	}

/******************* 锻造武器 *************************/
	//强化锤子的UI列表
	private void InitStrengthenItems()
	{
		// One list entry is created per hammer id, with the remaining three attributes set to -1.
		// Each click is routed to OnClickStrengthenItem.
		strengthenItemsView.clearUIObject();
		StrengthenItem strengthenItem=null;
		int[] itemIds=GearSysHelpUtils.getStrengthenItemIds();
		for(int i=0;i<itemIds.Length;++i)
		{
			UnityScript.Lang.Array itemAttrArr=new UnityScript.Lang.Array();
			itemAttrArr[0]=itemIds[i];
			itemAttrArr[1]=-1;
			itemAttrArr[2]=-1;
			itemAttrArr[3]=-1;
			
			strengthenItem=PrivateChatSheet.AddListItem(strengthenItemsView,10,itemAttrArr, prefabStrengthenItem) as StrengthenItem;
			strengthenItem.SetOnClickDelegate(new StrengthenItemClickCallable(OnClickStrengthenItem));
		}
		strengthenItemsView.AutoLayout();
	}
	
	//更新锤子列表的数据，最后一项显示拥有的追加锤子
	private void UpdateMyStrengthenItems(int needItemId, int needItemCnt)
	{
		StrengthenItem strengthenItem=null;
		int[] itemIds=GearSysHelpUtils.getStrengthenItemIds();
		// Relies on InitStrengthenItems having built one entry per id and on data being set. Every
		// entry except the last gets the material id and count.
		for(int i=0;i<itemIds.Length - 1;++i)
		{
			strengthenItem=strengthenItemsView.getUIObjectAt(i) as StrengthenItem;
			strengthenItem.UpdateItemDatas(needItemId, needItemCnt);
		}
		
		strengthenItem=strengthenItemsView.getUIObjectAt(itemIds.Length-1) as StrengthenItem;
		
		int[] allChaseHammerIds = new int[0];
		int chaseHammerId = -1;
		int chaseHammerCnt = 0;
		int showChaseHammerLv = -1;
		int maxLevel = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetArmMaxLevel(data.GDSID); 
		// The last entry is the chase-hammer slot. Levels are scanned from the current SkillLevel
		// up to the max, and the first owned chase hammer wins. For example, at level 3 with none
		// owned for level 3 but one for level 5, showChaseHammerLv is 5.
		for(int i=data.SkillLevel;i<=maxLevel;i++)
		{
			allChaseHammerIds = GearSysHelpUtils.getChaseHammerIdsForLevel(i);
			for(int j=0; j<allChaseHammerIds.Length;j++)
			{
				chaseHammerId = allChaseHammerIds[j];
				if(-1 == chaseHammerId)
				{
					continue;
				}
				
				chaseHammerCnt = (int)MyItems.instance().countForItem(chaseHammerId);
				if(chaseHammerCnt>0)
				{
					showChaseHammerLv = i;
					break;
				}				
			}
			if(-1 != showChaseHammerLv)
			{
				break;
			}
		}
		
		// If no chase hammer is owned, or the arm is at max level, the slot gets id -1. That makes
		// it impossible to drag or double-click.
		strengthenItem.SetRowData(new UnityScript.Lang.Array(
			((chaseHammerCnt > 0) && (false == data.IsMaxLevel)) ? chaseHammerId : -1,
			 needItemId, needItemCnt, -1, 1, showChaseHammerLv));
		strengthenItem.SetOnClickDelegate(new StrengthenItemClickCallable(OnClickStrengthenItem));
	}
	
	/********** 选中锤子 ********/
	private void OnClickStrengthenItem(object clickParam)
	{
		PlaySelectItemAnim();
		StrengthenItem strengthenItem = clickParam as StrengthenItem;

		// Only one hammer is highlighted at a time. The previous one is darkened before the new
		// one is lit.
		if(null != selectHammerItem)
			selectHammerItem.Darken();
		selectHammerItem = strengthenItem;
		selectHammerItem.Hilighten();

		SetStrengthenSuccessRate(strengthenItem);
	}
	
	//强化锤子的成功率－选择特定锤子时，进度条升降动作
	private void SetStrengthenSuccessRate(StrengthenItem uiObj)
	{
		int hammerItemId = uiObj.GetHammerId();
		// The bar drops to 0 when there is no arm or it is at max level.
		if(null == data || data.IsMaxLevel)
		{
			successRateBar.SetCurValue(0);
		}else
		{
			float oldSucessRate = successRateBar.GetCurValue();
			float succRate=oldSucessRate;
			
			int iShowRate = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetItemShowRate(data.GDSID, data.SkillLevel + 1, hammerItemId);
			{
				// The show rate is scaled by 1/10000, so 4500 becomes 0.45. A max-rate hammer
				// forces 1.
				succRate = iShowRate / 10000f;
			}
			
			if(uiObj.IsMaxLevelUpRate())
			{
				succRate = 1;
			}
			
			// Changes smaller than 0.001 skip both animations.
			if( Mathf.Abs(oldSucessRate - succRate) < 0.001f )
				return;
			AdvancedValueAnim.StartAnim(successRateBar, oldSucessRate, succRate, 
				(float currVal)=>{successRateBar.SetCurValue(currVal);},
				()=>{
				successRateBar.SetCurValue(succRate);
			});
			
			// The plates move in step with the bar. For example, going from 0 to 0.45 opens each
			// plate 31.5 units, the left one towards lower x and the right one towards higher x.
			float oldForwardPlateRecMoveDis = stovePlateMoveMax * oldSucessRate; //当前的移动距离
			float setForwardPlateRecMoveDis = stovePlateMoveMax * succRate; 	   //当前选择的锤子对应的移动距离
			AdvancedValueAnim.StartAnim(stoveLeftPlate, oldForwardPlateRecMoveDis, setForwardPlateRecMoveDis, 
				(float currMoveVal)=>{
					stoveLeftPlate.rect.x = stoveLeftPlateStartX - currMoveVal;
					stoveRightPlate.rect.x = stoveRightPlateStartX + currMoveVal;},
				()=>{
					stoveLeftPlate.rect.x = stoveLeftPlateStartX - setForwardPlateRecMoveDis;
					stoveRightPlate.rect.x = stoveRightPlateStartX + setForwardPlateRecMoveDis;});
		}
	}
	
	//向服务器请求强化装备
	private void UnityNetReqStrengthen(
				int strengthenItemUniqId, int hammerItemId, int costHammerCnt, 
				int costItemId, int costItemCnt, int costGems)
	{
		// The keys sent here are the ones OnResponseServer reads back from the reply, apart from
		// "uniqId" and "gems".
		Hashtable param = new Hashtable();
		param.Add("uniqId", strengthenItemUniqId);
		param.Add("hammerItemId", hammerItemId);
		param.Add("costHammerCnt", costHammerCnt);
		param.Add("costItemId", costItemId);
		param.Add("costItemCnt", costItemCnt);
		param.Add("gems", costGems);
		
		// State and hammer id are recorded before the request goes out. UpdateHammerAnim and
		// OnResponseServer depend on them.
		protocolState = protocolStateSended;
		currHammerItemId = hammerItemId;
		
		_Global.Log("UnityNetReqStrengthen");
		UnityNet.ReqGearStrengthen(param, ReqStrengthenOk, ReqStrengthenError);
	}
	
	private void ReqStrengthenOk(HashObject result)
	{
		// Only stores the reply. It is applied later by UpdateHammerAnim, once the minimum
		// animation time has passed.
		protocolState = protocolStateResponseOk;
		protocolResult = result;
		DailyQuestHelper.CheckForgeGearProgress(result);
	}
	
	private void ReqStrengthenError(string msg, string errorCode)
	{
		_Global.Log("ReqStrengthenError.errorCode:" + errorCode + " and errorMsg:" + msg);
		protocolState = protocolStateResponseFail;
		//fail状态的字段不完整
		protocolResult = new HashObject(new Hashtable()
		{
			{"ok", false},
			{"errorCode", errorCode},
			{"errorMsg", msg}
		});
	}
	
	/********** 处理服务器回应 ************/
	private void OnResponseServer()
	{
		if(protocolState == protocolStateResponseOk)
		{
			// Gems are deducted only when the reply reports a positive cost. isWorldGem is true
			// when the reply has no "isWorldGem" field or its value equals false.
			int costGems = _Global.INT32(protocolResult["costGems"]);
			if(costGems > 0)
			{
				bool isWorldGem = (protocolResult["isWorldGem"] == null || object.Equals(protocolResult["isWorldGem"].Value, false));
				Payment.instance().SubtractGems(costGems, (bool)isWorldGem);
			}
			
			//-1表示不需要扣除道具
			if(null != protocolResult["costHammerCnt"])
			{
				int hammerItemId=_Global.INT32(protocolResult["hammerItemId"]);
				int costHammerCnt=_Global.INT32(protocolResult["costHammerCnt"]);
				if(costHammerCnt > 0)
					MyItems.instance().subtractItem(currHammerItemId, costHammerCnt);
			}
			
			//-1表示不需要扣除道具
			if(null != protocolResult["costItemCnt"])
			{
				int itemId=_Global.INT32(protocolResult["costItemId"]);
				int itemCount=_Global.INT32(protocolResult["costItemCnt"]);
				if(itemCount > 0)
					MyItems.instance().subtractItem(itemId, itemCount);
			}
			
			
			int oldLevel = data.SkillLevel;
			// The new level comes from the server. Assigning Data refreshes every panel and the
			// hammer list for that level.
			data.SkillLevel = _Global.INT32(protocolResult["currentLevel"]);
			Data = data;
			int iGrowVal=0;
			// An unchanged level counts as a failed upgrade. A toast shows the might value for the
			// next level and a fail sound plays. A changed level opens the success dialog with the
			// might value for the new level.
			if (oldLevel == data.SkillLevel)
			{	
				iGrowVal=KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetStrengthenMight(data.GDSID, data.SkillLevel + 1, false);
				
				string txt=Datas.getArString("Common.Might") + "+" + iGrowVal.ToString();
				this.ShowToastText(Datas.getArString("Gear.LvUpFailPopTitle") + " " + txt);
				
				SoundMgr.instance().PlayRelativeToGear("KBN_5_GearUp_Fail_v01");

			}
			else
			{
				iGrowVal = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearLevelUp>().GetStrengthenMight(data.GDSID, data.SkillLevel, true);
				succFailDialog.SetMight(iGrowVal);
				succFailDialog.SetSuccessOrFail(true);
			}
			GameMain.instance().seedUpdate(false);
		}
		else if(protocolState == protocolStateResponseFail)
		{
			this.ShowToastText(Datas.getArString("Gear.LvUpFailPopTitle"));
		}
		
		// Resets the request state and the selection so a new hammer can be used.
		protocolState = protocolStateNone;
		protocolResult = null;
		currHammerItemId = -1;
		
		if(null != selectHammerItem)
			selectHammerItem.Darken();
		selectHammerItem=null;
		
		StopSelectItemAnim();
	}
	
	/// <summary>
	/// Wraps an Action&lt;object&gt; as a Boo ICallable for SetOnClickDelegate. It forwards the
	/// first argument, or null when there are no arguments, and always returns null.
	/// </summary>
	private class StrengthenItemClickCallable : Boo.Lang.ICallable
	{
		private System.Action<object> handler;
		
		public StrengthenItemClickCallable(System.Action<object> handler)
		{
			this.handler = handler;
		}
		
		public object Call(object[] args)
		{
			handler((args != null && args.Length > 0) ? args[0] : null);
			return null;
		}
	}
	
#region SkillButton
	private void InitSkillButton()
	{
		skillButton.Init();
		skillButton.OnClick = new System.Action(OnSkillButtonClick);
		skillButton.mystyle.normal.background = TextureMgr.instance().LoadTexture (
			"icon_i", TextureType.DECORATION);
		skillButton.SetName("skillbutton");
		skillButton.SetZOrder(1000);
		// The touch area is 15 units larger on each side than the button. For example, a 40x40
		// button at (100,100) gets a 70x70 touch rect at (85,85).
		skillButton.TouchRect = new Rect(skillButton.rect.x - 15, skillButton.rect.y - 15, 
										 skillButton.rect.width + 30, skillButton.rect.height + 30);
		GestureManager.Instance().RegistTouchable(skillButton);
	}
	
	private void OnSkillButtonClick()
	{
		MenuMgr.getInstance().PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Strenthen, "trans_horiz");
	}
	
	private void UpdateSkillButton()
	{
		skillButton.Update();
	}
	
	private void DrawSkillButton()
	{
		skillButton.Draw();
	}
#endregion
	
#region Help

	private void InitHelp()
	{
		// tipHelp fades from alpha 0 to 1 once after OnSelect calls Begin. tipHelp2 has From and
		// To both at 1 and a Times of 0, and is visible from the start.
		tipHelp.Init();
		tipHelp.From = 0f;
		tipHelp.To = 1f;
		tipHelp.Times = 1;
		tipHelp.Accelerate = 0.19634955f;
		tipHelp.txt = Datas.getArString("Gear.HelpForge");
		tipHelp.alphaEnable = true;
		tipHelp.alpha = 0;
		
		tipHelp2.Init();
		tipHelp2.From = 1.0f;
		tipHelp2.To = 1.0f;
		tipHelp2.Times = 0;
		tipHelp2.Accelerate = 0.19634955f;
		tipHelp2.txt = Datas.getArString("Gear.UpgradeTip");
		tipHelp2.SetVisible(true);
	}
	
	private void UpdateHelp()
	{
		tipHelp.Update();
		tipHelp2.Update();
	}
	
	private void DrawHelp()
	{
		tipHelp.Draw();
		tipHelp2.Draw();
	}
#endregion
}

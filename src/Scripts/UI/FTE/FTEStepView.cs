/*
 * Builds one tutorial step from a StepVO and runs it. Init creates each element through
 * ElementFactory, sorts it into lists drawn below the mask, above it, or shown together as the
 * "next" group, and wires buttons, typing text, light and end view to callbacks. startFadeIn and
 * startFadeOut set the status, and FixedUpdate then steps the fade effects on etime until each
 * fade finishes. Results go out through @delegate.handleItemAction: button clicks, "next" from the
 * timer or a touch, "end", and the fade-end actions. Touch input is read only after fade-in has
 * ended.
 */
using UnityEngine;
using System;

[Serializable] 	//class
public class FTEStepView : UIElement
{
	protected StepVO stepVO;
	protected IEventHandler @delegate;
	
	protected UnityScript.Lang.Array belowMaskList;
	protected UnityScript.Lang.Array simpleUIList;
	
	protected UnityScript.Lang.Array nextGroupList;
	public FTEMask mask;
	/// <summary>
	/// 0 means no timer, 1 means the timer is armed, and 2 means it has fired, so time2Next is sent
	/// only once.
	/// </summary>
	protected int timeFlag;	//time2Next状态时间
	/// <summary>
	/// dtime counts from Init and drives the timed advance; etime restarts at each fade start and
	/// drives the fade effects.
	/// </summary>
	protected float dtime;
	protected float etime;
	
	/// <summary>
	/// FixedUpdate tests the literals 1 and 3, so they must stay equal to ST_FADEIN and ST_FADEOUT.
	/// </summary>
	protected int status;
	public static int ST_INITED = 0;
	public static int ST_FADEIN = 1;
	public static int ST_FADEIN_END = 2;
	public static int ST_FADEOUT = 3;
	public static int ST_FADEOUT_END = 4;
	
	protected FTEActionButton npcNextButton;
	protected FTEActionButton actionButton;
	protected TypingText typingText;
	protected NPCView npcView;
	protected FTELight light;
	protected FTEEndView fend;
	
	
	//=====效果初始化===
	public Effect fadeInEffect;
	public Effect fadeOutEffect;
	
	//性能
	protected int uframe;
	/// <summary>
	/// Holds a touch that began and has not moved or been cancelled, so only a still tap counts
	/// when it ends.
	/// </summary>
	protected bool m_bTouch;

	public override void Init( StepVO stepVO, IEventHandler @delegate)
	{
		this.stepVO = stepVO;
		this.@delegate = @delegate;
		mask = new FTEMask();
		// The mask is still built and drawn, but it fades in to alpha 0.
		if(stepVO.showMask==false) stepVO.maskAlpha = 0;
		mask.Sys_Constructor();
		
		belowMaskList = new UnityScript.Lang.Array();
		simpleUIList = new UnityScript.Lang.Array();
		nextGroupList = new UnityScript.Lang.Array();
		
		UIElement ui = null;
		ElementVO evo = null;
		
		bool hasTypeEffect = false;
		
		for (int i = 0; i < stepVO.uiElements.length; i++)
		{
			evo = (ElementVO)stepVO.uiElements[i];
			ui = ElementFactory.getInstance().creatElement( evo );
			
			if(ui==null){
				Debug.LogError("无效的元素 "+evo.type+"，这可能是一个未被定义的类型");
				continue;
			}
			
			if(mask!=null) mask.stepStr = ""+stepVO.curStep;
			switch( evo.type )
			{
				case FTEConstant.ElementType.ET_BlueNext:case FTEConstant.ElementType.ET_Button:
					ui.OnClick=@buttonHandler;
					if(evo.action==FTEConstant.Action.SkipToEnd) 
						if(GameMain.instance().isSkipFTE()) 
							ui.SetVisible(true);
					else ui.SetVisible(KBN.FTEMgr.isUserDidSecondFTE());
					//仅用于提示需要触发的按钮
					if(evo.action==FTEConstant.Action.Next) actionButton = (FTEActionButton)ui;
					if(evo.group=="npc") npcNextButton = (FTEActionButton)ui;
				break;case FTEConstant.ElementType.ET_TypingText:case FTEConstant.ElementType.ET_FloatText:
					((TypingText)(ui as TypingText)).typeEndFunc = new CallableDelegate(delegate(object[] args) { typeEndFunc(args[0] as TypingText); });
					hasTypeEffect = true;
					typingText = ui as TypingText;
				break;
				//隐藏对这些ui的统计
				case FTEConstant.ElementType.ET_Hand:
					
				break;case FTEConstant.ElementType.ET_Light:
					light = ui as FTELight;
				break;case FTEConstant.ElementType.ET_END:
					fend = ui as FTEEndView;
					fend.endedFunc = new CallableAction(endFTE);
				break;case FTEConstant.ElementType.ET_NpcView:
					npcView = ui as NPCView;
				break;default:
				break;
			}
			
			//非等待操作的引导UI
			if( ui !=typingText && ui !=npcNextButton)
			{
				// Direct elements are shown now and then join the next group, so the
				// setGroupUIVisible call below still decides whether they end up shown.
				if(evo.group=="direct"){
					ui.SetVisible(true);
					evo.group = "next";
				}
				if(evo.group=="next") nextGroupList.push(ui);
				// Each listed element goes into exactly one draw list: below the mask or above it.
				if(evo.belowMask) belowMaskList.push(ui);
				else simpleUIList.push(ui);
			}
		}
		
		if(light!=null && actionButton!=null)
			light.aroundRect(actionButton.rect,actionButton.RectGen);
			
		if(npcView!=null && typingText!=null){
			npcView.setTypingText(typingText);
			npcView.typeEndFunc = new CallableDelegate(delegate(object[] args) { typeEndFunc(args[0] as TypingText); });
		}
		
		// With a typing effect the group stays hidden until typeEndFunc shows it; otherwise
		// showNext decides now.
		setGroupUIVisible(!hasTypeEffect?stepVO.showNext:false);
			
		// A timed step skips the npc button wiring.
		if(stepVO.time2Next > 0)
			timeFlag = 1;
		else if(npcView!=null){
			if(npcNextButton!=null) npcView.setNextButton(npcNextButton);
			// With no Next button among the elements, the npc view's own next button is used,
			// sending Action.Next through buttonHandler.
			if(actionButton==null){
				actionButton = (FTEActionButton)npcView.nextButton;
				actionButton.clickParam = FTEConstant.Action.Next;
				actionButton.OnClick=@buttonHandler;
			}
		}
		
		fadeInEffect = stepVO.fadeInEffect;
		fadeOutEffect = stepVO.fadeOutEffect;
		if(fadeInEffect!=null) fadeInEffect.target = this;
		if(fadeOutEffect!=null) fadeOutEffect.target = this;
		
		status = ST_INITED;
		dtime = 0;
	}

	public override void setNextButton( object b)
	{
	}
	
	/// <summary>
	/// When showing the group it also refocuses the camera, and when the mask, light and npc view
	/// all exist and the action button is not the npc button, the mask starts to fade out.
	/// </summary>
	public override void setGroupUIVisible( bool b)
	{
		UIElement ui = null;
		foreach(UIElement ui2 in nextGroupList)
		{
            ui2.SetVisible(b);
			ui = ui2;
		}
		
		if(b) focusCameraRect();
		if(b&&mask!=null &&
			light!=null &&npcView!=null &&
			actionButton!=npcView.nextButton) mask.startFadeOut();
	}
	
	//聚焦UI操作区域
	protected override void focusCameraRect()
	{
		// Maps the slot's screen position into a 640x960 space with y counted from the top. For
		// example, a slot at (320, 480) on a 1280x1920 screen gives y = 1920 - 480 = 1440, then
		// armx 160 and army 720.
		float armx=0;float army=0;UnityEngine.Vector2 r=new UnityEngine.Vector2();
		UIElement ui = null;
		
		if(stepVO.focusCamera)
		if(KBN.FTEMgr.isPAD || RuntimePlatform.Android==Application.platform)
		{
			r = GameMain.instance().getSlotScreenPos(stepVO.focusSlotId);
			armx = r.x;
			army = (float)UnityEngine.Screen.height - r.y;
			
			armx = (float)armx/UnityEngine.Screen.width*640;
			army = (float)army/UnityEngine.Screen.height*960;
			foreach(UIElement ui2 in nextGroupList)
			{
				ui = ui2;
				ui.focusCamera(armx,army);
			}
		}
		
		// The light is placed around the action button again after the focus change.
		if(light!=null && actionButton!=null)
			light.aroundRect(actionButton.rect,actionButton.RectGen);
	}
	
	protected override void typeEndFunc(TypingText tt)
	{
		if(stepVO.showNext)
		setGroupUIVisible(true);
	}
	
	/*
	 * 响应交互UI的点击事件
	 */
	protected override void buttonHandler(object clickParam)
	{
		if(@delegate!=null) @delegate.handleItemAction((string)clickParam, typeof(StepVO));
	}
	
	protected override void endFTE()
	{
		if(@delegate!=null) @delegate.handleItemAction("end", typeof(StepVO));
	}
	
	protected override void time2Next()
	{
		if(@delegate!=null) @delegate.handleItemAction("next", typeof(StepVO));
	}
	
	protected override void touch2Next()
	{
		if(@delegate!=null) @delegate.handleItemAction("next", typeof(StepVO));
	}
	
	/// <summary>
	/// The mask is drawn after the below-mask elements, so it covers them, and before the content,
	/// which stays on top.
	/// </summary>
	public override int Draw()
	{
		if(!visible) return 0;
		
		//alpha测试
		Color oldC;
		oldC = UnityEngine.GUI.color;
		// GUI.color is saved and restored, so this tint affects only this step's drawing.
		if(alpha<1)  UnityEngine.GUI.color = new Color(1,1,1,alpha);
		UnityEngine.GUI.BeginGroup( rect );
		DrawBelowMask();
		DrawMask();
		DrawContent();
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.color = oldC;
		return 0;
	}
	
	public override void FixedUpdate()
	{
		dtime += Time.fixedDeltaTime;
		etime += Time.fixedDeltaTime;
		// time2Next is in seconds. With time2Next 3, the step sends "next" on the first fixed tick
		// where dtime reaches 3.
		if((timeFlag==1)&&dtime>=stepVO.time2Next)
		{
			timeFlag = 2;
			this.time2Next();
		}
		switch(status)
		{
			default:
				break;
			case 1:
				fadeInStep(etime,stepVO.fadeInTime);
				break;
			case 3:
				fadeOutStep(etime,stepVO.fadeOutTime);
				break;
		}
		
		// Only the simple list gets ticks; below-mask elements are drawn but never updated here.
		for(int i=0;i<simpleUIList.length;i++)
			(simpleUIList[i] as UIElement).FixedUpdate();
		if(mask!=null) mask.FixedUpdate();
	}
	
	public override void Update()
	{
		for(int i=0;i<simpleUIList.length;i++)
			(simpleUIList[i] as UIElement).Update();
		
		if( status == ST_FADEIN_END ) checkTouch();
	}
	
	protected override void DrawBelowMask()
	{
		if(belowMaskList==null) return;
		for(int i=0;i<belowMaskList.length;i++)
			(belowMaskList[i] as UIElement).Draw();
	}
	
	protected override void DrawContent()
	{
		if(simpleUIList==null) return;
		for(int i=0;i<simpleUIList.length;i++)
			(simpleUIList[i] as UIElement).Draw();
	}
	
	/// <summary>
	/// On iPhone and Android, a touch that begins and ends without moving or being cancelled
	/// counts, on the frame it ends. On other platforms, the frame the left mouse button goes down
	/// counts.
	/// </summary>
	protected override bool isTouched()
	{
		bool istr = false;
		if( Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android ){
			if( Input.touchCount > 0 ){
				Touch t1 = Input.touches[0];
				if(t1.phase == TouchPhase.Began) m_bTouch = true;
				else if(t1.phase == TouchPhase.Canceled) m_bTouch = false;
				else if(t1.phase == TouchPhase.Moved) m_bTouch = false;
				else if(t1.phase == TouchPhase.Ended){istr=m_bTouch;m_bTouch = false;}
			}
		}else if(Input.GetMouseButtonDown(0))istr = true;
		return istr;
	}
	
	protected override void checkTouch()
	{
		// A touch first completes typing that can be ended. Only otherwise does it advance the
		// step, so one tap cannot do both.
		if( (typingText!=null && typingText.canEndType )
			|| (stepVO!=null && stepVO.touchNext) )
		{
			if(!isTouched()) return;
			
			if(typingText!=null && typingText.canEndType) typingText.endTyping();
			else touch2Next();
		}
	}
	
	protected override void DrawMask()
	{
		if(mask==null) return;
		mask.Draw();
	}

	public override void hide()
	{
		// Replacing the list stops drawing and updating the content, while the mask fades away.
		simpleUIList = new UnityScript.Lang.Array();
		if(mask!=null) mask.startFadeOut();
	}
	
	public override void startFadeIn()
	{
		status = ST_FADEIN;
		etime = 0;
		if(mask!=null)
		mask.startFadeInToAlpha(stepVO.maskAlpha);
		// With a fadeInTime of 0, this first step meets cur >= total, so fade-in ends inside
		// startFadeIn.
		fadeInStep(0,stepVO.fadeInTime);
	}
	
	public override void startFadeOut()
	{
		// Calls made before fade-in has finished, or after fade-out has started, are ignored.
		if(status!=ST_FADEIN_END) return;
		status = ST_FADEOUT;
		etime = 0;
		fadeOutStep(0,stepVO.fadeOutTime);
	}
	
	protected override void fadeInStep(float cur ,float total)
	{
		if(fadeInEffect!=null)fadeInEffect.doEffect(cur, total);
		if(cur>=total) fadeInEnd();
	}
	
	protected override void fadeInEnd()
	{
		// The status guard means the FadeIn_End action and typing start happen once per fade-in.
		if(status!=ST_FADEIN) return;
		status = ST_FADEIN_END;
		@delegate.handleItemAction(FTEConstant.Action.FadeIn_End, this);
		if(typingText!=null) typingText.startTyping();
		if(fend!=null) fend.startPlay();
	}
	
	protected override void fadeOutStep(float cur ,float total)
	{
		if(fadeOutEffect!=null)fadeOutEffect.doEffect(cur, total);
		if(cur>=total) fadeOutEnd();
	}
	
	protected override void fadeOutEnd()
	{
		// The status guard means FadeOut_End is reported once.
		if(status!=ST_FADEOUT) return;
		status = ST_FADEOUT_END;
		@delegate.handleItemAction(FTEConstant.Action.FadeOut_End, this);
		
	}
	
}

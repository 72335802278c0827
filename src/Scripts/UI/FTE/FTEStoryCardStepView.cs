/*
 * Runs one story-card step: Init builds the step's elements from its StepVO, putting buttons and
 * decorations in simpleUIList and story text in belowMaskList. Update ticks them, advances the
 * fade and starts the fade-out once time2Next has passed. Any click before the fade-out goes to
 * the delegate, and SkipToEnd also clears endAction. When the fade-out ends, the delegate receives
 * endAction.
 */
using System;
using UnityEngine;

[Serializable] 	//class
public class FTEStoryCardStepView : FTEStepView
{
	protected SimpleTexture2D texture_bg1;	//底图
	protected EffectTexture2D texture_bg2;
	protected EffectTexture2D texture_bg3;	//底图
	
	
	protected FTEStoryText ftext_1;
	protected FTEStoryText ftext_2;
	
	/// <summary>
	/// Area read from the step's integer config; story text elements are positioned relative to its
	/// corner.
	/// </summary>
	protected Rect textRect;
	
	/// <summary>
	/// Sent to the delegate when the fade-out ends; set to Next in Init and cleared by SkipToEnd,
	/// which also stops the timed fade-out.
	/// </summary>
	protected string endAction;

	public override void Init( StepVO stepVO, IEventHandler @delegate)
	{
		this.stepVO = stepVO;
		this.@delegate = @delegate;
		alpha = 1;
		
		fadeOutEffect = stepVO.fadeOutEffect;
		fadeOutEffect.target = this;
		
		textRect.x = (float)((FTEBaseVO)stepVO).getInt("textRect.x");
		textRect.y = (float)((FTEBaseVO)stepVO).getInt("textRect.y");
		textRect.width = (float)((FTEBaseVO)stepVO).getInt("textRect.width");
		textRect.height = (float)((FTEBaseVO)stepVO).getInt("textRect.height");
		
		UIElement ui = null;
		ElementVO evo = null;
		
		belowMaskList = new UnityScript.Lang.Array();
		simpleUIList = new UnityScript.Lang.Array();
		nextGroupList = new UnityScript.Lang.Array();
		
		//获取剧情卡片文字
		FTEStoryText tUI = null;
		
		for (int i = 0; i < stepVO.uiElements.length; i++)
		{
			evo = (ElementVO)stepVO.uiElements[i];
			ui = ElementFactory.getInstance().creatElement( evo );
			if(ui==null){
				Debug.LogError("无效的元素 "+evo.type+"，这可能是一个未被定义的类型");
				continue;
			}
			SimpleButton btn = null;
			btn = ui as SimpleButton;
			if(btn!=null)
			{
				btn.OnClick=@buttonHandler;
				simpleUIList.push(ui);
				// The skip button shows when the game skips the sequence; otherwise it shows only
				// when isUserDidSecondFTE holds.
				if(object.Equals(btn.clickParam, FTEConstant.Action.SkipToEnd)) 
					if(GameMain.instance().isSkipFTE()) 
						ui.SetVisible(true);
					else ui.SetVisible(KBN.FTEMgr.isUserDidSecondFTE());
			}
			else
			switch( evo.type )
			{
				case FTEConstant.ElementType.ET_StoreText:	//剧情文本，打字机，半透明背景用装饰图来完成
					belowMaskList.push(ui);
					tUI = ui as FTEStoryText;
					// Story text starts typing as soon as it is built and is kept apart so Draw
					// can clip it to textRect.
					tUI.startEffect();
				break;case FTEConstant.ElementType.ET_EffectTexture: //由于是滤镜，需要做一个滑动开始
					(ui as EffectElement).startEffect();
					simpleUIList.push(ui);
				break;
				default:
					simpleUIList.push(ui);
				break;
			}
		}
		
		setGroupUIVisible(false);
		
		status = ST_INITED;
		
		// Arms the one-shot timer in Update; it becomes 2 once time2Next passes, so typeEndFunc
		// runs once.
		timeFlag = 1;
		endAction = FTEConstant.Action.Next;
	}
	
	protected virtual void typeEndFunc()
	{
		if(endAction!=null) startFadeOut();
	}
	
	public override void startFadeOut()
	{
		base.startFadeOut();
		
		// The global mask is requested only when the step advances with Next.
		@delegate.handleItemAction(FTEConstant.Action.Show_GlobalMask, (endAction==FTEConstant.Action.Next)?true:false);
	}
	
	/*
	 * 响应交互UI的点击事件
	 */
	protected override void buttonHandler(object clickParam)
	{
		// Clicks during or after the fade-out are ignored.
		if(status>=ST_FADEOUT) return;
		object cb = clickParam;
		if(object.Equals(cb, FTEConstant.Action.SkipToEnd)) endAction = null;
		
		if(@delegate!=null) @delegate.handleItemAction((string)clickParam, typeof(StepVO));
	}
	
	public override void Update()
	{
		UIElement ui;
		foreach(UIElement ui2 in simpleUIList)
		{
			ui = ui2;
			ui.Update();
		}
		foreach(UIElement ui2 in belowMaskList)
		{
			ui = ui2;
			ui.Update();
		}
		
		dtime += Time.deltaTime;
		etime += Time.deltaTime;
		switch(status)
		{
			default:
				break;
			case 1:
				fadeInStep(etime,stepVO.fadeInTime);
				break;
			case 3:
				// Status 1 runs the fade-in and 3 the fade-out, each timed by etime against the
				// step's durations.
				fix_fadeOutStep(etime,stepVO.fadeOutTime);
				break;
		}
		if((timeFlag==1)&&dtime>stepVO.time2Next)
		{
			timeFlag = 2;
			typeEndFunc();
		}
	}
	
	public override void FixedUpdate()
	{
		UIElement ui;
		foreach(UIElement ui2 in simpleUIList)
		{
			ui = ui2;
			ui.FixedUpdate();
		}
		foreach(UIElement ui2 in belowMaskList)
		{
			ui = ui2;
			ui.FixedUpdate();
		}
	}
	
	protected virtual void fix_fadeOutStep(float cur ,float total)
	{
		if(fadeOutEffect!=null)fadeOutEffect.doEffect(cur, total);
		if(cur>=total) fix_fadeOutEnd();
	}
	
	protected virtual void fix_fadeOutEnd()
	{
		if(status!=ST_FADEOUT) return;
		// Status leaves ST_FADEOUT before the delegate is told, so the end action is sent once.
		status = ST_FADEOUT_END;
		fadeOutEffect = null;
		stepVO.fadeOutTime = 0;
		@delegate.handleItemAction(endAction, typeof(StepVO));
	}
	
	public override int Draw()
	{
		//alpha测试
		Color oldC;
		oldC = UnityEngine.GUI.color;
		if(alpha<1)  UnityEngine.GUI.color = new Color(1,1,1,alpha);
		UnityEngine.GUI.BeginGroup( rect );
		
		for(int i=0;i<simpleUIList.length;i++)
			(simpleUIList[i] as UIElement).Draw();
		
		//由于可能对可能有些组件做了点击处理，需要绘制，但是又不能Touch到
		UIElement ui;
		foreach(UIElement ui2 in nextGroupList)
		{
			ui = ui2;
			ui.Draw();
		}
		
		// Story text is drawn last, on top, in a nested group so its positions are relative to
		// textRect.
		UnityEngine.GUI.BeginGroup(textRect);
		foreach(UIElement ui2 in belowMaskList)
		{
			ui = ui2;
			ui.Draw();
		}
		UnityEngine.GUI.EndGroup();
		
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.color = oldC;
		return 0;
	}
}

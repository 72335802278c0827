/*
 * Shows its whole text at once and, after delayTime, moves it from fy to ty over ftime seconds and
 * fades its alpha from fa to ta over atime seconds, ending once both have elapsed.
 */
using UnityEngine;
using System;

[Serializable]
public class FloatText : TypingText
{
	protected float fy;	//float postion
	protected float ty;
	protected float ftime;
	protected float fa;
	protected float ta;
	protected float atime;
	
	public override void Init(ElementVO evo)
	{
		base.Init();
		fy = evo.getFloat("fy");
		ty = evo.getFloat("ty");
		ftime = evo.getFloat("ftime");
		fa = evo.getFloat("fa");
		ta = evo.getFloat("ta");
		atime = evo.getFloat("atime");
		delayTime = evo.getFloat("delayTime");
	}
	
	public override void startTyping()
	{
		dtime = -delayTime;
		txt = wholeText;
		flag = 1;
		
		setAlphaPercent(0);
	}
	
	public override int Draw()
	{
		//alpha测试
		Color oldC;
		oldC = GUI.color;
		if(m_color.a<0.9999f)  GUI.color = m_color;
		
		base.Draw();
		
		GUI.color = oldC;
		return 0;
	}
	
	protected override void updateTxt()
	{
		// dtime starts at -delayTime, so the clamp in func_linear holds the start values during
		// the delay; for example, fy=100, ty=40, ftime=2 and dtime=0.5 give 100*0.75+40*0.25=85.
		setFloatPercent((float)(dtime/ftime));
		setAlphaPercent((float)(dtime/atime));
		
		if(dtime>=ftime && dtime>=atime){
			endTyping();
		}
	}
	
	protected override void setFloatPercent(float percent)
	{
		rect.y = func_linear(fy,ty,percent);
	}
	
	protected override void setAlphaPercent(float percent)
	{
		m_color.a = func_linear(fa,ta,percent);
	}
	
	public override bool canEndType
	{
		get { return flag==1; }
	}
	
	public override void endTyping()
	{
		// The flag check makes the snap to end values and the typeEndFunc call happen only once.
		if(flag==1){
			flag = 2;
			setFloatPercent(1);
			setAlphaPercent(1);
			if(typeEndFunc!=null) typeEndFunc.Call(new object[0]);
		}
	}
	
	protected override float func_linear(float fromV, float toV, float percent)
	{
		percent = (percent>=0)?percent:0;
		percent = (percent<=1)?percent:1;
		return fromV*(1-percent) + toV*percent;
		
	}
}

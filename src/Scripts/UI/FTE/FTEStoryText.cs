/*
 * Animates a label's alpha through keyframes: timeArr holds the times and alphaArr the alpha at
 * each. Update adds to dtime while flag is 1 and interpolates linearly between keys, stopping once
 * dtime passes the last time.
 */
using UnityEngine;
using System;

[Serializable]
public class FTEStoryText : SimpleLabel
{
	public int[] timeArr;	//时间点
	public int[] alphaArr;
	protected int flag;
	protected double dtime; //当前的时间
	protected int curIdx;		//当前时间下标
	protected float timeSum;
	
	public override void Init(ElementVO evo)
	{
		timeArr = (int[])evo.getValue("timeArr");
		alphaArr = (int[])evo.getValue("alphaArr");
	}
	
	public override void startEffect()
	{
		flag = 1;
		dtime = 0;
		curIdx = 0;
		alpha = alphaArr[0];
	}
	
	public override void endEffect()
	{
		flag = 2;
	}
	
	public override void Update()
	{
		if(flag==1){
			dtime += Time.deltaTime;
			calcStep();
		}
	}
	
	/// <summary>
	/// Moves curIdx past the keys already passed, then steps back one key to interpolate from it.
	/// With timeArr {0,2,4}, alphaArr {0,1,0} and dtime 3, curIdx reaches 2, steps back to 1, and
	/// alpha = 1 + (0-1)*1/2 = 0.5.
	/// </summary>
	protected override void calcStep()
	{
		while(flag==1){
			if(dtime>timeArr[curIdx]) curIdx ++;
			else break;
			if(curIdx>=timeArr.Length) endEffect();
		}
		if(flag==1 && curIdx>0){
			curIdx --;
			doStepEffect(curIdx,(float)(dtime-timeArr[curIdx]));
		}
	}
	
	protected override void doStepEffect(int eIdx, float stepTime)
	{
		float term = timeArr[eIdx+1]-timeArr[eIdx];
		alpha = alphaArr[eIdx] + ( (alphaArr[eIdx+1]-alphaArr[eIdx])*stepTime )/term;
	}
	
	public override int Draw()
	{
		//alpha测试
		Color oldC;
		oldC = GUI.color;
		// Tinting only below 1 leaves fully opaque labels with the unchanged GUI color.
		if(alpha<0.9999f)  GUI.color = new Color(1,1,1,alpha);
		
		base.Draw();
		
		GUI.color = oldC;
		return 0;
	}
}

/*
 * Drives a timed effect from Unity's fixed timestep. After startEffect, FixedUpdate accumulates
 * curTime, and once startTime has passed it sends the elapsed time to doEffect. doEffect turns
 * that time into a fraction of totalTime for the one-argument overload.
 */
using System;

[Serializable]
public class EffectElement : UIElement
{

	public float startTime;
	public float endTime;
	
	protected float totalTime;
	protected float curTime;
	
	protected int flag ;
	
	public EffectElement()
	{
	}
	
	public override void Init(object data)
	{
		flag = 0;
	}

	/// <summary>
	/// Restarts the clock: flag 1 means running, and the time counts from zero.
	/// </summary>
	public override void startEffect()
	{
		flag = 1;
		curTime = 0f;
	}
	
	public override void Update()
	{
	}
	
	public override void FixedUpdate()
	{
		if(flag == 1)
		{
			curTime += UnityEngine.Time.fixedDeltaTime;
			if(curTime >= startTime)
				doEffect(curTime - startTime, totalTime);
		}
	}

	public override void endEffect()
	{
		doEffect(totalTime, totalTime);
	}

	protected override void doEffect(float percent)
	{
	}
	
	/// <summary>
	/// Sets flag to 2 once ctime reaches totalTime, which stops FixedUpdate from advancing.
	/// </summary>
	protected override void doEffect(float ctime, float totalTime)
	{
		if(ctime >= totalTime)
			flag = 2;
		
		doEffect(ctime/totalTime);
	}
}

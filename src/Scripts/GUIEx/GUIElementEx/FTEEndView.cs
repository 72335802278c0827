/*
 * Fades a mask's alpha in two linear legs, from a1 to a2 and then from a2 to a3. The fade is
 * driven by fixed-timestep time after startPlay. When progress passes 1.05, it stops and calls
 * endedFunc.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class FTEEndView : FTEMask
{
	public ICallable endedFunc;
	public float	a1;
	public float	a2;
	public float	a3;
	public float	t12;
	public float	t23;
	
	protected float	p1;
	protected float	p2;
	protected double dtime;
	protected float	totalTime;
	
	public FTEEndView()
	{
	}

	/// <summary>
	/// Trace for t12=1 and t23=3: totalTime is 4, p1 is 0.25 and p2 is 0.75. totalTime is then
	/// reduced to 3 by the last step, so it is 3 when FixedUpdate divides by it.
	/// </summary>
	public override void Init(ElementVO evo)
	{
		base.Init();
		a1 = ((FTEBaseVO)evo).getFloat("a1");
		a2 = ((FTEBaseVO)evo).getFloat("a2");
		a3 = ((FTEBaseVO)evo).getFloat("a3");
		t12 = ((FTEBaseVO)evo).getFloat("t12");
		t23 = ((FTEBaseVO)evo).getFloat("t23");
		totalTime = t12+t23;
		// A non-positive total would make p1 undefined, so it falls back to 1.
		totalTime = (totalTime<=0)? 1:totalTime;
		p1 = t12/totalTime;
		p2 = 1-p1;
		if(totalTime > 1) totalTime -= 1;
	}

	public override void startPlay()
	{
		flag = 1;
		dtime = 0;
	}
	
	public override void FixedUpdate()
	{
		if(flag == 1)
		{
			dtime += Time.fixedDeltaTime;
			playPercent((float)(dtime/totalTime));
		}
	}

	public override int Draw()
	{
		return base.Draw();
	}

	/// <summary>
	/// Example with p1=0.25, p2=0.75 and percent 0.5: the second leg gets (0.5-0.25)/0.75 = 1/3, so
	/// alpha = a2 + (a3-a2)/3.
	/// </summary>
	protected override void playPercent(float percent)
	{
		if(percent <= p1)
		{
			alpha = func_linear(a1, a2, percent/p1);
		}
		else if(p2 > 0)
		{
			alpha = func_linear(a2, a3, (percent-p1)/p2);
		}
		
		// Setting flag to 2 stops FixedUpdate, so endedFunc is called once per play.
		if(percent >= 1.05f)
		{
			flag = 2;
			if(endedFunc != null)
				endedFunc.Call(new object[0]);
		}
	}

	public override void endPlay()
	{
		// Passing 1.1 goes past the 1.05 threshold, which finishes the fade and fires endedFunc
		// right away.
		playPercent(1.1f);
	}

	protected override float func_linear(float fromV, float toV, float percent)
	{
		return fromV*(1-percent) + toV*percent;
	}
}

/*
 * Eases a float from a start value toward an end value and hands each intermediate value to a
 * callback. StartAnim reuses the component or adds one, then calls PlayAnim, which resets the
 * timing and stores the callback. Each Update then closes a fraction of the remaining gap and
 * stops once the value is within 0.001 of the target.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AdvancedValueAnim : IAnimation 
{
	private float startVal;
	private float endVal;
	private float currTiming;
	private UIObject uiObject = null;
	
	private float currVal = 0;
	
	private float mulSpeed = 0;
	
	protected System.Action<float> OnUpdateDel;
	
	public AdvancedValueAnim():base()
	{
		mulSpeed = 4.0f;
	}
	
	
	public static AdvancedValueAnim StartAnim( UIObject obj,  float startVal,  float endVal, System.Action<float> updateDel, System.Action endDel  )
	{
		AdvancedValueAnim anim = obj.gameObject.GetComponent(typeof(AdvancedValueAnim)) as AdvancedValueAnim;
		if(null == anim)
			anim = obj.gameObject.AddComponent(typeof(AdvancedValueAnim)) as AdvancedValueAnim;
		
		anim.PlayAnim( startVal, endVal, updateDel, endDel );
		return anim;
	}
	
	public static object StopAnim( UIObject obj, bool destroy )
	{
		AdvancedValueAnim anim = obj.gameObject.GetComponent(typeof(AdvancedValueAnim)) as AdvancedValueAnim;
		if( null == anim)
			return null;
		
		anim.StopAnim( destroy );
		return null;
	}
	
	public override void PlayAnim(  float  startVal,  float  endVal, System.Action<float> updateDel,  System.Action endDel )
	{
		base.PlayAnim( false, endDel );
		this.startVal = startVal;
		this.endVal = endVal;
		currTiming = 0;
		isFinish = false;
		
		uiObject = this.gameObject.GetComponent(typeof(UIObject)) as UIObject;
		
		currVal = startVal;
		
		OnUpdateDel =  updateDel;
		
	}
	
	public override void StopAnim( bool destroy )
	{
		base.StopAnim( destroy );		
	}
	
	public override void Update()
	{
		if( isFinish )
			return;
		
		if( null == uiObject )
			return;
		

			// Each frame covers mulSpeed*deltaTime of what is left. At the default of 4 and 60
			// fps, going from 0 toward 100 reaches about 6.67 on the first frame. Lerp clamps that
			// fraction to 1, so a large fraction jumps straight to endVal.
			currVal = Mathf.Lerp( currVal, endVal, mulSpeed * Time.deltaTime );
		
		//done
		if( Mathf.Abs(currVal - endVal) < 0.001f )
		{
			StopAnim( true );
		}
		else
		{
			base.Update();
			
			if( null != OnUpdateDel )
			{
				OnUpdateDel( currVal );
			}
		}
		
		
	}
	
	public override float MulSpeed {
		get {
			return mulSpeed;
		}
		set {
			mulSpeed = value;
		}
	}
	

}

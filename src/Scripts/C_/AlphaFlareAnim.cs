/*
 * Pulses a UI object's alpha between 0 and upperLimit at a rate set by mulSpeed. PlayAnim turns on
 * alpha for the UIObject, and Update computes alpha from Mathf.PingPong on global Time.time, so
 * the phase follows game time, not the start of the animation. When not looping, it stops after
 * stayTime seconds. For example, with mulSpeed 1 and upperLimit 1, a Time.time of 1.5 gives alpha
 * 0.5.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AlphaFlareAnim : IAnimation 
{
	private float stayTime;
	private float currTiming;
	private UIObject uiObject = null;
	
	private float upperLimit = 1;
	private float mulSpeed = 0;
	
	public AlphaFlareAnim():base()
	{
		mulSpeed = 1;
		upperLimit = 1;
	}
	
	
	public static AlphaFlareAnim StartAnim( UIObject obj,  float stayTime, System.Action endDel  )
	{
		AlphaFlareAnim anim = obj.gameObject.GetComponent(typeof(AlphaFlareAnim)) as AlphaFlareAnim;
		if(null == anim)
			anim = obj.gameObject.AddComponent(typeof(AlphaFlareAnim)) as AlphaFlareAnim;
		anim.PlayAnim( stayTime, endDel );
		return anim;
	}
	
	public static object StopAnim( UIObject obj, bool destroy )
	{
		AlphaFlareAnim anim = obj.gameObject.GetComponent(typeof(AlphaFlareAnim)) as AlphaFlareAnim;
		if( null == anim)
			return null;
		
		anim.StopAnim( destroy );
		return null;
	}
	
	public override void PlayAnim(  float  stayTime,  System.Action endDel )
	{
		// A negative stayTime would meet the timed check in Update on the first frame, so that
		// case passes true to the base PlayAnim instead.
		if(stayTime < 0){
			base.PlayAnim( true, endDel );	 
		}
		else{
			base.PlayAnim( false, endDel );	 		
		}
		this.stayTime = stayTime;
		currTiming = 0;
		isFinish = false;
		
		// Unlike Update, this step has no null check, so the GameObject must carry a UIObject.
		uiObject = this.gameObject.GetComponent(typeof(UIObject)) as UIObject;
		uiObject.alphaEnable = true;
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
		
		base.Update();
		uiObject.alpha = Mathf.PingPong(mulSpeed * Time.time, upperLimit);
		
		currTiming += Time.deltaTime;
		if(isLoop == false && currTiming >= stayTime){
			currTiming = 0;
			this.StopAnim(true);
		}
	}
	
	
	public override object UpperLimit {
		set {
			// Convert.ToSingle accepts numbers and numeric strings and throws on values it cannot
			// convert.
			upperLimit = Convert.ToSingle(value);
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

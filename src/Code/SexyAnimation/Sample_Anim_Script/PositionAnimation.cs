/*
 * Moves a UI object's rect in a straight line from a start point to an end point at a fixed speed,
 * one step per frame. StartAnim reuses the component on the object's GameObject or adds one, then
 * calls PlayAnim, which stores the endpoints, finds the UIObject and derives a velocity for each
 * axis in CalcRealSpeed. Update advances currPos by that velocity times the frame time until the
 * end point is reached or passed, then snaps to it. It then restarts from startPos when looping,
 * or stops. While isCenter is set, currPos is treated as the centre of the rect rather than its
 * corner.
 */
using System;
using UnityEngine;

[System.Serializable]

public class PositionAnimation : IAnimation 
{
	
	private Vector2 startPos = Vector2.zero;
	private Vector2 endPos = Vector2.zero;
	private Vector2 currPos = Vector2.zero;
	
	private float moveSpeed = 200;	
	
	private UIObject uiObject = null;
	
	
	private bool isCenter = true;
	
	private Vector2 realSpeed;
	
	public PositionAnimation():base()
	{
		startPos = Vector2.zero;
		endPos = Vector2.zero;
		currPos = Vector2.zero;
		
		moveSpeed = 200;	
		
		isCenter = true;
	}
	
	
	public static PositionAnimation StartAnim( UIObject obj,  Vector2 startPos,  Vector2 endPos, System.Action endDel  )
	{
		PositionAnimation anim = obj.gameObject.GetComponent(typeof(PositionAnimation)) as PositionAnimation;
		if(null == anim)
			anim = obj.gameObject.AddComponent(typeof(PositionAnimation)) as PositionAnimation;
		
		anim.PlayAnim( startPos, endPos, endDel );
		return anim;
	}
	
	public static object StopAnim( UIObject obj, bool destroy )
	{
		PositionAnimation anim = obj.gameObject.GetComponent(typeof(PositionAnimation)) as PositionAnimation;
		if( null == anim)
			return null;
		
		anim.StopAnim( destroy );
		return null;
	}
	
	public override void PlayAnim( Vector2 startPos,  Vector2 endPos,  System.Action endDel )
	{
		base.PlayAnim( true, endDel );
		this.startPos = startPos;
		this.endPos = endPos;
		uiObject = this.gameObject.GetComponent(typeof(UIObject)) as UIObject;
		currPos = startPos;
		
		CalcRealSpeed();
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
		bool isDone = false;
		// When x moves, only x is tested because both axes arrive together. When x is fixed, y
		// decides. A zero-length move has a zero velocity and currPos already equal to endPos, so
		// it finishes on the first frame.
		if( (realSpeed.x > 0 && currPos.x >= endPos.x)
			|| ( realSpeed.x < 0 && currPos.x <= endPos.x )
			|| ( realSpeed.x == 0 && ((realSpeed.y >= 0 && currPos.y >= endPos.y) || (realSpeed.y <= 0 && currPos.y <= endPos.y)) ) )
		{
			currPos.x = endPos.x;
			currPos.y = endPos.y;
			isDone = true;
		}
		else
		{
			currPos.x = currPos.x + realSpeed.x * Time.deltaTime;
			currPos.y = currPos.y + realSpeed.y * Time.deltaTime;		
		}
		
		uiObject.rect.x = currPos.x;
		uiObject.rect.y = currPos.y;
		
		// Shifting by half the size makes currPos the rect's centre.
		if( isCenter)
		{	
			uiObject.rect.x -= 0.5f*uiObject.rect.width;
			uiObject.rect.y -= 0.5f*uiObject.rect.height;			
		}
		
		
		if(isDone)
		{
			
			if( isLoop )
				currPos = startPos;
			else
				this.StopAnim(true);
		}
	}
	
	
	/// <summary>
	/// The axis with the longer distance sets the travel time, and both axes are scaled to arrive
	/// at that time. For example, start (0,0), end (400,100) and speed 200 give times 2 and 0.5, so
	/// t_time is 2 and realSpeed is (200,50).
	/// </summary>
	private void CalcRealSpeed()
	{
		var diff_xdis = Mathf.Abs(endPos.x - startPos.x);
		var diff_ydis = Mathf.Abs(endPos.y - startPos.y);

		var diff_xspeed = (diff_xdis / moveSpeed);
		var diff_yspeed = (diff_ydis / moveSpeed);

		var t_time = (diff_xspeed<diff_yspeed)?diff_yspeed:diff_xspeed; 
		if( !(t_time > 0) )
		{
			realSpeed = Vector2.zero;
			return;
		}

		realSpeed.x = (endPos.x - startPos.x) / t_time; 
			
		realSpeed.y = (endPos.y - startPos.y) / t_time; 
	}
	

	public override float MoveSpeed {
		get {
			return moveSpeed;
		}
		set {
			moveSpeed = value;
			
			// Before PlayAnim has found a UIObject, the new speed takes effect at the next
			// PlayAnim.
			if( null!= uiObject)
				CalcRealSpeed();
		}
	}
}

/*
 * Grows a UI object's rect from zero size back to its original size over a set duration, keeping
 * it centred on its original centre. PlayAnim saves the original rect and its centre, derives a
 * growth rate for each axis as size divided by duration, and collapses the rect to zero. Update
 * grows one or both axes each frame according to ExtendStyle and re-centres the rect. Once both
 * axes reach their original size, it restores the saved rect and calls OnFinish.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BothwayExtendAnim : IAnimation 
{	
	private ExtendStyle style = ExtendStyle.UpDown;
	
	private float duration;
	private UIObject uiObject = null;
	private Vector2 moveSpeed = Vector2.zero;
	
	private Rect origRect;
	
	
	
	private Vector2 centerPos = Vector2.zero;
	
	public BothwayExtendAnim():base()
	{
		style = ExtendStyle.UpDown;
		moveSpeed = Vector2.zero;
				
		centerPos = Vector2.zero;
	}
	
	
	public static BothwayExtendAnim StartAnim( UIObject obj,  ExtendStyle style, float duration, System.Action endDel  )
	{
		BothwayExtendAnim anim = obj.gameObject.GetComponent(typeof(BothwayExtendAnim)) as BothwayExtendAnim;
		if(null == anim)
			anim = obj.gameObject.AddComponent(typeof(BothwayExtendAnim)) as BothwayExtendAnim;
		anim.PlayAnim( style, duration, endDel );
		return anim;
	}
	
	public static object StopAnim( UIObject obj, bool destroy )
	{
		BothwayExtendAnim anim = obj.gameObject.GetComponent(typeof(BothwayExtendAnim)) as BothwayExtendAnim;
		if( null == anim)
			return null;
		
		anim.StopAnim( destroy );
		return null;
	}
	
	public override void PlayAnim( ExtendStyle style,  float duration,  System.Action endDel )
	{
		base.PlayAnim( false, endDel );
		this.style = style;
		this.duration = duration;
		
		uiObject = this.gameObject.GetComponent(typeof(UIObject)) as UIObject;
		
		// The rect is saved here before it is zeroed below, because it is both the target size and
		// the final value restored at the end.
		origRect = new Rect( uiObject.rect );
		
		centerPos = origRect.center;
		
		// For example, a width of 300 over 0.5 seconds grows at 600 per second.
		moveSpeed.x = origRect.width / duration;
		moveSpeed.y = origRect.height / duration;
		
		uiObject.rect.width = 0;
		uiObject.rect.height = 0;
		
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
		
		switch(style)
		{
		case ExtendStyle.UpDown: 
			// UpDown restores the full width at once and grows only the height. LeftRight does the
			// reverse.
			uiObject.rect.width = origRect.width;
			uiObject.rect.height += (Time.deltaTime*moveSpeed.y);

			break;
		case ExtendStyle.LeftRight:
			uiObject.rect.width += (Time.deltaTime*moveSpeed.x);
			uiObject.rect.height = origRect.height;

			break;
		case ExtendStyle.FourWay:
			uiObject.rect.width += (Time.deltaTime*moveSpeed.x);
			uiObject.rect.height += (Time.deltaTime*moveSpeed.y);

			break;
		}
		
		// Both axes must be full. In the single-axis styles, the fixed axis already is.
		if( uiObject.rect.width >= origRect.width 
			&& uiObject.rect.height >= origRect.height ) 
		{
			// Restoring the saved rect drops any overshoot from the last frame's step.
			uiObject.rect = origRect;
			base.OnFinish();
		}
		
		//backup center position
		else
		{
			// Each partial size is placed so that its centre stays at the original centre.
			uiObject.rect.x = centerPos.x - 0.5f*uiObject.rect.width;
			uiObject.rect.y = centerPos.y - 0.5f*uiObject.rect.height;
		}
	}
	
	
	[System.Serializable]
    public enum ExtendStyle {UpDown, LeftRight, FourWay};
}

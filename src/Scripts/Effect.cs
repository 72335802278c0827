/*
 * Builds timed UI effects from a Hashtable config. createEffect picks a subclass by the "type" key
 * and runs Init, which merges the data into this object. The caller then assigns target and calls
 * doEffect(cur, total), which clamps progress into 0..1 and hands it to the subclass's
 * doEffect(percent).
 */
using System.Collections;
using Boo.Lang.Runtime;

public class Effect : FTEBaseVO
{
	static public string WIPEX = "wipex";
	static public string WIPEY = "wipey";
	static public string FADEOUT = "fadeout";
	static public string DEALY = "delay";

	static public Effect createEffect( object data )
	{
		Effect result = null;
		// Data that Boo's runtime treats as false yields null. An unmatched type also yields null
		// and skips Init.
		if( RuntimeServices.ToBool( data ) )
		{
			object type =  (data as Hashtable)[ "type" ];
			if( RuntimeServices.EqualityOperator( type, WIPEX ) )
			{
				result = new WipeX();
			}
			else if( RuntimeServices.EqualityOperator( type, WIPEY ) )
			{
				result = new WipeY();
			}
			else if( RuntimeServices.EqualityOperator( type, FADEOUT ) )
			{
				result = new FadeOutEffect();
			}
			else if( RuntimeServices.EqualityOperator( type, DEALY ) )
			{
				result = new DelayEffect();
			}
			else
			{
				result = null;
			}
			if( result != null )
			{
				result.Init( data );
			}
		}
		return result;
	}

	public virtual void Init( object data )
	{
		mergeDataFrom( data );
	}

	protected UIElement _target;
	public virtual UIElement target
	{
		get{ return _target; }
		set{ _target = value; }
	}
	public virtual void doEffect( float cur , float total )
	{
		float percent = 1;
		// A zero total counts as finished, so percent stays 1. For example, cur 3 with total 2
		// gives 1.5, which is clamped to 1, and cur -1 gives 0.
		if( total != 0 )
			percent = (cur/total) ;
		percent = ( percent >= 1 )?1:percent;
		percent = ( percent <= 0 )?0:percent;
		doEffect( percent );
	}
	public virtual void doEffect( float percent  )
	{
	}
	protected virtual float func_linear( float fx , float tx , float percent )
	{
		// Linear blend: fx 0, tx 100 and percent 0.25 give 25.
		return fx * ( 1 - percent) + tx * percent;
	}
}

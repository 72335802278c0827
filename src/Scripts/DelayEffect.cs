/// <summary>
/// Hides its target while progress is below 0.99 and shows it from 0.99 onward.
/// </summary>
public class DelayEffect : Effect
{
	public DelayEffect()
	{
	}
	
	public override void Init( object data )
	{
		base.Init( data );
	}
	
	public override void doEffect( float percent )
	{
		if( percent < 0.99f )
			target.SetVisible( false );
		else 
			target.SetVisible( true );
	}
}

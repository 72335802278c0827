/// <summary>
/// Slides the target's rect.y linearly from fromY to toY; 0 to 100 at 0.5 gives 50.
/// </summary>
public class WipeY : Effect
{
	protected int fromY;
	protected int toY;
	public WipeY()
	{
	}	
	public override void Init( object data )
	{
		base.Init( data );
		fromY = getInt( "fromY" );
		toY = getInt( "toY" );
	}
	public override void doEffect( float percent )
	{
		target.rect.y = func_linear( fromY , toY , percent );
	}
}

/// <summary>
/// Slides the target's rect.x linearly from fromX to toX; 0 to 100 at 0.5 gives 50.
/// </summary>
public class WipeX : Effect
{
	protected int fromX;
	protected int toX;
	public WipeX()
	{
	}
	public override void Init( object data )
	{
		base.Init( data );
		fromX = getInt( "fromX" );
		toX = getInt( "toX" );
	}
	public override void doEffect( float percent )
	{
		target.rect.x = func_linear( fromX , toX , percent );
	}
}

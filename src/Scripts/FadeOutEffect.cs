/// <summary>
/// Sets its target's alpha linearly from fa to ta by progress, e.g. fa 1 and ta 0 at 0.25 give
/// 0.75.
/// </summary>
public class FadeOutEffect : Effect
{
	protected float fa;
	protected float ta;
	protected float time;
	public FadeOutEffect()
	{
		fa = 1;
		time = 1;
	}

	public override void Init( object data )
	{
		base.Init( data );
		fa = getFloat( "fa" );
		ta = getFloat( "ta" );
		time = getFloat( "time" );
	}

	public override void doEffect( float percent )
	{
		target.alpha = func_linear( fa , ta , percent );
	}
}

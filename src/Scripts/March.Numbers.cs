// The march status and type numbers that MarchVO reads as March.X (values from March.getMarchStatusString,
// the marchType tests in March.cs and the statuses the code sets).
public partial class March
{
	// marchStatus
	public const int Marching = 1;
	public const int Garrisoned = 2;
	public const int JoinedRally = 6;
	public const int Retreat = 7;
	public const int AttackReturning = 8;
	public const int MarchAdjust = 10;
	public const int AClanGuild = 11;
	public const int WerewolfWaiting = 22;

	// marchType
	public const int MarchTypeTranport = 1;
	public const int MarchTypeReinforce = 2;
	public const int MarchTypeMCAttack = 4;
	public const int MarchTypeReassign = 5;
	public const int MarchTypeSurvey = 9;
	public const int DeployType = 11;
	public const int ResourceLvUp = 20;
	public const int MarchTypeRally = 21;
	public const int ResourceAidLvUp = 23;
	public const int MarchTypeBossAttack = 101;

	// The marches a filter picks, the filter a plain function (callers written in C#).
	public virtual UnityScript.Lang.Array getMarchListByFilter(System.Func<object, bool> func)
	{
		// Wraps the delegate so the ICallable overload does the filtering. The filter gets each
		// march from marchHash as an object.
		return getMarchListByFilter(new FuncFilter(func));
	}

	private class FuncFilter : Boo.Lang.ICallable
	{
		private System.Func<object, bool> func;

		public FuncFilter(System.Func<object, bool> func)
		{
			this.func = func;
		}

		public object Call(object[] args)
		{
			// Passes the first argument, or null when no arguments were given.
			return func(args != null && args.Length > 0 ? args[0] : null);
		}
	}
}

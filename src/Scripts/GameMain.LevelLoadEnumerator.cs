using System.Collections;

// The state machine of GameMain.LevelLoadRoutine (src/Assets/GameMain.cs declares its fields): it runs
// the level-loaded steps of GameMain.level_load_complete for the level and its controller.
public partial class GameMain
{
	internal sealed partial class LevelLoadRoutine
	{
		internal sealed partial class LevelLoadEnumerator
		{
			private IEnumerator steps;

			public override bool MoveNext()
			{
				if (steps == null)
				{
					steps = owner.level_load_complete(level, controller);
				}
				if (steps.MoveNext())
				{
					return Yield(1, steps.Current);
				}
				return false;
			}
		}
	}
}

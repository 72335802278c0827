namespace KBN
{
	// A step of the hero exploration screen: HeroExplore.ChangeStatus leaves the current step and
	// enters the next; while it is current, the screen updates and draws it.
	public abstract class HeroExploreStatus
	{
		public abstract HeroExploreStatusType GetStatusType();

		public abstract void Init();

		public abstract void Enter();

		public abstract void Update();

		public abstract void Leave();

		public abstract void Draw();
	}
}

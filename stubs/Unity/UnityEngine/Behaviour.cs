// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled/disabled;
// switching it calls OnEnable/OnDisable as Unity does.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool selfEnabled = true;

		public bool enabled
		{
			get { return selfEnabled; }
			set
			{
				if (selfEnabled == value)
					return;
				selfEnabled = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return selfEnabled && owner != null && owner.activeInHierarchy; }
		}
	}
}

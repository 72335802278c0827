using System;

namespace KBN
{
	// The main chrome of the alliance-versus-alliance map: the main chrome showing the AvA world.
	[Serializable]
	public class AvaMainChrome : MainChrom
	{
		public override void Init()
		{
			base.Init();
			SetView(SceneLev.AvaWorld);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			SetView(SceneLev.AvaWorld);
		}
	}
}

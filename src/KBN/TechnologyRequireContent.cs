using System;

namespace KBN
{
	// The requirement table of the technology upgrade screen (TechnologyUpgrate): the research's
	// requirements and unlock conditions, laid out and checked as RequireContent does.
	[Serializable]
	public class TechnologyRequireContent : RequireContent
	{
	}
}

namespace KBN
{
	// What an alliance member asks help with (alliance help list, m_marchType).
	public enum marchTypesEnum
	{
		MT_BUILD_ACCELERATE = 1,
		MT_RESEARCH_ACCELERATE = 2,
		MT_ARMY_GATHER_TROOPS = 3,
		MT_ARMY_DESTROY_ORCHESTRA = 4,
		MT_ARMY_DESTORY_GATE = 5
	}
}

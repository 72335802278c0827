// Stand-in for UnityEngine.SystemLanguage (Unity engine).
namespace UnityEngine
{
	/// <summary>
	/// Names fewer languages than Unity's enum.
	/// </summary>
	public enum SystemLanguage
	{
		Arabic = 1,
		Chinese = 6,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Unknown = 42
	}
}

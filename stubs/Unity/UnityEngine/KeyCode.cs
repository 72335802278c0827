// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game asks about.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		KeypadEnter = 271
	}
}

// Stand-in for UnityEngine.Font (Unity engine): a named font asset.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}
}

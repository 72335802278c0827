// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary asset. Placeholders are empty.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string content = "";
		internal byte[] data;

		public string text
		{
			get { return data != null ? Encoding.UTF8.GetString(data) : content; }
		}

		public byte[] bytes
		{
			get { return data != null ? data : Encoding.UTF8.GetBytes(content); }
		}
	}
}

// Stand-in for UnityEngine.Texture (Unity engine): an image's size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int texWidth;
		internal int texHeight;

		public virtual int width
		{
			get { return texWidth; }
			set { texWidth = value; }
		}

		public virtual int height
		{
			get { return texHeight; }
			set { texHeight = value; }
		}

		public TextureWrapMode wrapMode;
	}
}

// Stand-in for UnityEngine.Texture2D (Unity engine): a blank placeholder image with a size;
// pixels set by the game are kept, LoadImage reads the size of PNG data.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		static Texture2D white;
		Dictionary<int, Color> pixels;

		public static Texture2D whiteTexture
		{
			get
			{
				if (white == null)
				{
					white = new Texture2D(4, 4);
					white.name = "whiteTexture";
				}
				return white;
			}
		}

		public Texture2D(int width, int height)
		{
			texWidth = width;
			texHeight = height;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels == null)
				pixels = new Dictionary<int, Color>();
			pixels[y * texWidth + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			Color c;
			if (pixels != null && pixels.TryGetValue(y * texWidth + x, out c))
				return c;
			return Color.clear;
		}

		public void Apply()
		{
		}

		// Reads screen pixels into the texture: nothing is rendered here, so the screen is blank
		// and the texture keeps no pixels of it.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			pixels = null;
		}

		public bool LoadImage(byte[] data)
		{
			// PNG: 8-byte signature, then the IHDR chunk with big-endian width and height.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 0x50)
				return false;
			texWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			texHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}
}

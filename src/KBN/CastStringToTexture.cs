using System.Globalization;
using UnityEngine;

namespace KBN
{
	// Reads values that prefabs and layout data hold as text.
	public static class CastStringToTexture
	{
		// "x,y,width,height" (spaces, brackets and "(x, y, w, h)" allowed) -> the Rect; missing
		// or unreadable numbers read as 0.
		public static Rect CastToRect(string text)
		{
			float[] v = new float[4];
			if (!string.IsNullOrEmpty(text))
			{
				string[] parts = text.Trim('(', ')', '[', ']', '{', '}', ' ').Split(new char[] { ',', ';', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < parts.Length && i < 4; i++)
				{
					float f;
					if (float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					{
						v[i] = f;
					}
				}
			}
			return new Rect(v[0], v[1], v[2], v[3]);
		}
	}
}

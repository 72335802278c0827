/*
 * Loads the banner and symbol textures whenever Data is set, and Draw paints them tinted by colour
 * index. The symbol is inset into the banner, and GUI.color is put back after drawing.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Draws an alliance emblem: the banner with the symbol on it, in their colours.
	[Serializable]
	public class AllianceEmblem : UIObject
	{
		[NonSerialized] private AllianceEmblemData data;
		[NonSerialized] private Texture2D bannerTex;
		[NonSerialized] private Texture2D symbolTex;

		public AllianceEmblemData Data
		{
			get { return data; }
			set
			{
				data = value;
				// Textures are cleared first, so null or empty data leaves nothing of the previous
				// emblem to draw.
				bannerTex = null;
				symbolTex = null;
				if (data != null && !data.IsEmpty)
				{
					bannerTex = TextureMgr.instance().LoadTexture("emblem_banner_" + data.banner, TextureType.DECORATION);
					symbolTex = TextureMgr.instance().LoadTexture("emblem_symbol_" + data.symbol, TextureType.DECORATION);
				}
			}
		}

		private static Color ColorOf(int index)
		{
			switch (index)
			{
				case 1: return Color.red;
				case 2: return Color.blue;
				case 3: return Color.green;
				case 4: return Color.yellow;
				case 5: return Color.black;
				// Any index outside 1 to 5, including 0, draws untinted.
				default: return Color.white;
			}
		}

		public override int Draw()
		{
			if (!visible || data == null || data.IsEmpty)
				return -1;
			Color old = GUI.color;
			if (bannerTex != null)
			{
				GUI.color = ColorOf(data.bannerColor);
				GUI.DrawTexture(rect, bannerTex);
			}
			if (symbolTex != null)
			{
				GUI.color = ColorOf(data.symbolColor);
				// The symbol takes the middle 60% of the rect: a 100×100 rect at (0,0) puts it at
				// (20,20), sized 60×60.
				GUI.DrawTexture(new Rect(rect.x + rect.width * 0.2f, rect.y + rect.height * 0.2f, rect.width * 0.6f, rect.height * 0.6f), symbolTex);
			}
			// Restoring the colour keeps later GUI drawing from being tinted.
			GUI.color = old;
			return -1;
		}
	}
}

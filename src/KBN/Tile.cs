/*
 * A Tile pairs a sprite with a tile name; setting the name fetches the tile's TileProp and sizes
 * rect to its logic size, and Draw paints that region of the sprite's texture tinted by color.
 */
using UnityEngine;

namespace KBN
{
	// One named image of a TileSprite, drawn into its rect (or a rect given).
	public class Tile
	{
		public TileSprite sprite;
		public Rect rect;
		public TileProp prop;
		public Color color = Color.white;

		private string m_name;

		public Tile(TileSprite sprite, string name)
		{
			this.sprite = sprite;
			this.name = name;
		}

		public string name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
				// With no sprite or an unknown name, prop becomes null and rect keeps its previous
				// size.
				prop = sprite == null ? null : sprite.GetProp(value);
				if (prop != null)
				{
					rect.width = prop.LogicRect.width;
					rect.height = prop.LogicRect.height;
				}
			}
		}

		public bool IsValid
		{
			get
			{
				return prop != null && GetTexture() != null;
			}
		}

		public Texture2D GetTexture()
		{
			return sprite == null ? null : sprite.GetTexture(m_name);
		}

		public void Draw()
		{
			Draw(rect, false);
		}

		public void Draw(bool byGraphics)
		{
			Draw(rect, byGraphics);
		}

		public void Draw(Rect dest)
		{
			Draw(dest, false);
		}

		public void Draw(Rect dest, bool byGraphics)
		{
			Texture2D tex = GetTexture();
			if (tex == null)
			{
				return;
			}
			Color old = GUI.color;
			// Multiplying into the current GUI.color combines the tile's tint with any tint
			// already in effect; restoring it afterwards keeps later GUI drawing untouched.
			GUI.color = new Color(old.r * color.r, old.g * color.g, old.b * color.b, old.a * color.a);
			GUI.DrawTextureWithTexCoords(dest, tex, sprite.GetTexCoords(m_name));
			GUI.color = old;
		}
	}
}

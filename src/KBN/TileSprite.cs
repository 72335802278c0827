using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A set of named tiles. A folder sprite finds each tile as the texture of that name in its
	// Resources folder; an atlas sprite (CreateSprite) reads its tiles from an atlas text:
	// one line a tile, "name,imageIndex,x,y,width,height".
	public class TileSprite : AtlasGroup
	{
		public Texture2D[] SourceImages;

		private string folder;
		private Dictionary<string, TileProp> props = new Dictionary<string, TileProp>();
		private Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

		public TileSprite(string folder)
		{
			this.folder = folder;
		}

		public static TileSprite CreateSprite(TextAsset atlas)
		{
			TileSprite spt = new TileSprite(null);
			if (atlas == null)
			{
				return spt;
			}
			Texture2D image = Resources.Load("Textures/UI/atlas/" + atlas.name, typeof(Texture2D)) as Texture2D;
			spt.SourceImages = new Texture2D[] { image };
			string[] lines = atlas.text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string[] f = lines[i].Trim().Split(',');
				if (f.Length < 6)
				{
					continue;
				}
				TileProp p = new TileProp();
				p.name = f[0].Trim();
				p.imageIndex = Convert.ToInt32(f[1]);
				p.SourceRect = new Rect(Convert.ToSingle(f[2]), Convert.ToSingle(f[3]), Convert.ToSingle(f[4]), Convert.ToSingle(f[5]));
				p.LogicRect = new Rect(0, 0, p.SourceRect.width, p.SourceRect.height);
				if (image != null && image.width > 0 && image.height > 0)
				{
					p.uvRect = new Rect(p.SourceRect.x / image.width, 1.0f - (p.SourceRect.y + p.SourceRect.height) / image.height, p.SourceRect.width / image.width, p.SourceRect.height / image.height);
				}
				spt.props[p.name] = p;
			}
			return spt;
		}

		public static Tile CreateTile(Texture2D texture, string name)
		{
			TileSprite spt = new TileSprite(null);
			spt.SourceImages = new Texture2D[] { texture };
			TileProp p = new TileProp();
			p.name = name;
			p.imageIndex = 0;
			if (texture != null)
			{
				p.SourceRect = new Rect(0, 0, texture.width, texture.height);
				p.LogicRect = new Rect(0, 0, texture.width, texture.height);
			}
			spt.props[name] = p;
			return new Tile(spt, name);
		}

		public TileProp GetProp(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			TileProp p;
			if (props.TryGetValue(name, out p))
			{
				return p;
			}
			if (folder == null)
			{
				return null;
			}
			Texture2D tex = GetTexture(name);
			if (tex == null)
			{
				return null;
			}
			p = new TileProp();
			p.name = name;
			p.imageIndex = -1;
			p.SourceRect = new Rect(0, 0, tex.width, tex.height);
			p.LogicRect = new Rect(0, 0, tex.width, tex.height);
			props[name] = p;
			return p;
		}

		// The texture that holds the tile: its own file in a folder sprite, else the atlas image.
		public Texture2D GetTexture(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (folder == null)
			{
				TileProp p;
				if (props.TryGetValue(name, out p) && SourceImages != null && p.imageIndex >= 0 && p.imageIndex < SourceImages.Length)
				{
					return SourceImages[p.imageIndex];
				}
				return null;
			}
			Texture2D tex;
			if (cache.TryGetValue(name, out tex) && tex != null)
			{
				return tex;
			}
			tex = Resources.Load(folder + "/" + name, typeof(Texture2D)) as Texture2D;
			if (tex != null)
			{
				cache[name] = tex;
			}
			return tex;
		}

		// Texture coordinates of the tile inside its texture.
		public Rect GetTexCoords(string name)
		{
			TileProp p = GetProp(name);
			return p == null ? new Rect(0, 0, 1, 1) : p.uvRect;
		}

		// The image that texture coordinates of this sprite refer to (the atlas image).
		public Texture2D GetImage()
		{
			return SourceImages != null && SourceImages.Length > 0 ? SourceImages[0] : null;
		}

		public override bool IsTileExist(string tileName)
		{
			return GetProp(tileName) != null;
		}

		public Tile GetTile(string name)
		{
			return new Tile(this, name);
		}

		// A tile of this sprite whose name the caller sets later (Label.TileName).
		public Tile GetTile()
		{
			return new Tile(this, null);
		}

		public Tile FindTile(string name)
		{
			if (GetProp(name) == null)
			{
				return null;
			}
			return new Tile(this, name);
		}

		public void ClearCache()
		{
			cache.Clear();
		}
	}
}

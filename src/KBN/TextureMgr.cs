/*
 * Lazily built singleton that loads Unity Resources by folder and name: FolderOf turns a type key
 * into a path prefix, loaded textures are cached by full path and tile sprites by folder, and
 * unloadUnusedAssets drops those caches before asking Unity to free memory. It also paints a line
 * graph into a fresh texture and hands it to one registered callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Loads the widgets' textures, tile sprites, texts and prefabs by name from Resources,
	// one folder per TextureType, and keeps what it loaded until unloadUnusedAssets.
	public class TextureMgr
	{
		public class TextureType : KBN.TextureType
		{
		}

		private static TextureMgr s_instance;

		public string[] arrBg = new string[] { "ui_paper_top", "ui_paper_bottom", "ui_paper_bottomSystem", "ui_bg_wood" };

		// The canvas: a texture a line graph is drawn into (InitCanvas), handed to the function
		// registered with RegisterDrawTextureOKFunc when it is done.
		public Texture2D m_texure;
		private Action drawTextureOKFunc;

		private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		private Dictionary<string, TileSprite> sprites = new Dictionary<string, TileSprite>();

		/// <summary>
		/// The first call builds the manager and runs InitSpt once, so the four common sprites
		/// exist before any caller gets it.
		/// </summary>
		public static TextureMgr instance()
		{
			if (s_instance == null)
			{
				s_instance = new TextureMgr();
				s_instance.InitSpt();
			}
			return s_instance;
		}

		public static TextureMgr singleton
		{
			get
			{
				return instance();
			}
		}

		/// <summary>
		/// For example, "button" gives "Textures/UI/button/", "data" gives "Data/", a type already
		/// ending in a slash is used as is, and null, empty or ABSPATH give no prefix, so the name
		/// is the whole Resources path.
		/// </summary>
		public static string FolderOf(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				return string.Empty;
			}
			if (type.EndsWith("/"))
			{
				return type;
			}
			switch (type)
			{
			case KBN.TextureType.ABSPATH:
				return string.Empty;
			case KBN.TextureType.DATA:
				return "Data/";
			case KBN.TextureType.AUDIO:
				return "Audio/";
			case KBN.TextureType.AUDIO_PVE:
				return "Audio/Pve/";
			case KBN.TextureType.ATLAS:
				return "Textures/UI/atlas/";
			case KBN.TextureType.FTE:
				return "Textures/UI/fte/";
			}
			return "Textures/UI/" + type + "/";
		}

		public Texture2D LoadTexture(string name, string type)
		{
			if (string.IsNullOrEmpty(name) || name == "None")
			{
				return null;
			}
			string path = FolderOf(type) + name;
			Texture2D tex;
			// A cached texture that Unity has since destroyed compares equal to null, so it is
			// loaded again instead of being returned.
			if (textures.TryGetValue(path, out tex) && tex != null)
			{
				return tex;
			}
			tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
			// Failed loads are not cached, so a missing texture is looked up again on every call.
			if (tex != null)
			{
				textures[path] = tex;
			}
			return tex;
		}

		public Texture2D loadTextureFromSerial(string name)
		{
			return LoadTexture(name, KBN.TextureType.BACKGROUND);
		}

		public Texture2D loadBuildingTextureFromSprite(string name)
		{
			return BuildingSpt().GetTile(name).GetTexture();
		}

		public TextAsset LoadText(string name, string type)
		{
			return Resources.Load(FolderOf(type) + name, typeof(TextAsset)) as TextAsset;
		}

		public TextAsset LoadUILayout(string name)
		{
			return Resources.Load("Data/UILayout/" + name, typeof(TextAsset)) as TextAsset;
		}

		public UnityEngine.Object LoadPrefab(string path)
		{
			return Resources.Load(path);
		}

		public GameObject loadAnimationSprite(string name, string type)
		{
			return Resources.Load("Sprites/" + type + "/" + name, typeof(GameObject)) as GameObject;
		}

		public TileSprite GetSprite(string folder)
		{
			TileSprite spt;
			// Same null check as the texture cache; a sprite created here is kept for later calls
			// with the same folder string.
			if (!sprites.TryGetValue(folder, out spt) || spt == null)
			{
				spt = new TileSprite(folder);
				sprites[folder] = spt;
			}
			return spt;
		}

		public void InitSpt()
		{
			ElseIconSpt();
			ItemSpt();
			BackgroundSpt();
			IconSpt();
		}

		public void ReInitSpt()
		{
			// Dropping the sprites discards their tile tables and texture caches; InitSpt then
			// rebuilds only the four common ones, and the rest come back on next use.
			sprites.Clear();
			InitSpt();
		}

		public TileSprite ElseIconSpt()
		{
			return GetSprite("Textures/UI/icon/else");
		}

		public TileSprite ItemSpt()
		{
			return GetSprite("Textures/UI/icon/item");
		}

		public TileSprite IconSpt()
		{
			return GetSprite("Textures/UI/icon");
		}

		public TileSprite BackgroundSpt()
		{
			return GetSprite("Textures/UI/background");
		}

		public TileSprite GetHeroSpt()
		{
			return GetSprite("Textures/UI/icon/hero");
		}

		public TileSprite GeneralSpt()
		{
			return GetSprite("Textures/UI/icon/general");
		}

		public TileSprite UnitSpt()
		{
			return GetSprite("Textures/UI/icon/unit");
		}

		public TileSprite ResearchSpt()
		{
			return GetSprite("Textures/UI/icon/research");
		}

		public TileSprite GetTechSkillSpt()
		{
			return GetSprite("Textures/UI/icon/techskill");
		}

		public TileSprite BuildingSpt()
		{
			return GetSprite("Textures/UI/icon/building");
		}

		public TileSprite ActivitySpt()
		{
			return GetSprite("Textures/UI/icon/activity");
		}

		public TileSprite GetGearSpt()
		{
			return GetSprite("Textures/UI/gear");
		}

		public void DestroyGearSpt()
		{
			// The next GetGearSpt creates a new, empty sprite for this folder.
			sprites.Remove("Textures/UI/gear");
		}

		// The wheel game's images (wheel, pedestal, locks, keys, lights).
		public TileSprite GetWheelGamesSpt()
		{
			return GetSprite("Textures/UI/wheelgame");
		}

		public Tile GetGearIcon(string name)
		{
			return GetGearSpt().GetTile(name);
		}

		public string LoadTileNameOfItem(int itemId)
		{
			// Item 101, for example, gives tile "i101" in the item sprite.
			return "i" + itemId;
		}

		public Tile LoadTileOfItem(int itemId)
		{
			return ItemSpt().GetTile(LoadTileNameOfItem(itemId));
		}

		public void RegisterDrawTextureOKFunc(Action func)
		{
			drawTextureOKFunc = func;
		}

		// Draws the polyline through the points (pixels, origin bottom-left) into a new
		// transparent width x height texture, then calls the registered function.
		public void InitCanvas(List<Vector3> points, int width, int height)
		{
			// A non-positive size leaves m_texure as it was and does not call the callback.
			if (width <= 0 || height <= 0)
			{
				return;
			}
			Texture2D tex = new Texture2D(width, height);
			Color clear = new Color(0, 0, 0, 0);
			// Every pixel is set transparent first, so only the drawn line shows.
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					tex.SetPixel(x, y, clear);
				}
			}
			Color line = Color.white;
			for (int i = 1; points != null && i < points.Count; i++)
			{
				Vector3 a = points[i - 1];
				Vector3 b = points[i];
				// One step per pixel along the longer axis keeps the line gapless: from (0,0) to
				// (10,4) there are 10 steps, with x moving 1 and y 0.4 each, rounded.
				int steps = Mathf.Max(1, (int)Mathf.Max(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)));
				for (int s = 0; s <= steps; s++)
				{
					float t = (float)s / steps;
					// Points outside the canvas are pinned to its edge rather than skipped.
					int x = Mathf.Clamp((int)Mathf.Round(a.x + (b.x - a.x) * t), 0, width - 1);
					int y = Mathf.Clamp((int)Mathf.Round(a.y + (b.y - a.y) * t), 0, height - 1);
					tex.SetPixel(x, y, line);
					// A second pixel above makes the line two pixels thick, except on the top row.
					if (y + 1 < height)
					{
						tex.SetPixel(x, y + 1, line);
					}
				}
			}
			// Apply pushes the pixels to the GPU; the texture is stored before the callback so the
			// callback can read m_texure.
			tex.Apply();
			m_texure = tex;
			if (drawTextureOKFunc != null)
			{
				drawTextureOKFunc();
			}
		}

		public void unloadUnusedAssets()
		{
			// Clearing the caches releases their references so Resources.UnloadUnusedAssets can
			// free those textures; the sprites themselves and their tile tables stay.
			textures.Clear();
			foreach (TileSprite spt in sprites.Values)
			{
				spt.ClearCache();
			}
			Resources.UnloadUnusedAssets();
		}
	}
}

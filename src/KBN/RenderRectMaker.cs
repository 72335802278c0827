/*
 * Callers queue entries through the Add overloads, which work out a texture and uv rect and append
 * them to Cache. DrawWithMatrices sets both matrices on each maker's cache and then draws it.
 * Entries stay in the cache from one draw to the next until Cache.Clear, so a changed picture is
 * rebuilt by clearing and adding again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Draws many textured rects in one go: each added rect (with a tile, or texture coordinates
	// in the cache's images, a rotation and a colour) is kept in the Cache and drawn through GUI
	// under the cache's matrices (OrtMatrix * VSMatrix), tinted by MulColor.
	public class RenderRectMaker
	{
		public class RectCache
		{
			public TileSprite SourceGroup;
			public Texture2D[] SourceImages;
			public Color MulColor = Color.white;
			public Matrix4x4 VSMatrix = Matrix4x4.identity;
			public Matrix4x4 OrtMatrix = Matrix4x4.identity;

			internal List<Entry> entries = new List<Entry>();

			public void Clear()
			{
				entries.Clear();
			}

			public int Count
			{
				get
				{
					return entries.Count;
				}
			}

			public void Draw()
			{
				// GUI.matrix and GUI.color are restored after the loop, so the cache's transform
				// and tint don't carry over into later GUI drawing.
				Matrix4x4 oldMatrix = GUI.matrix;
				Color oldColor = GUI.color;
				Matrix4x4 m = OrtMatrix * VSMatrix;
				for (int i = 0; i < entries.Count; i++)
				{
					Entry e = entries[i];
					Texture2D tex = e.texture;
					if (tex == null)
					{
						continue;
					}
					// The matrix is reset for each entry because RotateAroundPivot changes
					// GUI.matrix; without the reset, each rotation would add to the previous
					// entry's.
					GUI.matrix = m;
					// Only the z Euler angle is used, in degrees, turning the entry about its
					// rect's centre.
					float angle = e.rotation.eulerAngles.z;
					if (angle != 0)
					{
						GUIUtility.RotateAroundPivot(angle, e.rect.center);
					}
					// Component-wise product, for example an entry alpha of 0.5 with a MulColor
					// alpha of 0.5 under full GUI alpha draws at 0.25.
					GUI.color = new Color(oldColor.r * e.color.r * MulColor.r, oldColor.g * e.color.g * MulColor.g, oldColor.b * e.color.b * MulColor.b, oldColor.a * e.color.a * MulColor.a);
					GUI.DrawTextureWithTexCoords(e.rect, tex, e.uv);
				}
				GUI.matrix = oldMatrix;
				GUI.color = oldColor;
			}
		}

		internal struct Entry
		{
			public Rect rect;
			public Quaternion rotation;
			public Texture2D texture;
			public Rect uv;
			public Color color;
		}

		public RectCache Cache = new RectCache();

		/// <summary>
		/// Each cache's own matrices are overwritten before it draws, and null makers are skipped.
		/// </summary>
		public static void DrawWithMatrices(RenderRectMaker[] makers, Matrix4x4 vsMatrix, Matrix4x4 ortMatrix)
		{
			if (makers == null)
			{
				return;
			}
			for (int i = 0; i < makers.Length; i++)
			{
				if (makers[i] == null)
				{
					continue;
				}
				makers[i].Cache.VSMatrix = vsMatrix;
				makers[i].Cache.OrtMatrix = ortMatrix;
				makers[i].Cache.Draw();
			}
		}

		protected void AddEntry(Rect rect, Quaternion rotation, Texture2D texture, Rect uv, Color color)
		{
			Entry e = new Entry();
			e.rect = rect;
			e.rotation = rotation;
			e.texture = texture;
			e.uv = uv;
			e.color = color;
			Cache.entries.Add(e);
		}

		// The image that texture coordinates refer to: the first source image, else the sprite's.
		protected Texture2D SourceImage()
		{
			if (Cache.SourceImages != null && Cache.SourceImages.Length > 0)
			{
				return Cache.SourceImages[0];
			}
			return Cache.SourceGroup == null ? null : Cache.SourceGroup.GetImage();
		}

		public void Add(Rect rect, Quaternion rotation, Tile tile, Color color)
		{
			// A tile's texture and uv rect come from the tile itself, not from the cache's images;
			// a tile without properties adds nothing.
			if (tile == null || tile.prop == null)
			{
				return;
			}
			AddEntry(rect, rotation, tile.GetTexture(), tile.prop.uvRect, color);
		}

		public void Add(Rect rect, Quaternion rotation, Tile tile)
		{
			Add(rect, rotation, tile, Color.white);
		}

		public void Add(Rect rect, Tile tile, Color color)
		{
			Add(rect, Quaternion.identity, tile, color);
		}

		public void Add(Rect rect, Tile tile)
		{
			Add(rect, Quaternion.identity, tile, Color.white);
		}

		// A tile at its logic size, its top-left at pos.
		public void Add(Vector2 pos, Tile tile)
		{
			if (tile == null || tile.prop == null)
			{
				return;
			}
			// For example, pos (10,20) with a 64x32 logic rect gives Rect(10,20,64,32).
			Add(new Rect(pos.x, pos.y, tile.prop.LogicRect.width, tile.prop.LogicRect.height), Quaternion.identity, tile, Color.white);
		}

		public void Add(Rect rect, Quaternion rotation, Rect uv, Color color)
		{
			// The source image is looked up when the entry is added, so later changes to the
			// cache's images don't affect entries already queued.
			AddEntry(rect, rotation, SourceImage(), uv, color);
		}

		public void Add(Rect rect, Quaternion rotation, Rect uv)
		{
			Add(rect, rotation, uv, Color.white);
		}

		public void Add(Rect rect, Rect uv)
		{
			Add(rect, Quaternion.identity, uv, Color.white);
		}
	}
}

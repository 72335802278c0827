using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A turning wheel: a number of slots evenly round a centre (slot 0 at the top, clockwise), and
	// layers of tiles placed in those slots, each tile at its distance from the centre and turned
	// with the wheel. Round is the wheel's turn in radians, within [0, 2pi). Layers draw in the order they were added,
	// each tinted by its colour, and can be hidden; the whole is drawn through GUI under
	// OrtMatrix * VSMatrix, like RenderRectMaker.
	public class WindmillAnim
	{
		class Item
		{
			public Tile tile;
			public Vector2 size;
			public uint slot;
			public float radius;
			public float angleOffset;
		}

		class Layer
		{
			public TileSprite sprite;
			public List<Item> items = new List<Item>();
			public Color color = Color.white;
			public bool enabled = true;
			public RenderRectMaker maker = new RenderRectMaker();
		}

		public Matrix4x4 VSMatrix = Matrix4x4.identity;
		public Matrix4x4 OrtMatrix = Matrix4x4.identity;

		private Rect m_rect;
		private uint m_slotCount;
		private float m_round;
		private List<Layer> m_layers = new List<Layer>();

		public WindmillAnim(Rect rect, uint slotCount)
		{
			m_rect = rect;
			m_slotCount = slotCount == 0 ? 1 : slotCount;
		}

		public float Round
		{
			get
			{
				return m_round;
			}
			set
			{
				// kept within one turn, [0, 2pi)
				float turn = 2 * Mathf.PI;
				m_round = value - Mathf.Floor(value / turn) * turn;
			}
		}

		public void SetRect(Rect rect)
		{
			m_rect = rect;
		}

		public int AddLayer(TileSprite sprite)
		{
			Layer layer = new Layer();
			layer.sprite = sprite;
			layer.maker.Cache.SourceGroup = sprite;
			m_layers.Add(layer);
			return m_layers.Count - 1;
		}

		public void AddItem(Tile tile, uint layer, Vector2 size, uint slot, float radius)
		{
			AddItem(tile, layer, size, slot, radius, 0);
		}

		// angleOffset: the tile's own turn (radians) beyond facing out from the centre.
		public void AddItem(Tile tile, uint layer, Vector2 size, uint slot, float radius, float angleOffset)
		{
			if (tile == null || layer >= m_layers.Count)
			{
				return;
			}
			Item item = new Item();
			item.tile = tile;
			item.size = size;
			item.slot = slot % m_slotCount;
			item.radius = radius;
			item.angleOffset = angleOffset;
			m_layers[(int)layer].items.Add(item);
		}

		public void Clear(int layer)
		{
			if (layer >= 0 && layer < m_layers.Count)
			{
				m_layers[layer].items.Clear();
			}
		}

		public void EnableLayer(int layer)
		{
			if (layer >= 0 && layer < m_layers.Count)
			{
				m_layers[layer].enabled = true;
			}
		}

		public void DisableLayer(int layer)
		{
			if (layer >= 0 && layer < m_layers.Count)
			{
				m_layers[layer].enabled = false;
			}
		}

		public void SetColor(Color color, int layer)
		{
			if (layer >= 0 && layer < m_layers.Count)
			{
				m_layers[layer].color = color;
			}
		}

		// The angle (radians, clockwise from the top) of a slot with the wheel's present turn.
		public float SlotAngle(uint slot)
		{
			return m_round + slot * 2 * Mathf.PI / m_slotCount;
		}

		public void Draw()
		{
			Vector2 center = m_rect.center;
			for (int l = 0; l < m_layers.Count; l++)
			{
				Layer layer = m_layers[l];
				if (!layer.enabled)
				{
					continue;
				}
				RenderRectMaker maker = layer.maker;
				maker.Cache.Clear();
				for (int i = 0; i < layer.items.Count; i++)
				{
					Item item = layer.items[i];
					float angle = SlotAngle(item.slot);
					Vector2 pos = new Vector2(center.x + Mathf.Sin(angle) * item.radius, center.y - Mathf.Cos(angle) * item.radius);
					Rect r = new Rect(pos.x - item.size.x * 0.5f, pos.y - item.size.y * 0.5f, item.size.x, item.size.y);
					Quaternion turn = Quaternion.AngleAxis((angle + item.angleOffset) * Mathf.Rad2Deg, Vector3.forward);
					maker.Add(r, turn, item.tile, Color.white);
				}
				maker.Cache.MulColor = layer.color;
				maker.Cache.VSMatrix = VSMatrix;
				maker.Cache.OrtMatrix = OrtMatrix;
				maker.Cache.Draw();
			}
		}
	}
}

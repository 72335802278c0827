using System;
using UnityEngine;

namespace KBN
{
	// A text and/or image in a rect: its style's background, an image or a tile of a sprite.
	[Serializable]
	public class Label : SimpleUIObj
	{
		public Tile tile;
		public bool useTile;
		public bool drawTileByGraphics;
		public Texture image;
		public bool grey;
		public bool inScreenAspect;
		public bool lockWidthInAspect;
		public bool lockHeightInAspect;
		public int maxChar;
		// Scale of the drawing about the rect's centre.
		public float scaleX = 1.0f;
		public float scaleY = 1.0f;

		private TileSprite m_tileSprite;

		public Texture2D Background
		{
			get
			{
				return mystyle.normal.background;
			}
			set
			{
				mystyle.normal.background = value;
			}
		}

		public Rect Region
		{
			get
			{
				return rect;
			}
			set
			{
				rect = value;
			}
		}

		public TileSprite TileSprite
		{
			get
			{
				return m_tileSprite;
			}
			set
			{
				m_tileSprite = value;
				if (tile != null && value != null)
				{
					tile = value.GetTile(tile.name);
				}
			}
		}

		public string TileName
		{
			get
			{
				return tile == null ? null : tile.name;
			}
			set
			{
				if (tile == null || (m_tileSprite != null && tile.sprite != m_tileSprite))
				{
					tile = (m_tileSprite != null ? m_tileSprite : TextureMgr.instance().ElseIconSpt()).GetTile(value);
				}
				else
				{
					tile.name = value;
				}
				useTile = true;
			}
		}

		public override string txt
		{
			get
			{
				return m_txt;
			}
			set
			{
				if (maxChar > 0 && value != null && value.Length > maxChar)
				{
					value = value.Substring(0, maxChar);
				}
				m_txt = value;
			}
		}

		// A label shown with the text given (a result screen's title): a counting label's head
		// with no number (endNum -1), which a counting label (TransNumLabel) starts as its own.
		public virtual void Init(string text)
		{
			Init(text, 0, -1, string.Empty, 0);
		}

		// A frame-animated label: frames aniName0 .. aniName(aniNum-1); the base shows the first.
		public virtual void Init(string _aniName, int _aniNum)
		{
			Init();
			if (_aniNum > 0)
			{
				setBackground(_aniName + "0", TextureType.DECORATION);
			}
		}

		// A counting label (head text and a number running from begin to end); the base shows the end.
		public virtual void Init(string _strHead, long _beginNum, long _endNum, string _aniName, int _aniNum)
		{
			Init(_aniName, _aniNum);
			txt = _endNum >= 0 ? _strHead + _endNum : _strHead;
		}

		public virtual void SetOriginMatrix()
		{
		}

		public virtual void NormalShow()
		{
			SetVisible(true);
		}

		public void setBackground(string name, string type)
		{
			mystyle.normal.background = TextureMgr.instance().LoadTexture(name, type);
		}

		public void SetRectWHFromTile()
		{
			if (tile == null)
			{
				return;
			}
			rect.width = tile.rect.width;
			rect.height = tile.rect.height;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = prot_beginAlpha();
			Matrix4x4 oldMatrix = GUI.matrix;
			if (scaleX != 1.0f || scaleY != 1.0f)
			{
				GUIUtility.ScaleAroundPivot(new Vector2(scaleX, scaleY), rect.center);
			}
			Color beforeGrey = GUI.color;
			if (grey)
			{
				float g = (beforeGrey.r + beforeGrey.g + beforeGrey.b) / 3.0f;
				GUI.color = new Color(g * 0.5f, g * 0.5f, g * 0.5f, beforeGrey.a);
			}
			if (useTile && tile != null)
			{
				tile.Draw(rect, drawTileByGraphics);
				if (!string.IsNullOrEmpty(txt))
				{
					GUIStyle textOnly = new GUIStyle(mystyle);
					textOnly.normal.background = null;
					GUI.Label(rect, txt, textOnly);
				}
			}
			else if (image != null)
			{
				GUI.Label(rect, new GUIContent(txt, image), mystyle);
			}
			else
			{
				GUI.Label(rect, txt, mystyle);
			}
			if (grey)
			{
				GUI.color = beforeGrey;
			}
			GUI.matrix = oldMatrix;
			prot_endAlpha(old);
			prot_calcScreenRect();
			return 0;
		}
	}
}

using System;
using UnityEngine;

namespace KBN
{
	// A container that keeps its children in the 640x960 layout on a screen of another shape:
	// SetAspect works out the scale for the screen, Draw applies it around the container.
	[Serializable]
	public class AspectContainer : ComposedUIObj
	{
		public enum AspectType
		{
			// as laid out
			None,
			// scaled to the screen's width/height ratio
			Scaled,
			// on screens taller than the layout, the height grows to fill
			Resource_Height_Larger
		}

		protected const float LAYOUT_WIDTH = 640;
		protected const float LAYOUT_HEIGHT = 960;

		protected AspectType aspectType = AspectType.None;
		protected float scaleX = 1;
		protected float scaleY = 1;
		protected Vector2 groupPos;

		public void SetAspect(float screenWidth, float screenHeight, AspectType type)
		{
			aspectType = type;
			scaleX = 1;
			scaleY = 1;
			if (screenWidth <= 0 || screenHeight <= 0)
			{
				return;
			}
			float layoutRatio = LAYOUT_HEIGHT / LAYOUT_WIDTH;
			float screenRatio = screenHeight / screenWidth;
			if (type == AspectType.Scaled)
			{
				scaleY = screenRatio / layoutRatio;
			}
			else if (type == AspectType.Resource_Height_Larger && screenRatio > layoutRatio)
			{
				scaleY = screenRatio / layoutRatio;
			}
		}

		// Its list fills it: the game sizes the container (to the chat bar, a notice) and then
		// lays the list out and moves it to its bottom (ChatMenu.SetGlobalHeight,
		// PrivateChatDetail.AdjustRectByInputbox), so the list's window is the container's.
		public override void Init()
		{
			base.Init();
			for (int i = 0; i < component.Length; i++)
			{
				ScrollView list = component[i] as ScrollView;
				if (list != null)
				{
					list.container = this;
				}
			}
		}

		// Where the group that holds this container starts on screen.
		public void SetGroupPos(float x, float y)
		{
			groupPos = new Vector2(x, y);
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			if (scaleX == 1 && scaleY == 1)
			{
				return base.Draw();
			}
			Matrix4x4 old = GUI.matrix;
			Vector3 pivot = new Vector3(groupPos.x + rect.x, groupPos.y + rect.y, 0);
			GUI.matrix = old * Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one) * Matrix4x4.Scale(new Vector3(scaleX, 1.0f / scaleY, 1)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			int ret = base.Draw();
			GUI.matrix = old;
			return ret;
		}
	}
}

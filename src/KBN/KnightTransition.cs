using System;
using UnityEngine;

namespace KBN
{
	// The slide between knights (or pieces of gear) on the gear screens: Begin shows copies of the
	// panel for the previous, current and next one side by side; while the finger moves
	// (InputCurrent) they follow it; Finish lets them slide to the nearest one (or to the side asked:
	// -1 previous, 0 stay, 1 next), then calls OnTransitionFinish with that side.
	public class KnightTransition
	{
		// Panel widths a second the copies slide when let go.
		private const float SLIDE_SPEED = 3f;

		public Action<int> OnTransitionFinish;

		private UIObject[] views = new UIObject[3];
		private bool transiting;
		private bool finishing;
		private float baseX;
		private float width;
		private float offset;
		private float target;
		private int side;
		private float startMouseX;

		public bool IsTransiting
		{
			get { return transiting; }
		}

		public void Init()
		{
			Clear();
			transiting = false;
			finishing = false;
			offset = 0;
		}

		public void Begin(UIObject panel, Knight previous, Knight current, Knight next)
		{
			if (transiting || panel == null)
				return;
			Clear();
			views[0] = previous == null ? null : Copy(panel);
			views[1] = Copy(panel);
			views[2] = next == null ? null : Copy(panel);
			if (views[0] != null)
				views[0].TheKnight = previous;
			views[1].TheKnight = current;
			if (views[2] != null)
				views[2].TheKnight = next;
			Start(panel);
		}

		public void Begin(UIObject panel, Arm[] arms)
		{
			if (transiting || panel == null || arms == null || arms.Length < 3)
				return;
			Clear();
			for (int i = 0; i < 3; i++)
			{
				views[i] = (arms[i] == null && i != 1) ? null : Copy(panel);
				if (views[i] != null)
					views[i].TheArm = arms[i];
			}
			Start(panel);
		}

		// The pieces' info panels (KnightInfoEquipItem data) of the previous, current and next piece.
		public void Begin(UIObject panel, KnightInfoEquipItem.UIData[] datas)
		{
			if (transiting || panel == null || datas == null || datas.Length < 3)
				return;
			Clear();
			for (int i = 0; i < 3; i++)
			{
				views[i] = (datas[i] == null && i != 1) ? null : Copy(panel);
				if (views[i] != null && datas[i] != null)
					views[i].SetUIData(datas[i]);
			}
			Start(panel);
		}

		private UIObject Copy(UIObject panel)
		{
			UIObject copy = UnityEngine.Object.Instantiate(panel) as UIObject;
			// a copy has the prefab's fields only: it sets itself up as the panel did
			copy.Init();
			copy.rect = panel.rect;
			copy.SetVisible(true);
			return copy;
		}

		private void Start(UIObject panel)
		{
			baseX = panel.rect.x;
			width = panel.rect.width > 0 ? panel.rect.width : Screen.width;
			offset = 0;
			target = 0;
			side = 0;
			startMouseX = Input.mousePosition.x;
			finishing = false;
			transiting = true;
		}

		// The copies follow the finger (not past the first or the last one).
		public void InputCurrent()
		{
			if (!transiting || finishing)
				return;
			float x = Input.mousePosition.x - startMouseX;
			float min = views[2] == null ? 0 : -width;
			float max = views[0] == null ? 0 : width;
			offset = Mathf.Clamp(x, min, max);
		}

		// Let go: slides to the one more than a third of a panel in view, else back.
		public void Finish()
		{
			if (offset < -width / 3f && views[2] != null)
				Finish(1);
			else if (offset > width / 3f && views[0] != null)
				Finish(-1);
			else
				Finish(0);
		}

		public void Finish(double destination)
		{
			if (!transiting)
				return;
			side = destination > 0 ? 1 : (destination < 0 ? -1 : 0);
			if ((side == 1 && views[2] == null) || (side == -1 && views[0] == null))
				side = 0;
			target = -side * width;
			finishing = true;
		}

		public void Update()
		{
			if (!transiting || !finishing)
				return;
			offset = Mathf.MoveTowards(offset, target, SLIDE_SPEED * width * Time.deltaTime);
			if (Mathf.Approximately(offset, target))
			{
				int finished = side;
				Clear();
				transiting = false;
				finishing = false;
				offset = 0;
				if (OnTransitionFinish != null)
					OnTransitionFinish(finished);
			}
		}

		public void Draw()
		{
			if (!transiting)
				return;
			for (int i = 0; i < views.Length; i++)
			{
				if (views[i] == null)
					continue;
				views[i].rect.x = baseX + (i - 1) * width + offset;
				views[i].Draw();
			}
		}

		public void OnPopOver()
		{
			Clear();
			transiting = false;
			finishing = false;
		}

		private void Clear()
		{
			for (int i = 0; i < views.Length; i++)
			{
				if (views[i] != null)
					UIObject.TryDestroy(views[i]);
				views[i] = null;
			}
		}
	}
}

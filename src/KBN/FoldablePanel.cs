using System;
using UnityEngine;

namespace KBN
{
	// A panel that folds to a narrow strip and unfolds back, moving over a few frames; its
	// subclasses hear when a move starts (OnFold/OnUnfold) and ends (OnFolded/OnUnfolded).
	[Serializable]
	public class FoldablePanel : UIObject
	{
		public enum Status
		{
			Unfolded,
			Folding,
			Folded,
			Unfolding
		}

		public enum FoldingDirection
		{
			Left,
			Right
		}

		// Width of the folded strip; the unfolded width is the rect's width at Init.
		public float foldedWidth = 100;
		// Pixels a second.
		public float foldSpeed = 1500;

		// Offset of the panel's contents (set by the panels as they lay out folded or unfolded).
		[NonSerialized]
		public Vector2 innerTrans;

		[NonSerialized]
		public Status status = Status.Unfolded;
		protected FoldingDirection direction = FoldingDirection.Left;
		protected float unfoldedWidth;
		protected float rightEdge;

		public override void Init()
		{
			base.Init();
			if (unfoldedWidth <= 0)
			{
				unfoldedWidth = rect.width;
			}
			rightEdge = rect.xMax;
		}

		public void Toggle(FoldingDirection dir)
		{
			if (status == Status.Folded || status == Status.Folding)
			{
				Unfold(dir);
			}
			else
			{
				Fold(dir);
			}
		}

		public void Fold(FoldingDirection dir)
		{
			if (status == Status.Folded || status == Status.Folding)
			{
				return;
			}
			direction = dir;
			rightEdge = rect.xMax;
			status = Status.Folding;
			OnFold();
		}

		public void Unfold(FoldingDirection dir)
		{
			if (status == Status.Unfolded || status == Status.Unfolding)
			{
				return;
			}
			direction = dir;
			rightEdge = rect.xMax;
			status = Status.Unfolding;
			OnUnfold();
		}

		// Unfolds over duration seconds.
		public void Unfold(float duration)
		{
			if (duration > 0 && unfoldedWidth > foldedWidth)
			{
				foldSpeed = (unfoldedWidth - foldedWidth) / duration;
			}
			Unfold(direction);
		}

		protected virtual void OnFold()
		{
		}

		protected virtual void OnUnfold()
		{
		}

		protected virtual void OnFolded()
		{
		}

		protected virtual void OnUnfolded()
		{
		}

		public override void Update()
		{
			if (status == Status.Folding)
			{
				priv_setWidth(Mathf.Max(foldedWidth, rect.width - foldSpeed * priv_dt()));
				if (rect.width <= foldedWidth)
				{
					status = Status.Folded;
					OnFolded();
				}
			}
			else if (status == Status.Unfolding)
			{
				priv_setWidth(Mathf.Min(unfoldedWidth, rect.width + foldSpeed * priv_dt()));
				if (rect.width >= unfoldedWidth)
				{
					status = Status.Unfolded;
					OnUnfolded();
				}
			}
		}

		private float priv_dt()
		{
			return Time.deltaTime > 0 ? Time.deltaTime : 1.0f / 30.0f;
		}

		// Folding to the left keeps the left edge, to the right keeps the right edge.
		private void priv_setWidth(float width)
		{
			rect.width = width;
			if (direction == FoldingDirection.Right)
			{
				rect.x = rightEdge - width;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			if (status != Status.Folded)
			{
				GUI.Label(rect, txt, mystyle);
			}
			else
			{
				GUI.Label(rect, string.Empty, mystyle);
			}
			return 0;
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		protected object _buttonClaimRelative;
		public virtual object buttonClaimRelative
		{
			set
			{
				_buttonClaimRelative = value;
			}
		}

		protected float _buttonScaler;
		public virtual float buttonScaler
		{
			get
			{
				return _buttonScaler;
			}
			set
			{
				_buttonScaler = value;
			}
		}

		public virtual void updateBalloonButton(bool questFinished)
		{
		}

		public virtual void RefreshCurrentMission()
		{
		}

		protected object _balloonRelative;
		public virtual object balloonRelative
		{
			set
			{
				_balloonRelative = value;
			}
		}

		protected object _buttonDetailRelative;
		public virtual object buttonDetailRelative
		{
			set
			{
				_buttonDetailRelative = value;
			}
		}

		public virtual void setOnInputFunction(System.Action<string> _onInputFunction)
		{
		}

		public virtual void ShowDetailBtn(bool isShow)
		{
		}

		protected object _headTile;
		public virtual object HeadTile
		{
			set
			{
				_headTile = value;
			}
		}

		public virtual void SetMaxLength(int _maxLength)
		{
		}
	}
}

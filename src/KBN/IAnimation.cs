using System;
using UnityEngine;

namespace KBN
{
	// Base of the widget animations: a component on a widget's GameObject that plays (once or
	// in a loop), calls its end delegate when it stops, and can take itself off when done.
	public class IAnimation : MonoBehaviour
	{
		public bool isFinish = true;
		public bool isLoop;
		protected Action endDel;
		protected float upperLimitValue;
		protected float mulSpeed = 1.0f;
		protected float moveSpeed = 1.0f;

		public virtual void PlayAnim(bool isLoop, Action endDel)
		{
			this.isLoop = isLoop;
			this.endDel = endDel;
			isFinish = false;
		}

		public virtual void PlayAnim(bool isLoop, string prefixName, string texTypeName, int frameCnt, Action endDel)
		{
			PlayAnim(isLoop, endDel);
		}

		public virtual void PlayAnim(float stayTime, Action endDel)
		{
			PlayAnim(false, endDel);
		}

		public virtual void PlayAnim(float startVal, float endVal, Action<float> updateDel, Action endDel)
		{
			PlayAnim(false, endDel);
		}

		public virtual void PlayAnim(Vector2 startPos, Vector2 endPos, Action endDel)
		{
			PlayAnim(false, endDel);
		}

		public virtual void PlayAnim(BothwayExtendAnim.ExtendStyle style, float duration, Action endDel)
		{
			PlayAnim(false, endDel);
		}

		// Stops the animation, tells its end delegate, and removes the component when destroy.
		public virtual void StopAnim(bool destroy)
		{
			bool wasRunning = !isFinish;
			isFinish = true;
			if (wasRunning)
			{
				OnFinish();
			}
			if (destroy)
			{
				Destroy(this);
			}
		}

		protected virtual void OnFinish()
		{
			isFinish = true;
			Action del = endDel;
			endDel = null;
			if (del != null)
			{
				del();
			}
		}

		public virtual void Update()
		{
		}

		public virtual void Draw()
		{
		}

		public virtual object UpperLimit
		{
			get
			{
				return upperLimitValue;
			}
			set
			{
				upperLimitValue = Convert.ToSingle(value);
			}
		}

		public virtual float MulSpeed
		{
			get
			{
				return mulSpeed;
			}
			set
			{
				mulSpeed = value;
			}
		}

		public virtual float MoveSpeed
		{
			get
			{
				return moveSpeed;
			}
			set
			{
				moveSpeed = value;
			}
		}
	}
}

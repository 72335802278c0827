/*
 * Animates a label as a swinging hammer. A Rotate effect turns it from beginAngle toward endAngle
 * in phaseCount steps, each step faster than the last. Update watches the effect's current angle,
 * and on reaching each step's target it either queues the next step or, in loop mode, reverses
 * direction and starts over from the other end. StartAnim reuses or adds the component on the
 * target object and then starts it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class HammerProceduralAnim : IAnimation
{
	public float beginAngle;
	public float endAngle;
	public int phaseCount;
	public float accelerateRate;
	Label uiObject;
	Rotate rotate;
	float anglePerPhase;
	int phaseIndex;
	float phaseTargetAngle;
	float phaseAccelerate;
	bool isForward;

	public HammerProceduralAnim()
	{
		this.beginAngle = 20;
		this.endAngle = 320;
		this.phaseCount = 3;
		this.accelerateRate = 1.4f;
		this.phaseAccelerate = 1;
	}

	/// <summary>
	/// Reuses an existing component on the object, so repeated calls restart the animation rather
	/// than stacking a second one.
	/// </summary>
	public static HammerProceduralAnim StartAnim(UIObject obj, bool isLoop, Action endDel)
	{
		HammerProceduralAnim anim = (obj.gameObject.GetComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim);
		if (null == anim)
		{
			anim = (obj.gameObject.AddComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim);
		}
		anim.PlayAnim(isLoop, endDel);
		return anim;
	}

	[DuckTyped]
	public static object StopAnim(UIObject obj, bool destroy)
	{
		HammerProceduralAnim anim = (obj.gameObject.GetComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim);
		if (null != anim)
		{
			anim.StopAnim(destroy);
		}
		return null;
	}

	public override void PlayAnim(bool isLoop, Action endDel)
	{
		base.PlayAnim(isLoop, endDel);
		this.uiObject = (this.gameObject.GetComponent(typeof(Label)) as Label);
		// The sweep is beginAngle minus endAngle, wrapped into 0..360 and split equally among the
		// phases. With the defaults, 20 - 320 = -300, which wraps to 60, giving 20 degrees per
		// phase and a first target of 0.
		anglePerPhase = this.beginAngle - this.endAngle;
		if (!(anglePerPhase >= 0))
		{
			anglePerPhase += 360;
		}
		anglePerPhase /= this.phaseCount;
		phaseIndex = 0;
		phaseTargetAngle = this.beginAngle - anglePerPhase;
		phaseAccelerate = 1f;
		isForward = true;
		rotate = new Rotate();
		rotate.init(this.uiObject, EffectConstant.RotateType.SIMPLE, Rotate.RotateDirection.COUNTER_CLOCK_WISE, this.beginAngle, anglePerPhase);
		rotate.createPivotPoint(EffectConstant.PivotPosition.CENTER);
		rotate.playEffect();
		rotate.rotateMultiple = 50;
	}

	public override void StopAnim(bool destroy)
	{
		base.StopAnim(destroy);
	}

	public override void Update()
	{
		HammerProceduralAnim self = this;
		if (this.isFinish)
		{
			return;
		}
		if (null == this.uiObject)
		{
			return;
		}
		if (RuntimeServices.EqualityOperator(null, rotate))
		{
			return;
		}
		// A phase ends when the angle comes within one degree of its target.
		if (!(Mathf.Abs(this.rotate.currentAngle - this.phaseTargetAngle) > 1f))
		{
			phaseIndex++;
			// Without looping, the last phase returns before updateEffect, so the rotation stops
			// advancing there.
			if (this.phaseIndex >= this.phaseCount && !this.isLoop)
			{
				return;
			}
			// A forward swing ends by starting a clockwise swing from endAngle, and a backward
			// swing ends by starting a counter-clockwise swing from beginAngle. Speed resets to 50
			// for the new swing.
			if (this.phaseIndex >= this.phaseCount)
			{
				if (this.isForward)
				{
					self.BeginBackwardRotate();
				}
				else
				{
					self.BeginForwardRotate();
				}
				phaseIndex = 0;
				isForward = !this.isForward;
				rotate.rotateMultiple = 50;
			}
			else
			{
				// Each phase multiplies the speed by accelerateRate and truncates it, so with 1.4
				// it goes 50, 70, 98. The next phase starts from the current angle.
				rotate.rotateMultiple = (int)(rotate.rotateMultiple * this.accelerateRate);
				rotate.setBeginAndRotateAngle(rotate.currentAngle, this.anglePerPhase);
				if (this.isForward)
				{
					// Forward targets move down by one phase angle each step (0, -20, -40 with the
					// defaults), and backward targets move up.
					phaseTargetAngle -= this.anglePerPhase;
				}
				else
				{
					phaseTargetAngle += this.anglePerPhase;
				}
			}
		}
		rotate.updateEffect();
	}

	public override void Draw()
	{
		if (!RuntimeServices.EqualityOperator(null, rotate))
		{
			rotate.drawItems();
		}
	}

	void BeginForwardRotate()
	{
		phaseIndex = 0;
		phaseTargetAngle = this.beginAngle - anglePerPhase;
		phaseAccelerate = 1f;
		rotate.setRotateDirection(Rotate.RotateDirection.COUNTER_CLOCK_WISE);
		rotate.setBeginAndRotateAngle(this.beginAngle, anglePerPhase);
		rotate.playEffect();
	}

	/// <summary>
	/// Starts at endAngle, with the first target one phase further on: 340 with the defaults.
	/// </summary>
	void BeginBackwardRotate()
	{
		phaseIndex = 0;
		phaseTargetAngle = this.endAngle + anglePerPhase;
		phaseAccelerate = 1f;
		rotate.setRotateDirection(Rotate.RotateDirection.CLOCK_WISE);
		rotate.setBeginAndRotateAngle(this.endAngle, anglePerPhase);
		rotate.playEffect();
	}
}

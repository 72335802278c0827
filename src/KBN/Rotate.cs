/*
 * Animates a rotation of one UIObject. init sets the target, mode, direction and angles, and
 * playEffect restarts from beginAngle. updateEffect advances the angle by rotateMultiple degrees a
 * second using Time.deltaTime, so it must be called once per frame while isPlaying is true.
 * drawItems then draws the target turned about the chosen corner or its center.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Turns a widget about a pivot: playEffect starts, updateEffect turns it on by rotateMultiple
	// degrees a second in its direction, drawItems draws it turned.
	public class Rotate
	{
		/// <summary>
		/// Several names share a value. Only the sign matters, because updateEffect multiplies the
		/// turned amount by it.
		/// </summary>
		public enum RotateDirection
		{
			CLOCKWISE = 1,
			CLOCK_WISE = 1,
			RIGHT = 1,
			Right = 1,
			TO_RIGHT = 1,
			Center = 1,
			COUNTER_CLOCK_WISE = -1,
			UP = -1
		}

		public int rotateMultiple = 90;
		public float currentAngle;

		protected UIObject target;
		protected EffectConstant.RotateType rotateType;
		protected RotateDirection direction = RotateDirection.CLOCKWISE;
		protected float beginAngle;
		protected float rotateAngle;
		protected float turned;
		protected bool playing;
		protected EffectConstant.PivotPosition pivotPosition = EffectConstant.PivotPosition.CENTER;

		public void init(UIObject obj, EffectConstant.RotateType type, RotateDirection dir)
		{
			init(obj, type, dir, 0, 0);
		}

		public void init(UIObject obj, EffectConstant.RotateType type, RotateDirection dir, float beginAngle, float rotateAngle)
		{
			target = obj;
			rotateType = type;
			direction = dir;
			setBeginAndRotateAngle(beginAngle, rotateAngle);
			playing = false;
		}

		public void setBeginAndRotateAngle(float beginAngle, float rotateAngle)
		{
			this.beginAngle = beginAngle;
			this.rotateAngle = rotateAngle;
			currentAngle = beginAngle;
			turned = 0;
		}

		public void setRotateDirection(RotateDirection dir)
		{
			direction = dir;
		}

		public void createPivotPoint(EffectConstant.PivotPosition position)
		{
			pivotPosition = position;
		}

		public bool isPlaying()
		{
			return playing;
		}

		public void playEffect()
		{
			currentAngle = beginAngle;
			turned = 0;
			playing = true;
		}

		public void updateEffect()
		{
			if (!playing)
			{
				return;
			}
			float step = rotateMultiple * Time.deltaTime;
			turned += step;
			switch (rotateType)
			{
			case EffectConstant.RotateType.SIMPLE:
			case EffectConstant.RotateType.SINGLE:
			case EffectConstant.RotateType.SingleRotate:
				// A one-shot turn stops exactly at |rotateAngle|. For example, 180 degrees at 90 a
				// second stops after 2 seconds, and a rotateAngle of 0 stops on the first update.
				if (turned >= Mathf.Abs(rotateAngle))
				{
					turned = Mathf.Abs(rotateAngle);
					playing = false;
				}
				break;
			case EffectConstant.RotateType.REPEAT:
			case EffectConstant.RotateType.RepeatRound:
				// Repeating turns wrap by the given angle, or by a full circle when the angle is
				// 0.
				float round = rotateAngle == 0 ? 360.0f : Mathf.Abs(rotateAngle);
				turned = turned % round;
				break;
			default:
				turned = turned % 360.0f;
				break;
			}
			// With beginAngle 30, 45 degrees turned and a counter-clockwise direction, the angle
			// is 30 - 45 = -15.
			currentAngle = beginAngle + (int)direction * turned;
		}

		protected Vector2 Pivot()
		{
			Rect r = target.rect;
			switch (pivotPosition)
			{
			case EffectConstant.PivotPosition.TOP_LEFT:
				return new Vector2(r.xMin, r.yMin);
			case EffectConstant.PivotPosition.TOP_RIGHT:
				return new Vector2(r.xMax, r.yMin);
			case EffectConstant.PivotPosition.BOTTOM_LEFT:
				return new Vector2(r.xMin, r.yMax);
			case EffectConstant.PivotPosition.BOTTOM_RIGHT:
				return new Vector2(r.xMax, r.yMax);
			}
			return r.center;
		}

		public void drawItems()
		{
			if (target == null)
			{
				return;
			}
			// The GUI matrix is saved and restored so the rotation does not carry over to anything
			// drawn after the target.
			Matrix4x4 old = GUI.matrix;
			GUIUtility.RotateAroundPivot(currentAngle, Pivot());
			target.Draw();
			GUI.matrix = old;
		}
	}
}

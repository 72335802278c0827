/*
 * Animates a GUI label with the same grow, overshoot and settle sequence as the button, but drives
 * the base label's own scale fields instead of the GUI matrix. Update advances the state each
 * frame, and Draw hands the current scale to the base drawing. Reaching full size after the shrink
 * switches to OVER and runs the optional callback.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class BlowUpLabel : Label, PveMenuState
{
	[System.Serializable]
	public enum LABEL_STATE
	{
		NONE = 0,
		BLOW_UP = 1,
		REDUCE = 2,
		OVER = 3,
	}

	private float HdW;

	/// <summary>
	/// Protected so derived classes can read or change the animation phase.
	/// </summary>
	protected BlowUpLabel.LABEL_STATE labelState;

	private float mScale;

	private ICallable overFuntion;

	public BlowUpLabel()
	{
	}
	public override void Init()
	{
		base.Init();
		this.labelState = BlowUpLabel.LABEL_STATE.NONE;
		this.mScale = 0.001f;
	}

	public override int Draw()
	{
		// The same scale is applied to both axes on every draw, so OVER's value of 1 draws the
		// label at normal size.
		this.scaleX = this.mScale;
		this.scaleY = this.mScale;
		base.Draw();
		return 0;
	}

	public override void Update()
	{
		BlowUpLabel.LABEL_STATE state = this.labelState;
		if (state == BlowUpLabel.LABEL_STATE.NONE)
		{
			this.mScale = 0.001f;
		}
		else if (state == BlowUpLabel.LABEL_STATE.BLOW_UP)
		{
			this.mScale = this.mScale + this.speedBlowUp * UnityEngine.Time.deltaTime;
			if (this.mScale >= 1 + this.moreScale)
			{
				this.labelState = BlowUpLabel.LABEL_STATE.REDUCE;
			}
		}
		else if (state == BlowUpLabel.LABEL_STATE.REDUCE)
		{
			this.mScale = this.mScale - this.speedReduce * UnityEngine.Time.deltaTime;
			// The shrink can end slightly below 1; OVER resets the scale to exactly 1 on the next
			// Update.
			if (this.mScale <= 1)
			{
				this.End();
			}
		}
		else if (state == BlowUpLabel.LABEL_STATE.OVER)
		{
			this.mScale = 1;
		}
	}

	public override void Begin()
	{
		this.labelState = BlowUpLabel.LABEL_STATE.BLOW_UP;
		// Growth starts from beginScale instead of near zero. Zero, negative or NaN values fall
		// back to 0.001 because the check is written as not greater than zero.
		this.mScale = this.beginScale;
		if (!(this.mScale > 0))
		{
			this.mScale = 0.001f;
		}
	}

	public override void End()
	{
		this.labelState = BlowUpLabel.LABEL_STATE.OVER;
		if (this.overFuntion != null)
		{
			this.overFuntion.Call(new object[0]);
		}
	}

	public override object OverFuncton
	{
		[DuckTyped]
		get
		{
			return this.overFuntion;
		}
		set
		{
			object callable = value;
			if (!(value is ICallable))
			{
				callable = RuntimeServices.Coerce(callable, typeof(ICallable));
			}
			this.overFuntion = (ICallable)callable;
		}
	}

	public override void DefaultShow()
	{
		this.SetVisible(true);
		// Jumps straight to full size without running the completion callback.
		this.labelState = BlowUpLabel.LABEL_STATE.OVER;
	}
	
	[UnityEngine.SerializeField]
	private UnityEngine.Rect frameRect;
	[UnityEngine.SerializeField]
	private float speedBlowUp;
	[UnityEngine.SerializeField]
	private float speedReduce;
	[UnityEngine.SerializeField]
	private float moreScale;
	/// <summary>
	/// Scale that the grow phase starts from when Begin runs; Init and NONE still use 0.001.
	/// </summary>
	[UnityEngine.SerializeField]
	private float beginScale;
}

/*
 * Animates a GUI button popping into view: it grows from near-zero scale past full size, shrinks
 * back to full size, then settles and runs an optional completion callback. Update advances a
 * four-state machine each frame and rebuilds a translation matrix and a scale matrix from the
 * current scale. Draw applies those matrices around the base button's drawing. Init sets up the
 * matrices and the collapsed state, and Begin starts the animation.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class BlowUpButton : Button, PveMenuState
{
	/// <summary>
	/// NONE keeps the button collapsed, BLOW_UP grows it, REDUCE shrinks it back toward full size,
	/// and OVER shows it at full size.
	/// </summary>
	[System.Serializable]
	public enum BTN_STATE
	{
		NONE = 0,
		BLOW_UP = 1,
		REDUCE = 2,
		OVER = 3,
	}

	private float HdW;

	private BlowUpButton.BTN_STATE btnState;

	/// <summary>
	/// Translation that places the scaled button inside frameRect; Draw combines it with
	/// scaleMatrix.
	/// </summary>
	private UnityEngine.Matrix4x4 trsMatrix;

	private UnityEngine.Matrix4x4 scaleMatrix;

	/// <summary>
	/// Current uniform scale factor, where 1 means the full size of frameRect.
	/// </summary>
	private float mScale;

	private ICallable overFuntion;

	public BlowUpButton()
	{
	}
	public override void Init()
	{
		base.Init();
		this.HdW = this.rect.height / this.rect.width;
		this.btnState = BlowUpButton.BTN_STATE.NONE;
		this.mScale = 0.001f;
		// The button is drawn at the origin with frameRect's size, and trsMatrix moves it to
		// frameRect's position, so rect carries no offset of its own.
		this.rect.x = 0f;
		this.rect.y = 0f;
		this.rect.width = this.frameRect.width;
		this.rect.height = this.frameRect.height;
		this.scaleMatrix = UnityEngine.Matrix4x4.Scale(new UnityEngine.Vector3(0.001f, 0.001f, 1f));
		this.trsMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(this.frameRect.x, this.frameRect.y, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
	}

	public override int Draw()
	{
		UnityEngine.Matrix4x4 mATRIX = UnityEngine.GUI.matrix;
		// Points are scaled first, then translated, then mapped by the existing GUI matrix; the
		// saved matrix is restored afterwards so later GUI calls are unaffected.
		UnityEngine.GUI.matrix = mATRIX * this.trsMatrix * this.scaleMatrix;
		base.Draw();
		UnityEngine.GUI.matrix = mATRIX;
		return 0;
	}

	public override void Update()
	{
		float mSX = 0;
		float mSY = 0;
		BlowUpButton.BTN_STATE state = this.btnState;
		if (state == BlowUpButton.BTN_STATE.NONE)
		{
			this.scaleMatrix = UnityEngine.Matrix4x4.Scale(new UnityEngine.Vector3(0.001f, 0.001f, 1f));
			this.trsMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(this.frameRect.x, this.frameRect.y, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
		}
		else if (state == BlowUpButton.BTN_STATE.BLOW_UP)
		{
			this.mScale = this.mScale + this.speedBlowUp * UnityEngine.Time.deltaTime;
			// Shifts the origin by half the shrunk size to keep the button centred in frameRect:
			// with x 100, width 200 and scale 0.5, mSX is 150, so the 100-wide button spans 150 to
			// 250 and is centred on 200.
			mSX = this.frameRect.x + (1 - this.mScale) * this.frameRect.width / 2;
			mSY = this.frameRect.y + (1 - this.mScale) * this.frameRect.height / 2;
			this.scaleMatrix = UnityEngine.Matrix4x4.Scale(new UnityEngine.Vector3(this.mScale, this.mScale, 1f));
			this.trsMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(mSX, mSY, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
			// Growth overshoots to 1 + moreScale before reversing, which gives the bounce.
			if (this.mScale >= 1 + this.moreScale)
			{
				this.btnState = BlowUpButton.BTN_STATE.REDUCE;
			}
		}
		else if (state == BlowUpButton.BTN_STATE.REDUCE)
		{
			this.mScale = this.mScale - this.speedReduce * UnityEngine.Time.deltaTime;
			mSX = this.frameRect.x + (1 - this.mScale) * this.frameRect.width / 2;
			mSY = this.frameRect.y + (1 - this.mScale) * this.frameRect.height / 2;
			this.scaleMatrix = UnityEngine.Matrix4x4.Scale(new UnityEngine.Vector3(this.mScale, this.mScale, 1f));
			this.trsMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(mSX, mSY, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
			// The scale can land slightly below 1 here; OVER snaps the matrices to exactly full
			// size on the next Update.
			if (this.mScale <= 1)
			{
				this.End();
			}
		}
		else if (state == BlowUpButton.BTN_STATE.OVER)
		{
			this.scaleMatrix = UnityEngine.Matrix4x4.Scale(UnityEngine.Vector3.one);
			this.trsMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(this.frameRect.x, this.frameRect.y, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
		}
	}

	public override void Begin()
	{
		this.btnState = BlowUpButton.BTN_STATE.BLOW_UP;
	}

	public override void End()
	{
		this.btnState = BlowUpButton.BTN_STATE.OVER;
		if (this.overFuntion != null)
		{
			// The callback is invoked with no arguments, either from REDUCE inside Update or from
			// a direct call to End.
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
			// A value that is not already a Boo callable is converted through the Boo runtime's
			// coercion before it is stored.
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
		// Skips the animation and shows the button at full size without running the completion
		// callback.
		this.btnState = BlowUpButton.BTN_STATE.OVER;
	}
	
	[UnityEngine.SerializeField]
	private UnityEngine.Rect frameRect;
	/// <summary>
	/// Scale units gained per second while growing; speedReduce is the matching rate while
	/// shrinking.
	/// </summary>
	[UnityEngine.SerializeField]
	private float speedBlowUp;
	[UnityEngine.SerializeField]
	private float speedReduce;
	/// <summary>
	/// How far past full size growth goes before shrinking; for example, 0.2 peaks at 1.2.
	/// </summary>
	[UnityEngine.SerializeField]
	private float moreScale;
}

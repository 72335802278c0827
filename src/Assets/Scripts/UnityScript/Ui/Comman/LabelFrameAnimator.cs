using System;
using UnityEngine;

[Serializable]
public class LabelFrameAnimator
{
	/// <summary>
	/// The label.
	/// </summary>
	private Label label;

	/// <summary>
	/// The sprite.
	/// </summary>
	private TileSprite sprite;

	/// <summary>
	/// The prefix.
	/// </summary>
	private string prefix;

	/// <summary>
	/// The frame count.
	/// </summary>
	private int frameCount;

	/// <summary>
	/// The frame rate.
	/// </summary>
	private float frameRate;

	/// <summary>
	/// The time.
	/// </summary>
	private float time;

	/// <summary>
	/// The index of the frame.
	/// </summary>
	private int frameIndex;

	/// <summary>
	/// The playing.
	/// </summary>
	private bool playing;

	/// <summary>
	/// Initializes a new instance of the <see cref="LabelFrameAnimator"/> class.
	/// </summary>
	/// <param name='label'>
	/// Label.
	/// </param>
	/// <param name='sprite'>
	/// Sprite.
	/// </param>
	/// <param name='prefix'>
	/// Prefix.
	/// </param>
	/// <param name='frameCount'>
	/// Frame count.
	/// </param>
	/// <param name='frameRate'>
	/// Frame rate.
	/// </param>
	public LabelFrameAnimator(Label label, TileSprite sprite, string prefix, int frameCount, float frameRate)
	{
		label.useTile = true;
		label.tile = sprite.GetTile(null);
		this.label = label;
		this.sprite = sprite;
		this.prefix = prefix;
		this.frameCount = frameCount;
		this.frameRate = frameRate;
		this.playing = false;
	}

	public virtual bool IsPlaying
	{
		get { return this.playing; }
	}

	/// <summary>
	/// Gets or sets the index of the frame.
	/// </summary>
	/// <value>
	/// The index of the frame.
	/// </value>
	private int FrameIndex
	{
		set
		{
			this.frameIndex = value % this.frameCount;
			this.label.tile = this.sprite.GetTile(string.Format("{0}{1}", this.prefix, this.frameIndex));
		}

		get
		{
			return frameIndex;
		}
	}

	/// <summary>
	/// Play this instance.
	/// </summary>
	public virtual void Play()
	{
		this.playing = true;
		this.FrameIndex = (int)UnityEngine.Random.Range(0, this.frameCount - 1);
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public virtual void Stop()
	{
		this.playing = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update()
	{
		if (!this.playing || !this.label.isVisible())
		{
			return;
		}

		this.time += Time.deltaTime;

		if (this.time > 1.0f / this.frameRate)
		{
			this.time = 0;
			this.FrameIndex++;
		}
	}
}

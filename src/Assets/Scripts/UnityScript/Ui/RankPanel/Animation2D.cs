using System;
using Boo.Lang.Runtime;
using UnityEngine;

// This script swaps the main texture to create a flipbook effect.
[Serializable]
public class Animation2D : MonoBehaviour
{
	private int curFrameIndex = 1;

	/// <summary>
	/// The frame rate.
	/// </summary>
	public float frameRate = 15.0f;

	/// <summary>
	/// The frame count.
	/// </summary>
	public int frameCnt = 8;

	/// <summary>
	/// The name of the image.
	/// </summary>
	public string imgName;

	/// <summary>
	/// The backward.
	/// </summary>
	public bool backward = true;

	/// <summary>
	/// The loop count, < 0 is infinite
	/// </summary>
	public int loopCnt = -1;

	private bool isOver;

	private float time;

    /// <summary>
    /// The frame step.
    /// </summary>
    int delta = 1;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		Texture tex = TextureMgr.instance().LoadTexture(imgName + curFrameIndex, TextureType.BUILD_ANIMATION);
		frameRate = 15.0f;
		renderer.material.SetTexture("_MainTex", tex);
	}

	public override void Update()
	{
		if (isOver)
			return;
		time -= Time.deltaTime;
		if (time < 0)
		{
			curFrameIndex += delta;
			if (curFrameIndex > frameCnt)
			{
				if (backward == false)
				{
					curFrameIndex = 1;
					delta = 1;
				}
				else
				{
					delta = -1;
					curFrameIndex = (frameCnt <= 1) ? 1 : frameCnt - 1;
				}
				if (loopCnt == 0)
					isOver = true;
				else if (loopCnt > 0)
					loopCnt--;
			}
			else if (curFrameIndex < 1 && backward)
			{
				delta = 1;
				curFrameIndex = (frameCnt <= 1) ? 1 : 2;
				if (loopCnt == 0)
					isOver = true;
				else if (loopCnt > 0)
					loopCnt--;
			}
			time += (1 / frameRate);
			Texture tex = TextureMgr.instance().LoadTexture(imgName + curFrameIndex, TextureType.BUILD_ANIMATION);
			renderer.material.SetTexture("_MainTex", tex);
		}
	}

	/// <summary>
	/// Restart this instance.
	/// </summary>
	public override void restart()
	{
		isOver = false;
		curFrameIndex = 1;
		time = 0;
	}

	public override bool isEnd()
	{
		return isOver;
	}

	public override void Main()
	{
	}
}

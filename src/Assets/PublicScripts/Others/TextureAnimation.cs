/*
 * A Unity component that cycles a Label's tile name through a list of texture names, holding each
 * name for a fixed time, on top of the IAnimation base. The static StartAnim and StopAnim find the
 * component on a UIObject's game object. The prefix overload adds the component if it is missing
 * and builds the names from a prefix and a frame count. Update moves one frame each time
 * timePerFrame has passed, then loops or stops at the end of the list.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureAnimation : IAnimation
{
	public bool usePrefixNaming;

	public string prefixName;

	public string typeName;

	public int frameCount;

	public string[] textureNames;

	public float timePerFrame;

	private float currTiming = default(float);

	private int currIndex;

	private Label uiObject;

	public TextureAnimation()
	{
		usePrefixNaming = true;
		prefixName = string.Empty;
		typeName = string.Empty;
		frameCount = 8;
		timePerFrame = 0.03f;
	}

	public static TextureAnimation StartAnim(UIObject obj, bool isLoop, Action endDel)
	{
		// This overload never adds the component; with none on the object it logs and returns
		// null.
		TextureAnimation textureAnimation = obj.gameObject.GetComponent(typeof(TextureAnimation)) as TextureAnimation;
		if (null == textureAnimation)
		{
			Debug.Log("Not support:TextureAnimation not on usePrefixNaming is not support in progam settings!!!");
			return null;
		}
		textureAnimation.PlayAnim(isLoop, endDel);
		return textureAnimation;
	}

	public static TextureAnimation StartAnim(UIObject obj, bool isLoop, string prefixName, string texTypeName, int frameCnt, Action endDel)
	{
		TextureAnimation textureAnimation = obj.gameObject.GetComponent(typeof(TextureAnimation)) as TextureAnimation;
		if (null == textureAnimation)
		{
			textureAnimation = (obj.gameObject.AddComponent(typeof(TextureAnimation)) as TextureAnimation);
		}
		textureAnimation.PlayAnim(isLoop, prefixName, texTypeName, frameCnt, endDel);
		return textureAnimation;
	}

	public static object StopAnim(UIObject obj, bool destroy)
	{
		TextureAnimation textureAnimation = obj.gameObject.GetComponent(typeof(TextureAnimation)) as TextureAnimation;
		if (null == textureAnimation)
		{
			return default(object);
		}
		textureAnimation.StopAnim(destroy);
		return default(object);
	}

	/// <summary>
	/// With prefix "fire" and 3 frames, the names become fire_1, fire_2 and fire_3, numbered from
	/// 1.
	/// </summary>
	private void UsingPrefixNameing(string prefixName, string texTypeName, int frameCnt)
	{
		usePrefixNaming = true;
		this.prefixName = prefixName;
		typeName = texTypeName;
		frameCount = frameCnt;
		textureNames = null;
		textureNames = new string[frameCount];
		for (int i = 0; i < frameCount; i++)
		{
			textureNames[i] = this.prefixName + "_" + (i + 1);
		}
	}

	public override void PlayAnim(bool isLoop, Action endDel)
	{
		base.PlayAnim(isLoop, endDel);
		currIndex = 0;
		currTiming = default(float);
		// If the object has no Label, uiObject is null and Update does nothing.
		uiObject = (this.gameObject.GetComponent(typeof(Label)) as Label);
	}

	public override void PlayAnim(bool isLoop, string prefixName, string texTypeName, int frameCnt, Action endDel)
	{
		base.PlayAnim(isLoop, endDel);
		currIndex = 0;
		currTiming = default(float);
		uiObject = (this.gameObject.GetComponent(typeof(Label)) as Label);
		uiObject.SetVisible(true);
		UsingPrefixNameing(prefixName, texTypeName, frameCnt);
	}

	public override void StopAnim(bool destroy)
	{
		uiObject.SetVisible(false);
		base.StopAnim(destroy);
	}

	public override void Update()
	{
		if (!isFinish && !(null == uiObject) && (null != textureNames))
		{
			currTiming += Time.deltaTime;
			// Once the accumulated time reaches timePerFrame, the timer resets to zero rather than
			// keeping the excess. With 0.03 and a 0.05 second frame, the extra 0.02 is dropped.
			if (!(currTiming < timePerFrame))
			{
				currTiming = default(float);
				currIndex++;
				if (currIndex < textureNames.Length)
				{
					uiObject.tile.name = textureNames[currIndex];
				}
				else if (isLoop)
				{
					currIndex = 0;
					uiObject.tile.name = textureNames[currIndex];
				}
				else
				{
					StopAnim(false);
				}
			}
		}
	}
}

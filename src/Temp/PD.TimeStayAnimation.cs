/*
 * A component that waits a given time after it starts and then stops itself with destroy set,
 * acting as a timed delay on a UIObject through IAnimation. The static StartAnim adds the
 * component if it is missing and restarts the timing. The static StopAnim forwards the stop only
 * when the component is present.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeStayAnimation : IAnimation
{
	private float stayTime;

	private float currTiming;

	private UIObject uiObject;

	public static TimeStayAnimation StartAnim(UIObject obj, float stayTime, Action endDel)
	{
		TimeStayAnimation timeStayAnimation = obj.gameObject.GetComponent(typeof(TimeStayAnimation)) as TimeStayAnimation;
		if (null == timeStayAnimation)
		{
			timeStayAnimation = (obj.gameObject.AddComponent(typeof(TimeStayAnimation)) as TimeStayAnimation);
		}
		timeStayAnimation.PlayAnim(stayTime, endDel);
		return timeStayAnimation;
	}

	public static object StopAnim(UIObject obj, bool destroy)
	{
		TimeStayAnimation timeStayAnimation = obj.gameObject.GetComponent(typeof(TimeStayAnimation)) as TimeStayAnimation;
		if (null == timeStayAnimation)
		{
			return default(object);
		}
		timeStayAnimation.StopAnim(destroy);
		return default(object);
	}

	public override void PlayAnim(float stayTime, Action endDel)
	{
		// Never loops. isFinish is reset here so a restart works after an earlier finish.
		base.PlayAnim(false, endDel);
		this.stayTime = stayTime;
		currTiming = default(float);
		isFinish = false;
		// Without a UIObject on the same object, Update never counts time.
		uiObject = (this.gameObject.GetComponent(typeof(UIObject)) as UIObject);
	}

	public override void StopAnim(bool destroy)
	{
		base.StopAnim(destroy);
	}

	public override void Update()
	{
		if (!isFinish && !(null == uiObject))
		{
			base.Update();
			currTiming += Time.deltaTime;
			// With stayTime 2, the frame that brings the total to 2 seconds or more calls
			// StopAnim(true).
			if (!(currTiming < stayTime))
			{
				currTiming = default(float);
				StopAnim(true);
			}
		}
	}
}

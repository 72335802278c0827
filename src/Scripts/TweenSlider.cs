using UnityEngine;

// Tweens the value of the UISlider on its object from where it is to 'to' (the boss blood bars).
public class TweenSlider : UITweener
{
	public float from;
	public float to;

	UISlider mSlider;

	UISlider slider
	{
		get
		{
			if (mSlider == null)
			{
				mSlider = GetComponent<UISlider>();
			}
			return mSlider;
		}
	}

	public float value
	{
		get { return slider != null ? slider.value : 0f; }
		set
		{
			if (slider != null)
			{
				slider.value = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenSlider Begin(UISlider target, float duration, float value)
	{
		TweenSlider comp = UITweener.Begin<TweenSlider>(target.gameObject, duration);
		comp.mSlider = target;
		comp.from = target.value;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

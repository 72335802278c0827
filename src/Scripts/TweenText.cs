using UnityEngine;

// Counts the number shown by the UILabel on its object from the number it shows to 'to' (the reward pool).
public class TweenText : UITweener
{
	public int from;
	public int to;

	UILabel mLabel;

	UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>();
			}
			return mLabel;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (label != null)
		{
			label.text = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)).ToString();
		}
	}

	public static TweenText Begin(UILabel target, float duration, int value)
	{
		TweenText comp = UITweener.Begin<TweenText>(target.gameObject, duration);
		comp.mLabel = target;
		int shown;
		comp.from = int.TryParse(target.text, out shown) ? shown : 0;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

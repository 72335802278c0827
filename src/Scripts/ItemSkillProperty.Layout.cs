using UnityEngine;

// The layout part of ItemSkillProperty: its parts keep their places of the 105x105 base frame,
// scaled to the rect it is drawn in; the value sits under the rect, centred on the base frame's
// x = 52.5 (the middle), as wide as its text.
public partial class ItemSkillProperty
{
	private void AdjustChildrenRect(Rect r)
	{
		float sx = r.width / BaseRect.width;
		float sy = r.height / BaseRect.height;

		apertureStarLabel.rect = ScaleRect(ApStarBaseRect, sx, sy);
		propLabel.rect = ScaleRect(PropBaseRect, sx, sy);
		jobLabel.rect = ScaleRect(JobBaseRect, sx, sy);

		Rect val = ScaleRect(ValBaseRect, sx, sy);
		float width = val.width;
		if (!string.IsNullOrEmpty(valLabel.txt))
		{
			width = Mathf.Max(width, valLabel.mystyle.CalcSize(new GUIContent(valLabel.txt)).x);
		}
		float centerX = r.x + val.x;
		valLabel.rect = new Rect(centerX - width / 2f, r.y + val.y, width, val.height);
	}

	private static Rect ScaleRect(Rect baseRect, float sx, float sy)
	{
		return new Rect(baseRect.x * sx, baseRect.y * sy, baseRect.width * sx, baseRect.height * sy);
	}
}

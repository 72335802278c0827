namespace KBN
{
	// Kinds of the widget effects (Rotate): how a rotation runs, and about which point.
	public class EffectConstant
	{
		public enum RotateType
		{
			// Turns by the rotate angle once and stops.
			SIMPLE,
			SINGLE,
			SingleRotate,
			// Turns by the rotate angle (a full round when 0) again and again from the begin angle.
			REPEAT,
			RepeatRound,
			// Turns on without end.
			FOREVER,
			ALWAYS,
			Continue,
			LINEAR
		}

		public enum PivotPosition
		{
			CENTER,
			TOP_LEFT,
			TOP_RIGHT,
			BOTTOM_LEFT,
			BOTTOM_RIGHT
		}
	}
}

namespace KBN
{
	// The generator of an animation parameter "<shape>:<duration in seconds>", e.g. "sin:1.5"
	// (shapes: see WaveCurveGenerator); null for a parameter it cannot read.
	public static class AnimationCurveGeneratorFactory
	{
		public static IAnimationCurveGenerator GetGenerator(string param)
		{
			if (string.IsNullOrEmpty(param))
				return null;
			string[] parts = param.Split(':');
			float duration = 1f;
			if (parts.Length > 1 && !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration))
				return null;
			WaveCurveGenerator.Shape shape;
			switch (parts[0].Trim().ToLower())
			{
				case "sin":
					shape = WaveCurveGenerator.Shape.Sine;
					break;
				case "cos":
					shape = WaveCurveGenerator.Shape.Cosine;
					break;
				default:
					return null;
			}
			return new WaveCurveGenerator(shape, duration);
		}
	}
}

/// <summary>
/// The curve that Easing.EaseInOut runs on each half of its way.
/// </summary>
public enum EasingType
{
	Cubic,
}

/// <summary>
/// Easing curves over a 0..1 progress: EaseInOut speeds up through the first half and slows down
/// through the second, giving 0 at 0, 0.5 at 0.5 and 1 at 1.
/// </summary>
public static class Easing
{
	public static float EaseInOut(float t, EasingType type)
	{
		// The first half is the ease-in curve squeezed into 0..0.5, the second its mirror image.
		// Cubic at 0.25 gives 0.0625, at 0.75 gives 0.9375.
		if (t < 0.5f)
		{
			return EaseIn(t * 2f, type) * 0.5f;
		}
		return 1f - EaseIn((1f - t) * 2f, type) * 0.5f;
	}

	static float EaseIn(float t, EasingType type)
	{
		switch (type)
		{
		case EasingType.Cubic:
			return t * t * t;
		}
		return t;
	}
}

using UnityEngine;

/// <summary>
/// Sine easing over a 0..1 progress: sineIn starts slow and ends fast, sineOut starts fast and
/// ends slow. Both give 0 at 0 and 1 at 1.
/// </summary>
public static class Ease
{
	public static float sineIn(float t)
	{
		return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
	}

	public static float sineOut(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}
}

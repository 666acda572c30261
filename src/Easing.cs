/// <summary>
/// Easing functions over (time, start value, change, duration).
/// </summary>
public static class Easing
{
	public static float outQuad(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}
}

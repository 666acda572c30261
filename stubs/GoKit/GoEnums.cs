// Stand-in for GoKit (prime31's Go tween library): its enums and the easing curves the code names.
using System;

public enum GoEaseType
{
	Linear,
	SineInOut,
	QuadIn,
	QuadInOut,
	ExpoIn,
	ExpoOut,
	BackIn,
	BackOut,
	BackInOut,
	BounceOut,
	Punch
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}

public enum GoLookAtType
{
	None,
	NextPathNode
}

public enum GoShakeType
{
	Position,
	Scale,
	Eulers
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

/// <summary>Maps a time fraction 0..1 to an eased fraction (0 at the start, 1 at the end; Punch returns to 0).</summary>
internal static class GoEasing
{
	const float Back = 1.70158f;

	public static float Ease(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineInOut: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.BackIn: return t * t * ((Back + 1f) * t - Back);
			case GoEaseType.BackOut: { var u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; }
			case GoEaseType.BackInOut:
			{
				const float s = Back * 1.525f;
				var u = t * 2f;
				if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			case GoEaseType.BounceOut: return BounceOut(t);
			case GoEaseType.Punch:
				// A damped wobble that starts and ends at 0.
				if (t <= 0f || t >= 1f) return 0f;
				return (float)(Math.Sin(t * Math.PI * 3) * (1 - t) * (1 - t));
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}

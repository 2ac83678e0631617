// Stand-in for the community Interpolate script: the Penner ease curves by name, real math; Function(start, distance, elapsedTime, duration), time clamped to duration.
using UnityEngine;
using System;

public static class Interpolate
{
	// Linear, then In, Out, InOut of Quad, Cubic, Quart, Quint, Sine, Expo, Circ
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInSine, EaseOutSine, EaseInOutSine, EaseInExpo, EaseOutExpo, EaseInOutExpo, EaseInCirc, EaseOutCirc, EaseInOutCirc }

	public delegate float Function(float a, float b, float c, float d);

	public static Function Ease(EaseType type)
	{
		int curve = ((int)type - 1) / 3, mode = ((int)type - 1) % 3;
		Func<double, double> f = t => In(curve, t);
		Func<double, double> g = type == EaseType.Linear ? (t => t)
			: mode == 0 ? f
			: mode == 1 ? (t => 1 - f(1 - t))
			: (t => t < 0.5 ? f(2 * t) / 2 : 1 - f(2 - 2 * t) / 2);
		return (start, distance, elapsedTime, duration) => start + distance * (float)g(duration <= 0 ? 1 : Math.Min(elapsedTime, duration) / duration);
	}

	public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration)
	{
		return new Vector3(ease(start.x, distance.x, elapsedTime, duration), ease(start.y, distance.y, elapsedTime, duration), ease(start.z, distance.z, elapsedTime, duration));
	}

	static double In(int curve, double t)
	{
		switch (curve)
		{
			case 0: return t * t;
			case 1: return t * t * t;
			case 2: return t * t * t * t;
			case 3: return t * t * t * t * t;
			case 4: return 1 - Math.Cos(t * Math.PI / 2);
			case 5: return t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1));
			default: return 1 - Math.Sqrt(1 - t * t);
		}
	}
}

// Stand-in for the community Interpolate script: the ease curves the game names, real math; Function(start, distance, elapsedTime, duration), time clamped to duration.
using UnityEngine;
using System;

public static class Interpolate
{
	/// <summary>
	/// Three curves only; the community script offers many more.
	/// </summary>
	public enum EaseType { EaseInQuint, EaseInSine, EaseInOutSine }

	public delegate float Function(float a, float b, float c, float d);

	public static Function Ease(EaseType type)
	{
		Func<double, double> g = type == EaseType.EaseInQuint ? (t => t * t * t * t * t)
			: type == EaseType.EaseInSine ? (t => 1 - Math.Cos(t * Math.PI / 2))
			: (t => (1 - Math.Cos(t * Math.PI)) / 2);
		return (start, distance, elapsedTime, duration) => start + distance * (float)g(duration <= 0 ? 1 : Math.Min(elapsedTime, duration) / duration);
	}

	public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration)
	{
		return new Vector3(ease(start.x, distance.x, elapsedTime, duration), ease(start.y, distance.y, elapsedTime, duration), ease(start.z, distance.z, elapsedTime, duration));
	}
}

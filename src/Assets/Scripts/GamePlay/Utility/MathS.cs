// The game's math helpers (missing from the decompile): Mathf-like Lerp/Clamp with double overloads for rail interps.
using UnityEngine;

/// <summary>
/// All the lerps clamp t to the range 0 to 1.
/// </summary>
public static class MathS
{
	public static float Lerp(float a, float b, float t)
	{
		// Lerp(0, 10, 1.5) clamps t to 1 and returns 10; Lerp(0, 10, -1) returns 0.
		return a + (b - a) * Clamp(t, 0f, 1f);
	}

	public static double Lerp(double a, double b, double t)
	{
		return a + (b - a) * Clamp(t, 0d, 1d);
	}

	public static float Clamp(float v, float min, float max)
	{
		// min is checked first, so if min is greater than max, values below min return min:
		// Clamp(5, 10, 0) gives 10.
		return v < min ? min : (v > max ? max : v);
	}

	public static int Clamp(int v, int min, int max)
	{
		return v < min ? min : (v > max ? max : v);
	}

	public static double Clamp(double v, double min, double max)
	{
		return v < min ? min : (v > max ? max : v);
	}

	public static Vector3 Vector3Lerp(Vector3 a, Vector3 b, double t)
	{
		// t is clamped as a double and then cast to float.
		return a + (b - a) * (float)Clamp(t, 0d, 1d);
	}

	public static Vector2 Vector2Lerp(Vector2 a, Vector2 b, float t)
	{
		return a + (b - a) * Clamp(t, 0f, 1f);
	}

	public static Color ColorLerp(Color a, Color b, double t)
	{
		// All four channels use the same clamped factor; a t of 0.5 gives the midpoint colour.
		float f = (float)Clamp(t, 0d, 1d);
		return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
	}

	public static float SmoothStep(float from, float to, float t)
	{
		return Mathf.SmoothStep(from, to, t);
	}
}

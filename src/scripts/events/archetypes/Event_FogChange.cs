/*
 * Changes Unity's global fog in RenderSettings when the event fires, either at once or
 * interpolated across the event's interp range. TriggerEvent sets fog on or off and the fog mode,
 * then either applies the targets or records the current fog as start values. UpdateEvent then
 * blends from those start values toward the targets and can copy the colour to the main camera's
 * background. FogChange holds one serializable set of fog values with settable initial values.
 */
using UnityEngine;

[System.Serializable]
public class FogChange
{
	public bool enableFog = true;
	public Color color = Color.white;
	public float density = 0.1f;
	public float startDistance = 33f;
	public float endDistance = 70f;

	// for a temporary transition
	public Color InitialColor {get; set;}
	public float InitialDensity {get; set;}
	public float InitialStartDistance {get; set;}
	public float InitialEndDistance {get; set;}
}

public class Event_FogChange : StageEvent
{
	public bool fogOn = true;
	public FogMode fogMode = FogMode.Linear;
	// optionally, also use as camera background color
	public bool affectAmbient = true;
	public bool smoothTransition = true;
	public Color fogColor;
	public float fogDensity;
	public float fogStart;
	public float fogEnd;

	// for a temporary transition
	private Color _startColor;
	private float _startDensity;
	private float _startFogStart;
	private float _startFogEnd;

	public override void UpdateEvent(double t)
	{
		if(!smoothTransition)
			return;
		// Fraction of the way through the event: with interpBegin 100, interpEnd 200 and t 150,
		// tInterp is 0.5.
		var tInterp = (float)((t - interpBegin) / (interpEnd - interpBegin));
		RenderSettings.fogColor = MathS.ColorLerp(_startColor, fogColor, tInterp);
		RenderSettings.fogDensity = MathS.Lerp(_startDensity, fogDensity, tInterp);
		RenderSettings.fogStartDistance = MathS.Lerp(_startFogStart, fogStart, tInterp);
		RenderSettings.fogEndDistance = MathS.Lerp(_startFogEnd, fogEnd, tInterp);
		if(affectAmbient)
			Camera.mainCamera.backgroundColor = RenderSettings.fogColor;// hack
	}

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent (alt);

		RenderSettings.fog = fogOn;
		RenderSettings.fogMode = fogMode;
		if(!smoothTransition)
		{
			RenderSettings.fogColor = fogColor;
			RenderSettings.fogDensity = fogDensity;
			RenderSettings.fogStartDistance = fogStart;
			RenderSettings.fogEndDistance = fogEnd;
			if(affectAmbient)
				Camera.mainCamera.backgroundColor = fogColor;
		}
		else
		{
			// Snapshots the fog in place at trigger time, so the blend starts from whatever
			// earlier events left.
			_startColor = RenderSettings.fogColor;
			_startDensity = RenderSettings.fogDensity;
			_startFogStart = RenderSettings.fogStartDistance;
			_startFogEnd = RenderSettings.fogEndDistance;
		}
	}
}

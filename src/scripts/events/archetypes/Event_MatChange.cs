/*
 * Recolours a material's _Color and _FogNearC properties when the event fires. It either applies
 * them at once or, in UpdateEvent, blends from the values read at trigger time across the event's
 * interp range. MatChange holds one serializable material and colour set with settable initial
 * values.
 */
using UnityEngine;

[System.Serializable]
public class MatChange
{
	public Material material;
	public Color mainColor = Color.black;
	public Color fogNearColor = Color.grey;
	public float fogNearDistance = 8f;
	public float fogMidDistance = 33f;

	// for a temporary transition
	public Color InitialMainColor {get; set;}
	public Color InitialFogNearColor {get; set;}
	public float InitialFogNearDistance {get; set;}
	public float InitialFogMidDistance {get; set;}
}

public class Event_MatChange : StageEvent
{
	public Material material;
	public bool smoothTransition = true;
	public Color mainColor;
	public Color fogNearColor;

	// for a temporary transition
	private Color _startColor;
	private Color _startFogColor;

	public override void UpdateEvent(double t)
	{
		if(!smoothTransition)
			return;
		// The fraction (t - interpBegin) / (interpEnd - interpBegin) runs from 0 to 1 over the
		// event, so halfway gives an even mix of start and target colours.
		material.SetColor("_Color", MathS.ColorLerp(_startColor, mainColor, (t - interpBegin) / (interpEnd - interpBegin)));
		material.SetColor("_FogNearC", MathS.ColorLerp(_startFogColor, fogNearColor, (t - interpBegin) / (interpEnd - interpBegin)));
	}

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent (alt);
		
		if(!smoothTransition)
		{
			material.SetColor("_Color", mainColor);
			material.SetColor("_FogNearC", fogNearColor);
		}
		else
		{
			_startColor = material.GetColor("_Color");
			_startFogColor = material.GetColor("_FogNearC");
		}
	}
}

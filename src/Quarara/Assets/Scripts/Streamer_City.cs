/*
 * Creates numAllocations copies of the first building prefab and places them once along the city
 * guide, starting at the tracker's interp. InitStreamer must run first, because InitialPopulation
 * uses the tracker and guide it looks up.
 */
using UnityEngine;

public class Streamer_City : Streamer {

	public GameObject[] 		buildingPrefabs;
	public int					numAllocations;
	public float				overlap				= 2f;
	public float				noiseScalerH		= 5f;
	public float				noiseScalerV		= 10f;
	public float				minDistance			= 6f;
	
	GameObject[]				_allocatedBuildings;
	
	RailriderBase				_tracker;
	
	[HideInInspector]
	public FallingGuide_City		fg;

	public Streamer_City() : base() 
	{
		
	}
	
	public override void InitStreamer() 
	{
		Railrider r = Railrider.Instance;
		
		_allocatedBuildings = new GameObject[numAllocations];
		for( int i=0; i < numAllocations; i++ ) 
		{
			_allocatedBuildings[i] = Instantiate(buildingPrefabs[0]) as GameObject;
		}
		
		if( null != r ) {
			_tracker = r.movComp.gameObject.GetComponent<RailriderBase>();
			fg = r.fallingGuide as FallingGuide_City;
		}
		
		InitialPopulation();
	}
	

	
	private void InitialPopulation() 
	{
		double lastX = _tracker.interp;
		for( int i=0; i < numAllocations; i++ ) 
		{
			Vector3 pos = fg.GetSplinePosition( lastX );
			pos.y += Random.Range(-noiseScalerV,noiseScalerV);
			
			Vector3 dir = fg.GetTangent( lastX );
			double width = _allocatedBuildings[i].transform.localScale.x;
			// Each building sits beside the track along GetTangent, at its width plus minDistance
			// plus up to noiseScalerH, with up to noiseScalerV of height jitter; lastX then
			// advances by the width. Example: width 3, minDistance 6 and noiseScalerH 5 give an
			// offset of 9 to 14.
			_allocatedBuildings[i].transform.position = pos + dir * (float)(width + minDistance + Random.Range(0f,noiseScalerH));
			
			lastX += _allocatedBuildings[i].transform.localScale.x;
		}
	}
	
	

}

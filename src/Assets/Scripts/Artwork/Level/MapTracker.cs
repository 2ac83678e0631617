/*
 * Maps a distance along the level to a point on a 2D map, going in to a midpoint along a random
 * enter direction and back out along a random exit direction. The constructor stores the band
 * thresholds and rolls the two directions. SetRadiusPoints supplies the midpoint and band radii,
 * and UpdateMapTracker then turns each length into a position, an area and the middle flags.
 */
using UnityEngine;

public class MapTracker
{
	
	
	private double m_dCurrentLoopLength;
	
	/// <summary>
	/// Distances from mapMidPoint for each band, set by SetRadiusPoints; until it runs they are
	/// zero and every position lands at the origin.
	/// </summary>
	private float cloudFromMid;
	private float cityFromMid;
	private float caveFromMid;
	private Vector3 mapMidPoint;
	
	/// <summary>
	/// Band thresholds. UpdateMapTracker compares against them in this order, so they must ascend
	/// for every band to be reachable.
	/// </summary>
	private double cloudsEnd;
	private double cityEnd;
	private double caveEnd;
	private double coreEnd;
	private double volcanoEnd;
	private double cityExitEnd;
	private double skyExitEnd;
	
	
	
	private Vector3 enterDirection;
	private Vector3 exitDirection;
	
	public MapTracker.Area currentArea;
	private float currentPercentage;
	
	bool _middleCity;
	bool _middleCave;
	bool _middleEscape;
	bool _middleSeeSky;
	
	
	public enum Area
	{
		CLOUDS,
		/// <summary>
		/// FOREST shares the value of CLOUDS, so the two compare equal.
		/// </summary>
		FOREST = CLOUDS,
		CITY,
		CAVE,
		CORE
		
	}
	
	public MapTracker( double fullLength, double toCoreLength, double fromCoreLength, double cloudsEndLerp, double cityEndLerp, double caveEndLerp, double coreEndLerp, double volcanoEndLerp, double cityExitEndLerp, double skyExitEndLerp )
	{

		// The enter direction's y is in [0, 1] and the exit direction's y is in [-1, 0], so the
		// path enters from above the midpoint and leaves below it.
		exitDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 0.0f), 0.0f);
		exitDirection = exitDirection.normalized;
		enterDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 1.0f), 0.0f);
		enterDirection = enterDirection.normalized;
		
		cloudsEnd = cloudsEndLerp;
		cityEnd = cityEndLerp;
		caveEnd = caveEndLerp;
		coreEnd = coreEndLerp;
		volcanoEnd = volcanoEndLerp;
		cityExitEnd = cityExitEndLerp;
		skyExitEnd = skyExitEndLerp;
		
	}
	
	public float percentage
	{
		get
		{
			return currentPercentage;
		}
	}
	
	public bool middleCity 
	{
		get 
		{
			return _middleCity;
		}
	}
	
	public bool middleCave
	{
		get
		{
			return _middleCave;
		}
	}
	
	public bool middleEscape
	{
		get
		{
			return _middleEscape;
		}
	}
		
	public bool middleSeeSky
	{
		get
		{
			return _middleSeeSky;
		}
	}

	public void SetFullLength( double fullLength )
	{
		exitDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 0.0f), 0.0f);
		exitDirection = exitDirection.normalized;
		enterDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 1.0f), 0.0f);
		enterDirection = enterDirection.normalized;
		
	}
	
	/// <summary>
	/// Example: with cloudsEnd 0.1, cityEnd 0.2, midpoint (0, 0), enterDirection (0.6, 0.8) and
	/// cityFromMid 10, a length of 0.15 fails the first test, passes the second and yields (6, 8,
	/// 0) in CITY.
	/// </summary>
	public Vector3 UpdateMapTracker( double currentLength )
	{
		m_dCurrentLoopLength = currentLength;
		
		Vector3 newPosition = Vector3.zero;
		if (m_dCurrentLoopLength < cloudsEnd)
		{
			// This branch leaves the middle flags as they were.
			newPosition = mapMidPoint + enterDirection*cloudFromMid;
			currentArea = MapTracker.Area.CLOUDS;
		}
		else if (m_dCurrentLoopLength < cityEnd)
		{
			
			newPosition = mapMidPoint + enterDirection*cityFromMid;
			currentArea = MapTracker.Area.CITY;
			_middleCity = true;
			_middleCave = false;
			_middleEscape = false;
			_middleSeeSky = false;
			
		}
		else if (m_dCurrentLoopLength < caveEnd)
		{

			newPosition = mapMidPoint + enterDirection*caveFromMid;
			currentArea = MapTracker.Area.CAVE;
			_middleCity = false;
			_middleCave = true;
			_middleEscape = false;
			_middleSeeSky = false;
		}
		else if (m_dCurrentLoopLength < coreEnd)
		{
			newPosition = mapMidPoint;
			currentArea = MapTracker.Area.CORE;
			_middleCity = false;
			_middleCave = false;
			_middleEscape = false;
			_middleSeeSky = false;
		}
		else if (m_dCurrentLoopLength < volcanoEnd)
		{
			// The outbound bands reuse the inbound radii and areas, but along exitDirection.
			newPosition = mapMidPoint + exitDirection*caveFromMid;
			currentArea = MapTracker.Area.CAVE;
			_middleCity = false;
			_middleCave = false;
			_middleEscape = true;
			_middleSeeSky = false;
		}
		else if (m_dCurrentLoopLength < cityExitEnd)
		{
			newPosition = mapMidPoint + exitDirection*cityFromMid;
			currentArea = MapTracker.Area.CITY;
			_middleCity = false;
			_middleCave = false;
			_middleEscape = false;
			_middleSeeSky = true;
		}
		else if (m_dCurrentLoopLength < skyExitEnd)
		{
			newPosition = mapMidPoint + exitDirection*cloudFromMid;
			currentArea = MapTracker.Area.CLOUDS;
			_middleCity = false;
			_middleCave = false;
			_middleEscape = false;
			_middleSeeSky = false;
		}
		
		// At or past skyExitEnd no branch matches, so the origin is returned and the area and
		// flags keep their last values.
		return newPosition;
	}
	
	public void SetRadiusPoints(float cloudPt, float cityPt, float cavePt, Vector2 midPt)
	{
		
		cloudFromMid = cloudPt;
		cityFromMid = cityPt;
		caveFromMid = cavePt;
		mapMidPoint = new Vector3(midPt.x, midPt.y, 0.0f);
	}
}

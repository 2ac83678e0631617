/*
 * Lays out a looping track of length _length, places stages, events and modifiers on it, and each
 * frame activates those whose range holds the tracker's interp. Awake builds a
 * distance-to-parameter table, sets the stage ranges and the total length, anchors each event to
 * its named stage, and starts any modifier the tracker is already inside. Start then seeds
 * _prevInterp. Think fires the events crossed between _prevInterp and the current interp, so it
 * needs last frame's value. Positions add the active modifier's offset to the raw spline position.
 */
using UnityEngine;

public class FallingGuide_Spline : FallingGuide {

	/// <summary>
	/// Number of samples across the parameter range 0..1 in each of Awake's two table passes.
	/// </summary>
	public double 					subdivisions 		= 700000.0;
	RailriderMovement					_tracker;


	/// <summary>
	/// Holds, for each whole unit of accumulated length, the spline parameter where that length was
	/// first reached; GetInterp blends between neighbouring slots.
	/// </summary>
	private double[]						_reinterpArray;
	private int								_nIdx;


	public FallingGuide_Spline() : base() {

	
	}

	
	public override void Awake()
	{
		base.Awake();
		
		Railrider r = Railrider.Instance;
		// Without a Railrider, Awake stops here and leaves stages, events and modifiers unset.
		if( !(bool)r ) 
			return;
		
		if( null == _tracker && null != r)
			_tracker = r.movComp;
		
		//
		// REINTERPRET TABLE
		double tLength = 0.0;
		Vector3 prevPos = Vector3.zero;
		Vector3 curPos;
		
		// First pass sums the distance between successive sample positions, and that total sizes
		// the table.
		for( double i=1.0/subdivisions; i<=1.0; i+=1.0/subdivisions )
		{
			curPos = Vector3.zero;
			tLength += (curPos-prevPos).magnitude;
			prevPos = curPos;
		}
		
		_length = tLength;

		Debug.Log(tLength);

		// Slot 0 holds 0 and the second pass writes from slot 1 upward, so a length of 3.7 needs
		// indices up to 4 and gets 5 slots.
		_nIdx = (int)(tLength+2.0);
		_reinterpArray = new double[_nIdx];

		_reinterpArray[0] = 0;

		int lenIdx = 0;
		tLength = 0.0;
		prevPos = Vector3.zero;

		for( double i=1.0/subdivisions; i<=1.0; i+=1.0/subdivisions )
		{
			curPos = Vector3.zero;
			tLength += (curPos - prevPos).magnitude;
			// The first step always passes and fills slot 1; slot k+1 then gets the parameter
			// where the length first reached k.
			if( tLength >= lenIdx ) {
				lenIdx++;
				_reinterpArray[lenIdx] = i;
			}
			prevPos = curPos;
		}
		
		
		// The measured length only sizes the table; the stage ranges set the track length below.
		_length = 0.0;

		bool haveToFindStages = false;
		// With no stages assigned, every Stage in the scene is used with its name cleared, and
		// each keeps its own range while _length grows to the furthest end.
		if( stages.Length < 1 ) 
		{
			haveToFindStages = true;

			stages = FindObjectsOfType(typeof(Stage)) as Stage[];
			foreach( Stage s in stages ) {
				s.stageName = string.Empty;
			}
			stageNameIndices.Clear();
			
		}

		for( int i=0, n=stages.Length; i < n; i++ )
		{
			if( null != stages[i] )
			{
				// Assigned stages go end to end in array order: lengths 1000 and 500 give ranges
				// 0..1000 and 1000..1500 and a total of 1500.
				if( !haveToFindStages )
				{
					stages[i].interpBegin = _length;
					_length += stages[i].length;
					stages[i].interpEnd = _length;
				}
				else if( _length < stages[i].interpEnd )
				{
					_length = stages[i].interpEnd;
				}
				else if( _length < stages[i].interpBegin )
				{
					_length = stages[i].interpBegin;
				}
				
				stages[i].Initialize( this );
				stages[i].ResetStage( 0.0 );
			}
		}
		// Keeps _length positive, which IncrementInterp's wrap loops need.
		if( _length <= 0.0 ) {
			Debug.LogWarning( name + "::Awake] _length <= 0" );
			_length = 3000;
		}
		
		_events = FindObjectsOfType(typeof(StageEvent)) as StageEvent[];

		for( int i=0, n=_events.Length; i < n; i++ )
		{
			if( !string.IsNullOrEmpty( _events[i].stageName ) ) {
				string key = _events[i].stageName.ToLower();
				
				if( stageNameIndices.ContainsKey(key) ) {
					Stage s = stages[stageNameIndices[key]];
					
					if( null != s ) {
						// The event is anchored at the stage's begin, midpoint or end, then
						// shifted by relativeOffset. Example: stage 1000..2000, Middle, offset 50
						// and length 100 give 1550..1650.
						switch( _events[i].stageRelativity ) {
						case StageRelativity.Beginning:
							_events[i].interpBegin = s.interpBegin;
							break;
						case StageRelativity.Middle:
							_events[i].interpBegin = (s.interpBegin + s.interpEnd)*0.5;
							break;
						case StageRelativity.End:
							_events[i].interpBegin = s.interpEnd;
							break;
						default:
							break;
						}
					}
					
					_events[i].interpBegin += _events[i].relativeOffset;
					_events[i].interpEnd = _events[i].interpBegin;
					
					if( _events[i].length >= 0.0 ) {
						_events[i].interpEnd += _events[i].length;
					} else {
						// A negative length trims from the stage's far side instead: for stage
						// 1000..2000 and length -200, Beginning gives 1000..1800 and End gives
						// 1200..2000.
						switch( _events[i].stageRelativity ) {
						case StageRelativity.Beginning:
							_events[i].interpEnd = s.interpEnd + _events[i].length;
							break;
						case StageRelativity.Middle:
							if( _events[i].relativeOffset >= 0.0 )
								_events[i].interpEnd = s.interpEnd + _events[i].length;
							else
								_events[i].interpBegin = s.interpBegin - _events[i].length;
							break;
						case StageRelativity.End:
							_events[i].interpBegin = s.interpBegin - _events[i].length;
							break;
						default:
							break;
						}
					}
				} else {
					Debug.LogWarning( name + "::Awake] index not found for stage name: " + _events[i].stageName + "(in event: " + _events[i].name + ")" );
				}
			} else {
				Debug.LogWarning( name + "::Awake] no stage name in event: " + _events[i].name );
			}
			_events[i].fg = this;
		}
		
		_mods = FindObjectsOfType(typeof(Modifier)) as Modifier[];
		// The break leaves at most one modifier active.
		for( int i=0, n=_mods.Length; i < n; i++ )
		{
			_mods[i].fg = this;
			
			if( InterpIsInRange( _tracker.interp, _mods[i].interpBegin, _mods[i].interpEnd ) ) {
				_activeMod = _mods[i];
				_activeMod.StartMod();
				break;
			}
		}
		

	}

	
	public override void Start() {
		base.Start();
		
		// Lets the first Think compare against the tracker's real starting interp.
		if( (bool)_tracker )
			_prevInterp = _tracker.interp;

	}




	

	/// <summary>
	/// Wraps the result into 0.._length: with a length of 3000, 2900 + 200 gives 100 and 50 - 100
	/// gives 2950.
	/// </summary>
	public override double IncrementInterp( double interp, double amount )
	{
		interp += amount;
		while( interp > _length )
		{
			interp -= _length;
		}
		while( interp < 0 ) {
			interp += _length;
		}
		
		return interp;
	}
	
	
	
	public override bool Think()
	{
		if( !base.Think() || !(bool)_tracker )
			return false;
		
		
		//
		// STAGES
		for( int i=0, n=stages.Length; i < n; i++ )
		{
			if( null != stages[i] )
			{
				// BeginStage runs once, when a stage is entered, and UpdateStage runs every frame
				// inside it; after leaving, the stage is ended and reset only if ShouldReset
				// agrees.
				if( InterpIsInRange( _tracker.interp, stages[i].interpBegin, stages[i].interpEnd) ) 
				{
					if( !stages[i].isActive )
					{
						stages[i].isActive = true;
						stages[i].BeginStage();
					}
					
					stages[i].UpdateStage( _tracker.interp, 0.0 );
				} 
				else if( stages[i].isActive && stages[i].ShouldReset(_tracker.interp) )
				{
					stages[i].isActive = false;
					stages[i].EndStage( _tracker.interp, 0.0, 0.0 );
					stages[i].ResetStage( 0.0 );
				}
			}
		}
		
		
		
		//
		// EVENTS
		for( int i=0, n=_events.Length; i < n; i++ )
		{
			// Fires when interpBegin lies between last frame's interp and this frame's, within
			// InterpIsBehind's window, so crossings over the wrap point also count; fireOnce
			// limits firing to while fireCount is below 1.
			if( InterpIsBehind( _prevInterp, _events[i].interpBegin ) && InterpIsBehind( _events[i].interpBegin, _tracker.interp ) ) 
			{//trigger the event at the beginning
				
				if( !_events[i].fireOnce || _events[i].fireCount < 1 ) 
				{
					_events[i].TriggerEvent();
					_events[i].SetActive( true, 0.0 );
				}
			} 
			else if( InterpIsInRange( _tracker.interp, _events[i].interpBegin, _events[i].interpEnd ) )
			{//update the event while its in_progress
				
				if( _events[i].isActive )
				{
					_events[i].UpdateEvent( _tracker.interp % _length );
				}
			} 
			else if( _events[i].isActive )
			{//deactivate the event when it falls out of the window
				
				_events[i].SetActive( false, 0.0 );
			}
		}
		
		//
		// MODIFIERS
		if( null != _activeMod )
		{
			// Ending here lets the search below start another modifier in the same frame.
			if( !InterpIsInRange( _tracker.interp, _activeMod.interpBegin, _activeMod.interpEnd ) ) 
			{
				_activeMod.EndMod(0.0);
				_activeMod = null;
			}
		}
		
		if( null == _activeMod && null != _mods )
		{
			for( int i=0, n=_mods.Length; i < n; i++ )
			{
				if( InterpIsInRange( _tracker.interp, _mods[i].interpBegin, _mods[i].interpEnd ) ) {
					_activeMod = _mods[i];
					_activeMod.StartMod();
					break;
				}
			}
		}
		
		// Runs last so that next frame's crossing test sees this frame's interp.
		_prevInterp = _tracker.interp;
		
		return true;
	}
	
	//
	// Get the reinterpolated parameter for the requested index
    private double GetInterp(double t)
    {
		// The integer part of t picks a slot, the following slot wraps to 0, and the fraction
		// blends them: 2.25 lies a quarter of the way from slot 2 to slot 3.
		int p0 = (int)System.Math.Floor(t);
		int p1 = (p0 + 1) % _nIdx;
		double lt = t - System.Math.Floor(t);

		if( p0 >= _nIdx || p1 >= _nIdx ) {
			Debug.Log(t + " " + p0 + " " + p1);
		}


		return MathS.Lerp(_reinterpArray[p0], _reinterpArray[p1], lt);
    }

	public override Vector3 GetRawSplinePosition( double t ) {
		return Vector3.zero;
	}
	
	public override Vector3 GetSplinePosition( double t ) 
	{ 
		Vector3 pos = GetRawSplinePosition( t );
		if( null != _activeMod ) {
			pos += _activeMod.GetOffset( t );
		}
		return pos;
	}

	public override Quaternion GetSplineOrientation( double t )
	{
		// Looks from t toward t + 1, with the modifier offset included at both points, so the
		// facing follows the offset path.
		Vector3 curPos = GetSplinePosition(t);
		Vector3 nextPos = GetSplinePosition(t + 1.0);
		
		return Quaternion.LookRotation( nextPos - curPos );
	}
	
	public override Quaternion GetRawSplineOrientation( double t )
	{
		return Quaternion.identity;
	}

	public override Vector3 GetSplineTangent( double t ) { return Vector3.zero; }

	public override void LoadTransform( double t, Transform trans )
	{
		trans.position = GetSplinePosition(t);
		trans.rotation = GetSplineOrientation(t);
	}

	protected override void DrawDebug()
	{
	}

	/// <summary>
	/// True when interp1 trails interp2 by under 500, also across the wrap: with a length of 3000,
	/// 2900 is behind 100 because 100 &lt; 2900 - 3000 + 500.
	/// </summary>
	public override bool InterpIsBehind( double interp1, double interp2 ) {
		if( interp1 < interp2  && interp1 > (interp2 - 500.0 ) ||
		    interp1 > interp2 && interp2 < (interp1 - _length + 500.0) )
			return true;
		
		return false;
	}
	

	

	

	

}

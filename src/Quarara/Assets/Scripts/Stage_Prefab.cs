/*
 * Keeps a fixed pool of prefab instances spaced sliceLength apart along the falling guide. As the
 * rider passes, it moves the rearmost instance to just ahead of the frontmost. Initialize creates
 * the pool, ResetStage lays it out from interpBegin, and UpdateStage recycles at most one instance
 * per call, walking _leadIndex around the pool. despawnLead delays both recycling and the end of
 * the stage. BeginStage may show a dialogue when certain named stages start.
 */
using UnityEngine;

public class Stage_Prefab : Stage {

	public GameObject[] 		prefabs;				//list of prefabs which can spawn in a stage type 'Prefab'
	public int 					numInstances;			//the number of instances to use for this stage
	public float 				sliceLength;			//how long each slice of this stage should be
	public bool					randomRot;				//should we randomize the rotation of this stage?
	public int					rotationOffset;
	public bool					flipPrefab;
	public float				despawnLead;			//how early to despawn a building before the player reaches its location
	public Vector3				instanceScale		= Vector3.one;			//scale all instances by this amount
	public Vector2				randomXScale		= Vector2.zero;
	public Vector2				randomYScale		= Vector2.zero;			//more scale randomness
	public Vector2				randomZScale		= Vector2.zero;
	
	public GameObject[]			_instances;
	/// <summary>
	/// The interp each instance currently sits at, parallel to _instances.
	/// </summary>
	protected double[]				_instanceInterps;
	/// <summary>
	/// Prefab scales captured at spawn, so each random rescale starts from the same base.
	/// </summary>
	protected Vector3[]				_instanceInitialLocalScales;
	/// <summary>
	/// The next instance to recycle; instances are placed in index order, so the one before it is
	/// the frontmost.
	/// </summary>
	protected int					_leadIndex;
	protected bool					isNearEnd;

	
	public override bool Initialize( FallingGuide fg ) 
	{
		if( !base.Initialize(fg) )
			return false;
		// Without instances or prefabs this returns false and _instances stays null, so ResetStage
		// and UpdateStage then do nothing.
		if( numInstances < 1 )
			return false;
		if( null == prefabs || prefabs.Length == 0 )
			return false;
		
		Railrider railrider = Railrider.Instance;
		
		_instances = new GameObject[numInstances];
		_instanceInterps = new double[numInstances];
		_instanceInitialLocalScales = new Vector3[numInstances];

		int p_idx=0;
		for( int i=0; i < numInstances; i++ )
		{
			_instances[i] = Instantiate( prefabs[p_idx], Vector3.zero, Quaternion.identity ) as GameObject;
			_instances[i].transform.parent = transform;
			_instanceInitialLocalScales[i] = _instances[i].transform.localScale;
			
			UpdateInstanceScale( i );
			
			//----------------------------
			//PRECACHE
			if( null != railrider && null != railrider.prefabManager ) {
				railrider.prefabManager.PrecacheGameObjectMaterialsRecursively( _instances[i] );
			}
			
			// Prefabs are used in turn: 3 prefabs and 5 instances give prefabs 0, 1, 2, 0, 1.
			p_idx = (p_idx+1) % prefabs.Length;
		}
		return true;
	}
	
	public override void ResetStage( double interpOffset ) 
	{
		if( null == _instances )
			return;
		
		_leadIndex = 0;
		double lastInterp = interpBegin;
		int n = _instances.Length;
		for( int i=0; i < n; i++ )
		{
			// The transform gets the offset interp, but the stored interp does not. Example:
			// interpBegin 1000, sliceLength 50 and four instances place them at 1000, 1050, 1100
			// and 1150.
			fg.LoadTransform( lastInterp + interpOffset, _instances[i].transform );
			
			_instanceInterps[i] = lastInterp;
			
			fg.IncrementInterp( ref lastInterp, sliceLength );
			
			if( flipPrefab ) {
				_instances[i].transform.Rotate( Vector3.right, 270f );
			} else {
				_instances[i].transform.Rotate( Vector3.right, 90f );
			}
			_instances[i].transform.Rotate( Vector3.up, rotationOffset + (randomRot ? Random.Range(0,360) : 0) );

			UpdateInstanceScale( i );
		}
		
	}


	public override void BeginStage() {
		isNearEnd = false;
		
		Railrider _railrider = Railrider.Instance;
		
		// Random.Range(0,200) gives 0..199, and the first line also always plays while its
		// PlayCount is below 1. For CityEnter, 0..4 picks the first line, 5..8 the second and
		// other rolls nothing; the other stages add further bands of four, and CoreEnd shows a
		// line on every roll.
		if( string.Compare( stageName, "CityEnter" ) == 0 ) {
			int tmp = Random.Range(0,200);
			if( tmp <= 4 || FastPlayerPrefs.GetInt( EDialogueID.dialogue_entering_city + "PlayCount", 0 ) < 1 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_entering_city, false );
			} else if ( tmp <= 8 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_heads_up_entering_city, false );
			}
		} else if( string.Compare( stageName, "Cave" ) == 0 ) {
			int tmp = Random.Range(0,200);
			if( tmp <= 4 || FastPlayerPrefs.GetInt( EDialogueID.dialogue_head_into_underground_caves + "PlayCount", 0 ) < 1 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_head_into_underground_caves, false );
			} else if ( tmp >= 5 && tmp <= 8 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_get_out_before_eats_you_alive, false );
			} else if ( tmp <= 12 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_try_to_find_a_larger_cave, false );
			}
		} else if( string.Compare( stageName, "Magma" ) == 0 ) {
			int tmp = Random.Range(0,200);
			if( tmp <= 4 || FastPlayerPrefs.GetInt( EDialogueID.dialogue_made_it_to_earths_core + "PlayCount", 0 ) < 1 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_made_it_to_earths_core, false );
			} else if ( tmp <= 8 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_obliterator_boss_is_close, false );
			} else if ( tmp <= 12 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_obliterator_close, false );
			} else if ( tmp <= 16 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_time_to_take_on_another_obliterator, false );
			}
			
		} else if( string.Compare( stageName, "CoreEnd" ) == 0 ) {
			int tmp = Random.Range(0,200);
			if( tmp <= 2 || FastPlayerPrefs.GetInt( EDialogueID.dialogue_youve_got_it + "PlayCount", 0 ) < 1 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_youve_got_it, false );
			} else if ( tmp >= 3 && tmp < 7 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_grab_the_cosmic_fuse, false );
			} else if ( tmp >= 7 ) {
				_railrider.dialogueController.ShowDialogue( EDialogueID.dialogue_go_go_go, false );
			}
		}
	}


	public override void EndStage( double t, double interpOffset, double lengthToAdd ) {
		if( interpOffset > 0.0 ) {
			// With an offset, the final update is pushed despawnLead ahead.
			t = fg.IncrementInterp( t, despawnLead );
		}
		base.EndStage( t, interpOffset, lengthToAdd );
		isNearEnd = false;
		_leadIndex = 0;
	}
	
	
	public override bool IsPastEnd( double t ) {
		// The stage counts as finished only once t leaves interpBegin..interpEnd+despawnLead.
		return !fg.InterpIsInRange( t, interpBegin, fg.IncrementInterp( interpEnd, despawnLead ) );
	}
	public override bool ShouldReset( double t ) {
		return (!infinite && IsPastEnd( t ));
	}

	public override void UpdateStage( double t, double interpOffset ) 
	{
		if( null == _instances || _instances.Length < 1 || null == _instanceInterps || _instanceInterps.Length < 1 )
			return;
		
		// The lead instance is recycled once it falls behind t minus despawnLead. Example:
		// instances at 1000..1150, sliceLength 50, despawnLead 20 and t 1025 put 1000 behind 1005,
		// so instance 0 moves to 1150 + 50 = 1200 and _leadIndex becomes 1.
		double testInterp = _instanceInterps[_leadIndex];
		
		double interp = fg.IncrementInterp( t, -despawnLead );
		
		if( fg.InterpIsBehind( testInterp, interp ) )
		{
			int prevIdx;
			if( 0 < _leadIndex ) prevIdx = _leadIndex-1;
			else prevIdx = _instanceInterps.Length-1;
			
			_instanceInterps[_leadIndex] = fg.IncrementInterp( _instanceInterps[prevIdx], sliceLength );
			
			// Past interpEnd on a finite stage without an offset, this returns before moving and
			// leaves _leadIndex unchanged, so the same instance is tested again on the next call;
			// with an offset it carries on in near-end mode.
			if( !infinite && fg.InterpIsBehind( interpEnd, _instanceInterps[_leadIndex] ) )
			{
				//heres the idea: 
				//	if( no interp offset ) { when we reach the end of the prefab list, we want to set the last building to the first interp and then stop messing with the lists since this stage is forced to end }
				//  else { here we go ahead and setup that last building to bridge the gap and stop messing with the list }
				if( interpOffset <= 0.0 ) {
					if( !isNearEnd )
						isNearEnd = true;
					return;
				} else {
					if( !isNearEnd )
						isNearEnd = true;
				}
			}
			
			// Near the end, or when the new spot falls behind interpBegin, the instance goes one
			// full track length past interpBegin, plus its slot in the pool.
			if( isNearEnd || (!infinite && fg.InterpIsBehind( _instanceInterps[_leadIndex], interpBegin )) )
			{
				_instanceInterps[_leadIndex] = fg.IncrementInterp( interpBegin, fg.length+sliceLength*_leadIndex );
			}
			
			fg.LoadTransform( _instanceInterps[_leadIndex], _instances[_leadIndex].transform );
			
			if( flipPrefab ) {
				_instances[_leadIndex].transform.rotation *= Quaternion.AngleAxis( 270f, Vector3.right );
			} else {
				_instances[_leadIndex].transform.rotation *= Quaternion.AngleAxis( 90f, Vector3.right );
			}
			_instances[_leadIndex].transform.Rotate( Vector3.up, rotationOffset + (randomRot ? Random.Range(0,360) : 0) );
			
			UpdateInstanceScale( _leadIndex );
			
			_leadIndex = (_leadIndex+1) % _instances.Length;
		}
	}
	

	
	
	
	
	
	
	
	
	private void UpdateInstanceScale( int idx ) 
	{
		if( idx < 0 || null == _instances || idx >= _instances.Length )
			return;
		
		Vector3 newScale;
		
		// Scale is the prefab scale times instanceScale per axis, plus a fresh random amount on
		// each call. Example: prefab y 2, instanceScale y 2 and randomYScale (0,1) give a y scale
		// between 4 and 5.
		newScale.x = instanceScale.x * _instanceInitialLocalScales[idx].x;
		newScale.y = instanceScale.y * _instanceInitialLocalScales[idx].y;
		newScale.z = instanceScale.z * _instanceInitialLocalScales[idx].z;
		
		newScale.x += Random.Range( randomXScale.x, randomXScale.y );
		newScale.y += Random.Range( randomYScale.x, randomYScale.y );
		newScale.z += Random.Range( randomZScale.x, randomZScale.y );
		
		_instances[idx].transform.localScale = newScale;
	}

	

	
	
}

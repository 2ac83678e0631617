/*
 * Makes an enemy fly along the rail ahead of the player, closing from maxInterp to minInterp in
 * front of it over an eased move. Each frame after the base target update, the enemy places itself
 * on the falling guide at the player's position plus its offset, slides to the side opposite the
 * player, then advances the eased offset. Coming within minInterp + 2 arms firing and spawns a
 * projectile. Once its projectiles run out it either stops flying, is killed, or rams by easing
 * its offset to just behind the player. A player boost near minInterp also ends the flight.
 */
using UnityEngine;
using P31;

public class Enemy_Fly : Enemy
{
    // PUBLIC VARIABLES ////////////////////////////////////////////////////////
    public bool doesRam = false;

    public bool doesFly = true;
    public bool stopFlyingOnProjectilesDepleted = true;

    /// <summary>
    /// Offsets ahead of the player along the falling guide: the flight starts at maxInterp and
    /// eases toward minInterp.
    /// </summary>
    public double minInterp = 5.0;
    public double maxInterp = 80.0;

    /// <summary>
    /// When set, reaching the minInterp range arms firing; without it, this class never arms the
    /// base fire timer.
    /// </summary>
    public bool fireInRangeOfMinInterp = true;

    // PROTECTED VARIABLES ////////////////////////////////////////////////////
    protected Interpolate.Function  
                            _interpolateEase;
    protected float 
                            _interpolateDistance    = 0;
    protected float         _interpolateElapsedTime = 0; // timer
    
    protected double        _interpOffsetFactor     = 0.0;

    /// <summary>
    /// Easing curve used for every offset move; it is turned into a function in OnEnable.
    /// </summary>
    protected Interpolate.EaseType  _interpolateEaseType    = Interpolate.EaseType.EaseInQuint;
    protected float                 _interpolateStart       = 80f;
    protected float                 _interpolateDuration    = -1.0f;

    protected Vector3       _toSplineOffset         = Vector3.zero;

    /// <summary>
    /// Offset the current eased move is heading for.
    /// </summary>
    protected double        _targetInterpOffset     = 5.0;
    /// <summary>
    /// Current distance ahead of the player, passed to IncrementInterp each frame.
    /// </summary>
    protected double        _interpOffset           = 100.0;
    protected float         _interpOffsetInterpSpeed = 1f;
    protected float         _splineOffsetInterpSpeed = 1f;
                            
    // ACCESSOR / SETTERS (AND VARIABLES) //////////////////////////////////////
    private void TryCreateAlignment()
    {
        if( null == alignment )
        {
            // The alignment is parented to the Railrider object rather than to this enemy, so
            // moving the enemy does not drag its guide transform.
            CreateAlignment( this.name + "_alignment" );
            
            if( null != alignment )
            {
                var rr = Railrider.Instance;
                if( null != rr )
                {
                    alignment.parent = rr.transform;
                }
            }
        }
    }
    
    /************************************************************************************/
    /** @name Mono Functions ************************************************************/
    //@{
    public override void Awake()
    {
        base.Awake();

        TryCreateAlignment();
    }
    
    public override void OnEnable()
    {
        TryCreateAlignment();
        
        // Built before base.OnEnable because that calls ResetVars, which runs Think and needs the
        // ease function.
        _interpolateEase = Interpolate.Ease( _interpolateEaseType );
        
        _interpOffset = maxInterp;
        _interpOffsetFactor = 0.0;
        
        var rr  = Railrider.Instance;
        if( null != railriderObject && null != rr && null != rr.fallingGuide && null != rr.sequenceManager.CurrentSequence )
        {
            // Places the enemy ahead of the player by twice the sequence's spawn-ahead distance
            // and snaps it there before the flight begins.
            railriderObject.interp = rr.fallingGuide.IncrementInterp( rr.movComp.interp, rr.sequenceManager.CurrentSequence.spawnAhead * 2.0 );
            rr.fallingGuide.LoadTransform( railriderObject.interp, this.alignment );
            transform.position = alignment.position;
            transform.rotation = alignment.rotation;
        }
        base.OnEnable();
    }
    //@}
    
    /************************************************************************************/
    /** @name ResetPublicVars ***********************************************************/
    //@{
    public override void ResetVars()
    {
        base.ResetVars();
        
		_isFlying = true;
		_isRamming = false;

        _interpOffset                   = maxInterp;
        
        // Starts a 6 second ease from maxInterp toward minInterp; with the defaults that is from
        // 80 over a distance of -75 to 5.
        UpdateTargetInterpOffset( Railrider.Instance, (float)minInterp, 6.0f );
        _interpOffset = maxInterp;
        
        _interpOffsetFactor = 0.0;

        if( railriderObject )
        {
            railriderObject.splineOffset = Vector3.zero;
        }

        // Each enemy gets its own speed between 0.9 and 1.1 so a group does not move in lockstep.
        _interpOffsetInterpSpeed = Random.Range( 0.9f, 1.1f );
        _splineOffsetInterpSpeed = Random.Range( 0.9f, 1.1f );
        
        // NOTE: THIS SETS OUR RAILRIDER OBJECT POSITION TO THE MAX INTERP OFFSET
        Think( Railrider.Instance, 0.0f );
    }
    //@}

    /************************************************************************************/
    /** @name Think *********************************************************************/
    //@{
	public override bool Think( Railrider _rr, float dt )
	{
		/// CHECK PARENT IS READY
		if(!base.Think(_rr,dt)) return false;

		/// LET THE ENEMY FLY TOWARDS THE PLAYER:
		if( doesFly && isFlying && !wasKilled )
		{
			/// Increment the interp  
			UpdateInterp( _rr, dt );
            
			/// Update the spline offset from updated target:
			UpdateSplineOffset( _rr, dt );
			
			/// Update the position given the new spline offset:
			UpdatePosition( _rr, dt );
			
			/// Update the interp Offset -- after, because we set our player offset value during spline offset:
			UpdateInterpOffset( _rr, dt );
		}

		return true;
	}
	//@}

	public override void OnProjectilesDepleted()
	{
	    // Ramming enemies charge the player; others either just stop flying or fall back to the
	    // base kill.
	    if( !doesRam )
	    {
    		if( stopFlyingOnProjectilesDepleted )
    	    {
    	        StopFlying();
    	    }
    	    else
    	    {
    	        base.OnProjectilesDepleted();
    	    }
    	}
    	else
    	{
            // RAM THE PLAYER HERE
            StartRamming();
    	}
	}

	public override void UpdateTarget( Railrider _rr, float dt )
	{
	    base.UpdateTarget( _rr, dt );

        // Keeps a copy of the smoothed player offset for UpdateSplineOffset to steer against.
        _toSplineOffset = _targetSplineOffset;
	}

	public virtual void UpdateInterp( Railrider _rr, float dt )
	{
        // Keeps the enemy _interpOffset ahead of the player's interp along the falling guide.
        if( null == _rr.fallingGuide ) return;   
        // Get the interpolated value across the whole level given the spline offset:
        railriderObject.interp  = _rr.fallingGuide.IncrementInterp( _rr.movComp.interp, _interpOffset );
	}

	public virtual void UpdateSplineOffset( Railrider _rr, float dt )
	{
        // The enemy moves toward a point two units on the far side of the player's offset; a
        // player at (3, 0) sends it toward (-2, 0). Near-zero offsets are skipped because they
        // have no direction.
        if( _toSplineOffset.sqrMagnitude > 1e-05f )
        {
            railriderObject.splineOffset = MathS.Vector3Lerp( railriderObject.splineOffset, -2f * _toSplineOffset.normalized, dt * _splineOffsetInterpSpeed * (1f-animRefFactor) );
        }

        if( null != animRefBase && animRefFactor > float.Epsilon )
        {
            // apply the anim position
            railriderObject.splineOffset = MathS.Vector2Lerp( railriderObject.splineOffset, animRefBase.transform.localPosition, animRefFactor );
        }
	}

	public virtual void UpdatePosition( Railrider _rr, float dt )
	{
        if( null == _rr.fallingGuide ) return;
        _rr.fallingGuide.LoadTransform( railriderObject.interp, alignment );
        // Only position is set here; rotation comes from UpdateRotation in PostThink.
        transform.position = alignment.position + (alignment.right * railriderObject.splineOffset.x + alignment.up * railriderObject.splineOffset.y);
    }

    public virtual void UpdateTargetInterpOffset( Railrider _rr, float newTargetInterpOffset, float moveDuration )
    {
        _targetInterpOffset = newTargetInterpOffset;

        _interpolateStart      = (float)_interpOffset;
        // Stores start and distance for the ease; ramming from offset 5 to -0.5 gives start 5 and
        // distance -5.5.
        _interpolateDistance   = (float)(_targetInterpOffset - _interpOffset);

        _interpolateElapsedTime = 0.0f;
        _interpolateDuration    = moveDuration;
    }

	public virtual void UpdateInterpOffset( Railrider _rr, float dt )
	{
        if( _interpolateDuration > 0f )
        {
            // Elapsed time runs at this enemy's random speed, so the ease finishes sooner or later
            // than moveDuration in real time.
            _interpolateElapsedTime += dt * _interpOffsetInterpSpeed;

            _interpOffset = _interpolateEase( _interpolateStart, _interpolateDistance, _interpolateElapsedTime, _interpolateDuration );

            if(_interpolateElapsedTime >= _interpolateDuration)
            {
                // Ends the move; the offset keeps the last eased value until a new target is set.
                _interpolateDuration = -1.0f;
            }
        }	
        
        // -- TRY FIRE HERE ON MIN INTERP -- //  
        if( fireInRangeOfMinInterp && !isRamming && nextFireTime < 0f && _interpOffset <= (minInterp + 2) )
        {
            // Arms only while disarmed, so this runs once per reset: with minInterp 5 it fires
            // when the offset first reaches 7, and the first shot is due 1.5 seconds later.
            nextFireTime = timer + 1.5f;
            TrySpawnProjectile();
        }

        // Maps offset to a closeness factor: 1 at offset 0, 0.5005 at 40 of 80, and 0.001 at
        // maxInterp.
        _interpOffsetFactor = 1.0 - 1.0*0.999 * MathS.Clamp( _interpOffset / maxInterp, 0.0, 1.0 );

        // The animation reference's local z overrides the offset by animRefFactor after the eased
        // value is set.
        if( null != animRefBase && animRefFactor > float.Epsilon )
        {
            // apply the anim interpolation
            _interpOffset = MathS.Lerp( _interpOffset, animRefBase.transform.localPosition.z, animRefFactor );
        }
	}    

    public virtual void StopFlying()
    {
        // Stops movement in Think and makes TrySpawnProjectile refuse from then on.
        _isFlying = false;
    }    

    public virtual void StartRamming()
    {
        _isRamming = true;
        // Moves from the current offset to just behind the player over 3.333 seconds.
        UpdateTargetInterpOffset( Railrider.Instance, -0.5f, 3.333f );
    }
    
    public override bool TrySpawnProjectile()
    {
        // Refused once a flying enemy has stopped and while ramming, so such enemies hold no new
        // projectiles.
        if( doesFly && !isFlying )
        {
            return false;
        }
        
        if( doesRam && isRamming )
        {
            return false;
        }

        return base.TrySpawnProjectile();
    }

    public override void OnPlayerHitBoost()
    {
        base.OnPlayerHitBoost();

        if( wasKilled || !isFlying ) return;

        // A boost counts as passing the enemy when its offset is within 3.666 of minInterp, from
        // 1.334 to 8.666 when minInterp is 5.
        if( Mathf.Abs( (float)(_interpOffset - minInterp) ) <= (3.666f) )
        {
            var rr = Railrider.Instance;
            if( null != rr )
            {
                rr.LogEventObject( "Boosted Past Enemy", railriderObject );
            }
            StopFlying();
        }
    }
}

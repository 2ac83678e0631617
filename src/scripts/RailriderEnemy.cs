/*
 * Drives an enemy that aims at and fires pooled projectiles at the player on a rail, spawning,
 * firing and reloading them on a timer. Each frame Update runs PreThink, Think and PostThink in
 * that order, and any step returning false skips the rest. PreThink advances the shared timer,
 * Think eases the aim target toward the player's spline offset, and PostThink turns the enemy and
 * calls AttemptFire. Firing needs nextFireTime to be positive and already reached; a shot disarms
 * the held projectile, re-arms 2.5 seconds later and schedules a reload one second later. When the
 * allowed projectiles run out, OnProjectilesDepleted kills the enemy unless a subclass overrides
 * it.
 */
using UnityEngine;
using P31;

public class Enemy : RailriderBase
{
    // EDITOR VARIABLES ////////////////////////////////////////////////////////
    public bool isBoss = false;
	public  GameObject  projectilePrefab;
    public  Transform   projectileOrigin;

    /// Sounds:
    public  GameObject soundOnIdle      = null;
	public  GameObject soundOnTargeting = null;
    public  GameObject soundOnFire      = null;
    public  GameObject soundOnKilled    = null;
    /// <summary>
    /// Handle to the idle sound spawned in OnEnable, kept so OnPlayerDeath can deactivate it.
    /// </summary>
    protected Transform _soundOnIdleTransformer = null;

	// PROPERTIES //////////////////////////////////////////////////////////////
    public Projectile      projectile      { get; set; }
    /// <summary>
    /// Counts spawn attempts, not successful spawns, and is checked against the per-cycle limit in
    /// TrySpawnProjectile.
    /// </summary>
    public int              projectileCount { get; set; }
    /// <summary>
    /// Compared against timer: zero or below means firing is disarmed, and a value above timer
    /// means the next shot is not due yet.
    /// </summary>
    public  float           nextFireTime    { get; set; }
    public  RailriderObject railriderObject { get; set; }

    // PUBLIC VARIABLES ////////////////////////////////////////////////////////
    public bool             killMeOnProjectilesDepleted     = true;
    /// <summary>
    /// Passed by ref to Projectile.Fire on every shot.
    /// </summary>
    public  Vector2 projectileDurationRange = Vector2.one;
	public  int             maxProjectiles                  = 3;
    public  double projectileDistance       = 15.0;

    // PROTECTED VARIABLES /////////////////////////////////////////////////////
    protected float timer = 0f;

    protected bool _wasKilled       = false;

    // Public-esque Readonly Properties/Variables:
    public bool wasKilled { get { return _wasKilled; } }

    protected  double _targetInterp = 0.0;

    /// FLYING
    protected bool _isFlying = false;
    public bool isFlying { get { return _isFlying; } }

    /// RAMMING
    protected bool _isRamming = false;
    public bool isRamming { get { return _isRamming; } }

    protected Vector3       _targetPos              = Vector3.zero;
    protected Vector3       _targetSplineOffset     = Vector3.zero;

	/************************************************************************************/
    /** @name Mono Functions ************************************************************/
    //@{
    public override void Awake()
    {
        base.Awake();

        // SETUP ASSET POOLS
        var rr = Railrider.Instance;
        if( null != rr )
        {
            // Pools the projectile prefab up front, 32 instances, so SpawnProjectile can take from
            // the pool.
            rr.prefabManager.SetupPrefabPool( projectilePrefab, 32, true );
		}
    }
	
    public override void Start()
	{
        base.Start();

        ResetVars();
	}

    public virtual void OnEnable()
    {
        RailriderModel.onHitBoostEvent      += OnPlayerHitBoost;
        RailriderCharacter.onDeathEvent     += OnPlayerDeath;

        // Pooled enemies are re-enabled rather than recreated, so state is reset on every enable
        // and not only in Start.
        ResetVars();

        if( null != soundOnIdle )
        {
            var rr = Railrider.Instance;
            _soundOnIdleTransformer = rr.prefabManager.SpawnOnTransform( soundOnIdle, this.transform );
        }
    }
	
	public virtual void OnDisable()
	{
        RailriderModel.onHitBoostEvent      -= OnPlayerHitBoost;
        RailriderCharacter.onDeathEvent     -= OnPlayerDeath;

		// Cancels the pending Invoke of TrySpawnProjectile so a disabled enemy does not reload
		// while sitting in the pool.
		CancelInvoke();
    }
    //@}

    /************************************************************************************/
    /** @name ResetPublicVars ***********************************************************/
    //@{
    public virtual void ResetVars()
    {
        timer = 0f;
        _isFlying = false;
        _isRamming = false;
        _wasKilled = false;
        projectile = null;
        projectileCount = 0;
        // -1 leaves the enemy disarmed until something sets a positive fire time.
        nextFireTime = -1;
        _targetSplineOffset = Vector3.zero;
		// SETUP CACHE
        if( null == railriderObject )
        {
            railriderObject = GetComponent<RailriderObject>();
        }
    }
    //@}

    /************************************************************************************/
    /** @name Think *********************************************************************/
    //@{
	private void Update()
    {
	    var rr  = Railrider.Instance;
		var dt  = AverageDeltaTime.DtOnUpdate;  // average the dt over some number of frames -- NOTE: This CAN introduce slight error!
	    
        // THINK BLOCK
	    if(!PreThink ( rr, dt )) return;
	    if(!Think    ( rr, dt )) return;
        if(!PostThink( rr, dt )) return;
	}
	
	public virtual bool PreThink( Railrider _rr, float dt )
	{
		// The frame is skipped until the player, its movement alignment and the falling guide
		// exist and the game is not paused.
		if(!_rr || !_rr.movComp || !_rr.movComp.alignment || !_rr.fallingGuide || _rr.isPaused) return false;
		if(_rr.isLoadingLevel || !_rr.charComp.alive) return false;
		
        timer += dt;

        // With no active animation reference the factor is 0, so the animation blends in
        // UpdateRotation and subclasses do nothing.
        animRefFactor = ( null == animRefBase || !animRefBase.gameObject.active ) ? 0f : animRefBase.animRefFactor;
		
		return true;
	}
    /// Think
	public virtual bool Think( Railrider _rr, float dt )
    {
        // The aim stops following the player only while a projectile is held that has already been
        // fired.
        if( !projectile || !projectile.wasFired )
        {
            UpdateTarget( _rr, dt );
        }
		return true; 
	}
    /// PostThink
    public virtual bool PostThink( Railrider _rr, float dt ) 
    {
        UpdateRotation( _rr, dt );       
        // Shots are aimed at the player's movement transform and are never homing from this path.
        AttemptFire( dt, _rr.movComp.transform, false );

        return true;
    }
    //@}

    /************************************************************************************/
    /** @name Functions *****************************************************************/
    //@{
    private bool SpawnProjectile()
    {       
        // Counted before the spawn is attempted, so a spawn that fails still uses up one allowed
        // projectile.
        projectileCount++;
        
        var rr = Railrider.Instance;
        if( rr && rr.prefabManager )
        {
            // SPAWN THE SOUND
            if( null != soundOnTargeting )
            {
                rr.prefabManager.SpawnOnTransform( soundOnTargeting, this.transform );
            }

            // SPAWN THE PROJECTILE LOOT
            Transform por = rr.prefabManager.SpawnOnTransform( projectilePrefab, this.transform );
            if( null != por )
            {   
                if( null != projectileOrigin )
                {
                    // Copies the origin's local position, which puts the projectile on the origin
                    // when both share this enemy as parent.
                    por.localPosition = projectileOrigin.localPosition;
                }
            
                projectile = por.GetComponent<Projectile>();
            
                if( null != projectile )
			    {
                    projectile.wasFired = false;
                }
			    else
			    {
                    Debug.LogWarning("No Projectile component found on projectile -- deactivating!");
                    por.gameObject.DeactivateRecursively( true );
			    }
                // Reports success even when the spawned object had no Projectile component and was
                // deactivated.
                return true;
            }
        }

        return false;
    }

    public virtual bool TrySpawnProjectile()
    {
        if( wasKilled ) return false;
        
        // IF THE PROJECTILE WAS FIRED or IS NULL
        if( null == projectile || projectile.wasFired || !projectile.gameObject.active )
        {
            projectile = null;
        
            // EARLY OUT FOR LEVELS WHERE ENEMIES DON'T EVER SPAWN
            var rr = Railrider.Instance;
            // The limit grows with completed cycles up to maxProjectiles: with maxProjectiles 3,
            // cycle 0 allows 1 projectile, cycle 1 allows 2, and cycle 5 allows 3.
            if( null == rr || projectileCount >= Mathf.Min( maxProjectiles, (rr.cycleStats.cyclesComplete+1) ) )
            {
                OnProjectilesDepleted();
                return false;
            }

            // No projectiles are spawned outside a sequence or during boss and uber sequences, and
            // the enemy is treated as depleted.
            if( null == rr.sequenceManager.CurrentSequence || rr.sequenceManager.CurrentSequence.isBoss || rr.sequenceManager.CurrentSequence.isUber )
            {
                OnProjectilesDepleted();
                return false;
            }
            return SpawnProjectile();
            
        }
        return false;
    }

    private void TryFireProjectile( Transform effectTransformer, bool isHoming )
    {
        if( null != projectile && !projectile.wasFired )
        {
            // Re-arms 2.5 seconds after this shot so AttemptFire waits before firing again.
            nextFireTime = timer + 2.5f;
            // The launch point is the projectile origin if set, else the enemy, converted to a
            // spline offset.
            projectile.Fire( transform, GetSplineOffsetForWorldPos(  null != projectileOrigin ? projectileOrigin.position : transform.position ), 
                             effectTransformer, 
                             isHoming, 
                             null, // overrideHomingTarget
                             ref projectileDurationRange);

            SpawnSoundOnFire();
            
            // CLEAR THE PROJECTILE POINTER
            projectile = null;

            // Reloads one second after firing; Invoke looks the method up by its name string, so
            // renaming TrySpawnProjectile breaks the reload.
            Invoke("TrySpawnProjectile", 1f);
        }
    }

    private void SpawnSoundOnFire()
    {
        // SPAWN THE SOUND WHEN FIRED
        var rr = Railrider.Instance;
        Transform fireSound = rr.prefabManager.Spawn( soundOnFire, transform.position, transform.rotation );
        if( null != fireSound )
        {
            // Parented to the player's alignment so the sound moves along with the player.
            fireSound.parent = rr.movComp.alignment;
        }
    }

    void OnProjectileDisabled( Transform transformer )
    {
        // Clears the held reference only when the disabled transform is the projectile this enemy
        // holds.
        if( null != projectile && projectile.transform == transformer )
        {
            projectile = null;
        }
    }

    public virtual void OnProjectilesDepleted()
    {
        if( killMeOnProjectilesDepleted )
        {
            KillMe();
        }
    }

	public virtual void KillMe()
	{
        // Disarms firing first so AttemptFire stops at once, even if disabling below takes effect
        // later.
        nextFireTime = -1f;
        _wasKilled = true;
        
        if( null != projectile && !projectile.wasFired )
        {
            projectile.gameObject.DeactivateRecursively( true );
        }

		// Pooled enemies are disabled through their RailriderObject, and only enemies without one
		// are destroyed outright.
		if( railriderObject )
		{
			railriderObject.SpawnDestroyEffects( false, false );
			// DEACTIVATE THE GALACTOID
			railriderObject.DisableObject();

            if( null != soundOnKilled )
            {
                var rr = Railrider.Instance;
                Transform deathSound = rr.prefabManager.Spawn( soundOnKilled, transform.position, transform.rotation );
                if( null != deathSound )
                {
                    deathSound.parent = rr.movComp.alignment;
                }
            }
        }
        else
        {
            Debug.LogWarning("Killing Enemy! This could mean bad things for spawning pools!");
            Destroy( this.gameObject );
        }
    }

    public virtual void AttemptFire( float dt, Transform effectTransformer, bool isHoming )
    {
        // DON'T BOTHER FIRING IF WE ARE FLYING OUT
        if( nextFireTime <= 0f || nextFireTime > timer ) return;
        
        // MAKE SURE WE ARE READY TO FIRE
        if( projectile == null && !TrySpawnProjectile() )
        {
            return;
        }
        
        TryFireProjectile( effectTransformer, isHoming );
    }
	
    public virtual void UpdateTarget( Railrider _rr, float dt )
    {
        // Eases toward the player's offset at a rate of dt*3; at dt 0.02 it moves 6% of the
        // remaining gap each frame.
        _targetSplineOffset = MathS.Vector3Lerp( _targetSplineOffset, _rr.movComp.splineOffset, dt * 3f );
        _targetInterp   = _rr.movComp.interp;
    }

	public virtual void UpdateRotation( Railrider _rr, float dt )
	{
        if( _rr && _rr.movComp && _rr.movComp.alignment )
        {
            // Converts the smoothed spline offset into a world point beside the player's
            // alignment.
            _targetPos = _rr.movComp.alignment.position + (_rr.movComp.alignment.right * _targetSplineOffset.x + _rr.movComp.alignment.up * _targetSplineOffset.y); 
            
            // While armed, the enemy turns toward the target; otherwise it faces back along the
            // rail, opposite the alignment's forward.
            if( 0f < nextFireTime )
            {
        	    transform.rotation = Quaternion.Slerp( transform.rotation,
                                     Quaternion.LookRotation( _targetPos - transform.position, _rr.movComp.alignment.up ), dt*5f * (1f-animRefFactor) );
            }
            else
            {
                transform.rotation = Quaternion.Slerp( transform.rotation,
                                     Quaternion.LookRotation( -_rr.movComp.alignment.forward, _rr.movComp.alignment.up ), dt*5f * (1f-animRefFactor) );
            }
        }        

        // Pulls the rotation toward the animation reference by animRefFactor, after the turning
        // above was already scaled down by 1 - animRefFactor.
        if( null != animRefBase && animRefFactor > float.Epsilon )
        {
            // apply the anim position
            transform.rotation = Quaternion.Slerp( transform.rotation, animRefBase.transform.rotation, animRefFactor );
        }
	}

    public virtual void OnPlayerHitBoost()
    {
    }

    /// <summary>
    /// Only the idle sound is stopped here, and the handle is cleared so later calls do nothing.
    /// </summary>
    public virtual void OnPlayerDeath()
    {
        if( null != _soundOnIdleTransformer )
        {
            _soundOnIdleTransformer.gameObject.DeactivateRecursively();
            _soundOnIdleTransformer = null;
        }
    }
}

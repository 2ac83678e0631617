/*
 * Drives one object that rides the spline track beside the player. Start counts it into per-cycle
 * pickup totals, and each frame Update tracks how close it came to the player, spins its model,
 * can auto-target and fire the current weapon at it, and retires it once it falls behind the
 * player. A trigger touch by the player's movement transform marks it hit and hands it to the
 * character component. Being shot awards points and spawns a pickup, while being passed unhit can
 * award a near-miss bonus scaled by the closest approach. OnEnable and OnDisable reset the
 * per-spawn state so a re-enabled instance starts fresh.
 */
using UnityEngine;

public class RailriderObject : RailriderBase 
{
    /// <summary>
    /// Offset in spline interp from the player, so a negative value means behind; without a falling
    /// guide it is compared instead with the object's camera-space z.
    /// </summary>
    public float killDist = -4f;
    public bool bSpawnedByUber = false;
    public bool shouldCheckIfBehindPlayer = true;
    public ObjectType objectType = ObjectType.Invalid;
    public bool ignoreLogEvent = false;
	private Enemy _enemy = null;
	private Enemy_RobotBoss _enemyRobotBoss = null;
	private Projectile _projectile = null;
	public bool isTheCoinPrefab = false;
    public bool isThePowerOrbPrefab = false;
    public bool destroyOnHit = true;
    public ObstacleType obstacleType = ObstacleType.Invalid;
    public GameObject soundOnClose = null;
    /// <summary>
    /// Non-null once the close sound has been spawned, which stops it spawning again; cleared on
    /// enable and disable.
    /// </summary>
    protected Transform soundOnCloseTransformer = null;
    public GameObject[] soundOnHit;
	public PrefabSpawner modelSpawner = null;
	public int coinCount = 0;
	public bool disableShootingIfColliderDisabled = false;
	public string playClipOnHit;
	public bool disableColliderOnHit = false;
	public bool spawnDestroyEffectsOnPlayer = true;
	public bool spawnDestroyEffectsOnAlignment = true;
	public bool playDestroyEffectsOnAnyHit = true;
	public GameObject destroyEffects = null;
	public float speedBoost = 0f;
	public bool addSpeedBoost = true;
	public bool doesDamage = false;
	public bool doesStun = false;
	public int punchLevel = 0;
	public int shootLevel = 0;
	public int pointValue = 0;
	public bool increasesMultiplier = false;
	public int rotRight = 0;
	public int rotUp = 0;
	public int rotForward = 0;
	public int rotRandomMin = 0;
	public int rotRandomMax = 0;
	/// <summary>
	/// Random per-spawn additions to the spin speeds, rolled in OnEnable only for axes whose base
	/// speed is nonzero.
	/// </summary>
	protected int rotRightOffset = 0;
	protected int rotUpOffset = 0;
	protected int rotForwardOffset = 0;
    public Transform[] partnerSpots;
	private bool _isTargeted = false;
	private bool _wasShotAt = false;
	/// <summary>
	/// Smallest distance to the player model seen this spawn; it starts at 100 so any real distance
	/// replaces it.
	/// </summary>
	protected float _closestPoint = 100f;
	/// <summary>
	/// Near-miss threshold; Awake keeps it at least 0.1 so the division in OnPassedByPlayer never
	/// divides by zero.
	/// </summary>
	private float minDistForPassByBonus = 1.4f;
    /// <summary>
    /// Set by OnTriggerEnter; it suppresses pass-by scoring and the multiplier reset for an object
    /// the player touched.
    /// </summary>
    private bool bHit = false;
    /// <summary>
    /// Forwards the new interp to the Enemy component, if any, so both stay at the same track
    /// position.
    /// </summary>
    public override double interp
    {
       get { return base.interp; }
       set 
	   { 
            base.interp = value; 
            if(null != _enemy)
            {
				_enemy.interp = interp;
            }
        }
    }
    /// <summary>
    /// Mirrors splineOffset to the Enemy component the same way interp is mirrored.
    /// </summary>
    public override Vector3 splineOffset
    {
       get { return base.splineOffset; }
       set 
	   { 
            base.splineOffset = value; 
            if(null != _enemy)
			{
				_enemy.splineOffset = splineOffset;
			}
        }
    }
	/// <summary>
	/// When set, this transform receives broadcast messages on enable, disable and being shot;
	/// receivers are optional.
	/// </summary>
	public Transform observerTransformer { get; set; }
	public bool fromBoss { get; set; }
	public bool isTargeted
	{
		get
		{
			return _isTargeted;
		}
		set
		{
			_isTargeted = value;
		}
	}

	public bool wasShotAt
	{
		get
		{
			return _wasShotAt;
		}
		set
		{
			_wasShotAt = value;
		}
	}
	public Enemy enemy
	{
		get
		{
			return _enemy;
		}
	}
	
	public Enemy_RobotBoss enemyRobotBoss
	{
		get
		{
			return _enemyRobotBoss;
		}
	}
	
  /// <summary>
  /// Caches sibling components once; each may be null, and later checks treat null as "no such
  /// behaviour".
  /// </summary>
  public override void Awake ()
    {
        base.Awake ();
		_enemy = GetComponent<Enemy>();
		_enemyRobotBoss = GetComponent<Enemy_RobotBoss>();
		_projectile = GetComponent<Projectile>();
		minDistForPassByBonus = Mathf.Max(minDistForPassByBonus, 0.1f);
		_closestPoint = 100f;
      
    }

  /// <summary>
  /// Unity runs Start once per instance, so re-enabling the same object does not count it again;
  /// types other than the four listed are not counted.
  /// </summary>
  public override void Start ()
  {
     base.Start();
	  Railrider r = Railrider.Instance;
	  if(r)
	  {
		  switch(objectType)
		  {
		  	case ObjectType.Coin:
				r.cycleStats.coinCycleTotal += 1;
				break;
		  	case ObjectType.Armor:
				r.cycleStats.armorCycleTotal += 1;
				break;
		  	case ObjectType.Health:
				r.cycleStats.healthCycleTotal += 1;
				break;
		  	case ObjectType.Power:
				r.cycleStats.powerCycleTotal += 1;
				break;
		  }
	  }
  }
  
  	/// <summary>
  	/// Resets the per-spawn tracking. The int Random.Range excludes its max, so the +1 makes
  	/// rotRandomMax inclusive: min 0 and max 2 can give 0, 1 or 2.
  	/// </summary>
  	void OnEnable()
	{
		if(null != observerTransformer)
		{
			observerTransformer.BroadcastMessage("OnRailriderObjectEnabled", this, SendMessageOptions.DontRequireReceiver);
		}
        _closestPoint = 100f;
        soundOnCloseTransformer = null;
		
		if(0 != rotRight)
			rotRightOffset = Random.Range(rotRandomMin, rotRandomMax + 1);
		if(0 != rotUp)
			rotUpOffset = Random.Range(rotRandomMin, rotRandomMax + 1);
		if(0 != rotForward)
			rotForwardOffset = Random.Range(rotRandomMin, rotRandomMax + 1);
		bHit = false;
	}
	
	/// <summary>
	/// Clears flags and removes this object from the weapon's target dictionary so a later spawn
	/// can be targeted again; also deactivates the spawned model.
	/// </summary>
	void OnDisable()
	{
		if(null != observerTransformer)
		{
			observerTransformer.BroadcastMessage("OnRailriderObjectDisabled", this, SendMessageOptions.DontRequireReceiver);
		}
		CancelInvoke();
		bHit = false;
		_isTargeted = false;
		_wasShotAt = false;
		fromBoss = false;
        Railrider r = Railrider.Instance;
		if(null != r && null != r.charComp && null != r.charComp.currentWeapon && r.charComp.currentWeapon.roTargets.ContainsKey(this))
			r.charComp.currentWeapon.roTargets.Remove(this);
			
        if(null != modelSpawner && null != modelSpawner.transformer)
		{
			modelSpawner.transformer.gameObject.DeactivateRecursively();
		}
        soundOnCloseTransformer = null;
        bSpawnedByUber = false;
    }
	
    /// <summary>
    /// With a Railrider and an object manager, hands the transform to the manager and returns;
    /// otherwise deactivates the model and this object directly.
    /// </summary>
    public void DisableObject()
    {
		Railrider r = Railrider.Instance;
		if(r)
		{
			bHit = false;
			_isTargeted = false;
			_wasShotAt = false;
	        if(r.objectManager)
	        {
	            r.objectManager.DisableObject(this.transform, objectType);
				return;
	        }
		}
        if(null != modelSpawner && null != modelSpawner.transformer)
		{
			modelSpawner.transformer.gameObject.DeactivateRecursively();
		}
        this.gameObject.DeactivateRecursively();
    }
    
    void Update()
    {
        {

			Railrider r = Railrider.Instance;

            // Uses the averaged frame time while a Railrider exists, so spin speed follows
            // smoothed timing.
            float dt = (r) ? AverageDeltaTime.DtOnUpdate : Time.deltaTime;
            if (r && r.charComp.alive)
            {
				_closestPoint = Mathf.Min(_closestPoint, (transform.position - r.modComp.transform.position).magnitude);
                // The close sound fires at twice the near-miss threshold, e.g. 1.4 gives 2.8
                // units.
                if (_closestPoint <= minDistForPassByBonus * 2 && null != soundOnClose && null == soundOnCloseTransformer)
                {
                    soundOnCloseTransformer = r.prefabManager.SpawnOnTransform(soundOnClose, transform);
                }
				// Auto-fire runs only for objects with a positive shootLevel not yet shot at,
				// while the weapon is active and its nextFireTime has passed.
				if(true != _wasShotAt && 0 < shootLevel)
				{
                    if (null != r.charComp.currentWeapon && r.charComp.currentWeapon.isActive && r.charComp.currentWeapon.nextFireTime <= r.time)
                    {
						// With disableShootingIfColliderDisabled set, a disabled collider keeps
						// the object from being targeted.
						if(!disableShootingIfColliderDisabled || null == collider || collider.enabled)
						{
							// Targets the object once its interp is behind the point 100 ahead of
							// the player.
							if(!_isTargeted && r.fallingGuide.InterpIsBehind(interp, r.fallingGuide.IncrementInterp(r.movComp.interp, 100)))
							{
                                if (r.charComp.currentWeapon.GetWeaponType() == WeaponType.Missile)
                                {
                                    _isTargeted = true;
                                }
                                else
                                {
                                    _isTargeted = true;
                                }
                                if (_isTargeted)
                                {
                                    r.StartCoroutine(r.LogEventWeapon("Weapon Targeted", r.charComp.currentWeapon, this));
                                }
                            }
					        // The roTargets check stops a second shot at the same target and a
					        // duplicate-key exception on Add.
					        if(true == _isTargeted && !r.charComp.currentWeapon.roTargets.ContainsKey(this))
					        {
						        // True while the player is still behind the object, so objects
						        // already passed are not fired at.
						        bool isInSpace = r.fallingGuide.InterpIsBehind(r.movComp.interp, interp);
						        if(isInSpace)
						        {
							        float shootDistance = r.charComp.shootDistance;
							        // Fires only when the object is also within shootDistance
							        // ahead; _wasShotAt is set first so later frames skip this
							        // block.
							        bool isInRange = r.fallingGuide.InterpIsBehind(interp, r.fallingGuide.IncrementInterp(r.movComp.interp, shootDistance));
							        if(isInRange)
							        {
								        _wasShotAt = true;
									    r.charComp.currentWeapon.roTargets.Add(this, null);
									    r.charComp.FireWeapon(this);
							        }
						        }
					        }
						}
                    }
				}
            }
            Transform currentTransform = (null != modelSpawner && null != modelSpawner.transformer) ? modelSpawner.transformer : transform;    // if there's a spawned model that is different, use that
            // Rotate takes degrees, so speeds are degrees per second: rotUp 90 plus offset 10 at
            // dt 0.02 turns 2 degrees this frame.
            if (0 != rotRight)
            {
                currentTransform.Rotate(Vector3.right, dt * (rotRight + rotRightOffset));
            }
			if(0 != rotUp)
			{
				currentTransform.Rotate(Vector3.up, dt * (rotUp + rotUpOffset));
			}
            if (0 != rotForward)
            {
                currentTransform.Rotate(Vector3.forward, dt * (rotForward + rotForwardOffset));
            }
            if (true == shouldCheckIfBehindPlayer && null != r)
            {
                // With a falling guide the test uses spline interp; without one it uses the
                // object's depth in camera space.
                if ((null != r.fallingGuide && r.fallingGuide.InterpIsBehind(interp, r.fallingGuide.IncrementInterp(r.movComp.interp, killDist))) ||
                    (null == r.fallingGuide && null != r.camComp && r.camComp.transform.InverseTransformPoint(transform.position).z <= killDist))
                {
					// These gates keep the object alive while a projectile is unfired, a non-boss
					// flying enemy is still alive, or a robot boss is at or past its Intro state.
					if(null == _projectile || _projectile.wasFired)
					{
						if(null == _enemy || _enemy.isBoss || _enemy.wasKilled || !_enemy.isFlying)
						{
							if(null == _enemyRobotBoss || _enemyRobotBoss.currentState < RobotBossState.Intro)
							{
								// An untouched multiplier object that slips past resets the
								// multiplier.
								if(true == increasesMultiplier && true != bHit)
								{
									r.camComp.GlowMult();
									r.charComp.ResetMultiplier();
								}
								
			                    // Pass-by runs before DisableObject, which clears bHit, so it
			                    // still sees whether the player touched the object.
			                    OnPassedByPlayer();
			                    DisableObject();
							}
						}
					}
                }
            }
        }
    }

    /// <summary>
    /// Only the player's movement transform counts; bHit is set before HitObject, which is told
    /// whether an enabled MagnetAttract is pulling the object.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Railrider r = Railrider.Instance;
        if (!r)
        {
            return;
        }
        if (other.transform != r.movComp.transform)
        {
            return;
        }
        bHit = true;
        if (r.charComp)
        {
            MagnetAttract ma = GetComponent<MagnetAttract>();
            r.charComp.HitObject(this, (null != ma && ma.enabled));
        }
    }
    
    /// <summary>
    /// Needs an alignment transform. For targeted objects it spawns only on the player. If the
    /// prefab manager returns nothing it falls back to Instantiate. Every spawned instance is
    /// registered to deactivate 5 seconds later.
    /// </summary>
    public void SpawnDestroyEffects(bool spawnOnPlayer, bool spawnOnAlignment)
    {
        Railrider r = Railrider.Instance;
        if (null != destroyEffects && r && r.movComp && r.movComp.alignment)
        {
			if(!_isTargeted || spawnOnPlayer)
			{
	            Transform t = r.prefabManager.Spawn(destroyEffects, (spawnOnPlayer) ? r.movComp.transform.position : transform.position, r.movComp.alignment.rotation);
	            if (null == t)
	            {
	                GameObject g = Object.Instantiate(destroyEffects, (spawnOnPlayer) ? r.movComp.transform.position : transform.position, r.movComp.alignment.rotation) as GameObject;
	                if (null != g) t = g.transform;
	            }
	            if (null != t)
	            {
	                if (spawnOnPlayer)
	                {
	                    t.parent = r.movComp.transform;
	                }
	                else if (spawnOnAlignment)
	                {
	                    t.parent = r.movComp.alignment;
	                }
	                r.transformDeactivateTimes[t] = Time.time + 5f;
	            }
			}
        }
    }
    
    /// <summary>
    /// Effects, sound and disabling come first; the pickup still spawns at this transform's
    /// position. A roll of 0 to 100 at or below 25 (about a quarter) drops a coin, otherwise power.
    /// Points are pointValue times multiplier, e.g. 50 × 3 = 150, and none are given in the
    /// credits.
    /// </summary>
    public void OnShotByPlayer(Weapon weapon, Projectile projectile)
    {
		if(null != observerTransformer)
		{
			observerTransformer.BroadcastMessage("OnRailriderObjectShotByPlayer", this, SendMessageOptions.DontRequireReceiver);
		}
        Railrider r = Railrider.Instance;
		r.StartCoroutine(r.LogEventObject("Object Shot By Player", this));
		r.StartCoroutine(r.LogEventWeapon("Weapon Shot Object", weapon, this));
        SpawnDestroyEffects(false, false);
        SpawnSoundOnHit();
        DisableObject();
        ObjectType tt = ObjectType.Invalid;
        float rand = Random.Range(0f, 100f);
        if (rand <= 25)
        {
            tt = ObjectType.Coin;
        }
        else
        {
            tt = ObjectType.Power;
        }
        if (r && r.charComp)
        {
            if (!r.isInCredits)
            {
                r.charComp.score += pointValue * r.charComp.multiplier;
                r.cycleStats.pointsInCycle += pointValue * r.charComp.multiplier;
            }
        	if(tt != ObjectType.Invalid)
        	{
                 r.objectManager.SpawnObject(tt, transform.position, r.fallingGuide.GetSplineOrientation(interp), interp, true, 0);
             }
        	r.charComp.lockedTarget = null;
			Ability_Shoot abs = r.charComp.abilityManager.abilities[AbilityType.Shoot] as Ability_Shoot;
	        if(abs != null)
	        {
	            abs.OnUsed(false);
	        }
	        r.cycleStats.enemiesShot += 1;
	        _isTargeted = false;
            if (r.charComp.currentWeapon != null && r.charComp.currentWeapon.GetWeaponType() == WeaponType.Missile)
            {
                r.charComp.missionManager.SetKillsMissile(1);
            }
            if (objectType == ObjectType.FloatEnemy)
            {
                r.charComp.missionManager.SetEnemyKills(1);
            }
            r.dialogueController.SelectContextualDialogue(DialogueContext.destroying_enemies);
        }
    }
    
	/// <summary>
	/// Does nothing when no Railrider exists.
	/// </summary>
	public void LogEvent(string eventName)
	{
		Railrider r = Railrider.Instance;
		if(null == r)
		{
			return;
		}
		r.StartCoroutine(r.LogEventObject(eventName, this));
	}
    
    /// <summary>
    /// Skipped for touched objects. Damaging or stunning objects always score with a local
    /// multiplier; a near miss adds a bonus to it. Only IncreaseMultiplier changes the stored
    /// multiplier.
    /// </summary>
    public void OnPassedByPlayer()
    {
        if (bHit)
        {
            return;
        }
        Railrider r = Railrider.Instance;
		LogEvent("Object Passed");
		_isTargeted = false;
        if (doesDamage || doesStun)
        {
            int multi = r.charComp.multiplier;
            if (minDistForPassByBonus >= _closestPoint)
            {
				LogEvent("Object Dodged");
				if(r.charComp.soundOnPassBy.Length > 0)
				{
		            Transform t = r.prefabManager.Spawn(r.charComp.soundOnPassBy[Random.Range(0, r.charComp.soundOnPassBy.Length)], transform.position, transform.rotation);
		            if (null != t && t.parent != r.movComp.alignment)
		            {
		                t.parent = r.movComp.alignment;
		            }
				}
                r.cycleStats.obstaclesDodged += 1;
                r.camComp.GlowMult();
                r.charComp.IncreaseMultiplier(true);
                r.charComp.missionManager.SetDodgeObstacle(1);
                r.dialogueController.SelectContextualDialogue(DialogueContext.near_miss);
                if (r.bInVolcano)
                {
                    r.charComp.missionManager.SetDodgeInVolcano(1);
                }
                // The bonus shrinks with distance: threshold 1.4 and closest 0.7 give a ratio of
                // 0.5, so 1 − 0.333 = 0.667; with maxMultiplier 6 that is round(4.0) = 4. At
                // distance 0 the full maxMultiplier is added.
                multi += Mathf.RoundToInt((1f - 0.666f * Mathf.Clamp01(_closestPoint / (minDistForPassByBonus))) * r.charComp.maxMultiplier);
                switch (obstacleType)
                {
                    case ObstacleType.Mine:
                        r.charComp.missionManager.SetCloseToMine(1);
                        break;
                    case ObstacleType.CaveBlocker:
                        r.charComp.missionManager.SetClosePillars(1);
                        break;
                    case ObstacleType.CityBlocker:
                        r.charComp.missionManager.SetCloseCatwalks(1);
                        break;
                    case ObstacleType.Projectile:
                        r.charComp.missionManager.SetGetCloseProjectile(1);
                        break;
                    default:
                        break;
                }
            }
            if (!r.isInCredits)
            {
                r.charComp.score += pointValue * multi;
                r.cycleStats.pointsInCycle += pointValue * multi;
            }
            // Passing any damaging or stunning object resets this counter, even without a near
            // miss.
            r.charComp.missionManager.ZeroOutMetersWithoutDanger();
        }
        if (objectType == ObjectType.Boost)
        {
            r.charComp.missionManager.ZeroOutFlyThroughXBoostsInARow();
        }
        // An object under an enabled magnet pull is still collected when it passes by.
        MagnetAttract ma = GetComponent<MagnetAttract>();
        if (null != ma && true == ma.enabled)
        {
            r.charComp.HitObject(this, true);
        }
    }

    /// <summary>
    /// Picks a random hit sound and parents it to the player's alignment so it travels with the
    /// player.
    /// </summary>
    public void SpawnSoundOnHit()
    {
        Railrider r = Railrider.Instance;
        if (null == r || soundOnHit.Length <= 0)
        {
            return;
        }
        Transform t = r.prefabManager.Spawn(soundOnHit[Random.Range(0,soundOnHit.Length)], transform.position, transform.rotation);
        if (null != t && t.parent != r.movComp.alignment)
        {
            t.parent = r.movComp.alignment;
        }
    }
	
	/// <summary>
	/// Reports whether the player touched this object since it was last enabled.
	/// </summary>
	public bool Hit()
	{
		return bHit;
	}
}

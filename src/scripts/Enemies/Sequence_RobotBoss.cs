/*
 * Runs a boss encounter inside the spawn sequence. Begin clears any earlier boss and schedules the
 * boss a fixed interp distance ahead on the falling guide. Once the player passes that point,
 * TrySpawn spawns the boss prefab. After that, base spawning only proceeds while the boss is in
 * its Door state with the door ready, and each object comes from the boss's spawn position and is
 * re-mapped onto the rail. TrySpawnHealthOrArmor queues one health or armor pickup that bypasses
 * this gating. End makes a live boss start dying instead of ending the base sequence.
 */
using UnityEngine;

public class Sequence_RobotBoss : Sequence_Default
{
	public GameObject				robotBossPrefab;
	public RailriderBase		robotBossAnimRefBase;
	/// <summary>
	/// Null before the boss appears and again after End hands it off to die, which switches spawn
	/// offset and position back to the base behaviour.
	/// </summary>
	protected Enemy_RobotBoss	_robotBoss;
	/// <summary>
	/// Requests one pickup. _didSpawnHealthOrArmor then records that it was granted, so each Begin
	/// allows at most one.
	/// </summary>
	protected bool				_shouldSpawnHealthOrArmor;
	protected bool				_didSpawnHealthOrArmor;

	public double bossSpawnInterpOffset	= 100.0;

	/// <summary>
	/// Interp at which the boss spawns. Any value not above zero means no boss is pending, so End
	/// and TrySpawn reset it to -1.
	/// </summary>
	protected double			enableBossOnInterp	= -1.0;

	public Enemy_RobotBoss robotBoss{ get{ return _robotBoss; } set{ _robotBoss = value;} }

	private void OnDisable()
	{
		// Ending here makes sure a live boss is told to die when this component is disabled.
		End();
	}
	public override void Begin ()
	{
		base.Begin ();
		_shouldSpawnHealthOrArmor	= false;
		_didSpawnHealthOrArmor		= false;

		// Deactivates a boss left over from an earlier run before a new one is scheduled.
		if(null != robotBoss)
		{
			robotBoss.gameObject.DeactivateRecursively();
			robotBoss = null;
		}

		Railrider r = Railrider.Instance;
		enableBossOnInterp = r.fallingGuide.IncrementInterp(r.movComp.interp, bossSpawnInterpOffset);
	}
	public override void End ()
	{
		enableBossOnInterp = -1.0;
		// While a boss is held, it starts dying and base.End is skipped. The base sequence ends
		// only when no boss is held.
		if(null != robotBoss)
		{
			robotBoss.StartDying();
			robotBoss = null;
		}
		else
		{
			base.End();
		}
	}
	public override void SetSpawnObjectPoolIndex (bool isPartner, ref ObjectType refSpawnType, ref int refSpawnObjectPoolIndex, ref ObjectTypePool refSpawnObjectTypePool)
	{
		switch(refSpawnType)
		{
		case(ObjectType.Coin):
		case(ObjectType.Power):
		case(ObjectType.Health):
		case(ObjectType.Armor):
		case(ObjectType.FloatEnemy):
			refSpawnObjectPoolIndex = 0; // Normal
			break;
		default:
			// Random.Range over 0 to 100 exceeds 33.333 about two times in three, so roughly one
			// spawn in three uses the Tight pool.
			if(Random.Range(0.0f, 100.0f) > 33.333f)
			{
				refSpawnObjectPoolIndex		= 0; // Normal
			}
			else
			{
				refSpawnObjectPoolIndex		= 1; // Tight
			}
			break;
		}
	}

	public override void SetSpawnOffset (ref ObjectPool refSpawnObjectPool)
	{
		// The random base offset is used only without a boss or for a pending pickup. Boss spawns
		// use a zero offset because their position comes from the boss.
		if(null == robotBoss || (_shouldSpawnHealthOrArmor && !_didSpawnHealthOrArmor))
		{
			base.SetSpawnOffset(ref refSpawnObjectPool);
		}
		else
		{
			spawnOffset = Vector2.zero;
		}
	}
	public override void SetSpawnSpiralRotation (ref ObjectType refSpawnType, ref ObjectPool refSpawnObjectPool, ref Vector2 refSpawnOffset)
	{
		spawnInitialSpiralRotation	= spawnSpiralRotation = 0.0f;
	}

	public override void SetSpawnCount (ref ObjectType refSpawnType, ref ObjectPool refSpawnObjectPool)
	{
		ResetCurrentString();
		// Every spawn is a single object rather than a string.
		_spawnCount		= 1;
		_spawnNum		= 1;
	}
	public override Vector3 GetSpawnPosition ()
	{
		if(null == robotBoss)
		{
			return base.GetSpawnPosition();
		}
		else
		{
			return robotBoss.GetObjectSpawnPosition();
		}
	}

	public override void SetNextSpawnInterp ()
	{
		Railrider r			= Railrider.Instance;
		// The gap is the random spawnGap plus 1.2, minus 0.05 per completed cycle capped at 4.
		// With 2 cycles done it adds 1.1; from 4 cycles on it adds 1.0.
		float spawnGapNext	= Random.Range(spawnGap.x, spawnGap.y) + (1.2f - 0.05f*MathS.Clamp(r.cycleStats.cyclesComplete, 0, 4));
		r.fallingGuide.IncrementInterp(ref nextSpawnInterp, spawnGapNext);
	}
	public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool)
	{
		Transform spawnedObject = base.Spawn(isPartner, num, ref firstSpawnedTransformer, ref refSpawnType, ref refSpawnInterp, ref refSpawnObjectPoolIndex, ref refSpawnObjectPool);

		if(null != spawnedObject && null != robotBoss && null != robotBoss.modelHelper)
		{
			RailriderObject reffedRailriderObject = spawnedObject.GetComponent<RailriderObject>();
			if(null != reffedRailriderObject)
			{
				// The object was placed at the boss's world position, so its rail interp and
				// spline offset are recomputed from that position, and it is flagged as coming
				// from the boss.
				reffedRailriderObject.interp		= robotBoss.GetInterpForWorldPos(reffedRailriderObject.transform.position);
				reffedRailriderObject.splineOffset	= robotBoss.GetSplineOffsetForWorldPos(reffedRailriderObject.transform.position);
				reffedRailriderObject.fromBoss			= true;
			}

			if(null != robotBoss)
			{
				robotBoss.UpdateNextDoorIndex();
			}

			Railrider r		= Railrider.Instance;
			// The door sound is placed halfway between the player's alignment and the spawned
			// object, and is parented to the alignment so it moves with the player.
			Transform soundTransformer = r.prefabManager.Spawn(robotBoss.modelHelper.soundOnDoorSpawn, r.movComp.alignment.position + .5f*(spawnedObject.position - r.movComp.alignment.position) , spawnedObject.rotation);
			if (null != soundTransformer)
			{
				soundTransformer.parent = r.movComp.alignment;
			}
		}

		// The pickup request is consumed by the first spawn after it. An analytics event is logged
		// only if that spawn was health or armor.
		if(_shouldSpawnHealthOrArmor)
		{
			_shouldSpawnHealthOrArmor	= false;
			_didSpawnHealthOrArmor		= true;
			switch(refSpawnType)
			{
			case(ObjectType.Health):
				FlurryBinding.logEvent("Spawned Health After Boss", false);
				break;
			case(ObjectType.Armor):
				FlurryBinding.logEvent("Spawned Armor After Boss", false);
				break;
			}
		}

		return spawnedObject;
	}
	public override bool TrySpawn()
	{
		// While the boss is pending, this returns false, including on the frame it spawns, so
		// nothing else spawns meanwhile.
		if(enableBossOnInterp > 0.0)
		{
			Railrider r = Railrider.Instance;
			if(r.fallingGuide.InterpIsBehind(enableBossOnInterp, r.movComp.interp))
			{
				enableBossOnInterp = -1.0;
				if(null != robotBossPrefab)
				{
					Transform robotBossTransformer = r.prefabManager.Spawn(robotBossPrefab, Vector3.zero, Quaternion.identity);
					if(null != robotBossTransformer)
					{
						robotBoss = robotBossTransformer.GetComponent<Enemy_RobotBoss>();
						if(null != robotBoss)
						{
							robotBoss.sequenceRobotBoss = this;
						}
						else
						{
							Debug.LogWarning(name + "::TrySpawn] null robotBoss");
						}
					}
					else
					{
						Debug.LogWarning(name + "::TrySpawn] null robotBossTransformer");
					}
				}
				else
				{
					Debug.LogWarning(name + "::TrySpawn] null robotBossPrefab");
				}
			}

			// NOTE: Always return false when spawning boss
			return false;
		}
		else if(_shouldSpawnHealthOrArmor && !_didSpawnHealthOrArmor)
		{
			// If specifically wanting to spawn a health or armor
			//	then we are ignoring if the robotBoss is null or not
		}
		else
		{
			if(null == robotBoss)
			{
				// If we haven't yet spawned the boss, we shouldn't be updating this Sequence
				return false;
			}

			// Spawning waits until the boss reports the Door state and a ready door.
			if(RobotBossState.Door != robotBoss.currentState || !robotBoss.doorIsReady)
			{
				// wait until boss is default and in door location
				return false;
			}
		}
		return base.TrySpawn();
	}
	public override void SetNextSpawnType (bool firstSpawn)
	{
		Railrider r		= Railrider.Instance;

		// check that we haven't already spawned a health or armor from this boss
		if(_shouldSpawnHealthOrArmor && null != robotBoss && RobotBossState.Death == robotBoss.currentState && null != r.charComp)
		{
			// A pickup is chosen only when one is requested and the boss is in its Death state.
			// The character component decides which pickup types to avoid.
			bool	shouldAvoidHealth	= r.charComp.ShouldAvoidSpawningObjectType(ObjectType.Health);
			bool	shouldAvoidArmor	= r.charComp.ShouldAvoidSpawningObjectType(ObjectType.Armor);
			if(!shouldAvoidHealth && !shouldAvoidArmor)
			{
				// Holding the Health_BarRegen unlock always gives armor; otherwise health and
				// armor are an even random pick.
				if(r.charComp.unlockManager.QueryUnlock(UNLOCKS.Health_BarRegen))
				{
					nextSpawnType	= ObjectType.Armor;
				}
				else if(Random.Range(0.0f, 100.0f) < 50.0f)
				{
					nextSpawnType	= ObjectType.Health;
				}
				else
				{
					nextSpawnType	= ObjectType.Armor;
				}
			}
			else if(!shouldAvoidHealth)
			{
				nextSpawnType	= ObjectType.Health;
			}
			else if(!shouldAvoidArmor)
			{
				nextSpawnType	= ObjectType.Armor;
			}
			else
			{
				// If both types are avoided, the type becomes Invalid and the request is
				// cancelled. TrySpawnHealthOrArmor checks for this cancellation.
				nextSpawnType			= ObjectType.Invalid;
				_shouldSpawnHealthOrArmor	= false;
			}
		}
		else
		{
			nextSpawnType	= mainObjectType;
		}
	}

	public void TrySpawnHealthOrArmor()
	{
		// The flag is set first because SetNextSpawnType only picks a pickup while it is set.
		_shouldSpawnHealthOrArmor = true;
		SetNextSpawnType(true);
		if(!_shouldSpawnHealthOrArmor)
		{
			return;
		}
		Railrider r		= Railrider.Instance;
		if(null != r)
		{
			if(null != r.charComp && null != r.charComp.cosmicFuse)
			{
				// The pickup is placed 70 units before the cosmic fuse's pickup interp, else 480
				// ahead of the player, else one normal spawn gap ahead.
				SetNextSpawnInterp(r.fallingGuide.IncrementInterp(r.charComp.cosmicFuse.pickupInterp, -70.0));
			}
			else if(null != r.movComp)
			{
				SetNextSpawnInterp(r.fallingGuide.IncrementInterp(r.movComp.interp, 480.0));
			}
			else
			{
				SetNextSpawnInterp();
			}
		}
	}
}

/*
 * Runs a coin run. Begin points spawning at the first pool of the UberCoin type and computes
 * maxCoins from the upgrade stage and player speed. Single coins are then spawned one random gap
 * apart, each tagged as spawned by the run. Once spawnTick reaches maxCoins, TrySpawn clears the
 * manager's current sequence. Begin also fills the HUD's progress fields with an estimated final
 * interp.
 */
using UnityEngine;

public class Sequence_Uber : Sequence
{
	public int		baseCount			= 28;
	public int		coinsPerStage		= 12;
	public float	countSpeedFactor	= 10;

	/// <summary>
	/// Replaced in Begin; this default only holds before then.
	/// </summary>
	private int		maxCoins			= 25;

	public override void Begin ()
	{
		base.Begin();
		Railrider r			= Railrider.Instance;

		nextSpawnTypeIndex			= objectManager.GetIndexFromType(ObjectType.UberCoin);
		nextSpawnObjectTypePool		= objectManager.GetObjectTypePoolFromIndex(nextSpawnTypeIndex);
		nextSpawnObjectPool			= nextSpawnObjectTypePool.pools[0];
		// Tight strings and partners are turned off when the chosen pool does not allow them.
		if(tightString && !nextSpawnObjectPool.allowTightString)
		{
			tightString	= false;
		}

		if(partnerSpawnType != ObjectType.Invalid && !nextSpawnObjectPool.allowPartner)
		{
			partnerSpawnType	= ObjectType.Invalid;
		}

		// The order matters: rotation and count take the type, pool and offset set just before
		// them.
		SetNextSpawnType(true);
		SetSpawnOffset(ref nextSpawnObjectPool);
		SetSpawnSpiralRotation(ref nextSpawnType, ref nextSpawnObjectPool, ref spawnOffset);
		SetSpawnCount(ref nextSpawnType, ref nextSpawnObjectPool);
		SetSpawnSpacing(ref nextSpawnObjectPool);

		// For example, baseCount 28, upgrade stage 2 at 12 coins per stage, and speed 50 with a
		// factor of 10 give 28 + 24 + 5 = 57. Negative terms clamp to 0.
		maxCoins = baseCount + Mathf.Max(0, coinsPerStage*r.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Uber_Upgrade)) + Mathf.Max(0, (int)(r.movComp.speed / countSpeedFactor));

		// With a magnet available, one run in ten re-rolls the start interp, offset and spiral
		// rotation.
		if(r.charComp.GetMagnetAvailable() && Random.Range(0, 10) == 0)
		{
			nextSpawnInterp				= r.fallingGuide.IncrementInterp(r.movComp.interp, spawnAhead);

			if(nextSpawnObjectPool.maxRandomOffset < 0.0f)
			{
				spawnOffset	= Vector2.zero;
			}
			else
			{
				// The offset lies inside a circle of up to 0.9 of maxOffset. An offset shorter
				// than 1 is pushed to unit length, and a zero vector, which stays zero when
				// normalized, falls back to up.
				spawnOffset	= Random.insideUnitCircle*Mathf.Clamp(nextSpawnObjectPool.maxRandomOffset, 0.0f, 0.9f)*r.movComp.maxOffset;
				if(spawnOffset.sqrMagnitude < 1.0f)
				{
					spawnOffset = spawnOffset.normalized;
					if(spawnOffset.sqrMagnitude < 0.9f)
					{
						spawnOffset = Vector2.up;
					}
				}
			}


			if(nextSpawnObjectPool.maxRandomSpiralRotation < 0.0f)
			{
				spawnInitialSpiralRotation	= 0.0f;
				spawnSpiralRotation			= 0.0f;
			}
			else
			{
				spawnInitialSpiralRotation	= Random.Range(-180.0f, 180.0f);
				spawnSpiralRotation			= Mathf.Clamp(nextSpawnObjectPool.maxRandomSpiralRotation, -180.0f, 180.0f);
			}
			nextSpawnInterp				= r.fallingGuide.IncrementInterp(r.movComp.interp, spawnAhead + Random.Range(spawnGap.x, spawnGap.y));
			nextSpawnType				= ObjectType.Coin;
		}

		// The last coin is estimated at spawnAhead plus the larger gap times maxCoins + 2 past the
		// first spawn. With gaps (2, 3) and 57 coins, that is spawnAhead + 177.
		r.hudComp.lastUberCoinInterp		= r.fallingGuide.IncrementInterp(nextSpawnInterp, spawnAhead + Mathf.Max(spawnGap.x, spawnGap.y)*(maxCoins + 2));
		r.hudComp.initialUberInterp			= r.movComp.interp;
		r.hudComp.maxUberInterpDiff			= (float)(r.hudComp.lastUberCoinInterp - r.hudComp.initialUberInterp);
	}
	public override void End ()
	{
		base.End();
		Railrider r						= Railrider.Instance;
		if(null != r && null != r.hudComp)
		{
			// Invoke calls the HUD's ResetUberTimer by name one second later.
			r.hudComp.Invoke("ResetUberTimer", 1.0f);
		}
	}
	public override void SetSpawnObjectPoolIndex (bool isPartner, ref ObjectType refSpawnType, ref int refSpawnObjectPoolIndex, ref ObjectTypePool refSpawnObjectTypePool)
	{
		refSpawnObjectPoolIndex		= 0;
	}

	public override void SetSpawnCount (ref ObjectType refSpawnType, ref ObjectPool refSpawnObjectPool)
	{
		ResetCurrentString();
		_spawnCount		= 1;
		_spawnNum		= 1;
	}
	public override void SetSpawnSpacing (ref ObjectPool refSpawnObjectPool)
	{
		spawnSpacing		= Random.Range(spawnGap.x, spawnGap.y);
	}
	public override void SetNextSpawnType (bool firstSpawn)
	{
		nextSpawnType = ObjectType.Coin;
	}

	/// <summary>
	/// Returning false keeps the count and spacing set in Begin from being recomputed during
	/// TrySpawn.
	/// </summary>
	public override bool ShouldSetSpawnCountInTrySpawn()
	{
		return(false);
	}
	public override bool ShouldSetSpawnSpacingInTrySpawn()
	{
		return(false);
	}

	public override bool TrySpawn()
	{
		bool didSpawn	= base.TrySpawn();
		// The run ends by clearing the manager's current sequence once spawnTick reaches the cap.
		if (spawnTick >= maxCoins)
		{
			sequenceManager.CurrentSequence = null;
		}
		return(didSpawn);
	}

	public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool)
	{
		Transform spawnedObject = base.Spawn(isPartner, num, ref  zeroTransformer, ref refSpawnType, ref refSpawnInterp, ref refSpawnObjectPoolIndex, ref refSpawnObjectPool);
		if(spawnedObject)
		{
			RailriderObject reffedRO = spawnedObject.GetComponent<RailriderObject>();
			if(null != reffedRO)
			{
				reffedRO.bSpawnedByUber	= true;
			}
		}
		return(spawnedObject);

	}

}

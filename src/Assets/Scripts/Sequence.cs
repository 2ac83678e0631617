using System.Collections.Generic;
using System;
using UnityEngine;

public class Sequence : RailriderBase
{
    public ObjectType mainObjectType = ObjectType.Invalid;
    public Vector2 spawnGap = Vector2.one;
    public double spawnAhead = 80;
    public bool disableMultiplier = false;
    public bool isBoss = false;
    public bool isUber = false;
    public bool canForceEndUber = false;
    public bool onlyEndForDefault = false;

    protected Dictionary<ObjectType, int> _objectTypesForcedSpawnTicks = null;
    /// <summary>
    /// Built on first access with every ObjectType mapped to -1, so indexing by any enum value
    /// never throws.
    /// </summary>
    public Dictionary<ObjectType, int> objectTypesForcedSpawnTicks
    {
        get
        {
            if (null == _objectTypesForcedSpawnTicks)
            {
                _objectTypesForcedSpawnTicks = new Dictionary<ObjectType, int>();
                foreach (ObjectType type in Enum.GetValues(typeof(ObjectType)))
                    _objectTypesForcedSpawnTicks[type] = -1;
            }
            return _objectTypesForcedSpawnTicks;
        }
    }

    /// <summary>
    /// Interp values below zero mean no position is scheduled; InterpReady treats a negative
    /// nextSpawnInterp as not ready.
    /// </summary>
    protected double nextGoodTick = -1;
    protected double nextBadTick = -1;
    protected double _interpBegin;
    protected int _spawnTick;
    protected double _forceAttackOnTick = -1;
    protected int _spawnCount = 1;
    protected float spawnInitialSpiralRotation = 0;
    protected float spawnSpiralRotation = 0;
    protected Vector2 spawnOffset = Vector2.zero;
    protected bool spawningRotatesWithSpiral = false;
    protected bool randomNotSpiral = false;
    protected bool tightString = false;
    protected bool _shouldAttackPlayer = false;
    protected int _spawnNum = 0;
    protected bool _shouldRandomizeEachSpawn = false;

    protected double nextSpawnInterp = -1;
    protected bool spawningMultiple = false;
    protected Transform firstSpawnedTransformer = null;
    protected Transform partnerFirstSpawnedTransformer = null;
    protected float spawnSpacing;

    protected ObjectType nextSpawnType = ObjectType.Invalid;
    protected int nextSpawnTypeIndex = -1;
    protected ObjectTypePool nextSpawnObjectTypePool = null;
    protected int nextSpawnObjectPoolIndex = -1;
    protected ObjectPool nextSpawnObjectPool = null;
    protected double partnerSpawnInterp = -1;
    protected ObjectType partnerSpawnType = ObjectType.Invalid;
    protected int partnerSpawnTypeIndex = -1;
    protected ObjectTypePool partnerSpawnObjectTypePool = null;
    protected int partnerSpawnObjectPoolIndex = -1;
    protected ObjectPool partnerSpawnObjectPool = null;

    protected SequenceManager sequenceManager;
    protected ObjectManager _objectManager = null;

    public double interpBegin { get { return _interpBegin; } }

    public int spawnTick { get { return _spawnTick; } set { _spawnTick = value; } }
    public int spawnCount { get { return _spawnCount; } }
    public int spawnNum { get { return _spawnNum; } }

    protected virtual ObjectManager objectManager { get { return _objectManager; } set { _objectManager = value; } }

    /// <summary>
    /// Ends the current string. _spawnNum 0 is what makes the next TrySpawn pick a new type, pool,
    /// offset, rotation, spacing and count.
    /// </summary>
    public virtual void ResetCurrentString()
    {
        _spawnCount = 0;
        _spawnNum = 0;
        _shouldRandomizeEachSpawn = false;

        firstSpawnedTransformer = null;
        partnerFirstSpawnedTransformer = null;
        spawningMultiple = false;
    }

    public virtual void Begin()
    {
        // Records where the player was when this sequence started.
        Railrider railrider = Railrider.Instance;
        if (null != railrider)
        {
            if (null != railrider.movComp)
                _interpBegin = railrider.movComp.interp;
            railrider.ResetObjectRateStats();
        }

        spawnTick = 0;
        // Clears forced ticks so DisallowOnTicks starts fresh for each run of this sequence.
        foreach (ObjectType type in Enum.GetValues(typeof(ObjectType)))
            objectTypesForcedSpawnTicks[type] = -1;

        this.ResetCurrentString();

        // Without an object manager the references are cleared, so CanSpawn returns false until
        // Begin runs again.
        if (!railrider || !railrider.objectManager)
        {
            sequenceManager = null;
            objectManager = null;
            alignment = null;
            return;
        }
        sequenceManager = railrider.sequenceManager;
        objectManager = railrider.objectManager;
        alignment = objectManager.alignment;

        this.nextSpawnType = ObjectType.Invalid;
        this.partnerSpawnType = ObjectType.Invalid;
        this.SetNextSpawnType(true);

        // The first spawn sits spawnAhead plus one and a half random gaps ahead. With gap 10..20
        // and spawnAhead 80 that is 95 to 110.
        if (null != railrider.fallingGuide && null != railrider.movComp)
            nextSpawnInterp = railrider.fallingGuide.IncrementInterp(railrider.movComp.interp, spawnAhead + UnityEngine.Random.Range(spawnGap.x, spawnGap.y) * 1.5);
    }
    public virtual void End()
    {
        Railrider railrider = Railrider.Instance;
        if (null != railrider && null != railrider.sequenceManager && this == railrider.sequenceManager.CurrentSequence)
            railrider.sequenceManager.CurrentSequence = null;
    }

    /// <summary>
    /// Ready once the point spawnAhead in front of the player has reached nextSpawnInterp. There
    /// are no null checks here; CanSpawn checks railrider and fallingGuide before it calls this.
    /// </summary>
    public virtual bool InterpReady()
    {
        Railrider railrider = Railrider.Instance;
        if (nextSpawnInterp < 0 || railrider.fallingGuide.InterpIsBehind(railrider.fallingGuide.IncrementInterp(railrider.movComp.interp, spawnAhead), nextSpawnInterp))
            return false;

        return true;
    }
    public virtual bool CanSpawn()
    {
        if (!objectManager || !sequenceManager)
            return false;

        Railrider railrider = Railrider.Instance;
        if (!railrider || railrider.isLoadingLevel || !railrider.fallingGuide)
            return false;

        if (!railrider.charComp.alive || !alignment)
            return false;

        if (!InterpReady())
            return false;

        return true;
    }

    public virtual bool VerifySpawnType(bool isPartner, ref ObjectType refSpawnType, ref double refSpawnInterp,
            ref int refSpawnTypeIndex, ref ObjectTypePool refSpawnObjectTypePool)
    {
        Railrider railrider = Railrider.Instance;
        // A FixedObstacle can only come from the active stage, and only while the spawn point is
        // still before the stage's interpEnd. Otherwise the main string is dropped and
        // rescheduled, and a partner is cleared so TrySpawn skips it.
        if (ObjectType.FixedObstacle == refSpawnType && (null == railrider.fallingGuide.activeStage || railrider.fallingGuide.InterpIsBehind(railrider.fallingGuide.activeStage.interpEnd, refSpawnInterp)
                || null == railrider.fallingGuide.activeStage.objectManager || !railrider.fallingGuide.activeStage.objectManager.ObjectTypeIndexTable.ContainsKey(ObjectType.FixedObstacle)))
        {
            if (!isPartner)
            {
                this.ResetCurrentString();
                if (this.ShouldSetNextSpawnInterpInTrySpawn())
                    this.SetNextSpawnInterp();
                if (this.ShouldSetNextSpawnTypeInTrySpawn())
                    SetNextSpawnType(false);
            }
            else
                refSpawnType = ObjectType.Invalid;
            return false;
        }
        
        // The type is resolved only at the start of a string, or on every spawn when randomizing.
        // A partner resolves only until its first object exists.
        if ((!isPartner && (_spawnNum <= 0 || this.ShouldRandomizeEachSpawn())) || (isPartner && null == partnerFirstSpawnedTransformer))
        {
            if (!isPartner && refSpawnType == ObjectType.Invalid && refSpawnType != ObjectType.FixedObstacle)
            {
                if (mainObjectType != ObjectType.Invalid)
                    refSpawnType = mainObjectType;
                else
                    refSpawnType = ObjectType.Boost;
            }

            if (refSpawnType != ObjectType.Invalid && refSpawnType != ObjectType.FixedObstacle)
            {
                refSpawnTypeIndex = objectManager.GetIndexFromType(refSpawnType);
                refSpawnObjectTypePool = objectManager.GetObjectTypePoolFromIndex(refSpawnTypeIndex);
            }
            else if (refSpawnType == ObjectType.FixedObstacle && null != railrider.fallingGuide.activeStage && railrider.fallingGuide.InterpIsBehind(refSpawnInterp, railrider.fallingGuide.activeStage.interpEnd)
                && null != railrider.fallingGuide.activeStage.objectManager && railrider.fallingGuide.activeStage.objectManager.ObjectTypeIndexTable.ContainsKey(ObjectType.FixedObstacle))
            {
                refSpawnTypeIndex = railrider.fallingGuide.activeStage.objectManager.GetIndexFromType(refSpawnType);
                refSpawnObjectTypePool = railrider.fallingGuide.activeStage.objectManager.GetObjectTypePoolFromIndex(refSpawnTypeIndex);
            }
            else
            {
                refSpawnTypeIndex = -1;
                refSpawnObjectTypePool = null;
            }

            if (!isPartner)
            {
                // An unusable main type falls back to mainObjectType, or to Boost when that is
                // Invalid. A FixedObstacle gets no fallback.
                if (refSpawnTypeIndex < 0 || null == refSpawnObjectTypePool || refSpawnObjectTypePool.pools.Length < 1)
                {
                    if (refSpawnType != ObjectType.FixedObstacle)
                    {
                        if (mainObjectType != ObjectType.Invalid)
                            refSpawnType = mainObjectType;
                        else
                            refSpawnType = ObjectType.Boost;
                        refSpawnTypeIndex = objectManager.GetIndexFromType(refSpawnType);
                        refSpawnObjectTypePool = objectManager.GetObjectTypePoolFromIndex(refSpawnTypeIndex);
                    }
                }
            }
        }

        if (refSpawnType == ObjectType.Invalid || refSpawnTypeIndex < 0 || null == refSpawnObjectTypePool || refSpawnObjectTypePool.pools.Length < 1)
        {
            if (!isPartner)
            {
                Debug.LogWarning(this.name + "::VerifySpawnType] nothing to spawn, refSpawnTypeIndex = " + refSpawnTypeIndex.ToString());
                // This pushes the next attempt spawnAhead further on, so a failed point is not
                // retried every frame.
                railrider.fallingGuide.IncrementInterp(ref refSpawnInterp, spawnAhead);
            }
            return false;
        }

        return true;
    }

    public virtual bool PreSpawn(bool isPartner, ref ObjectType refSpawnType, ref double refSpawnInterp,
            ref int refSpawnObjectPoolIndex, ref ObjectTypePool refSpawnObjectTypePool, ref ObjectPool refSpawnObjectPool)
    {
        Railrider railrider = Railrider.Instance;
        if (ObjectType.FixedObstacle == refSpawnType && (null == railrider.fallingGuide.activeStage || railrider.fallingGuide.InterpIsBehind(railrider.fallingGuide.activeStage.interpEnd, refSpawnInterp)
                || null == railrider.fallingGuide.activeStage.objectManager || !railrider.fallingGuide.activeStage.objectManager.ObjectTypeIndexTable.ContainsKey(ObjectType.FixedObstacle)))
        {
            if (!isPartner)
            {
                this.ResetCurrentString();
                if (this.ShouldSetNextSpawnTypeInTrySpawn())
                    this.SetNextSpawnType(false);
                if (this.ShouldSetNextSpawnInterpInTrySpawn())
                    this.SetNextSpawnInterp();
            }
            else
                refSpawnType = ObjectType.Invalid;
            return false;
        }
        
        // The pool is picked once per string, unless each spawn is randomized. Later spawns reuse
        // refSpawnObjectPool from the ref field.
        if ((!isPartner && (_spawnNum <= 0 || this.ShouldRandomizeEachSpawn())) || (isPartner && null == partnerFirstSpawnedTransformer))
        {
            SetSpawnObjectPoolIndex(isPartner, ref refSpawnType, ref refSpawnObjectPoolIndex, ref refSpawnObjectTypePool);

            if (null != refSpawnObjectTypePool && refSpawnObjectTypePool.pools.Length > 0)
                refSpawnObjectPool = refSpawnObjectTypePool.pools[refSpawnObjectPoolIndex];
            else
            {
                refSpawnObjectPool = null;
                refSpawnObjectTypePool = null;
                refSpawnObjectPoolIndex = -1;
            }
        }
        if (null == refSpawnObjectPool)
            return false;

        // A partner stops once the string passes the pool's maxCount, unless the pool ignores that
        // limit for partners.
        if (isPartner && !refSpawnObjectPool.ignoreMaxCountAsPartner && _spawnNum > refSpawnObjectPool.maxCount)
            return false;

        // The main string drops tightString when the pool disallows it, which changes count and
        // spacing later. A partner is cancelled instead.
        if (tightString && !refSpawnObjectPool.allowTightString)
        {
            if (!isPartner)
                tightString = false;
            else
            {
                Debug.Log(this.name + "::PreSpawn] canceling partner (tightString), refSpawnType = " + refSpawnType.ToString());
                return false;
            }
        }

        if (!refSpawnObjectPool.allowPartner)
        {
            if (!isPartner)
                partnerSpawnType = ObjectType.Invalid;
            else
                return false;
        }

        if ((!isPartner && (_spawnNum <= 0 || this.ShouldRandomizeEachSpawn())) || (isPartner && null == partnerFirstSpawnedTransformer))
        {
            spawningRotatesWithSpiral = false;

            // A FixedObstacle always follows the spiral. Other pools that allow it do so about
            // half the time.
            if (ObjectType.FixedObstacle == refSpawnType || (refSpawnObjectPool.rotateWithSpiral && UnityEngine.Random.Range(0f, 100f) <= 50f))
                spawningRotatesWithSpiral = true;
        }

        return true;
    }

    public virtual void SetSpawnObjectPoolIndex(bool isPartner, ref ObjectType refSpawnType, ref int refSpawnObjectPoolIndex, ref ObjectTypePool refSpawnObjectTypePool)
    {
        Railrider railrider = Railrider.Instance;

        int maxObjectPoolIndex = -1;
        if (railrider.objectManager.maxPoolIndices.ContainsKey(refSpawnType))
            maxObjectPoolIndex = railrider.objectManager.maxPoolIndices[refSpawnType];
        // With no valid per-type limit, aiming at the player and most partner types use pool 0.
        // Otherwise any pool is possible, because the int Random.Range upper bound is exclusive.
        if (!railrider.objectManager.maxPoolIndices.ContainsKey(refSpawnType) || maxObjectPoolIndex < 0 || maxObjectPoolIndex >= refSpawnObjectTypePool.pools.Length)
        {
            if (_shouldAttackPlayer || (isPartner && refSpawnType != ObjectType.Coin && refSpawnType != ObjectType.Power && refSpawnType != ObjectType.FloatObstacle
                    && refSpawnType != ObjectType.FloatEnemy))
                refSpawnObjectPoolIndex = 0;
            else
                refSpawnObjectPoolIndex = UnityEngine.Random.Range(0, refSpawnObjectTypePool.pools.Length);
        }
        else if (UnityEngine.Random.Range(0f, 100f) > 33.333f)
            refSpawnObjectPoolIndex = 0;
        else
            refSpawnObjectPoolIndex = UnityEngine.Random.Range(0, maxObjectPoolIndex + 1);
    }
    
    public virtual void SetSpawnOffset(ref ObjectPool refSpawnObjectPool)
    {
        if (refSpawnObjectPool.maxRandomOffset < 0.001f)
            spawnOffset = Vector2.zero;
        else
        {
            Railrider railrider = Railrider.Instance;
            if (_shouldAttackPlayer)
                spawnOffset = railrider.movComp.splineOffset;
            else
                spawnOffset = UnityEngine.Random.insideUnitCircle * Mathf.Clamp(refSpawnObjectPool.maxRandomOffset, 0f, 0.9f) * railrider.movComp.maxOffset;
            // The offset is kept at least minDistSqr long (the name holds a length, compared
            // squared). With a partner this is 1.16 after 0 cycles and 1.0 after 4.
            float minDistSqr = 0.333f;
            if (ObjectType.Invalid != partnerSpawnType)
                minDistSqr = 1 + (0.08f * 2.0f - 0.02f * 2.0f * Mathf.Clamp(railrider.cycleStats.cyclesComplete, 0, 4));
            if (spawnOffset.sqrMagnitude < minDistSqr * minDistSqr)
            {
                spawnOffset = spawnOffset.normalized * minDistSqr;
                // A zero offset normalizes to zero, so it falls back to straight up at the minimum
                // length.
                if (spawnOffset.sqrMagnitude < minDistSqr * minDistSqr * 0.9f)
                    spawnOffset = Vector2.up * minDistSqr;
            }
        }
    }

    public virtual void SetSpawnSpiralRotation(ref ObjectType refSpawnType, ref ObjectPool refSpawnObjectPool, ref Vector2 refSpawnOffset)
    {
        bool shouldBroadcastTest = false;
        if (!randomNotSpiral)
        {
            // A negative maxRandomSpiralRotation turns the spiral off. The 180 degree flip below
            // can still apply.
            if (refSpawnObjectPool.maxRandomSpiralRotation < 0)
            {
                spawnInitialSpiralRotation = 0;
                spawnSpiralRotation = 0;
            }
            else
            {
                shouldBroadcastTest = true;
                spawnInitialSpiralRotation = UnityEngine.Random.Range(-180f, 180f);
                // A tight string spins at least 14 degrees per object before the one third scale.
                spawnSpiralRotation = UnityEngine.Random.Range(!tightString ? Mathf.Abs(refSpawnObjectPool.minSpiralRotation) : 14, refSpawnObjectPool.maxRandomSpiralRotation);
                if (tightString)
                    spawnSpiralRotation *= 0.333f;
            }
        }
        else
        {
            shouldBroadcastTest = true;
            spawnInitialSpiralRotation = UnityEngine.Random.Range(-180f, 180f);
            spawnSpiralRotation = UnityEngine.Random.Range(125f, 155f);
        }

        if (UnityEngine.Random.Range(0f, 100f) <= 50f)
            spawnSpiralRotation += 180;

        if (shouldBroadcastTest)
        {
            Railrider railrider = Railrider.Instance;
            if (null != railrider && null != railrider.movComp)
            {
                // 57.2957795 converts radians to degrees.
                float rotationToOffset = 57.2957795f * Mathf.Atan2(spawnOffset.y, spawnOffset.x); // 360f * 0.1591549f
                float shipRotation = 57.2957795f * Mathf.Atan2(railrider.movComp.splineOffset.y, railrider.movComp.splineOffset.x); // 360f * 0.1591549f

                // Spawn applies this rotation before a local-space Translate. This puts pickups
                // 140 to 220 degrees around from the ship, and float obstacles within 5 degrees of
                // it, two times in three.
                if (ObjectType.Boost == refSpawnType || ObjectType.Coin == refSpawnType || ObjectType.Power == refSpawnType ||
                    ObjectType.Health == refSpawnType || ObjectType.Armor == refSpawnType || ObjectType.Magnet == refSpawnType ||
                    ObjectType.UberCoin == refSpawnType || ObjectType.Mission == refSpawnType)
                {
                    if (UnityEngine.Random.Range(0f, 100f) <= 66.667f)
                        spawnInitialSpiralRotation = Mathf.DeltaAngle(rotationToOffset, shipRotation + UnityEngine.Random.Range(140f, 220f));
                }
                else if (ObjectType.FloatObstacle == refSpawnType)
                {
                    if (UnityEngine.Random.Range(0f, 100f) <= 66.667f)
                        spawnInitialSpiralRotation = Mathf.DeltaAngle(rotationToOffset, shipRotation + UnityEngine.Random.Range(-5f, 5f));
                }
            }
        }

        // Aiming at the player keeps the offset unrotated, so the first object lands on the
        // player's splineOffset.
        if (_shouldAttackPlayer)
            spawnInitialSpiralRotation = 0;
    }

    public virtual void SetSpawnCount(ref ObjectType refSpawnType, ref ObjectPool refSpawnObjectPool)
    {
        Railrider railrider = Railrider.Instance;
        float spawnCountFactor = 0;
        if (ObjectType.Coin == refSpawnType)
            spawnCountFactor = railrider.coinRateFactor;
        else if (ObjectType.Power == refSpawnType)
            spawnCountFactor = railrider.powerOrbRateFactor;
        // The count is drawn from minSpawnCount up to maxCount, since the int upper bound is
        // exclusive. With factor 0.5 and maxCount 6 this gives 4 to 6.
        int minSpawnCount = 1 + (int) (spawnCountFactor * (float) refSpawnObjectPool.maxCount);
        int maxSpawnCount = refSpawnObjectPool.maxCount + 1;
        _spawnCount = UnityEngine.Random.Range(minSpawnCount, maxSpawnCount);
        if (tightString)
            _spawnCount += refSpawnObjectPool.maxCount;
        else if (ObjectType.FloatObstacle == refSpawnType)
        {
            // Float obstacle strings are pushed toward, but never above, maxCount.
            _spawnCount = Mathf.Min(_spawnCount + UnityEngine.Random.Range(2, refSpawnObjectPool.maxCount), refSpawnObjectPool.maxCount);
        }
        // Setting this to 1 marks the string as started, so TrySpawn does not pick a new count on
        // the next spawn.
        _spawnNum = 1;

        if (ObjectType.FixedObstacle != refSpawnType)
            _shouldRandomizeEachSpawn = false;
        else
            _shouldRandomizeEachSpawn = _spawnCount > UnityEngine.Random.Range(4, 6) ? false : UnityEngine.Random.Range(0f, 100f) < 75;

        firstSpawnedTransformer = null;
        partnerFirstSpawnedTransformer = null;
        if (_spawnCount > 1)
            spawningMultiple = true;
        else
            spawningMultiple = false;
    }

    public virtual void SetSpawnSpacing(ref ObjectPool refSpawnObjectPool)
    {
        // Next to a boost partner, spacing is at least 25 to 45 percent of the sum of the spacing
        // bounds. That is 50 to 90 percent of their mean, and it never shrinks the previous
        // spacing.
        if (!tightString && (randomNotSpiral || ObjectType.Boost == partnerSpawnType ||
                (ObjectType.Invalid != partnerSpawnType && ObjectType.Boost == nextSpawnType)))
            spawnSpacing = Mathf.Max(spawnSpacing, UnityEngine.Random.Range(0.25f, 0.45f) * (refSpawnObjectPool.spacing.x + refSpawnObjectPool.spacing.y));
        else if (!tightString)
            spawnSpacing = UnityEngine.Random.Range(refSpawnObjectPool.spacing.x, refSpawnObjectPool.spacing.y);
        else
            spawnSpacing = Mathf.Max(spawnSpacing * 0.1167f, refSpawnObjectPool.spacing.x);
    }

    public virtual Vector3 GetSpawnPosition()
    {
        return alignment.position;
    }
    public virtual Quaternion GetSpawnRotation()
    {
        return alignment.rotation;
    }

    public virtual Transform Spawn(bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp,
            ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool)
    {
        Transform spawned = null;

        Railrider railrider = Railrider.Instance;

        // This must run first, because GetSpawnPosition and GetSpawnRotation read alignment after
        // it is moved to refSpawnInterp.
        railrider.fallingGuide.LoadTransform(refSpawnInterp, alignment);
        if (refSpawnType != ObjectType.FixedObstacle)
            spawned = objectManager.SpawnObject(refSpawnType, this.GetSpawnPosition(), this.GetSpawnRotation(), refSpawnInterp, true, refSpawnObjectPoolIndex);
        else if (null != railrider.fallingGuide.activeStage && null != railrider.fallingGuide.activeStage.objectManager && railrider.fallingGuide.InterpIsBehind(refSpawnInterp, railrider.fallingGuide.activeStage.interpEnd))
            spawned = railrider.fallingGuide.activeStage.objectManager.SpawnObject(refSpawnType, this.GetSpawnPosition(), this.GetSpawnRotation(), refSpawnInterp, true, refSpawnObjectPoolIndex);
        else
            spawned = null;

        // zeroTransformer holds the first object of the string, and templates use it as their
        // reference.
        if (null == zeroTransformer)
            zeroTransformer = spawned;

        if (null != spawned)
        {
            float zRotationAddition = 0, zRotationFactor = 1;
            // A partner sits half a turn around from the main object. Without a spiral, its offset
            // is mirrored through the centre instead.
            if (isPartner)
            {
                if (spawnSpiralRotation > float.Epsilon)
                    zRotationAddition = 180;
                else
                    zRotationFactor = -1;
            }

            // Each object num turns spawnSpiralRotation further, so object 0 gets only the initial
            // rotation.
            spawned.Rotate(Vector3.forward, spawnInitialSpiralRotation + zRotationAddition + spawnSpiralRotation * num);
            spawned.Translate(spawnOffset.x * zRotationFactor, spawnOffset.y * zRotationFactor, 0);
            // Only the orientation is reset here; the spiral position is kept.
            if (!spawningRotatesWithSpiral)
                spawned.rotation = this.GetSpawnRotation();
            // Extra random spin applies only to single-object strings. A negative
            // maxRandomRotation turns it off.
            if (!spawningMultiple && refSpawnObjectPool.maxRandomRotation >= 0f)
            {
                float rotationSpeedAdd = UnityEngine.Random.Range(refSpawnObjectPool.minRotation, refSpawnObjectPool.maxRandomRotation);
                if (UnityEngine.Random.Range(0f, 100f) <= 50f)
                    rotationSpeedAdd *= -1;
                spawned.Rotate(Vector3.forward, rotationSpeedAdd);
            }

            RailriderObject railriderObject = spawned.GetComponent<RailriderObject>();
            if (null != railriderObject)
            {
                if (isBoss)
                    railriderObject.fromBoss = true;
                railriderObject.splineOffset = alignment.InverseTransformPoint(spawned.position);
                railriderObject.LogEvent("Object Spawned");
            }

            ObjectTemplate objectTemplate = spawned.GetComponent<ObjectTemplate>();
            if (null != objectTemplate)
            {
                objectTemplate.SpawnObjects(alignment, zeroTransformer);
                // The interp moves past the template's length, so the next spawn comes after it.
                railrider.fallingGuide.IncrementInterp(ref refSpawnInterp, objectTemplate.length);
            }
        }
        return spawned;
    }

    public virtual void SetNextSpawnType(bool firstSpawn)
    {
        nextSpawnType = this.mainObjectType;
        partnerSpawnType = ObjectType.Invalid;
        randomNotSpiral = false;
    }

    public virtual void SetNextSpawnInterp(double nsi)
    {
        nextSpawnInterp = nsi;
    }
    public virtual void SetNextSpawnInterp()
    {
        Railrider railrider = Railrider.Instance;
        // The extra gap is 1.2 after 0 cycles and falls to 1.0 after 4. It counts from the last
        // scheduled point, not from the player.
        float gapAdd = 1.2f - 0.05f * Mathf.Clamp(railrider.cycleStats.cyclesComplete, 0, 4);
        float spawnGapRandom = UnityEngine.Random.Range(spawnGap.x, spawnGap.y) + gapAdd;
        SetNextSpawnInterp(railrider.fallingGuide.IncrementInterp(nextSpawnInterp, spawnGapRandom));
    }

    public virtual bool ShouldVerifySpawnTypeInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldPreSpawnInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetSpawnOffsetInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetSpawnSpiralRotationInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetSpawnCountInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetSpawnSpacingInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSpawnInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetNextSpawnInterpInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldSetNextSpawnTypeInTrySpawn()
    {
        return true;
    }
    public virtual bool ShouldRandomizeEachSpawn()
    {
        return _shouldRandomizeEachSpawn;
    }

    public virtual bool TrySpawn()
    {
        if (!CanSpawn())
            return false;

        if (ShouldVerifySpawnTypeInTrySpawn() && !VerifySpawnType(false, ref nextSpawnType, ref nextSpawnInterp, ref nextSpawnTypeIndex, ref nextSpawnObjectTypePool))
            return false;

        if (ShouldPreSpawnInTrySpawn() && !PreSpawn(false, ref nextSpawnType, ref nextSpawnInterp, ref nextSpawnObjectPoolIndex, ref nextSpawnObjectTypePool, ref nextSpawnObjectPool))
            return false;

        // Offset, spiral and spacing are set once per string. Spacing reads partnerSpawnType,
        // which PreSpawn may have just cleared.
        if (_spawnNum <= 0 || this.ShouldRandomizeEachSpawn())
        {
            if (ShouldSetSpawnOffsetInTrySpawn())
                SetSpawnOffset(ref nextSpawnObjectPool);
            if (ShouldSetSpawnSpiralRotationInTrySpawn())
                SetSpawnSpiralRotation(ref nextSpawnType, ref nextSpawnObjectPool, ref spawnOffset);
            if (ShouldSetSpawnSpacingInTrySpawn())
                SetSpawnSpacing(ref nextSpawnObjectPool);
        }
        if (_spawnNum <= 0 && ShouldSetSpawnCountInTrySpawn())
            this.SetSpawnCount(ref nextSpawnType, ref nextSpawnObjectPool);

        // This is copied before the main Spawn, which can move nextSpawnInterp past a template.
        // The partner shares the main object's start point.
        partnerSpawnInterp = nextSpawnInterp;

        if (ShouldSpawnInTrySpawn())
            this.Spawn(false, Mathf.Max(_spawnNum - 1, 0), ref firstSpawnedTransformer, ref nextSpawnType, ref nextSpawnInterp,
                    ref nextSpawnObjectPoolIndex, ref nextSpawnObjectPool);
        if (ObjectType.Invalid != partnerSpawnType && VerifySpawnType(true, ref partnerSpawnType, ref partnerSpawnInterp, ref partnerSpawnTypeIndex, ref partnerSpawnObjectTypePool)
                && PreSpawn(true, ref partnerSpawnType, ref partnerSpawnInterp, ref partnerSpawnObjectPoolIndex, ref partnerSpawnObjectTypePool, ref partnerSpawnObjectPool) && ShouldSpawnInTrySpawn())
            this.Spawn(true, Mathf.Max(_spawnNum - 1, 0), ref partnerFirstSpawnedTransformer, ref partnerSpawnType, ref partnerSpawnInterp,
                    ref partnerSpawnObjectPoolIndex, ref partnerSpawnObjectPool);

        // This returns true even when Spawn produced nothing, so the string still advances.
        _spawnNum++;

        if (_spawnNum > _spawnCount)
        {
            ResetCurrentString();

            if (ShouldSetNextSpawnInterpInTrySpawn())
                this.SetNextSpawnInterp();
            if (ShouldSetNextSpawnTypeInTrySpawn())
                this.SetNextSpawnType(false);
        }
        else
        {
            Railrider railrider = Railrider.Instance;
            railrider.fallingGuide.IncrementInterp(ref nextSpawnInterp, spawnSpacing);
        }

        return true;
    }

    public virtual void OnObjectManagerBegin()
    {
        Railrider railrider = Railrider.Instance;

        if (!objectManager && railrider && railrider.objectManager)
            objectManager = railrider.objectManager;

        if (null != objectManager)
        {
            // Types the new object manager cannot index are dropped, so later lookups do not get
            // -1.
            if (objectManager.GetIndexFromType(partnerSpawnType) < 0)
                partnerSpawnType = ObjectType.Invalid;
            if (objectManager.GetIndexFromType(nextSpawnType) < 0)
                SetNextSpawnType(true);
        }
    }
    public virtual void OnObjectManagerEnd()
    {
    }

    public bool DisallowOnTicks(ObjectType type)
    {
        // This allows a type only after the first tick, and only once its forced tick (-1 by
        // default) is at or below spawnTick.
        if (spawnTick > 0 && objectTypesForcedSpawnTicks[type] <= spawnTick)
            return false;

        return true;
    }
}

/*
 * Holds the prefab pools for object types and spawns their instances through the prefab manager.
 * Each ObjectManager owns objectTypePools and can chain to a sub-manager: type lookup, pool
 * lookup, random type picks and spawns fall through to it, with its indices numbered after the
 * local ones. The base manager registers itself with Railrider and persists across scene loads. In
 * Start it creates a separate graphics ObjectManager from a Resources prefab that shares its
 * alignment. PickRandomObjectType chooses types by weighted chance, with an extra coin or power
 * roll on the base manager, and SpawnObject turns a type into a positioned instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-prefab spawn settings edited in the inspector; SpawnObject and ResetTypePools read the
/// prefab.
/// </summary>
[Serializable]
public class ObjectPool
{
    public GameObject prefab;
    public float maxRandomOffset = 1.0f;
    public float maxRandomSpiralRotation = -1.0f;
    public float minSpiralRotation = 0f;
    public bool rotateWithSpiral = false;
    public float maxRandomRotation = -1.0f;
	public float minRotation = 0f;
    public bool allowPartner = true;
    public bool allowTightString = true;
    public bool ignoreMaxCountAsPartner = false;
    public int maxCount = 5;
    public Vector2 spacing = Vector2.one;
}

[Serializable]
public class ObjectTypeChance
{
    public ObjectType type = ObjectType.Invalid;
    public int chance = -1;

    /// <summary>
    /// Field initializers run before this body, so an instance built by this constructor ends up
    /// with chance 0, not the -1 in the declaration.
    /// </summary>
    public ObjectTypeChance()
    {
        type = ObjectType.Invalid;
        chance = 0;
    }
}

/// <summary>
/// All prefab variants for one type plus the weight PickRandomObjectType adds up; only entries with
/// a positive chance and a type other than Invalid count in that weighted walk.
/// </summary>
[Serializable]
public class ObjectTypePool
{
    public ObjectType type = ObjectType.Invalid;
    public int chance = 0;

    public ObjectPool[] pools;

    /// <summary>
    /// Reset to -1 by ResetTypePools.
    /// </summary>
    [HideInInspector]
    public int forceSpawnOnTick = -1;
}

public class ObjectManager : RailriderBase
{
    /// <summary>
    /// Marks the top-level manager: only it registers with Railrider, creates the alignment and
    /// graphics manager, and gets the coin or power roll.
    /// </summary>
    public bool isBaseObjectManager = false;

    float pickupSpawnTime = 0f; //for only one coin spawn
    /// <summary>
    /// Seconds of Railrider time between pickups allowed through by PickupReset.
    /// </summary>
    float pickupInterval = 20f;
    ObjectManager _graphicsObjectManager;
    /// <summary>
    /// Next manager in the chain; set it through SubObjectManager so that Begin and End run.
    /// </summary>
    ObjectManager subObjectManager;
    public ObjectTypePool[] objectTypePools;

    /// <summary>
    /// Built once on first read from objectTypePools, so later edits to the array are not
    /// reflected. The first pool of a given type wins and duplicates only log a warning, e.g. types
    /// Coin, Boost, Coin map Coin to 0 and Boost to 1.
    /// </summary>
    Dictionary<ObjectType, int> objectTypeIndexTable;
    public Dictionary<ObjectType, int> ObjectTypeIndexTable
    {
        get
        {
            if (null == objectTypeIndexTable)
            {
                objectTypeIndexTable = new Dictionary<ObjectType, int>();

                for (int i = objectTypePools.Length, j = 0; j < i; j++)
                {
                    if (!objectTypeIndexTable.ContainsKey(objectTypePools[j].type))
                    {
                        objectTypeIndexTable.Add(objectTypePools[j].type, j);
					}
					else
					{
						Debug.LogWarning("[ObjectManager::ObjectTypeIndexTable] objectTypeIndexTable already contains key: "+objectTypePools[j].type);
					}
                }
            }

            return objectTypeIndexTable;
        }
    }

    /// <summary>
    /// Built on first read with every ObjectType set to true; Begin sets all of them to true again.
    /// </summary>
    protected Dictionary<ObjectType, bool> _objectTypesEnabled;
    public Dictionary<ObjectType, bool> objectTypesEnabled
    {
        get
        {
            if (null == _objectTypesEnabled)
            {
                _objectTypesEnabled = new Dictionary<ObjectType, bool>();

                foreach (ObjectType objectType in Enum.GetValues(typeof(ObjectType)))
                {
                    _objectTypesEnabled[objectType] = true;
                }
            }

            return _objectTypesEnabled;
        }
    }

    /// <summary>
    /// -1 for every type after creation and after each Begin.
    /// </summary>
    protected Dictionary<ObjectType, int> _maxPoolIndices;
    public Dictionary<ObjectType, int> maxPoolIndices
    {
        get
        {
            if (null == _maxPoolIndices)
            {
                _maxPoolIndices = new Dictionary<ObjectType, int>();

                foreach (ObjectType objectType in Enum.GetValues(typeof(ObjectType)))
                {
                    _maxPoolIndices[objectType] = -1;
                }
            }

            return _maxPoolIndices;
        }
    }

    protected bool _wasPrecached;
    public bool wasPrecached
    {
        get
        {
            return _wasPrecached;
        }
        set
        {
            _wasPrecached = value;
        }
    }

    public ObjectManager graphicsObjectManager
    {
        get { return _graphicsObjectManager; }
    }

    public ObjectManager SubObjectManager
    {
        get
        {
            return subObjectManager;
        }
        set
        {
            // The field is cleared before the old manager's End runs, so lookups on this manager
            // during End do not route into it. Clearing the sub-manager makes this manager Begin
            // again, so enabled types and pool indices are reset either way.
            ObjectManager oldOm = subObjectManager;
            subObjectManager = null;

            if (null != oldOm)
            {
                oldOm.End();
            }

            subObjectManager = value;

            if (null != subObjectManager)
            {
                subObjectManager.Begin();
            }
            else
            {
                Begin();
            }
        }
    }
	
	/// <summary>
	/// Only the first base manager becomes rr.objectManager and survives scene loads; a later base
	/// manager stays unregistered.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		Railrider rr = Railrider.Instance;
        if( rr && isBaseObjectManager && null == rr.objectManager )
		{
            DontDestroyOnLoad(gameObject);

			rr.objectManager = this;
		}
	}

    public override void Start()
    {
        base.Start();

        Railrider rr = Railrider.Instance;
        if (!rr)
        {
            return;
        }

        if (isBaseObjectManager)
        {
            // alignment comes from RailriderBase; the base manager parents it under itself.
            CreateAlignment(name + "_alignment");
            if (alignment)
            {
                alignment.parent = transform;
            }
        }

        if (ObjectTypeIndexTable.Count < 1)
        {
			Debug.LogWarning ("[ObjectManager::Start] ObjectTypeIndexTable is empty!");
        }

        // Every manager is precached, base or not.
        rr.prefabManager.PrecacheObjectManager(this);

        // Only the base manager creates the graphics manager, which GraphicManager spawns through
        // as objectManager.graphicsObjectManager; it gets the same alignment and also survives
        // scene loads. A missing prefab or component leaves graphicsObjectManager null.
        if (isBaseObjectManager && null == graphicsObjectManager)
        {
            GameObject om_prefab = Resources.Load("prefabs/ObjectManager_Graphics") as GameObject;
            if (null != om_prefab)
            {
                GameObject om_go = Instantiate(om_prefab) as GameObject;
                if (null != om_go)
                {
                    om_go.name = om_prefab.name;
                    _graphicsObjectManager = om_go.GetComponent<ObjectManager>();

                    if (null != graphicsObjectManager)
                    {
                        DontDestroyOnLoad(om_go);
                        graphicsObjectManager.alignment = alignment;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-enables every type and clears max pool indices, then lets the current sequence react; the
    /// SubObjectManager setter calls this on whichever manager becomes active.
    /// </summary>
    public virtual void Begin()
    {
        foreach (ObjectType objectType in Enum.GetValues(typeof(ObjectType)))
        {
            objectTypesEnabled[objectType] = true;
            maxPoolIndices[objectType] = -1;
        }

        Railrider rr = Railrider.Instance;
        if (null != rr
            && null != rr.sequenceManager
            && null != rr.sequenceManager.CurrentSequence)
        {
            rr.sequenceManager.CurrentSequence.OnObjectManagerBegin();
        }
    }

    public virtual void End()
    {
    }

    public virtual void Think()
    {
    }

    /// <summary>
    /// Deactivates every pooled instance of every prefab that this manager's pools use and clears
    /// forceSpawnOnTick; the sub-manager's pools are not touched.
    /// </summary>
    public void ResetTypePools()
    {
        Railrider _rr = Railrider.Instance;

        for (int i = objectTypePools.Length; i > 0; --i)
        {
            ObjectTypePool typePool = objectTypePools[i - 1];
            typePool.forceSpawnOnTick = -1;

            for (int j = typePool.pools.Length; j > 0; --j)
            {
                ObjectPool pool = typePool.pools[j - 1];
                PrefabPool pp = _rr.prefabManager.prefabPools[pool.prefab];
                if (null != pp)
                {
                    for (int k = pp.pool.Count; k > 0; --k)
                    {
                        GameObject objpool = pp.pool[k - 1].gameObject;
                        objpool.DeactivateRecursively();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stamps the type onto the object's RailriderObject component; returns null for a null
    /// transform or when that component is absent.
    /// </summary>
    public RailriderObject UpdateRailriderObjectType(Transform transformer, ObjectType objectType)
    {
        if (!transformer)
            return null;

        RailriderObject rro = transformer.GetComponent<RailriderObject>();
        if (rro)
        {
            rro.objectType = objectType;
        }

        return rro;
    }

    /// <summary>
    /// Local types map to their pool index; otherwise the sub-manager's index is shifted past the
    /// local pools, e.g. 4 local pools and sub index 2 give 6, which GetObjectTypePoolFromIndex and
    /// SpawnObject route back to the sub-manager. The result is -1 when no manager in the chain has
    /// the type.
    /// </summary>
    public int GetIndexFromType(ObjectType objectType)
    {
        if (!ObjectTypeIndexTable.ContainsKey(objectType))
        {
            if (null == subObjectManager)
            {
                return -1;
            }

            int subIdx = subObjectManager.GetIndexFromType(objectType);
            return subIdx < 0 ? -1 : objectTypePools.Length + subIdx;
        }

        return ObjectTypeIndexTable[objectType];
    }

    /// <summary>
    /// Reverses that numbering: 6 with 4 local pools becomes sub index 2.
    /// </summary>
    public ObjectTypePool GetObjectTypePoolFromIndex(int idx)
    {
        if (idx < 0)
        {
            return null;
        }
        if (objectTypePools.Length <= idx)
        {
            if (null == subObjectManager)
            {
                return null;
            }
            return subObjectManager.GetObjectTypePoolFromIndex(idx - objectTypePools.Length);
        }
        return objectTypePools[idx];
    }

    public ObjectType PickRandomObjectType(ObjectType objectTypeToAvoid, bool useSubObjectManager)
    {
        // A manager without pools defers to its sub-manager when allowed and otherwise falls back
        // to Boost.
        if (objectTypePools.Length < 1)
        {
            if (null == subObjectManager || !useSubObjectManager)
            {
                return ObjectType.Boost;
            }
            return subObjectManager.PickRandomObjectType(objectTypeToAvoid, useSubObjectManager);
        }

        // Hands off in proportion to pool counts: with 4 local and 2 sub pools, Random.Range(0, 6)
        // gives 0 to 5 and only 4 or 5 go to the sub-manager, a 2 in 6 chance.
        if (useSubObjectManager
            && null != subObjectManager
            && subObjectManager.objectTypePools.Length > 0
            && objectTypePools.Length <= UnityEngine.Random.Range(0, objectTypePools.Length + subObjectManager.objectTypePools.Length))
        {
            return subObjectManager.PickRandomObjectType(objectTypeToAvoid, useSubObjectManager);
        }

        // A single pool is returned without looking at its chance or the character's avoid check.
        if (objectTypePools.Length == 1)
        {
            return objectTypePools[0].type;
        }

		Railrider rr = Railrider.Instance;
		// The base manager first gives coin or power a rare chance: a 50/50 pick decides which is
		// tried first, and each of two rolls of 1 to 100 succeeds when it is at or below 100 times
		// that rate factor and the type is in the table; a failed roll switches to the other type.
		// With coinRateFactor 0.05 a coin roll passes on dice up to 5.
		if (isBaseObjectManager)
		{
			ObjectType coinOrPower = ObjectType.Coin;
            if (UnityEngine.Random.Range(0f, 100f) > 50f)
            {
                coinOrPower = ObjectType.Power;
            }

            for (int i = 0; i < 2; i++)
            {
                // try to spawn coin or orb using rare chance
                float dice = UnityEngine.Random.Range(1f, 100f);

                if (coinOrPower == ObjectType.Coin)
                {
                    if (dice <= (100f * rr.coinRateFactor)
                        && ObjectTypeIndexTable.ContainsKey(ObjectType.Coin))
                    {
                        return ObjectType.Coin;
                    }
                    else
                    {
                        coinOrPower = ObjectType.Power;
                    }
                }
                else
                {
                    if (dice <= (100f * rr.powerOrbRateFactor)
                        && ObjectTypeIndexTable.ContainsKey(ObjectType.Power))
                    {
                        return ObjectType.Power;
                    }
                    else
                    {
                        coinOrPower = ObjectType.Coin;
                    }
                }
            }
        }

        // Weighted walk: random is 0 to 100, tot sums the positive chances of valid types from a
        // random start, and the first eligible type that brings tot up to random is returned.
        // Example: chances 30, 50, 20, start 1 and random 60 give tot 50 at index 1 and 70 at
        // index 2, so index 2 wins.
        int random = UnityEngine.Random.Range(0, 101);
        int tot = 0;
        ObjectType toReturn = objectTypePools[0].type;
        int cur = 0;

        int max = objectTypePools.Length;
        int start = UnityEngine.Random.Range(0, max);
        int idx = start;

        do
        {
            cur = objectTypePools[idx].chance;
            if (objectTypePools[idx].type != ObjectType.Invalid && cur > 0)
            {
                tot += cur;

                // A type the character should avoid still adds its weight, so its share passes to
                // the next eligible type; continue goes to the loop test after idx is advanced.
                if (rr.charComp.ShouldAvoidSpawningObjectType(objectTypePools[idx].type))
                {
                    idx = (idx + 1) % max;
                    continue;
                }

                toReturn = objectTypePools[idx].type;
                if (random <= tot)
                {
                    return toReturn;
                }
            }

            idx = (idx + 1) % max;
        } while (idx != start);

        // When random exceeds the summed chances, the last eligible type visited is returned, or
        // the first pool's type if none was eligible.
        return toReturn;
    }

    public Transform SpawnObject(ObjectType objectType, Vector3 pos, Quaternion rot, double objectInterp, bool fromPool, int poolIndex)
    {
        int objTypeIdx = GetIndexFromType(objectType);
        if (objTypeIdx < 0)
        {
            return null;
        }
        // An index past the local pools belongs to the sub-manager, which resolves the type again
        // itself.
        if (objTypeIdx >= objectTypePools.Length)
        {
            if (null != subObjectManager)
            {
                return subObjectManager.SpawnObject(objectType, pos, rot, objectInterp, fromPool, poolIndex);
            }
            return null;
        }

        if (objectTypePools.Length <= 0
            || objectTypePools[objTypeIdx] == null
            || objectTypePools[objTypeIdx].pools.Length <= 0)
        {
            return null;
        }

        // An out-of-range poolIndex means any variant: the only pool when there is one, else a
        // random one.
        if (poolIndex < 0 || poolIndex >= objectTypePools[objTypeIdx].pools.Length)
        {
            if (objectTypePools[objTypeIdx].pools.Length < 2)
            {
                poolIndex = 0;
            }
            else
            {
                poolIndex = UnityEngine.Random.Range(0, objectTypePools[objTypeIdx].pools.Length);
            }
        }

        if (objectTypePools[objTypeIdx].pools[poolIndex] == null)
        {
            return null;
        }

        GameObject prefab = objectTypePools[objTypeIdx].pools[poolIndex].prefab;
        if (null == prefab)
        {
            return null;
        }

        Railrider rr = Railrider.Instance;
        Transform eob = rr.prefabManager.Spawn(prefab, pos, rot);

        if (null != eob)
        {
            // Pooled instances are repositioned, reactivated and given the caller's interp unless
            // it is negative; otherwise the type is stamped, and a prefab carrying ObjectTemplate
            // is deactivated after use.
            if (fromPool)
            {
                eob.position = pos;
                eob.rotation = rot;

                eob.gameObject.ActivateRecursively();

                RailriderBase rrb = eob.GetComponent<RailriderBase>();
                if (rrb && objectInterp >= 0)
                {
                    rrb.interp = objectInterp;
                }
            }
            else
            {
                this.UpdateRailriderObjectType(eob, objectType);

                if (null != prefab.GetComponent<ObjectTemplate>())
                {
                    prefab.DeactivateRecursively();
                }
            }
        }
        else
        {
            Debug.Log(objTypeIdx + " go: null");
        }

        return eob;
    }

    /// <summary>
    /// Rate-limits two specific type values with one shared timer: the first call after
    /// pickupSpawnTime passes the value through and pushes the next allowed time pickupInterval
    /// seconds ahead, and calls before then get 20100. Example: at time 5 with pickupSpawnTime 0
    /// the value is returned and the next is allowed at 25, so a call at 10 gets 20100. Any other
    /// value is returned unchanged.
    /// </summary>
    public int PickupReset(int objectType)
    {
        if (objectType == 20500 || objectType == 20600)
        {
            Railrider rr = Railrider.Instance;
            if (rr.time >= pickupSpawnTime)
            {
                pickupSpawnTime = rr.time + pickupInterval;
                return objectType;
            }
            return 20100;
        }

        return objectType;
    }

    /// <summary>
    /// Deactivates the object and its children; a null transform is ignored.
    /// </summary>
    public void DisableObject(Transform transformer, ObjectType objectType)
    {
        if (!transformer)
            return;

        transformer.gameObject.DeactivateRecursively();
    }
}

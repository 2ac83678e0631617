// The game's object pool (missing from the decompile): one PrefabPool per prefab, instances kept under this persistent object.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour
{
	/// <summary>
	/// Pools are keyed by the prefab asset itself.
	/// </summary>
	public Dictionary<GameObject, PrefabPool> prefabPools = new Dictionary<GameObject, PrefabPool>();

	int _loadingCount = 0;
	public bool isLoading
	{
		get { return _loadingCount > 0; }
	}

	void Awake()
	{
		// The manager survives scene loads, so pools persist between levels.
		DontDestroyOnLoad(gameObject);
		Railrider rr = Railrider.Instance;
		if (rr)
		{
			rr.prefabManager = this;
		}
	}

	// Reuses an inactive instance (round-robin) or makes a new one; returns it active, under this manager, at pos/rot.
	public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		if (null == prefab)
			return null;

		PrefabPool pp = GetPool(prefab);
		Transform t = null;
		// This makes at most Count probes, starting after the last hit. With 4 instances and
		// iterator 1, it checks 2, 3, 0, 1. An empty pool skips the loop, so the modulo never
		// divides by zero.
		for (int i = pp.pool.Count; i > 0 && null == t; --i)
		{
			pp.iterator = (pp.iterator + 1) % pp.pool.Count;
			if (!pp.pool[pp.iterator].gameObject.active)
				t = pp.pool[pp.iterator];
		}
		if (null == t)
			t = Create(prefab, pp, pos, rot);

		// The instance is reparented here even if an earlier SpawnOnTransform put it elsewhere.
		t.parent = transform;
		t.position = pos;
		t.rotation = rot;
		// The instance is activated only after its pose is set.
		t.gameObject.SetActiveRecursively(true);
		return t;
	}

	// As Spawn, at the parent's pose and parented to it so that it follows.
	public Transform SpawnOnTransform(GameObject prefab, Transform parent)
	{
		Transform t = Spawn(prefab, parent.position, parent.rotation);
		if (null != t)
			t.parent = parent;
		return t;
	}

	// Tops the pool up to count inactive instances. (What the original did with the flag cannot be seen from its callers.)
	public void SetupPrefabPool(GameObject prefab, int count, bool b = false)
	{
		if (null == prefab)
			return;

		PrefabPool pp = GetPool(prefab);
		// Active instances count too. Pools are only grown, never shrunk.
		while (pp.pool.Count < count)
		{
			Create(prefab, pp, transform.position, transform.rotation).gameObject.SetActiveRecursively(false);
		}
	}

	// Headless: no textures to warm up.
	public void PrecacheGUISkin(GUISkin skin)
	{
	}

	// Headless: no materials to warm up.
	public void PrecacheGameObjectMaterialsRecursively(GameObject go)
	{
	}

	public void PrecacheObjectManager(ObjectManager om)
	{
		StartCoroutine(PrecachePools(om));
	}

	// One pool of maxCount instances a frame; isLoading meanwhile.
	IEnumerator PrecachePools(ObjectManager om)
	{
		// A counter rather than a flag, so overlapping precaches keep isLoading true until all
		// finish.
		_loadingCount++;
		foreach (ObjectTypePool typePool in om.objectTypePools)
		{
			foreach (ObjectPool pool in typePool.pools)
			{
				if (null != pool && null != pool.prefab)
				{
					SetupPrefabPool(pool.prefab, pool.maxCount);
					// The frame is yielded only after a pool that had a prefab.
					yield return null;
				}
			}
		}
		// This is reached only when the whole enumeration finishes.
		om.wasPrecached = true;
		_loadingCount--;
	}

	public void DisableAllObjects()
	{
		foreach (PrefabPool pp in prefabPools.Values)
		{
			foreach (Transform t in pp.pool)
			{
				if (null != t)
					t.gameObject.DeactivateRecursively();
			}
		}
	}

	PrefabPool GetPool(GameObject prefab)
	{
		PrefabPool pp;
		if (!prefabPools.TryGetValue(prefab, out pp))
		{
			pp = new PrefabPool();
			prefabPools[prefab] = pp;
		}
		pp.pool.RemoveAll(t => null == t);	// instances destroyed with a parent they were spawned on
		return pp;
	}

	Transform Create(GameObject prefab, PrefabPool pp, Vector3 pos, Quaternion rot)
	{
		// The cast assumes the prefab instantiates as a GameObject.
		GameObject go = Instantiate(prefab, pos, rot) as GameObject;
		go.transform.parent = transform;
		go.AddComponent<ManagedPrefab>();
		pp.pool.Add(go.transform);
		return go.transform;
	}
}

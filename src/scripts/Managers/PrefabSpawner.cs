// The game's model spawner (missing from the decompile): spawns its prefab as a child when enabled or asked (through PrefabManager's pool when poolCount > 0) and keeps it as transformer.
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
	public GameObject prefab;
	public int poolCount;
	public bool destroyOnSpawn;

	public Transform transformer { get; private set; }

	void OnEnable()
	{
		Spawn(destroyOnSpawn);
	}

	// Once: later calls keep the instance. destroyAfterSpawn removes this spawner so that copies of the model do not spawn again.
	public void Spawn(bool destroyAfterSpawn)
	{
		if (null == transformer && null != prefab)
		{
			Railrider rr = Railrider.Instance;
			if (0 < poolCount && null != rr && null != rr.prefabManager)
			{
				rr.prefabManager.SetupPrefabPool(prefab, poolCount);
				transformer = rr.prefabManager.SpawnOnTransform(prefab, transform);
			}
			else
			{
				GameObject go = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
				transformer = go.transform;
				// Parenting comes after instantiating at the spawner's pose, so the model keeps
				// that world position as its child.
				transformer.parent = transform;
			}
		}
		if (destroyAfterSpawn)
		{
			// This removes only this component; the spawned model and this GameObject stay. It
			// runs even when nothing was spawned.
			Destroy(this);
		}
	}
}

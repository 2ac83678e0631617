// The game's pool marker (missing from the decompile): on every instance PrefabManager pools, naming its prefab and its pool.
using UnityEngine;

public class ManagedPrefab : MonoBehaviour
{
	public GameObject prefab;
	public PrefabPool pool;
}

/*
 * Inspector-serializable data: prefabs with integer chances and a solo flag, grouped per spot with
 * its chosen index and spawned state.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabChance
{
    public GameObject prefab = null;
    public int chance = 0;
	public bool solo = false;
}

[Serializable]
public class SpotForPrefabChances
{
    public PrefabChance[] prefabChances;
    public int chosenPrefabIndex { get; set; }
    public bool spawned { get; set; }
}

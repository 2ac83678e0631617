// The game's pool marker (missing from the decompile): on every instance PrefabManager pools.
using UnityEngine;

/// <summary>
/// An empty marker that Create adds to every pooled instance.
/// </summary>
public class ManagedPrefab : MonoBehaviour
{
}

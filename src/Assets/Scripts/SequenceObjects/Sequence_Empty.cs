/**
 *  Empty sequence that just refrain from spawning anything. Useful for slowing down the pickup rate.
 **/
using UnityEngine;

/// <summary>
/// Never spawns anything for as long as the sequence runs.
/// </summary>
public class Sequence_Empty : Sequence {
    public override void Awake () {
        base.Awake();
        onlyEndForDefault = true;
    }

    public override void Begin() {
        base.Begin();
    }

    public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool) {
        return null;
    }

    /// <summary>
    /// Always reports no spawn.
    /// </summary>
    public override bool TrySpawn() {
        return false;
    }
}

using UnityEngine;

// This class will turn off all types except for the designated mainObjectType
public class Sequence_OneType : Sequence_Default {
    /// <summary>
    /// Every tick uses mainObjectType. Partner type and string flags are left as they were.
    /// </summary>
    public override void SetNextSpawnType(bool firstSpawn) {
        nextSpawnType = mainObjectType;
    }
}

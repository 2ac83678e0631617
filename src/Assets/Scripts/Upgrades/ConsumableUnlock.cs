/*
 * Unlock item that only reports its type as CONSUMABLE; construction passes arguments straight to
 * UnlockItem.
 */
using UnityEngine;

[System.Serializable]
public class ConsumableUnlock : UnlockItem {
	public ConsumableUnlock(string name, UNLOCKS unlockID, int cost, string description, string iconTex) : base(name, unlockID, cost, description, iconTex){
	}
	
	public override UNLOCKTYPE GetUnlockType() {
		return UNLOCKTYPE.CONSUMABLE;
	}
	
};

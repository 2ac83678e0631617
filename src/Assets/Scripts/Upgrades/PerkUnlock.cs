/*
 * Unlock of type PERK with active, passive and charge flags; the constructor resets both activity
 * flags and copies needsCharge.
 */
using UnityEngine;

[System.Serializable]
public class PerkUnlock : UnlockItem {
	public bool bIsActive = false;
	public bool isPassive = false;
	public bool bNeedsCharge = true;
	
	public PerkUnlock(string name, UNLOCKS unlockID, int cost, string description, string iconTex, bool needsCharge)
		: base(name, unlockID, cost, description, iconTex){
		bIsActive = false;
		isPassive = false;
		bNeedsCharge = needsCharge;
	}
	
	public override UNLOCKTYPE GetUnlockType() {
		return UNLOCKTYPE.PERK;
	}
}

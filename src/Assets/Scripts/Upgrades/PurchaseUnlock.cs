/*
 * Unlock item that only reports its type as PURCHASE; construction passes arguments straight to
 * UnlockItem.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseUnlock : UnlockItem {
	public PurchaseUnlock(string name, UNLOCKS unlockID, int cost, string description, string iconTex)
		: base(name, unlockID, cost, description, iconTex) {
	}
	
	public override UNLOCKTYPE GetUnlockType() {
		return UNLOCKTYPE.PURCHASE;
	}
};

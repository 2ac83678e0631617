// The game's Ability (missing from the decompile): base of the Ability_* classes, a stock of charges (amount of maxAmount) of which one may regenerate (regen 0-100).
using UnityEngine;

public class Ability {
	public AbilityManager manager;
	public AbilityType type = AbilityType.Invalid;
	public int amount = 0;
	public int maxAmount = 0;
	public bool allowRegen = false;
	public float regen = 0.0f;
	public float regenPerSecond = 5.0f;
	protected bool regenerating = false;

	public virtual void Think(float dt) {
		if (!regenerating || !allowRegen) {
			return;
		}
		// Regen is capped at 100. At the default 5 per second, a full charge takes 20 s.
		regen = Mathf.Min(100.0f, regen + regenPerSecond * dt);
		if (regen >= 100.0f) {
			CompleteRegen();
		}
	}

	public virtual AbilityType OnUsed(bool baseOnly) {
		// With no charge left nothing is consumed and Invalid is returned.
		if (amount <= 0) {
			return AbilityType.Invalid;
		}
		amount--;
		if (allowRegen) {
			// Each use restarts regen from 0, so any partial progress is lost.
			StartRegen(0.0f);
		}
		return type;
	}

	public virtual void StartRegen(float startRegen) {
		regen = startRegen;
		regenerating = true;
	}

	public virtual void ResetRegen() {
		regen = 0.0f;
		regenerating = false;
	}

	public virtual void CompleteRegen() {
		// The amount never exceeds maxAmount.
		amount = Mathf.Min(amount + 1, maxAmount);
		ResetRegen();
	}
}

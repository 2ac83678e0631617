// The game's AbilityManager (missing from the decompile): owns the player's abilities and sizes them from the unlock stages.
using System.Collections.Generic;
using UnityEngine;

public class AbilityManager {
	// Armor stays null until Armor_Ability is bought.
	public Dictionary<AbilityType, Ability> abilities = new Dictionary<AbilityType, Ability>();
	private UnlockManager unlockManager;

	public AbilityManager(UnlockManager unlockManager) {
		this.unlockManager = unlockManager;
		Add(AbilityType.Health, new Ability_Health());
		// The key exists from the start, so indexing Armor never throws. Callers must still check
		// for null.
		abilities[AbilityType.Armor] = null;
		Add(AbilityType.Gaia, new Ability_Gaia());
		Add(AbilityType.Colossus, new Ability_Colossus());
		Add(AbilityType.Shoot, new Ability_Shoot());
		Add(AbilityType.Punch, new Ability_Punch());
		UpdateAbilities();
	}

	void Add(AbilityType type, Ability ability) {
		ability.type = type;
		ability.manager = this;
		abilities[type] = ability;
	}

	// Capacities follow the unlock stages (run after each purchase and each frame), and added capacity comes filled.
	public void UpdateAbilities() {
		if (null == abilities[AbilityType.Armor] && unlockManager.QueryUnlock(UNLOCKS.Armor_Ability)) {
			Add(AbilityType.Armor, new Ability_Armor());
		}
		// Health capacity is 0 until Health_Ability is bought. After that it is the Health_Bar
		// stage value, or 1 before any bar stage.
		SetMaxAmount(abilities[AbilityType.Health], unlockManager.QueryUnlock(UNLOCKS.Health_Ability) ? StageValue(UNLOCKS.Health_Bar, 1) : 0);
		SetMaxAmount(abilities[AbilityType.Armor], StageValue(UNLOCKS.Armor_Ability, 0));
		abilities[AbilityType.Health].allowRegen = unlockManager.QueryUnlock(UNLOCKS.Health_BarRegen);
	}

	int StageValue(UNLOCKS id, int none) {
		MultiStageUnlock unlock = unlockManager.unlocks[(int)id] as MultiStageUnlock;
		// The id must hold a MultiStageUnlock. The value is truncated to int, so Armor stage 3
		// gives 3.
		return unlock.currentStage > 0 ? (int)unlock.stageValues[unlock.currentStage - 1] : none;
	}

	void SetMaxAmount(Ability ability, int max) {
		if (null == ability) {
			return;
		}
		// Only added capacity is filled. With amount 1 of 2, raising max to 4 gives 3, and
		// lowering max to 1 clamps amount to 1.
		ability.amount = Mathf.Clamp(ability.amount + Mathf.Max(0, max - ability.maxAmount), 0, max);
		ability.maxAmount = max;
	}

	public void Think() {
		// Capacities are re-read from the unlocks every frame before regen ticks.
		UpdateAbilities();
		float dt = Time.deltaTime;
		foreach (Ability ability in abilities.Values) {
			if (null != ability) {
				ability.Think(dt);
			}
		}
	}

	public int QueryAbilityAmount(AbilityType type) {
		Ability ability;
		return abilities.TryGetValue(type, out ability) && null != ability ? ability.amount : 0;
	}

	public int QueryAbilityMaxAmount(AbilityType type) {
		Ability ability;
		return abilities.TryGetValue(type, out ability) && null != ability ? ability.maxAmount : 0;
	}

	// Only Shoot is asked: 0 until Shoot_Missile is bought, then 1 plus the Shoot_Duration stage.
	public int QueryAbilityLevel(AbilityType type) {
		if (type == AbilityType.Shoot) {
			// With Shoot_Missile bought and Shoot_Duration at stage 2, this returns 3.
			return unlockManager.QueryUnlock(UNLOCKS.Shoot_Missile) ? 1 + unlockManager.GetCurrentUnlockedStage(UNLOCKS.Shoot_Duration) : 0;
		}
		// Every other type returns its max amount.
		return QueryAbilityMaxAmount(type);
	}

	// Rail distance ahead of the player at which targets are fired at (RailriderCharacter scales it with speed).
	public float QueryShootDistance() {
		return QueryAbilityLevel(AbilityType.Shoot) > 0 ? 30.0f : -1.0f;
	}
}

// COMPILE-ONLY SCAFFOLD (to be replaced by the real classes): signatures from ../shared/gaps/skeleton/OwnTyped.cs
// Reference only: the signatures that the game's callers need, inferred from the call sites. Not code to copy as it is: every body must do what its callers expect.
// Throwaway typed placeholders for the game's own missing types (analysis only).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Ability {
  public AbilityManager manager;
  public AbilityType type;
  public int amount, maxAmount;
  public bool allowRegen;
  public float regen;
  public virtual void Think(float dt) {}
  public virtual AbilityType OnUsed(bool baseOnly) => default;
  public virtual void StartRegen(float startRegen) {}
  public virtual void ResetRegen() {}
  public virtual void CompleteRegen() {}
}
public partial class AbilityManager {
  public AbilityManager(UnlockManager unlockManager) {}
  public Dictionary<AbilityType, Ability> abilities;
  public void Think() {}
  public int QueryAbilityAmount(AbilityType t) => 0;
  public int QueryAbilityMaxAmount(AbilityType t) => 0;
  public int QueryAbilityLevel(AbilityType t) => 0;
  public float QueryShootDistance() => 0;
}
public partial class UnlockManager {
  public UnlockManager() {}
  public UnlockItem[] unlocks;
  public Dictionary<UNLOCKS, SUIT_ABILITY> suitAbilities;
  public bool QueryUnlock(UNLOCKS id) => false;
  public int GetCurrentUnlockedStage(UNLOCKS id) => 0;
  public UnlockItem PurchasedUnlock(UNLOCKS id, bool a, bool b) => null;
  public void UpdateSuitPurchaserType(bool b) {}
  public float GetDefaultPriceForUnlock(UNLOCKS id) => 0;
}
public partial class InGameShop : MonoBehaviour { public GameObject shopModel; public void SetCharacterModelInGameShop(int materialIndex, bool preview) {} }
public partial class Weapon : MonoBehaviour {
  public Dictionary<RailriderObject, Projectile> roTargets;
  public bool isActive, isAvailable;
  public float duration, maxDuration, rechargeTime, nextFireTime;
  public virtual void Initialize(bool b) {}
  public virtual WeaponType GetWeaponType() => WeaponType.Base;
  public virtual void SpawnWeapon(Transform parent) {}
  public virtual void EjectWeapon(Transform t) {}
  public virtual IEnumerator Fire(RailriderObject target) { yield break; }
}
public partial class Weapon_Missile : Weapon {}
public partial class Weapon_Laser : Weapon {}
public partial class Weapon_GatlingGun : Weapon {}
public partial class Weapon_FlameThrower : Weapon {}
public partial class CosmicFuse : MonoBehaviour { public double pickupInterp, tossInterp; public CosmicFuseState currentState; public void ChangeStateToCarry() {} }
public partial class MagnetAttract : MonoBehaviour {}

// Reference only: the signatures that the game's callers need, inferred from the call sites. Not code to copy as it is: every body must do what its callers expect.
// Throwaway typed placeholders for the game's own missing types (analysis only).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class FastPlayerPrefs {
  public static int GetInt(string key, int defaultValue) => 0;
  public static void SetInt(string key, int value) {}
  public static bool GetBool(string key, bool defaultValue) => false;
  public static void SetBool(string key, bool value) {}
  public static float GetFloat(string key, float defaultValue) => 0;
  public static void SetFloat(string key, float value) {}
  public static string GetString(string key, string defaultValue) => null;
  public static void SetString(string key, string value) {}
  public static bool HasKey(string key) => false;
  public static void DeleteKey(string key) {}
  public static void Save() {}
}
public static partial class MathS {
  public static float Lerp(float a, float b, float t) => 0;
  public static double Lerp(double a, double b, double t) => 0;
  public static float Clamp(float v, float min, float max) => 0;
  public static int Clamp(int v, int min, int max) => 0;
  public static double Clamp(double v, double min, double max) => 0;
  public static Vector3 Vector3Lerp(Vector3 a, Vector3 b, double t) => default;
  public static Vector2 Vector2Lerp(Vector2 a, Vector2 b, float t) => default;
  public static Color ColorLerp(Color a, Color b, double t) => default;
  public static float SmoothStep(float from, float to, float t) => 0;
}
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
public partial class PrefabManager : MonoBehaviour {
  public Dictionary<GameObject, PrefabPool> prefabPools;
  public bool isLoading;
  public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => null;
  public Transform SpawnOnTransform(GameObject prefab, Transform t) => null;
  public void SetupPrefabPool(GameObject prefab, int count, bool b = false) {}
  public void PrecacheGUISkin(GUISkin skin) {}
  public void PrecacheGameObjectMaterialsRecursively(GameObject go) {}
  public void PrecacheObjectManager(ObjectManager om) {}
  public void DisableAllObjects() {}
}
public partial class ManagedPrefab : MonoBehaviour {}
public partial class PrefabSpawner : MonoBehaviour {
  public GameObject prefab;
  public int poolCount;
  public bool destroyOnSpawn;
  public Transform transformer;
  public void Spawn(bool destroyOnSpawn) {}
}
public partial class CycleStatTracker {
  public int cyclesComplete, pointsInCycle, totalPoints, totalDistance;
  public int coinCycleActual, powerCycleActual, healthCycleActual, armorCycleActual;
  public int coinCycleTotal, powerCycleTotal, healthCycleTotal, armorCycleTotal;
  public int enemiesShot, obstaclesPunched, obstaclesDodged, boostsHit;
  public void ResetValues() {}
  public void UpdateAvgSpeed(float speed, float dt) {}
}
public partial class DefinitionManager : MonoBehaviour {
  public UIAtlas[] referenceAtlasPanels, hdAtlasPanels, sdAtlasPanels, ldAtlasPanels;
  public UIAtlas referenceAtlas, hdAtlas, sdAtlas, ldAtlas;
  public UIAtlas referenceAtlasLoading, hdAtlasLoading, sdAtlasLoading, ldAtlasLoading;
  public UIAtlas referenceAtlasInapp, hdAtlasInapp, sdAtlasInapp, ldAtlasInapp;
  public UIFont referenceFontOptimus, hdFontOptimus, sdFontOptimus, ldFontOptimus;
  public UIFont referenceFontReadable, hdFontReadable, sdFontReadable, ldFontReadable;
}
public partial class Meiriqiandao : MonoBehaviour {
  public GameObject backButton, getButton, oneButton, twoButton, threeButton, fourButton, fiveButton, sixButton, sevenButton;
}
public partial class notice : MonoBehaviour { public GameObject backbutton, jionbutton; }
public partial class HeroList : MonoBehaviour { public GameObject backbutton, joinButton; public bool isbool; }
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
public partial class AverageDeltaTime : MonoBehaviour {
  public static AverageDeltaTime Instance;
  public static float DtOnUpdate, DtOnLateUpdate, DtOnGUI, RealDtOnUpdate;
}
public partial class HUDLetterboxHelper : MonoBehaviour {
  public UIPanel uiPanel;
  public HUDLetterboxState currentState;
  public void Allow(bool b) {}
  public void Disallow(bool b = false) {}
  public IEnumerator ShowLetterbox(float fadeDuration) { yield break; }
  public IEnumerator HideLetterbox(float fadeDuration) { yield break; }
}
public partial class CommanderAudio {
  public string GetDialogueAudio() => null; public string GetDialogueIconName() => null; public string GetDialogueText() => null;
  public void SetDialogueAudio(string s) {} public void SetDialogueIconName(string s) {} public void SetDialogueText(string s) {}
}
public partial class CosmicFuse : MonoBehaviour { public double pickupInterp, tossInterp; public CosmicFuseState currentState; public void ChangeStateToCarry() {} }
public partial class VersionChecker { public VersionChecker(string bundleVersion) {} public void SaveLastVersion() {} public bool IsChristmasPlayer() => false; }
public partial class MagnetAttract : MonoBehaviour {}

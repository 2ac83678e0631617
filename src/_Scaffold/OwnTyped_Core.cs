// COMPILE-ONLY SCAFFOLD (to be replaced by the real classes): signatures from ../shared/gaps/skeleton/OwnTyped.cs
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
public partial class VersionChecker { public VersionChecker(string bundleVersion) {} public void SaveLastVersion() {} public bool IsChristmasPlayer() => false; }

// COMPILE-ONLY SCAFFOLD: the engine skeleton has no PlayerPrefs yet (the game calls it only through FastPlayerPrefs).
// DELETE THIS FILE when the engine stand-in (stubs/UnityEngine/PlayerPrefs.cs) is merged: it would otherwise hide the real one (warning CS0436).
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static int GetInt(string key, int defaultValue) { throw null; }
		public static void SetInt(string key, int value) { throw null; }
		public static float GetFloat(string key, float defaultValue) { throw null; }
		public static void SetFloat(string key, float value) { throw null; }
		public static string GetString(string key, string defaultValue) { throw null; }
		public static void SetString(string key, string value) { throw null; }
		public static bool HasKey(string key) { throw null; }
		public static void DeleteKey(string key) { throw null; }
		public static void Save() { throw null; }
	}
}

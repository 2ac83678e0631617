// The game's save layer (missing from the decompile): PlayerPrefs with bools stored as the 0/1 ints that SetInt writes.
using UnityEngine;

/// <summary>
/// Each method passes straight through to PlayerPrefs.
/// </summary>
public static class FastPlayerPrefs
{
	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		// Any stored non-zero int reads as true, and a missing key falls back to the default as 1
		// or 0.
		return 0 != GetInt(key, defaultValue ? 1 : 0);
	}

	public static void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static string GetString(string key, string defaultValue)
	{
		// Returns defaultValue when the key is missing.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, defaultValue) : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void Save()
	{
		// Writes all modified prefs to disk.
		PlayerPrefs.Save();
	}
}

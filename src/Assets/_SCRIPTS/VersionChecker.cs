// The game's version tracker (missing from the decompile): saves the version last run; a Christmas player had played in a Christmas season.
using System;

public class VersionChecker
{
	string _bundleVersion;

	public VersionChecker(string bundleVersion)
	{
		_bundleVersion = bundleVersion;
	}

	public void SaveLastVersion()
	{
		FastPlayerPrefs.SetString("lastBundleVersion", _bundleVersion);
	}

	// From the time Railrider saved when the game last went to the background (December to Twelfth Night), remembered once true.
	public bool IsChristmasPlayer()
	{
		if (FastPlayerPrefs.GetBool("christmasPlayer", false))
			return true;

		long seconds;
		// A missing or unparsable value means not a Christmas player.
		if (!long.TryParse(FastPlayerPrefs.GetString("lastTimePlayedInSeconds", null), out seconds))
			return false;

		// The saved number is taken as seconds from 0001-01-01 UTC, the DateTime origin, not from
		// the Unix epoch.
		DateTime lastPlayed = new DateTime(seconds * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
		// The window is any day of December, or January 1 to 6.
		if (12 != lastPlayed.Month && !(1 == lastPlayed.Month && lastPlayed.Day <= 6))
			return false;

		// Once set, the flag short-circuits every later call.
		FastPlayerPrefs.SetBool("christmasPlayer", true);
		return true;
	}
}

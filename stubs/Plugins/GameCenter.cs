// Stand-in for Prime31 GameCenter (the game's server): authenticates a local player, keeps reported scores (beside the other players' read from RAILRIDER_GAMECENTER) and achievements in memory and answers leaderboard and score requests from them, raising GameCenterManager's events a frame later.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class GameCenterBinding
{
	// the server's leaderboards (the game's GameLeaderboardIDs); ids the game reports or asks for are added
	public static List<string> Leaderboards = new List<string> { "TotalPoints", "TotalDistance" };
	public static Dictionary<string, float> Achievements = new Dictionary<string, float>();
	public static List<string> Calls = new List<string>();
	static List<Entry> scores = OtherPlayers();
	static bool authenticated;

	class Entry { public string board; public GameCenterScore score; public DateTime date; }

	// the other players' scores on the server: the file named by RAILRIDER_GAMECENTER, a line "leaderboardId<TAB>playerId<TAB>alias<TAB>value" each
	static List<Entry> OtherPlayers()
	{
		string path = Environment.GetEnvironmentVariable("RAILRIDER_GAMECENTER");
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return new List<Entry>();
		return File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 4)
			.Select(p => new Entry { board = p[0], date = DateTime.Now, score = new GameCenterScore { playerId = p[1], alias = p[2], value = long.Parse(p[3]) } }).ToList();
	}

	/// <summary>
	/// Fixed true in this stub; Prime31 answers whether the device supports Game Center.
	/// </summary>
	public static bool isGameCenterAvailable() { return true; }
	/// <summary>
	/// Authenticates at once, with no sign-in view, and playerFailedToAuthenticate is never raised;
	/// on a device Game Center can show its sign-in and fail.
	/// </summary>
	public static void authenticateLocalPlayer()
	{
		authenticated = true;
		GameCenterManager.Authenticated();
	}
	public static bool isPlayerAuthenticated() { return authenticated; }
	/// <summary>
	/// Once authenticated, the alias and identifier are fixed in this stub; Prime31 returns the
	/// signed-in player's own.
	/// </summary>
	public static string playerAlias() { return authenticated ? "Player" : null; }
	public static string playerIdentifier() { return authenticated ? "G:local" : null; }

	public static void loadLeaderboardTitles()
	{
		GameCenterManager.CategoriesLoaded(Leaderboards.Select(id => new GameCenterLeaderboard { leaderboardId = id }).ToList());
	}
	public static void reportScore(long score, string leaderboardId)
	{
		See(leaderboardId);
		scores.Add(new Entry { board = leaderboardId, date = DateTime.Now, score = new GameCenterScore { playerId = playerIdentifier(), alias = playerAlias(), value = score } });
		GameCenterManager.ReportScoreFinished(leaderboardId);
	}
	public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end, string leaderboardId)
	{
		// every player on the server counts as a friend, so friendsOnly changes nothing
		GameCenterManager.ScoresLoaded(Ranked(leaderboardId, timeScope).Where(s => s.rank >= start && s.rank <= end).ToList());
	}
	public static void retrieveScoresForPlayerId(string playerId, string leaderboardId)
	{
		GameCenterManager.ScoresForPlayerIdLoaded(Ranked(leaderboardId, GameCenterLeaderboardTimeScope.AllTime).Where(s => s.playerId == playerId).ToList());
	}
	/// <summary>
	/// Only recorded in this stub; Prime31 opens Game Center's leaderboard view.
	/// </summary>
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { Calls.Add("showLeaderboard " + timeScope); }
	public static void reportAchievement(string identifier, float percentComplete)
	{
		float old;
		Achievements[identifier] = Achievements.TryGetValue(identifier, out old) ? Math.Max(old, percentComplete) : percentComplete;
		GameCenterManager.ReportAchievementFinished(identifier);
	}
	/// <summary>
	/// Both are only recorded in this stub; Prime31 opens Game Center's achievements view and turns
	/// on its completion banners.
	/// </summary>
	public static void showAchievements() { Calls.Add("showAchievements"); }
	public static void showCompletionBannerForAchievements() { Calls.Add("showCompletionBannerForAchievements"); }

	static void See(string leaderboardId)
	{
		if (null != leaderboardId && !Leaderboards.Contains(leaderboardId))
			Leaderboards.Add(leaderboardId);
	}

	// each player's best score in the time scope, best first, ranked from 1
	static List<GameCenterScore> Ranked(string leaderboardId, GameCenterLeaderboardTimeScope timeScope)
	{
		See(leaderboardId);
		DateTime from = timeScope == GameCenterLeaderboardTimeScope.Today ? DateTime.Today
			: timeScope == GameCenterLeaderboardTimeScope.Week ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
		// formattedValue is the value with group separators in this stub; Game Center formats it
		// by the leaderboard's own score format.
		return scores.Where(e => e.board == leaderboardId && e.date >= from)
			.GroupBy(e => e.score.playerId, (id, g) => g.OrderByDescending(e => e.score.value).First().score)
			.OrderByDescending(s => s.value)
			.Select((s, i) => new GameCenterScore { playerId = s.playerId, alias = s.alias, value = s.value, formattedValue = s.value.ToString("N0"), rank = i + 1 })
			.ToList();
	}
}

public class GameCenterManager : MonoBehaviour
{
	public static event Action<string> loadPlayerDataFailed;
	public static event Action<List<GameCenterPlayer>> playerDataLoaded;
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate;
	public static event Action playerLoggedOut;
	public static event Action<string> profilePhotoLoaded;
	public static event Action<string> profilePhotoFailed;
	public static event Action<string> loadCategoryTitlesFailed;
	public static event Action<List<GameCenterLeaderboard>> categoriesLoaded;
	public static event Action<string> reportScoreFailed;
	public static event Action<string> reportScoreFinished;
	public static event Action<string> retrieveScoresFailed;
	public static event Action<List<GameCenterScore>> scoresLoaded;
	public static event Action<string> retrieveScoresForPlayerIdFailed;
	public static event Action<List<GameCenterScore>> scoresForPlayerIdLoaded;
	public static event Action<string> reportAchievementFailed;
	public static event Action<string> reportAchievementFinished;
	public static event Action<string> loadAchievementsFailed;
	public static event Action<List<GameCenterAchievement>> achievementsLoaded;
	public static event Action<string> resetAchievementsFailed;
	public static event Action resetAchievementsFinished;
	public static event Action<string> retrieveAchievementMetadataFailed;
	public static event Action<List<GameCenterAchievementMetadata>> achievementMetadataLoaded;
	public static event Action<GameCenterChallenge> localPlayerDidSelectChallengeEvent;
	public static event Action<GameCenterChallenge> localPlayerDidCompleteChallengeEvent;
	public static event Action<GameCenterChallenge> remotePlayerDidCompleteChallengeEvent;

	internal static void Authenticated() { Host.NextFrame(() => playerAuthenticated?.Invoke()); }
	internal static void CategoriesLoaded(List<GameCenterLeaderboard> boards) { Host.NextFrame(() => categoriesLoaded?.Invoke(boards)); }
	internal static void ReportScoreFinished(string id) { Host.NextFrame(() => reportScoreFinished?.Invoke(id)); }
	internal static void ScoresLoaded(List<GameCenterScore> list) { Host.NextFrame(() => scoresLoaded?.Invoke(list)); }
	internal static void ScoresForPlayerIdLoaded(List<GameCenterScore> list) { Host.NextFrame(() => scoresForPlayerIdLoaded?.Invoke(list)); }
	internal static void ReportAchievementFinished(string id) { Host.NextFrame(() => reportAchievementFinished?.Invoke(id)); }
}

public class GameCenterScore
{
	public string playerId;
	public string alias;
	public int rank;
	public long value;
	public string formattedValue;

	public override string ToString() { return rank + ". " + alias + " (" + playerId + "): " + value; }
}

public class GameCenterLeaderboard { public string leaderboardId; }
public class GameCenterPlayer {}
public class GameCenterAchievement {}
public class GameCenterAchievementMetadata {}
public class GameCenterChallenge {}
public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

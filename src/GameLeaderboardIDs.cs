/// <summary>
/// Two leaderboard IDs; Count equals 2, one past the last entry.
/// </summary>
public enum GameLeaderboardIDs {
	TotalPoints,
	TotalDistance,
	Count
}

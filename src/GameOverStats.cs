/// <summary>
/// Three game-over stats; Count equals 3, one past the last stat.
/// </summary>
public enum GameOverStats {
	Points,
	Distance,
	CyclesComplete,
	Count
}

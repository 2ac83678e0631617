/// <summary>
/// Door animation states Close 0 and Open 1; Count equals 2.
/// </summary>
public enum RobotBossDoorAnimState {
	Close,
	Open,
	Count
}

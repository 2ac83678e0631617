/// <summary>
/// Three idle poses numbered 0 to 2; Count equals 3.
/// </summary>
public enum RobotBossArmIdleState {
	Normal,
	Down,
	Out,
	Count
}

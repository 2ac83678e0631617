/// <summary>
/// Five boss states numbered 0 to 4, with None at 0; Count equals 5.
/// </summary>
public enum RobotBossState {
	None,
	Intro,
	Arm,
	Door,
	Death,
	Count
}

/// <summary>
/// None aliases Idle at 0 and Active is 1; Count equals 2.
/// </summary>
public enum RobotBossDoorStage {
	Idle,
	None = Idle,
	Active,
	Count
}

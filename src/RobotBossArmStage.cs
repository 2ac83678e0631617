/// <summary>
/// None aliases Idle at 0, so both names compare equal; Count is 3.
/// </summary>
public enum RobotBossArmStage {
	Idle,
	None = Idle,
	SnapYoFingers,
	Active,
	Count
}

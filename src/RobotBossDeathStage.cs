/// <summary>
/// None aliases Idle at 0, then Fall and Explode follow; Count is 3.
/// </summary>
public enum RobotBossDeathStage {
	Idle,
	None = Idle,
	Fall,
	Explode,
	Count
}

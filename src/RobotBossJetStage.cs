/// <summary>
/// Jet stage is Idle 0 or Active 1; Count equals 2.
/// </summary>
public enum RobotBossJetStage {
	Idle,
	Active,
	Count
}

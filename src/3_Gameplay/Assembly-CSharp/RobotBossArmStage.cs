public enum RobotBossArmStage {
	Idle,
	SnapYoFingers,
	Active,
	Count
}

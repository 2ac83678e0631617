public enum RobotBossDoorStage {
	Idle,
	Active,
	Count
}

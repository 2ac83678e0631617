public enum RobotBossDeathStage {
	Idle,
	Fall,
	Explode,
	Count
}

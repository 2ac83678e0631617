public enum RobotBossEyeStage {
	Idle,
	Prepare,
	Slit,
	Aim,
	PreSweep,
	Sweep,
	Fire,
	Count
}

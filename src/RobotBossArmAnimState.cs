/// <summary>
/// Five arm animation states numbered 0 to 4; Count equals 5.
/// </summary>
public enum RobotBossArmAnimState {
	Idle,
	IdleSpecial,
	Punch,
	Swing,
	Death,
	Count
}

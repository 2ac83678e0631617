/// <summary>
/// Eleven eyelid animation states numbered 0 to 10; Count equals 11.
/// </summary>
public enum RobotBossEyelidsAnimState {
	Open,
	Close,
	Slit,
	Idle,
	Creepy,
	LaserStart,
	LaserEnd,
	DoorsStart,
	DoorsEnd,
	ArmStart,
	ArmEnd,
	Count
}

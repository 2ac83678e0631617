/// <summary>
/// None aliases Idle at 0; seven stages from Idle to Fire precede Count at 7.
/// </summary>
public enum RobotBossEyeStage {
	Idle,
	None = Idle,
	Prepare,
	Slit,
	Aim,
	PreSweep,
	Sweep,
	Fire,
	Count
}

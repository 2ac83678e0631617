/// <summary>
/// Obstacle kinds with Invalid at -1, Not_Obstacle at 0 and real kinds 1 to 7.
/// </summary>
public enum ObstacleType {
	Invalid = -1,
	Not_Obstacle,
	Mine,
	Enemy,
	BossArm,
	BossLaser,
	CaveBlocker,
	CityBlocker,
	Projectile
}

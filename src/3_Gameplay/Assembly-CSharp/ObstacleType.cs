public enum ObstacleType {
	Not_Obstacle,
	Mine,
	Enemy,
	BossArm,
	BossLaser,
	CaveBlocker,
	CityBlocker,
	Projectile
}

/// <summary>
/// Weapon types with Base at -1 and the four weapons numbered 0 to 3.
/// </summary>
public enum WeaponType {
	Base = -1,
	Gatling,
	FlameThrower,
	Laser,
	Missile
}

// Stand-in for the game's missing Weapon_FlameThrower: the flame thrower, never made available.
public class Weapon_FlameThrower : Weapon {
	public override WeaponType GetWeaponType() {
		return WeaponType.FlameThrower;
	}
}
